// Stand-in for the Unity engine, not the engine: 2D bodies, colliders and raycasts. Nothing is
// simulated: bodies move only when code or the host moves them, and the host sends the trigger
// and collision messages.
using System;
using System.Linq;

namespace UnityEngine {
	public enum RigidbodyType2D { Dynamic, Static }

	[Flags]
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezeRotation = 4 }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public RigidbodyType2D bodyType;
		public bool simulated = true;
		public RigidbodyConstraints2D constraints;
		public void MovePosition(Vector2 position) { transform.position = new Vector3(position.x, position.y, transform.position.z); }
		// A unit of torque over one physics step.
		public void AddTorque(float torque) { angularVelocity += torque * Time.fixedDeltaTime; }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset;
		public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); } }
	}

	// Its size is in world units: the object's scale does not change it.
	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		public override Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, size); } }
	}

	public class FixedJoint2D : Behaviour {
		public Rigidbody2D connectedBody;
		public bool autoConfigureConnectedAnchor = true;
	}

	public struct ContactPoint2D {
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
	}

	// Made by the host for OnCollisionEnter2D: the other collider, the contacts and the speed.
	public class Collision2D {
		public Collider2D collider { get; set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public ContactPoint2D[] contacts { get; set; }
		public Vector2 relativeVelocity { get; set; }
	}

	public struct RaycastHit2D {
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D {
		public const int DefaultRaycastLayers = ~4;

		// The nearest enabled box of a live object on the mask's layers; a ray that starts inside a
		// box hits it at distance 0.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			Vector2 dir = direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled && (layerMask & (1 << b.gameObject.layer)) != 0)) {
				Bounds b = box.bounds;
				float near = 0, far = distance;
				if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref near, ref far) || !Slab(origin.y, dir.y, b.min.y, b.max.y, ref near, ref far)) continue;
				if (best && near >= best.distance) continue;
				best = new RaycastHit2D { collider = box, point = origin + dir * near, distance = near };
			}
			return best;
		}

		static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far) {
			if (Math.Abs(dir) < 1e-6f) return origin >= min && origin <= max;
			float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}
}
