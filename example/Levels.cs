/*
 * Builds each playable level in code. Register maps three level names to builder methods, and the
 * engine calls one of these after destroying every live object. Each builder creates objects
 * through Make, adds scripts to them and sets their fields. Objects meant as prefabs pass through
 * KeepOutOfLevel, so they are neither updated nor found. The city builder lays out a grid of
 * intersections, then joins neighbours with roads, and each road writes itself into the connection
 * arrays at both of its ends.
 */
using UnityEngine;

/// <summary>
/// Does the part of the game's scenes, which are not written here: builds each level from the real
/// scripts, in code, and registers it with the engine stand-in.
/// </summary>
public static class Levels {

	/// <summary>
	/// Register must run before any level loads. Registering a name again replaces its builder,
	/// because the engine stores builders by name in a dictionary.
	/// </summary>
	public static void Register () {
		Engine.RegisterLevel ("Title", BuildTitle);
		Engine.RegisterLevel ("Redirect", BuildRedirect);
		Engine.RegisterLevel ("MegaCity", BuildMegaCity);
	}

	static GameObject Make (string name, Vector3 position, string tag = "Untagged") {
		GameObject obj = new GameObject (name);
		obj.tag = tag;
		obj.transform.position = position;
		return obj;
	}

	static Material Paint (Color color) {
		Material material = new Material ();
		material.color = color;
		return material;
	}

	/// <summary>
	/// Gives the object a collider and a renderer of that colour with a small box mesh.
	/// </summary>
	static GameObject Solid (GameObject obj, float radius, Color color) {
		obj.AddComponent<SphereCollider> ().radius = radius;
		obj.AddComponent<MeshRenderer> ().material = Paint (color);
		Mesh box = new Mesh ();
		box.vertices = new Vector3[8];
		for (int i = 0; i < 8; i++) {
			// Bits 0, 1 and 2 of the index pick the sign on x, y and z. For example, i = 5 (binary
			// 101) gives the corner (0.3, -0.2, 0.5).
			box.vertices [i] = new Vector3 ((i & 1) == 0 ? -0.3f : 0.3f, (i & 2) == 0 ? -0.2f : 0.2f, (i & 4) == 0 ? -0.5f : 0.5f);
		}
		obj.AddComponent<MeshFilter> ().mesh = box;
		return obj;
	}

	static Camera MakeCamera (string name, Vector3 position, Quaternion rotation, string tag = "Untagged") {
		GameObject obj = Make (name, position, tag);
		obj.transform.rotation = rotation;
		return obj.AddComponent<Camera> ();
	}

	static void BuildTitle () {
		MakeCamera ("Main Camera", new Vector3 (0, 0, -10), Quaternion.identity, "MainCamera");
		GameObject start = Solid (Make ("Click Here To Start", Vector3.zero), 1.5f, Color.white);
		start.AddComponent<FadeInOut> ();
		start.AddComponent<ClickHereToStart> ();
	}

	static void BuildRedirect () {
		Make ("Redirect", Vector3.zero).AddComponent<Redirect> ();
	}

	static void BuildMegaCity () {
		Texture2D blank = new Texture2D (1, 1);
		// The camera sits 70 units up and is turned 90 degrees about x, so it looks straight down
		// on the city around the origin.
		Camera camera = MakeCamera ("Main Camera", new Vector3 (0, 70, 0), Quaternion.Euler (90, 0, 0), "MainCamera");
		CameraController controller = camera.gameObject.AddComponent<CameraController> ();
		controller.mScrollSpeed = 10;
		controller.mMinWidth = controller.mMinHeight = -20;
		controller.mMaxWidth = controller.mMaxHeight = 20;
		controller.mMinDepth = 40;
		controller.mMaxDepth = 90;
		Mouse mouse = camera.gameObject.AddComponent<Mouse> ();
		mouse.mouseCursor = new Texture2D (1, 1) { name = "cursor" };
		mouse.mouseClicked = new Texture2D (1, 1) { name = "clicked cursor" };

		Make ("_SoundManager", Vector3.zero, "SoundManager").AddComponent<SoundManager> ();
		UI ui = Make ("_UI", Vector3.zero).AddComponent<UI> ();
		ui.AngerPrefab = Icon ("Anger Icon", Color.red);
		ui.BlockPrefab = Icon ("Block Icon", Color.gray);
		ui.CaughtPrefab = Popup ("Caught Icon", Color.blue);
		ui.EnteringPrefab = Popup ("Entering Icon", Color.yellow);
		ui.EscapePrefab = Popup ("Escape Icon", Color.magenta);
		Make ("_InputManager", Vector3.zero).AddComponent<InputManager> ();
		Make ("City Anger", Vector3.zero, "CityAnger").AddComponent<CityAnger> ().angryMobsNeededForWarning = 1;

		GameObject score = Make ("Score", Vector3.zero, "Score");
		score.AddComponent<Score> ();
		Rating rating = score.AddComponent<Rating> ();
		rating.mStartRating = 25;
		rating.m_camera = camera;
		// All three images share the single 1x1 texture.
		rating.m_backgroundImage = rating.m_arrowUPImage = rating.m_arrowDOWNImage = blank;
		rating.m_newSkin = new GUISkin ();
		// The game-over camera is disabled and looks down at x = 200, far from the city. The
		// Restart and Quit buttons at x = 195 and x = 205 sit under it, and both scripts are given
		// that camera.
		rating.gameOverCamera = MakeCamera ("Game Over Camera", new Vector3 (200, 30, 0), Quaternion.Euler (90, 0, 0));
		rating.gameOverCamera.enabled = false;
		Solid (Make ("Restart", new Vector3 (195, 0, 0)), 2, Color.green).AddComponent<GameOverRestart> ().cam = rating.gameOverCamera;
		Solid (Make ("Quit", new Vector3 (205, 0, 0)), 2, Color.red).AddComponent<GameOverQuit> ().cam = rating.gameOverCamera;

		// Busier traffic than the scripts' defaults, so that a small city jams within minutes.
		CarManager cars = Make ("_CarManager", Vector3.zero).AddComponent<CarManager> ();
		cars.maxCars = 30;
		// The car is taken out of the level before its Car script is added. As a result, that
		// script is never started or updated on the prefab itself.
		cars.mCar = Engine.KeepOutOfLevel (Solid (Make ("Car", Vector3.zero, "Car"), 0.5f, Color.blue));
		cars.mCar.AddComponent<Car> ();
		cars.criminalPrefab = Engine.KeepOutOfLevel (Make ("Criminal", Vector3.zero, "Criminal"));
		cars.criminalPrefab.AddComponent<EnemyCar> ().m_texture = blank;
		cars.criminalPrefab.AddComponent<s_astar> ();
		cars.criminalPrefab.AddComponent<SphereCollider> ();
		cars.policePrefab = PolicePrefab ();
		// Load searches the folder "Sound" for a clip named "Siren". It returns null when there is
		// none, and the cast lets that null through.
		cars.mChaseAlertClip = (AudioClip)Resources.Load ("Sound/Siren");

		// Every road shares this one material.
		BuildCity (Paint (Color.gray));
	}

	static GameObject Icon (string name, Color color) {
		GameObject icon = Make (name, Vector3.zero);
		icon.AddComponent<MeshRenderer> ().material = Paint (color);
		return Engine.KeepOutOfLevel (icon);
	}

	static GameObject Popup (string name, Color color) {
		GameObject icon = Icon (name, color);
		// The ping is a child of the icon, and both are kept out of the level before the ping is
		// attached.
		GameObject ping = Icon (name + " Ping", color);
		ping.transform.parent = icon.transform;
		icon.AddComponent<VisualPopups> ().ping = ping;
		return icon;
	}

	/// <summary>
	/// A police car with a vision cone ahead of it, a trigger that holds the car's own centre, and
	/// two lights that flash in turn.
	/// </summary>
	static GameObject PolicePrefab () {
		GameObject police = Make ("Police", Vector3.zero, "Police");
		police.AddComponent<PoliceCar> ();
		police.AddComponent<s_astar> ();
		police.AddComponent<Rigidbody> ();
		police.AddComponent<SphereCollider> ();
		GameObject cone = Make ("Vision Cone", new Vector3 (0, 0, 1.5f));
		cone.transform.parent = police.transform;
		SphereCollider sight = cone.AddComponent<SphereCollider> ();
		sight.radius = 2;
		sight.isTrigger = true;
		cone.AddComponent<Rigidbody> ();
		cone.AddComponent<VisionCone> ().isPolice = true;
		GameObject red = Make ("Cop Light Red", new Vector3 (-0.3f, 0.5f, 0));
		GameObject blue = Make ("Cop Light Blue", new Vector3 (0.3f, 0.5f, 0));
		red.transform.parent = blue.transform.parent = police.transform;
		red.AddComponent<Light> ().color = Color.red;
		blue.AddComponent<Light> ().color = Color.blue;
		red.AddComponent<s_copLights> ();
		// Only the blue light is handed the other light.
		blue.AddComponent<s_copLights> ().m_otherLight = red;
		// KeepOutOfLevel walks the children, so the vision cone and both lights leave the level
		// along with the car.
		return Engine.KeepOutOfLevel (police);
	}

	/// <summary>
	/// Four crossings 20 apart with an exit beyond each outer side. A crossing's roads are ordered
	/// east, north, west, south, so that even indexes are east-west roads, as Car reads them.
	/// </summary>
	static void BuildCity (Material asphalt) {
		// Positions are x * 20 - 30, which gives -30, -10, 10 and 30. The four corner cells stay
		// null. This leaves four crossings at ±10 and eight exits on the outer edges.
		Intersection[,] nodes = new Intersection[4, 4];
		for (int x = 0; x < 4; x++) {
			for (int z = 0; z < 4; z++) {
				bool outerX = x == 0 || x == 3, outerZ = z == 0 || z == 3, exit = outerX || outerZ;
				if (outerX && outerZ) {
					continue;
				}
				GameObject obj = Solid (Make ((exit ? "Exit " : "Crossing ") + x + "," + z, new Vector3 (x * 20 - 30, 0, z * 20 - 30), "Intersection"), 1.5f, Color.white);
				// A raycast whose mask includes 1 << 8 (256) can hit these objects.
				obj.layer = 8;
				nodes [x, z] = obj.AddComponent<Intersection> ();
				nodes [x, z].mIsExitPoint = exit;
				// An exit has one road slot, and a crossing has four.
				nodes [x, z].mConnection = new Road[exit ? 1 : 4];
			}
		}
		for (int x = 0; x < 4; x++) {
			for (int z = 0; z < 4; z++) {
				if (x < 3 && Joined (nodes [x, z], nodes [x + 1, z])) {
					// The road to the east neighbour fills slot 0 (east) here and slot 2 (west)
					// there.
					BuildRoad (nodes [x, z], 0, nodes [x + 1, z], 2, asphalt);
				}
				if (z < 3 && Joined (nodes [x, z], nodes [x, z + 1])) {
					// The road to the north neighbour fills slot 1 (north) here and slot 3 (south)
					// there.
					BuildRoad (nodes [x, z], 1, nodes [x, z + 1], 3, asphalt);
				}
			}
		}
	}

	/// <summary>
	/// Neighbours are joined by a road unless one is missing or both are exits.
	/// </summary>
	static bool Joined (Intersection a, Intersection b) {
		// Two exits along the same edge, such as (0,1) and (0,2), are not joined. This leaves each
		// exit exactly one road, to its crossing, which matches its single slot. The city ends up
		// with twelve roads: four between crossings and eight to exits.
		return a != null && b != null && !(a.mIsExitPoint && b.mIsExitPoint);
	}

	/// <summary>
	/// Its ends are left for Road to take from its curve's end points.
	/// </summary>
	static void BuildRoad (Intersection from, int fromSide, Intersection to, int toSide, Material asphalt) {
		Vector3 middle = (from.transform.position + to.transform.position) / 2;
		Road road = Make ("Road " + from.name + " to " + to.name, middle).AddComponent<Road> ();
		road.roadMaterial = asphalt;
		road.angerLimit = 3;
		road.mRoadCurve = road.gameObject.AddComponent<Curve> ();
		// The curve runs from one intersection, through a control object placed at the midpoint,
		// to the other.
		road.mRoadCurve.points = new GameObject[] { from.gameObject, Make (road.name + " control", middle), to.gameObject };
		// An exit ignores the side it is given and always stores its road in slot 0.
		from.mConnection [from.mIsExitPoint ? 0 : fromSide] = road;
		to.mConnection [to.mIsExitPoint ? 0 : toSide] = road;
	}
}
