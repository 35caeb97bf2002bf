// Stand-in for Unity's engine: cameras, renderers, meshes, lights, GUI and gizmos. Nothing is drawn:
// what would be is recorded for the text screen.
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// A plain perspective camera; screen pixels are counted from the bottom left.
	/// </summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60f;

		public static Camera main {
			get { return Engine.Components<Camera> ().Find (c => c.tag == "MainCamera" && c.enabled); }
		}

		float pixelsPerUnit { get { return Screen.height / 2f / System.MathF.Tan (fieldOfView * Mathf.Deg2Rad / 2); } }

		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 local = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			return new Vector3 (Screen.width / 2f + local.x * pixelsPerUnit / local.z, Screen.height / 2f + local.y * pixelsPerUnit / local.z, local.z);
		}

		public Ray ScreenPointToRay (Vector3 position) {
			Vector3 local = new Vector3 ((position.x - Screen.width / 2f) / pixelsPerUnit, (position.y - Screen.height / 2f) / pixelsPerUnit, 1);
			return new Ray (transform.position, transform.rotation * local);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;

		/// <summary>
		/// Both names give the same Material in this stub, unlike Unity, where reading material
		/// makes the renderer its own copy.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}

	public class MeshRenderer : Renderer {
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv;
		public int[] triangles;

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which computes the normals from the triangles.
		/// </summary>
		public void RecalculateNormals () { }

		public Bounds bounds {
			get {
				if (vertices.Length == 0) {
					return new Bounds ();
				}
				Vector3 min = vertices [0], max = vertices [0];
				foreach (Vector3 v in vertices) {
					min = new Vector3 (System.MathF.Min (min.x, v.x), System.MathF.Min (min.y, v.y), System.MathF.Min (min.z, v.z));
					max = new Vector3 (System.MathF.Max (max.x, v.x), System.MathF.Max (max.y, v.y), System.MathF.Max (max.z, v.z));
				}
				return new Bounds ((min + max) / 2, max - min);
			}
		}
	}

	public class Material : Object {
		public Color color = Color.white;
	}

	public class Light : Behaviour {
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class Texture : Object {
	}

	public class Texture2D : Texture {
		public Texture2D (int width, int height) { }
	}

	public class GUISkin : Object {
	}

	public class GUIStyleState {
		public Texture2D background;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState ();

		/// <summary>
		/// The name is ignored and an empty style is made, unlike Unity, which looks the style up
		/// in the current skin.
		/// </summary>
		public static implicit operator GUIStyle (string name) { return new GUIStyle (); }
	}

	/// <summary>
	/// Records what OnGUI draws in the frame.
	/// </summary>
	public static class GUI {
		public static GUISkin skin;

		public static void DrawTexture (Rect position, Texture image) { Engine.mGUI.Add ("texture " + position); }
		public static void Label (Rect position, string text) { Engine.mGUI.Add ("label \"" + text + "\" " + position); }
		public static void Label (Rect position, string text, GUIStyle style) { Label (position, text); }
		public static void Box (Rect position, string text, GUIStyle style) { Engine.mGUI.Add ("box " + position + " " + style.normal.background?.name); }
	}

	/// <summary>
	/// Records each line and cube drawn, with its colour.
	/// </summary>
	public static class Gizmos {
		public static Color color = Color.white;

		public static void DrawLine (Vector3 from, Vector3 to) { Engine.mGizmos.Add ("line " + from + " " + to + " " + color); }
		public static void DrawCube (Vector3 center, Vector3 size) { Engine.mGizmos.Add ("cube " + center + " " + size + " " + color); }
	}

	public static class Debug {
		public static void Log (object message) { System.Console.WriteLine (message); }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}
}
