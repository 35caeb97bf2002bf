// Stand-in for Unity's engine: objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string mName;
		internal bool mDestroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		// A destroyed object equals null, as in Unity.
		public static bool operator == (Object a, Object b) {
			bool aNull = (object)a == null || a.mDestroyed;
			bool bNull = (object)b == null || b.mDestroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }
		public override bool Equals (object other) { return ReferenceEquals (this, other); }
		public override int GetHashCode () { return base.GetHashCode (); }

		/// <summary>
		/// Copies the whole hierarchy: each component a new instance with its public fields copied,
		/// lists and arrays copied, and references inside the hierarchy pointed at their copies.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be passed here: a component throws InvalidCastException in
			// this stub, unlike Unity, which clones the component's object and returns the
			// matching component of the clone.
			GameObject source = (GameObject)original;
			Dictionary<object, object> copies = new Dictionary<object, object> ();
			GameObject copy = CopyObjects (source.transform, null, copies);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			List<MonoBehaviour> woken = new List<MonoBehaviour> ();
			foreach (KeyValuePair<object, object> pair in copies) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					// Only public fields are copied in this stub, unlike Unity, which also copies
					// private fields marked SerializeField.
					foreach (FieldInfo field in pair.Key.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
						field.SetValue (pair.Value, CopyValue (field.GetValue (pair.Key), copies));
					}
					if (pair.Value is MonoBehaviour) {
						woken.Add ((MonoBehaviour)pair.Value);
					}
				}
			}
			foreach (MonoBehaviour behaviour in woken) {
				behaviour.Send ("Awake");
			}
			return copy;
		}

		static GameObject CopyObjects (Transform source, Transform parent, Dictionary<object, object> copies) {
			GameObject copy = new GameObject (source.gameObject.name);
			copy.tag = source.gameObject.tag;
			copy.layer = source.gameObject.layer;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.localPosition;
			copy.transform.localRotation = source.localRotation;
			copy.transform.localScale = source.localScale;
			copies [source.gameObject] = copy;
			foreach (Component component in source.gameObject.mComponents) {
				copies [component] = component is Transform ? copy.transform : copy.Attach ((Component)Activator.CreateInstance (component.GetType ()));
			}
			foreach (Transform child in source.mChildren) {
				CopyObjects (child, copy.transform, copies);
			}
			return copy;
		}

		static object CopyValue (object value, Dictionary<object, object> copies) {
			if (value is Object && copies.ContainsKey (value)) {
				return copies [value];
			}
			if (value is Array) {
				Array array = (Array)((Array)value).Clone ();
				for (int i = 0; i < array.Length; i++) {
					array.SetValue (CopyValue (array.GetValue (i), copies), i);
				}
				return array;
			}
			if (value is IList && value.GetType ().IsGenericType) {
				IList list = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in (IList)value) {
					list.Add (CopyValue (item, copies));
				}
				return list;
			}
			return value;
		}

		/// <summary>
		/// Takes effect at the end of the frame, with the object's children and components.
		/// </summary>
		public static void Destroy (Object obj) {
			// Only a GameObject can be passed here: a component throws InvalidCastException in
			// this stub, unlike Unity, which removes just that component.
			Engine.mToDestroy.Add ((GameObject)obj);
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		internal List<Component> mComponents = new List<Component> ();
		readonly Transform mTransform;

		public GameObject (string name) {
			this.name = name;
			mTransform = (Transform)Attach (new Transform ());
			Engine.mObjects.Add (this);
		}

		public GameObject () : this ("New Game Object") { }

		public Transform transform { get { return mTransform; } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Light light { get { return GetComponent<Light> (); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }

		/// <summary>
		/// The component's public lists and arrays start empty, as Unity's serializer leaves them.
		/// </summary>
		internal Component Attach (Component component) {
			foreach (FieldInfo field in component.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
				if (field.GetValue (component) == null && (field.FieldType.IsArray || field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition () == typeof(List<>))) {
					field.SetValue (component, field.FieldType.IsArray ? Array.CreateInstance (field.FieldType.GetElementType (), 0) : Activator.CreateInstance (field.FieldType));
				}
			}
			component.mGameObject = this;
			mComponents.Add (component);
			return component;
		}

		/// <summary>
		/// Adds the components that the type requires first; a behaviour's Awake runs at once.
		/// </summary>
		public T AddComponent<T> () where T : Component {
			foreach (RequireComponent required in typeof(T).GetCustomAttributes (typeof(RequireComponent), true)) {
				if (GetComponent (required.mType) == null) {
					Attach ((Component)Activator.CreateInstance (required.mType));
				}
			}
			T component = (T)Attach (Activator.CreateInstance<T> ());
			if (component is MonoBehaviour) {
				(component as MonoBehaviour).Send ("Awake");
			}
			return component;
		}

		public Component GetComponent (Type type) {
			foreach (Component component in mComponents) {
				if (type.IsInstanceOfType (component)) {
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent (typeof(T)); }

		public static GameObject Find (string name) {
			// A name with slashes is matched whole in this stub, unlike Unity, which reads it as a
			// path down the hierarchy.
			return Engine.mObjects.Find (o => o.name == name);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return Engine.mObjects.Find (o => o.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.mObjects.FindAll (o => o.tag == tag).ToArray ();
		}
	}

	public class Component : Object {
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public string tag { get { return mGameObject.tag; } }
		/// <summary>
		/// Only the getter is overridden, so setting a component's name writes a value that this
		/// getter never reads, unlike Unity, where it renames the object.
		/// </summary>
		public override string name { get { return mGameObject.name; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public Light light { get { return mGameObject.light; } }
		public Rigidbody rigidbody { get { return mGameObject.rigidbody; } }
		public Camera camera { get { return mGameObject.camera; } }

		public Component GetComponent (Type type) { return mGameObject.GetComponent (type); }
		public T GetComponent<T> () where T : Component { return mGameObject.GetComponent<T> (); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// This is a plain field, so changing it sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		static Dictionary<string, MethodInfo> mMessages = new Dictionary<string, MethodInfo> ();
		internal bool mStarted;

		/// <summary>
		/// Calls the script's method of that name, whatever its access, if it has one.
		/// </summary>
		internal void Send (string message, params object[] args) {
			string key = GetType ().FullName + "." + message;
			MethodInfo method;
			if (!mMessages.TryGetValue (key, out method)) {
				method = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				mMessages [key] = method;
			}
			try {
				method?.Invoke (this, method.GetParameters ().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				// As in Unity, a script's exception is logged and the frame goes on.
				Debug.Log (e.InnerException);
			}
		}

		/// <summary>
		/// Runs the routine up to its first yield now, then a step each frame while its object lives.
		/// </summary>
		public Coroutine StartCoroutine (IEnumerator routine) {
			Coroutine coroutine = new Coroutine (this, routine);
			Engine.mCoroutines.Add (coroutine);
			coroutine.Step ();
			return coroutine;
		}

		public static void print (object message) {
			Debug.Log (message);
		}
	}

	public sealed class Coroutine {
		readonly MonoBehaviour mOwner;
		readonly IEnumerator mRoutine;
		float mWakeTime;
		int mLastFrame = -1;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mRoutine = routine; }

		internal bool done { get { return mOwner.gameObject.mDestroyed || mLastFrame == int.MaxValue; } }

		internal void Step () {
			if (done || mLastFrame == Engine.frame || Time.time < mWakeTime) {
				return;
			}
			mLastFrame = Engine.frame;
			if (!mRoutine.MoveNext ()) {
				mLastFrame = int.MaxValue;
			} else if (mRoutine.Current is WaitForSeconds) {
				mWakeTime = Time.time + ((WaitForSeconds)mRoutine.Current).mSeconds;
			}
		}
	}

	public sealed class WaitForSeconds {
		internal readonly float mSeconds;

		public WaitForSeconds (float seconds) { mSeconds = seconds; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type mType;

		public RequireComponent (Type requiredComponent) { mType = requiredComponent; }
	}

	public enum Space { World, Self }

	/// <summary>
	/// Children follow their parent's position and rotation; scale stays the object's own.
	/// </summary>
	public class Transform : Component {
		Transform mParent;
		internal List<Transform> mChildren = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return mParent; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (mParent != null) {
					mParent.mChildren.Remove (this);
				}
				mParent = value;
				if (value != null) {
					value.mChildren.Add (this);
				}
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position {
			get { return mParent == null ? localPosition : mParent.position + mParent.rotation * localPosition; }
			set { localPosition = mParent == null ? value : Quaternion.Inverse (mParent.rotation) * (value - mParent.position); }
		}

		public Quaternion rotation {
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse (mParent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Matrix4x4 worldToLocalMatrix {
			get {
				Quaternion inverse = Quaternion.Inverse (rotation);
				Vector3 x = inverse * Vector3.right, y = inverse * Vector3.up, z = inverse * Vector3.forward;
				Vector3 t = inverse * -position;
				return new Matrix4x4 {
					m00 = x.x / localScale.x, m01 = y.x / localScale.x, m02 = z.x / localScale.x, m03 = t.x / localScale.x,
					m10 = x.y / localScale.y, m11 = y.y / localScale.y, m12 = z.y / localScale.y, m13 = t.y / localScale.y,
					m20 = x.z / localScale.z, m21 = y.z / localScale.z, m22 = z.z / localScale.z, m23 = t.z / localScale.z
				};
			}
		}

		/// <summary>
		/// Moves along the object's own axes unless told Space.World.
		/// </summary>
		public void Translate (Vector3 translation, Space relativeTo = Space.Self) {
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void Translate (float x, float y, float z) { Translate (new Vector3 (x, y, z)); }

		public void LookAt (Vector3 worldPosition, Vector3 worldUp) {
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 1e-10f) {
				rotation = Quaternion.LookRotation (direction, worldUp);
			}
		}

		public void LookAt (Vector3 worldPosition) { LookAt (worldPosition, Vector3.up); }
		public void LookAt (Transform target, Vector3 worldUp) { LookAt (target.position, worldUp); }
	}
}
