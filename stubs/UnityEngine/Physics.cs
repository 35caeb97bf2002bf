// Stand-in for Unity's engine: plain sphere colliders, rigidbodies that never sleep, and rays.
namespace UnityEngine {

	public abstract class Collider : Component {
		public bool isTrigger;

		internal abstract float worldRadius { get; }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;

		internal override float worldRadius {
			get {
				Vector3 scale = transform.localScale;
				return radius * System.MathF.Max (scale.x, System.MathF.Max (scale.y, scale.z));
			}
		}
	}

	public class Rigidbody : Component {
		public void WakeUp () { }
	}

	public static class Physics {
		/// <summary>
		/// The nearest collider along the ray within the distance whose layer is in the mask; a
		/// collider that holds the ray's origin is not hit.
		/// </summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1) {
			hitInfo = new RaycastHit ();
			Vector3 dir = direction.normalized;
			foreach (Collider collider in Engine.Components<Collider> ()) {
				float radius = collider.worldRadius;
				Vector3 offset = origin - collider.transform.position;
				if ((layerMask & (1 << collider.gameObject.layer)) == 0 || offset.sqrMagnitude <= radius * radius) {
					continue;
				}
				float b = Vector3.Dot (offset, dir);
				float discriminant = b * b - offset.sqrMagnitude + radius * radius;
				if (discriminant < 0) {
					continue;
				}
				float distance = -b - System.MathF.Sqrt (discriminant);
				if (distance >= 0 && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance)) {
					hitInfo.collider = collider;
					hitInfo.distance = distance;
					hitInfo.point = origin + dir * distance;
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -1) {
			return Raycast (ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
	}
}
