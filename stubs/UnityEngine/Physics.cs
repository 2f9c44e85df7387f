// Stand-in for Unity's physics: Rigidbody, colliders, Collision (plain replacement; Unity is not to be had here).
// Each fixed step a body falls with gravity and moves; a sphere body touching an enabled BoxCollider (world box from
// center/size, the box's scale and position; rotation ignored) is pushed out of it and loses its velocity into it (no bounce),
// and both objects get OnCollisionEnter once, then OnCollisionStay while they touch.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		[System.NonSerialized] internal HashSet<Collider> touching = new HashSet<Collider>();
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static void Step(float dt)
		{
			var boxes = EngineHost.Components<BoxCollider>();
			foreach (var rb in EngineHost.Components<Rigidbody>())
			{
				if (rb.dead) continue;
				rb.velocity += gravity * dt;
				var t = rb.transform;
				t.position += rb.velocity * dt;
				if (rb.angularVelocity.sqrMagnitude > 0)
					t.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
				var sphere = rb.GetComponent<SphereCollider>();
				var now = new HashSet<Collider>();
				if (sphere != null && sphere.enabled)
				{
					var s = t.lossyScale;
					float r = sphere.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
					foreach (var box in boxes)
						if (box.enabled && box.gameObject != rb.gameObject && Touch(box, t.TransformPoint(sphere.center), r, out var push))
						{
							now.Add(box);
							t.position += push;
							var n = push.normalized;
							float into = Vector3.Dot(rb.velocity, n);
							if (into < 0) rb.velocity -= n * into;
						}
				}
				foreach (var box in now)
				{
					string msg = rb.touching.Contains(box) ? "OnCollisionStay" : "OnCollisionEnter";
					rb.gameObject.SendMessage(msg, new Collision { gameObject = box.gameObject, collider = box });
					box.gameObject.SendMessage(msg, new Collision { gameObject = rb.gameObject, collider = sphere });
				}
				rb.touching = now;
			}
		}

		// Whether the sphere touches the box (within a hair); push = how to move the sphere out of it.
		static bool Touch(BoxCollider box, Vector3 c, float r, out Vector3 push)
		{
			var bt = box.transform;
			var half = Vector3.Scale(bt.lossyScale, box.size) * 0.5f;
			half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
			var mid = bt.position + Vector3.Scale(bt.lossyScale, box.center);
			Vector3 min = mid - half, max = mid + half;
			var p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
			var d = c - p;
			push = Vector3.zero;
			if (d.sqrMagnitude > 0)
			{
				float dist = d.magnitude;
				if (dist > r + 1e-3f) return false;
				if (dist < r) push = d / dist * (r - dist);
				return true;
			}
			// Centre inside the box: out through the nearest face.
			float[] gaps = { c.x - min.x, max.x - c.x, c.y - min.y, max.y - c.y, c.z - min.z, max.z - c.z };
			int k = 0;
			for (int i = 1; i < 6; i++) if (gaps[i] < gaps[k]) k = i;
			float g = gaps[k] + r;
			push = k == 0 ? new Vector3(-g, 0, 0) : k == 1 ? new Vector3(g, 0, 0) : k == 2 ? new Vector3(0, -g, 0)
				: k == 3 ? new Vector3(0, g, 0) : k == 4 ? new Vector3(0, 0, -g) : new Vector3(0, 0, g);
			return true;
		}
	}
}
