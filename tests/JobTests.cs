/*
 * Each test loads a level through the Playing base class, advances the engine frame by frame, and
 * then checks the scene by finding objects by name, reading the GUI records the last frame left in
 * Engine.mGUI, and counting text the game printed to the captured console. Most tests start from
 * QuietCity, which stops start-up cars, timed spawns and chases, so only the cars a test spawns
 * move. Rating() reads the value the top bar drew, so a rating change shows only after a frame has
 * drawn it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of ../shared/JOBS.md, played on the start's levels.
/// </summary>
public class JobTests : Playing {

	[Fact]
	public void TitlePulsesAndAClickOnItsObjectStartsTheCity () {
		Play ("Title", "click 100 100");
		Material material = GameObject.Find ("Click Here To Start").renderer.material;
		float lowest = 1, highestAfter = 0;
		for (int i = 0; i < 240; i++) {
			Engine.Frame ();
			lowest = System.Math.Min (lowest, material.color.a);
			// highestAfter is reset to 0 until the alpha has dipped below 0.55, so it records only
			// the peak reached after the low point, which proves the fade comes back up rather
			// than starting high.
			highestAfter = lowest < 0.55f ? System.Math.Max (highestAfter, material.color.a) : 0;
		}
		Assert.InRange (lowest, 0.48f, 0.52f);
		Assert.InRange (highestAfter, 0.97f, 1.01f);
		// The scripted click at 100,100 leaves the title loaded, so only a click on the object's
		// own screen point starts the city.
		Assert.Equal ("Title", Engine.loadedLevel);
		ClickOn ("Click Here To Start");
		Assert.Equal ("MegaCity", Engine.loadedLevel);
	}

	[Fact]
	public void RedirectGoesStraightOnToTheCity () {
		Play ("Redirect");
		Assert.Equal ("MegaCity", Engine.loadedLevel);
		// The whole level is replaced, so the Redirect object is gone.
		Assert.Null (GameObject.Find ("Redirect"));
	}

	[Fact]
	public void EachRoadCarriesAStripAlongItsCurveBetweenTheCrossingsAtItsEnds () {
		Play ("MegaCity");
		Road road = Find<Road> ("Road Crossing 1,1 to Crossing 2,1");
		Mesh strip = road.GetComponent<MeshFilter> ().mesh;
		// 42 vertices are 21 edge pairs, and 120 indices are 20 quads of two triangles of three
		// indices each.
		Assert.Equal (42, strip.vertices.Length);
		Assert.Equal (120, strip.triangles.Length);
		// Vertices 20 and 21 are the middle pair, 10 of 0..20, which corresponds to curve
		// parameter 0.5; the vertices are local, so the road's position is added before comparing
		// with the curve.
		Assert.Equal (road.roadWidth, Vector3.Distance (strip.vertices [20], strip.vertices [21]), 3);
		Assert.True ((strip.vertices [20] + strip.vertices [21]) / 2 + road.transform.position == road.mRoadCurve.GetPosition (0.5f));
		Assert.Same (Find<Intersection> ("Crossing 1,1"), road.mStart);
		Assert.Same (Find<Intersection> ("Crossing 2,1"), road.mEnd);
	}

	[Fact]
	public void EachCrossingSwitchesItsLightsWithinItsIntervalOnItsOwnClock () {
		QuietCity ();
		Intersection one = Find<Intersection> ("Crossing 1,1"), other = Find<Intersection> ("Crossing 2,2");
		TrafficDirection was = one.mTrafficDirection;
		float since = 0, otherSince = 0, otherSwitched = -1, firstSwitch = 0;
		int switches = 0;
		TrafficDirection otherWas = other.mTrafficDirection;
		// This runs 30 seconds of game time; with a step of 0.02 that is 1500 frames.
		for (int i = 0; i < 30 / Engine.step; i++) {
			Engine.Frame ();
			since += Engine.step;
			otherSince += Engine.step;
			// otherSwitched is set once, at the other crossing's first change, and then kept.
			otherSwitched = otherSwitched < 0 && other.mTrafficDirection != otherWas ? otherSince : otherSwitched;
			if (one.mTrafficDirection != was) {
				// The first switch is bounded only above; each later one, timed from the previous
				// switch, must fall between the minimum and maximum interval, with 0.05 s of
				// slack.
				Assert.InRange (since, switches == 0 ? 0 : one.mMinTimeBeforeTrafficLightsChange - 0.05f, one.mMaxTimeBeforeTrafficLightsChange + 0.05f);
				bool horizontal = one.mTrafficDirection == TrafficDirection.Horizontal;
				Assert.Equal (horizontal ? 1f : 4f, one.light.intensity);
				// Colours are compared as printed strings, so tiny float differences below the
				// printed precision don't fail the test.
				Assert.Equal ((horizontal ? Color.green : Color.blue).ToString (), one.light.color.ToString ());
				// firstSwitch stores crossing one's first switch on the other clock; the final
				// check requires the other crossing to switch at a different time, so the
				// crossings don't share one timer.
				firstSwitch = switches++ == 0 ? otherSince : firstSwitch;
				since = 0;
				was = one.mTrafficDirection;
			}
		}
		Assert.True (switches >= 4);
		Assert.True (otherSwitched > 0 && otherSwitched != firstSwitch);
	}

	[Fact]
	public void ACarLeavingAtAnExitAddsToTheScoreAndTheRating () {
		CarManager manager = QuietCity ();
		Score score = Find<Score> ("Score");
		int rating = Rating ();
		manager.SpawnCar (Find<Intersection> ("Exit 3,1"));
		GameObject.FindGameObjectWithTag ("Car").transform.position += Vector3.forward * 0.8f;
		manager.SpawnCar (Find<Intersection> ("Exit 3,1"));
		Engine.Frame ();
		Assert.Equal (0, score.mScore);
		Assert.Equal (1, Find<Road> ("Road Crossing 2,1 to Exit 3,1").mCarCount);
		// RunUntil fails the test if the score hasn't moved within 60 seconds.
		RunUntil (() => score.mScore != 0, 60);
		// The check runs on the first frame the score moves, when it holds exactly one car's
		// points.
		Assert.Equal (score.mScorePerCar, score.mScore);
		Assert.Equal (rating + Find<Rating> ("Score").mRatingGainOnCarLeave, Rating ());
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Car"));
	}

	[Fact]
	public void AClickBlocksACrossingAndASecondFreesItToItsDirection () {
		CarManager manager = QuietCity ();
		Intersection crossing = Find<Intersection> ("Crossing 1,1");
		TrafficDirection had = crossing.mTrafficDirection;
		ClickOn ("Crossing 1,1");
		Assert.Equal (TrafficDirection.Block, crossing.mTrafficDirection);
		Assert.Equal (Color.red.ToString (), crossing.light.color.ToString ());
		Assert.True (GameObject.Find ("Block Icon(Clone)").transform.position == crossing.transform.position);
		// Only one click has happened so far, so exactly one click sound is expected.
		Assert.Equal (1, Count ("sound Click on _InputManager"));
		manager.SpawnCar (Find<Intersection> ("Exit 0,1"));
		manager.SpawnCar (Find<Intersection> ("Exit 1,0"));
		Engine.Run (4);
		foreach (GameObject car in GameObject.FindGameObjectsWithTag ("Car")) {
			// After 4 seconds both cars must be queued between 1.5 and 5.5 units from the blocked
			// crossing, neither past it nor still at their exits.
			Assert.InRange (Vector3.Distance (car.transform.position, crossing.transform.position), 1.5f, 5.5f);
		}
		ClickOn ("Crossing 1,1");
		Assert.Equal (had, crossing.mTrafficDirection);
		Assert.Null (GameObject.Find ("Block Icon(Clone)"));
		ClickOn ("Exit 0,1");
		Engine.Click (900, 700);
		Assert.False (Find<Intersection> ("Exit 0,1").mTrafficDirection == TrafficDirection.Block);
		Assert.Null (GameObject.Find ("Block Icon(Clone)"));
		// Four clicks were made but only two sounds are expected: the exit and the empty point at
		// 900,700 play none.
		Assert.Equal (2, Count ("sound Click"));
	}

	/// <summary>
	/// A car waits at a blocked crossing, the criminal stops behind it, a second car slows behind the
	/// criminal, and the police blows that car up before it captures the criminal.
	/// </summary>
	[Fact]
	public void ThePoliceBlowUpACarInTheirWayAndCaptureTheCriminal () {
		CarManager manager = QuietCity ();
		Engine.Run (2.1f);
		Intersection entry = Find<Intersection> ("Exit 3,1");
		// Blocked by a direct call rather than a click, so no click sound is added.
		Find<Intersection> ("Crossing 2,1").BlockTraffic ();
		manager.SpawnCar (entry);
		Engine.Run (1);
		// SpawnPoliceChase is a coroutine, so the manager has to run it; its entering icon already
		// exists before any frame runs.
		manager.StartCoroutine (manager.SpawnPoliceChase (entry));
		Assert.NotNull (GameObject.Find ("Entering Icon(Clone)"));
		Engine.Run (1);
		manager.SpawnCar (entry);
		Engine.Run (2.1f);
		Assert.Equal (1, Count ("sound Siren on _CarManager"));
		Assert.Equal (1, Count ("sound CrimAppearance"));
		Assert.Contains (Engine.mGUI, d => d.StartsWith ("texture") && d.EndsWith ("width:40, height:40)"));
		Light red = GameObject.Find ("Cop Light Red").light, blue = GameObject.Find ("Cop Light Blue").light;
		int rating = Rating ();
		RunUntil (() => GameObject.Find ("Criminal(Clone)") == null, 20);
		// Exactly one of the two cop lights is on at a time.
		Assert.NotEqual (red.enabled, blue.enabled);
		Engine.Frame ();
		Assert.Null (GameObject.Find ("Police(Clone)"));
		Assert.NotNull (GameObject.Find ("ExplosionFX(Clone)"));
		// Only the car that waited at the blocked crossing is left, and it still counts on its
		// road.
		Assert.Single (GameObject.FindGameObjectsWithTag ("Car"));
		Assert.Equal (1, Find<Road> ("Road Crossing 2,1 to Exit 3,1").mCarCount);
		Assert.NotNull (GameObject.Find ("Caught Icon(Clone)"));
		Assert.Equal (1, Count ("sound CrimCapture"));
		Assert.Equal (rating + 5, Rating ());
		Engine.Run (3);
		// The capture adds 5 at once and a further 10 three seconds later.
		Assert.Equal (rating + 15, Rating ());
	}

	[Fact]
	public void ACriminalLeftAloneEscapesAtAnExit () {
		CarManager manager = QuietCity ();
		Engine.Run (2.1f);
		int rating = Rating ();
		manager.StartCoroutine (manager.SpawnPoliceChase (Find<Intersection> ("Exit 3,1")));
		Engine.Frame ();
		EnemyCar criminal = Find<EnemyCar> ("Criminal(Clone)");
		// criminal == null turns true once the object is destroyed, but the reference can still be
		// read for the destination check below.
		RunUntil (() => criminal == null, 60);
		Assert.Equal (1, Count ("sound CrimEscape"));
		Vector3 icon = GameObject.Find ("Escape Icon(Clone)").transform.position;
		Assert.InRange (Vector3.Distance (criminal.m_destination.transform.position, icon), 0, 5);
		Engine.Run (3.1f);
		Assert.Equal (rating - 10, Rating ());
		Assert.Null (GameObject.Find ("Police(Clone)"));
	}

	[Fact]
	public void CrowdedRoadsTurnAngryWarnTheCityOnceAndCalmWhenFreed () {
		CarManager manager = QuietCity ();
		foreach (string side in new[] { "1", "2" }) {
			ClickOn ("Crossing 2," + side);
			for (int i = 0; i < 4; i++) {
				manager.SpawnCar (Find<Intersection> ("Exit 3," + side));
				// Both crossings toward the exits are blocked, and four cars per side enter 0.3 s
				// apart, so they queue on the two roads.
				Engine.Run (0.3f);
			}
		}
		Engine.Run (8);
		Road road = Find<Road> ("Road Crossing 2,1 to Exit 3,1");
		GameObject icon = GameObject.Find ("Anger Icon(Clone)");
		Assert.True (icon.transform.position == road.mRoadCurve.GetPosition (0.5f));
		Assert.True (Count ("sound Horn on " + road.name) > 0);
		Assert.Contains (Engine.mGUI, d => d.StartsWith ("label \"-2\""));
		Engine.Run (10);
		// After ten more seconds the angry-cars voice has still played only once.
		Assert.Equal (1, Count ("sound AngryCars"));
		ClickOn ("Crossing 2,1");
		ClickOn ("Crossing 2,2");
		// Freeing both crossings must clear the anger icon within 30 seconds.
		RunUntil (() => GameObject.Find ("Anger Icon(Clone)") == null, 30);
	}

	[Fact]
	public void TheTopBarShowsTheRatingAndAMarkerChangesItThreeSecondsLater () {
		QuietCity ();
		Rating rating = Find<Rating> ("Score");
		Assert.Contains (Engine.mGUI, d => d.StartsWith ("label \"Mayor Rating: \""));
		int shown = Rating ();
		Assert.Equal (rating.mStartRating, shown);
		Vector3 road = OnScreen ("Road Exit 1,0 to Crossing 1,1");
		rating.SpawnScore (GameObject.Find ("Road Exit 1,0 to Crossing 1,1").transform.position, false, -2);
		Engine.Frame ();
		// GUI y runs down from the top, so the road's screen y is flipped; in one frame the marker
		// covers the fraction m_uiSpeed times step of the way toward m_interfaceDest, for example
		// 10% when that product is 0.1.
		Vector2 first = Vector2.Lerp (new Vector2 (road.x, Screen.height - road.y), rating.m_interfaceDest, rating.m_uiSpeed * Engine.step);
		Assert.Contains ("label \"-2\" " + new Rect (first.x + 20, first.y, 25, 25), Engine.mGUI);
		Engine.Run (1);
		string marker = Engine.mGUI.Find (d => d.StartsWith ("label \"-2\""));
		// After one second the marker has reached the top bar at x 612.
		Assert.StartsWith ("label \"-2\" (x:612, y:0", marker);
		Engine.Run (1.9f);
		Assert.Equal (shown, Rating ());
		Engine.Run (0.2f);
		// The rating is unchanged at 2.9 s and down by 2 at 3.1 s, so a marker takes effect three
		// seconds after it spawns.
		Assert.Equal (shown - 2, Rating ());
		Assert.DoesNotContain (Engine.mGUI, d => d.StartsWith ("label \"-2\""));
	}

	[Fact]
	public void AtZeroTheGameStopsAndOnlyThenRestartOrQuitAnswer () {
		QuietCity ();
		Rating rating = Find<Rating> ("Score");
		Vector3 restart = rating.gameOverCamera.WorldToScreenPoint (GameObject.Find ("Restart").transform.position);
		Vector3 quit = rating.gameOverCamera.WorldToScreenPoint (GameObject.Find ("Quit").transform.position);
		Engine.Click (restart.x, restart.y);
		Engine.Click (quit.x, quit.y);
		Assert.Same (rating, Find<Rating> ("Score"));
		// Before game over, clicks on Restart and Quit do nothing: the same Rating remains and the
		// game hasn't quit.
		Assert.False (Engine.quit);
		rating.SpawnScore (Vector3.zero, false, -rating.mStartRating);
		Engine.Run (3.1f);
		Assert.Equal (0f, Time.timeScale);
		Assert.True (rating.gameOverCamera.enabled);
		// Frames still run while timeScale is 0, and the game-over voice plays once.
		Engine.Run (2);
		Assert.Equal (1, Count ("sound GameOver"));
		Engine.Click (restart.x, restart.y);
		Assert.NotSame (rating, Find<Rating> ("Score"));
		Engine.Frame ();
		Assert.Equal (1f, Time.timeScale);
		// Subtracting maxRating takes any rating to zero.
		Find<Rating> ("Score").SpawnScore (Vector3.zero, false, -rating.maxRating);
		Engine.Run (3.1f);
		Engine.Click (quit.x, quit.y);
		Assert.True (Engine.quit);
	}

	[Fact]
	public void EdgesAndAxesPanTheCameraAndTheWheelMovesItWithinItsBounds () {
		QuietCity ();
		CameraController controller = Find<CameraController> ("Main Camera");
		Transform view = controller.transform;
		Engine.SetAxis ("Horizontal", 1);
		Engine.Run (1);
		Assert.Equal (10, view.position.x, 0);
		Engine.Run (2);
		// x reaches 10 after one second, then stops at mMaxWidth, showing the pan is clamped.
		Assert.Equal (controller.mMaxWidth, view.position.x, 0);
		Engine.SetAxis ("Horizontal", 0);
		// A mouse one pixel from the bottom edge pans the view toward negative z.
		Engine.MoveMouse (Screen.width / 2, 1);
		Engine.Run (1);
		Assert.Equal (-10, view.position.z, 0);
		Engine.MoveMouse (Screen.width / 2, Screen.height / 2);
		Engine.SetAxis ("Mouse ScrollWheel", -0.1f);
		Engine.Run (1);
		Assert.Equal (controller.mMaxDepth, view.position.y, 0);
		Assert.Equal (controller.mMaxWidth, view.position.x, 0);
	}

	[Fact]
	public void ATextureCursorFollowsTheMouseAndShowsTheClickWhileTheButtonIsDown () {
		Play ("MegaCity", "mouse 300 200");
		Assert.False (Screen.showCursor);
		// Mouse y 200 becomes GUI y 568, that is 768 minus 200, because GUI y is measured from the
		// top.
		Assert.Contains ("box (x:300, y:568, width:102, height:77) cursor", Engine.mGUI);
		Input.mButtonDown = true;
		Engine.Frame ();
		Assert.Contains ("box (x:300, y:568, width:102, height:77) clicked cursor", Engine.mGUI);
		Input.mButtonUp = true;
		Engine.Frame ();
		// Raising the button brings the plain cursor back.
		Assert.Contains ("box (x:300, y:568, width:102, height:77) cursor", Engine.mGUI);
	}

	[Fact]
	public void VoicesNeverCutOffOneAnotherButGameOverDoes () {
		QuietCity ();
		SoundManager sound = Find<SoundManager> ("_SoundManager");
		// The introduction voice plays once when the level loads.
		Assert.Equal (1, Count ("sound Introduction on _SoundManager"));
		sound.PlayCriminalEscape ();
		Engine.Run (2.1f);
		sound.PlayCriminalEscape ();
		sound.PlayCriminalCaptured ();
		sound.PlayGameOver ();
		sound.PlayGameOver ();
		Assert.Equal (1, Count ("sound CrimEscape"));
		Assert.Equal (0, Count ("sound CrimCapture"));
		// The second escape and the capture play nothing, and game over plays once despite two
		// calls.
		Assert.Equal (1, Count ("sound GameOver"));
	}

	[Fact]
	public void APopupRisesFacesTheCameraGrowsItsPingAndGoes () {
		QuietCity ();
		UIEvent caught;
		// UIEvent must be a struct, because a local filled field by field without new compiles
		// only once every field is set.
		caught.type = UIEventType.CapturedCrim;
		caught.location = new Vector3 (5, 0, 5);
		Find<UI> ("_UI").LogEvent (caught);
		Engine.Run (2);
		VisualPopups popup = Find<VisualPopups> ("Caught Icon(Clone)");
		Assert.Equal (1.25f, popup.ping.transform.localScale.x, 1);
		Assert.Equal (2, popup.transform.position.y, 1);
		Vector3 toCamera = Camera.main.transform.position - popup.transform.position;
		// A dot product of 1 means the popup's forward axis points straight at the camera.
		Assert.Equal (1, Vector3.Dot (popup.transform.forward, toCamera.normalized), 3);
		Engine.Run (2.1f);
		Assert.Equal (popup.pingEndSize, popup.ping.transform.localScale.x, 1);
		Engine.Run (3.8f);
		Assert.NotNull (GameObject.Find ("Caught Icon(Clone)"));
		Engine.Run (0.2f);
		// The popup is still there at 7.9 seconds and gone by 8.1.
		Assert.Null (GameObject.Find ("Caught Icon(Clone)"));
	}

	[Fact]
	public void GizmosDrawCurvesAndMarkTheSelectedRoadOrCrossing () {
		Play ("MegaCity", "gizmos Crossing 1,1", "gizmos Road Crossing 1,1 to Crossing 2,1");
		Assert.Equal (40, Count (Color.magenta.ToString ()));
		Assert.Equal (200, Count (Color.green.ToString ()));
		Assert.Equal (48, Count (Color.gray.ToString ()));
		Assert.Contains ("gizmo cube (-10.0, 0.0, -10.0) (1.0, 1.0, 1.0) " + Color.yellow, Output);
		Assert.Contains ("gizmo cube (10.0, 0.0, -10.0) (1.0, 1.0, 1.0) " + Color.yellow, Output);
		// The gizmo commands draw the selected crossing and road, so the output's colour counts
		// and the yellow end cubes reflect that selection.
		Assert.Contains ("gizmo line (-30.0, 0.0, -10.0) (-28.0, 0.0, -10.0) " + Color.green, Output);
	}

	[Fact]
	public void ScoreCallsMoveTheScoreAndTheRating () {
		QuietCity ();
		Score score = Find<Score> ("Score");
		int rating = Rating ();
		score.CarExited ();
		Engine.Frame ();
		Assert.Equal (rating + 1, Rating ());
		score.BadGuyEscape ();
		Engine.Frame ();
		Assert.Equal (rating + 1 - 15, Rating ());
		score.BadGuyCapture ();
		Engine.Frame ();
		// Direct score calls change the rating after a single frame, with no three-second marker:
		// +1, then -15, then +5.
		Assert.Equal (rating + 1 - 15 + 5, Rating ());
		Assert.Equal (10 - 100 + 50, score.mScore);
	}
}
