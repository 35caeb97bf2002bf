// Stand-in for Unity's engine: the frame loop, levels, time, screen and input.
using System;
using System.Collections.Generic;

// The tests read what was drawn and press the button as the player's devices do.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo ("Tests")]

namespace UnityEngine {

	/// <summary>
	/// What the engine itself does: holds the live objects, loads the levels that the start
	/// registers and runs frames with the input that the player or a test sets.
	/// </summary>
	public static class Engine {
		public const float step = 1f / 60f;
		internal static List<GameObject> mObjects = new List<GameObject> ();
		internal static List<GameObject> mToDestroy = new List<GameObject> ();
		internal static List<Coroutine> mCoroutines = new List<Coroutine> ();
		internal static List<string> mGUI = new List<string> ();
		internal static List<string> mGizmos = new List<string> ();
		static Dictionary<string, Action> mLevels = new Dictionary<string, Action> ();
		static HashSet<(Collider, Collider)> mOverlaps = new HashSet<(Collider, Collider)> ();
		internal static string mPendingLevel;

		public static int frame { get; private set; }
		public static bool quit { get; internal set; }
		public static string loadedLevel { get; private set; }

		public static void RegisterLevel (string name, Action build) {
			mLevels [name] = build;
		}

		/// <summary>
		/// Destroys every object and builds the level of that name.
		/// </summary>
		public static void LoadLevel (string name) {
			foreach (GameObject obj in mObjects.ToArray ()) {
				DestroyNow (obj);
			}
			mToDestroy.Clear ();
			mCoroutines.Clear ();
			mOverlaps.Clear ();
			mPendingLevel = null;
			loadedLevel = name;
			mLevels [name] ();
		}

		/// <summary>
		/// Takes a prefab and its children out of the level: neither updated nor found.
		/// </summary>
		public static GameObject KeepOutOfLevel (GameObject prefab) {
			mObjects.Remove (prefab);
			foreach (Transform child in prefab.transform.mChildren) {
				KeepOutOfLevel (child.gameObject);
			}
			return prefab;
		}

		/// <summary>
		/// The components of that kind on the live objects, as they are now.
		/// </summary>
		internal static List<T> Components<T> () where T : Component {
			List<T> found = new List<T> ();
			foreach (GameObject obj in mObjects) {
				foreach (Component component in obj.mComponents) {
					if (component is T) {
						found.Add ((T)component);
					}
				}
			}
			return found;
		}

		/// <summary>
		/// One frame: pending Starts, Update, coroutines, trigger checks, OnGUI, then destroys,
		/// then a pending level load.
		/// </summary>
		public static void Frame () {
			frame++;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += step;
			bool starting = true;
			while (starting) {
				starting = false;
				foreach (MonoBehaviour behaviour in Components<MonoBehaviour> ()) {
					if (!behaviour.mStarted) {
						behaviour.mStarted = starting = true;
						behaviour.Send ("Start");
					}
				}
			}
			foreach (MonoBehaviour behaviour in Components<MonoBehaviour> ()) {
				if (behaviour.enabled) {
					behaviour.Send ("Update");
				}
			}
			foreach (Coroutine coroutine in mCoroutines.ToArray ()) {
				coroutine.Step ();
			}
			mCoroutines.RemoveAll (c => c.done);
			CheckTriggers ();
			mGUI.Clear ();
			foreach (MonoBehaviour behaviour in Components<MonoBehaviour> ()) {
				if (behaviour.enabled && behaviour.mStarted) {
					behaviour.Send ("OnGUI");
				}
			}
			foreach (GameObject obj in mToDestroy.ToArray ()) {
				DestroyNow (obj);
			}
			mToDestroy.Clear ();
			Input.mButtonDown = Input.mButtonUp = false;
			if (mPendingLevel != null) {
				LoadLevel (mPendingLevel);
			}
		}

		static void DestroyNow (GameObject gameObject) {
			foreach (Transform child in gameObject.transform.mChildren.ToArray ()) {
				DestroyNow (child.gameObject);
			}
			gameObject.mDestroyed = true;
			foreach (Component component in gameObject.mComponents) {
				component.mDestroyed = true;
			}
			mObjects.Remove (gameObject);
		}

		/// <summary>
		/// When two colliders, one a trigger, start to overlap, both objects' scripts hear of it.
		/// </summary>
		static void CheckTriggers () {
			List<Collider> colliders = Components<Collider> ();
			HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders [i], b = colliders [j];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
					    && Vector3.Distance (a.transform.position, b.transform.position) < a.worldRadius + b.worldRadius) {
						overlaps.Add ((a, b));
						if (!mOverlaps.Contains ((a, b))) {
							SendTo (a.gameObject, "OnTriggerEnter", b);
							SendTo (b.gameObject, "OnTriggerEnter", a);
						}
					}
				}
			}
			mOverlaps = overlaps;
		}

		internal static void SendTo (GameObject obj, string message, params object[] args) {
			foreach (Component component in obj.mComponents.ToArray ()) {
				if (component is MonoBehaviour && ((MonoBehaviour)component).mStarted) {
					((MonoBehaviour)component).Send (message, args);
				}
			}
		}

		public static void Run (float seconds) {
			for (int i = 0; i < Math.Round (seconds / step) && !quit; i++) {
				Frame ();
			}
		}

		public static void MoveMouse (float x, float y) {
			Input.mousePosition = new Vector3 (x, y, 0);
		}

		/// <summary>
		/// Moves the mouse there, then presses and releases the left button over two frames.
		/// </summary>
		public static void Click (float x, float y) {
			MoveMouse (x, y);
			Input.mButtonDown = true;
			Frame ();
			Input.mButtonUp = true;
			Frame ();
		}

		public static void SetAxis (string name, float value) {
			Input.mAxes [name] = value;
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
		// Runs on while the game is stopped; sound plays on it.
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Application {
		public static void LoadLevel (string name) {
			Engine.mPendingLevel = name;
		}

		public static void Quit () {
			Engine.quit = true;
		}
	}

	public static class Screen {
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static bool showCursor = true;
	}

	public static class Input {
		internal static bool mButtonDown, mButtonUp;
		internal static Dictionary<string, float> mAxes = new Dictionary<string, float> ();

		public static Vector3 mousePosition { get; internal set; } = new Vector3 (Screen.width / 2, Screen.height / 2, 0);

		public static bool GetMouseButtonDown (int button) { return button == 0 && mButtonDown; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && mButtonUp; }

		public static float GetAxis (string axisName) {
			float value;
			return mAxes.TryGetValue (axisName, out value) ? value : 0f;
		}
	}
}
