// Stand-in for Unity's engine: the player's devices and screen, as typed commands and printed text.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine {

	public static class Player {
		/// <summary>
		/// Loads the first level, then runs frames as the commands ask, one a line, until quit, end
		/// of input or Application.Quit.
		/// </summary>
		public static void Play (string firstLevel, TextReader input) {
			Engine.quit = false;
			Engine.LoadLevel (firstLevel);
			Engine.Frame ();
			string line;
			while (!Engine.quit && (line = input.ReadLine ()) != null) {
				string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) {
					continue;
				}
				try {
					Command (words);
				} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
					Console.WriteLine ("commands: wait S, mouse X Y, click X Y, axis NAME V, screen, gizmos [NAME], quit");
				}
			}
		}

		static float Number (string word) {
			return float.Parse (word, CultureInfo.InvariantCulture);
		}

		static void Command (string[] words) {
			switch (words [0]) {
			case "wait":
				Engine.Run (Number (words [1]));
				break;
			case "mouse":
				Engine.MoveMouse (Number (words [1]), Number (words [2]));
				Engine.Frame ();
				break;
			case "click":
				Engine.Click (Number (words [1]), Number (words [2]));
				break;
			case "axis":
				// An axis name may hold a space, as Mouse ScrollWheel does.
				Engine.SetAxis (string.Join (" ", words, 1, words.Length - 2), Number (words [words.Length - 1]));
				break;
			case "screen":
				Screen ();
				break;
			case "gizmos":
				Gizmos (words.Length > 1 ? string.Join (" ", words, 1, words.Length - 1) : null);
				break;
			case "quit":
				Engine.quit = true;
				break;
			default:
				throw new FormatException ();
			}
		}

		/// <summary>
		/// Prints what the enabled cameras show, then what OnGUI drew in the last frame.
		/// </summary>
		static void Screen () {
			Console.WriteLine ("level " + Engine.loadedLevel + ", time " + Time.time.ToString ("F1", CultureInfo.InvariantCulture));
			foreach (Camera camera in Engine.Components<Camera> ()) {
				if (!camera.enabled) {
					continue;
				}
				Console.WriteLine ("camera " + camera.name);
				foreach (GameObject obj in Engine.mObjects) {
					Renderer renderer = obj.renderer;
					Light light = obj.light;
					bool shown = renderer != null && renderer.enabled;
					bool lit = light != null && light.enabled;
					Vector3 point = camera.WorldToScreenPoint (obj.transform.position);
					if (!(shown || lit) || point.z <= 0 || point.x < 0 || point.y < 0 || point.x > UnityEngine.Screen.width || point.y > UnityEngine.Screen.height) {
						continue;
					}
					string text = "  " + obj.name + " at " + (Vector2)point;
					if (shown && renderer.material != null) {
						text += " colour " + renderer.material.color;
					}
					MeshFilter filter = obj.GetComponent<MeshFilter> ();
					if (shown && filter != null && filter.mesh != null) {
						text += " mesh of " + filter.mesh.vertices.Length + " vertices";
					}
					if (lit) {
						text += " light " + light.color + " intensity " + light.intensity;
					}
					Console.WriteLine (text);
				}
			}
			foreach (string drawn in Engine.mGUI) {
				Console.WriteLine ("gui " + drawn);
			}
		}

		/// <summary>
		/// Calls OnDrawGizmosSelected on the object named, then OnDrawGizmos on every object, and
		/// prints what they drew.
		/// </summary>
		static void Gizmos (string selected) {
			Engine.mGizmos.Clear ();
			GameObject obj = selected == null ? null : GameObject.Find (selected);
			if (obj != null) {
				Engine.SendTo (obj, "OnDrawGizmosSelected");
			}
			foreach (GameObject each in Engine.mObjects.ToArray ()) {
				Engine.SendTo (each, "OnDrawGizmos");
			}
			foreach (string drawn in Engine.mGizmos) {
				Console.WriteLine ("gizmo " + drawn);
			}
		}
	}
}
