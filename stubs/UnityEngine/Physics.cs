// Stand-in for the Unity engine: colliders, rigid bodies and trigger messages (no forces are simulated).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// World bounds of the box, with the object's position and scale (rotation not counted).
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 s = Vector3.Scale(size, new Vector3(System.Math.Abs(scale.x), System.Math.Abs(scale.y), System.Math.Abs(scale.z)));
				return new Bounds(transform.TransformPoint(center), s);
			}
		}
	}

	// What a ray hit; no rays are cast, so it holds what it is given.
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}

	}

	public sealed class Rigidbody : Component
	{
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
	}
}

namespace UnityEngine
{
	// Trigger messages, as the engine's physics step sends them: when the bounds of two enabled colliders
	// on active objects come to overlap (one a trigger, one with a Rigidbody), OnTriggerEnter(other) goes
	// to the scripts of each side, OnTriggerExit(other) when they part. No forces are simulated.
	internal static class Triggers
	{
		private static readonly Dictionary<long, Collider[]> s_touching = new Dictionary<long, Collider[]>();

		internal static void Step()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in GameObject.s_sceneObjects)
			{
				if (go._destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go._components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled)
						colliders.Add(col);
				}
			}

			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					if (!a.isTrigger && !b.isTrigger)
						continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null)
						continue;
					if (!a.bounds.Intersects(b.bounds))
						continue;
					long key = Key(a, b);
					now.Add(key);
					if (!s_touching.ContainsKey(key))
					{
						Collider[] pair = new[] { a, b };
						s_touching[key] = pair;
						entered.Add(pair);
					}
				}
			}

			List<Collider[]> exited = new List<Collider[]>();
			foreach (KeyValuePair<long, Collider[]> kv in new List<KeyValuePair<long, Collider[]>>(s_touching))
			{
				if (now.Contains(kv.Key))
					continue;
				s_touching.Remove(kv.Key);
				// A side that was destroyed, deactivated or disabled gets no exit message, as in the engine.
				if (Alive(kv.Value[0]) && Alive(kv.Value[1]))
					exited.Add(kv.Value);
			}

			foreach (Collider[] pair in exited)
			{
				Send(pair[0], "OnTriggerExit", pair[1]);
				Send(pair[1], "OnTriggerExit", pair[0]);
			}
			foreach (Collider[] pair in entered)
			{
				Send(pair[0], "OnTriggerEnter", pair[1]);
				Send(pair[1], "OnTriggerEnter", pair[0]);
			}
		}

		private static bool Alive(Collider c)
		{
			return !c._destroyed && c.enabled && (object)c.gameObject != null && !c.gameObject._destroyed && c.gameObject.activeInHierarchy;
		}

		private static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID();
			int y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		// To every script of the collider's object (disabled ones too, as in the engine) and of its Rigidbody's object.
		private static void Send(Collider target, string message, Collider other)
		{
			if (!Alive(target) || !Alive(other))
				return;
			GameObject go = target.gameObject;
			Rigidbody body = target.attachedRigidbody;
			SendTo(go, message, other);
			if (body != null && !ReferenceEquals(body.gameObject, go))
				SendTo(body.gameObject, message, other);
		}

		private static void SendTo(GameObject go, string message, Collider other)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					EngineLoop.SendMessageTo(mb, message, other);
			}
		}

		internal static void Clear()
		{
			s_touching.Clear();
		}
	}
}
