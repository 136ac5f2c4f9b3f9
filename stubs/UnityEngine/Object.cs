// Stand-in for the Unity engine: Object, the base of everything the engine owns (names, destroy, instantiate, null semantics).
using System;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId;

		internal bool _destroyed;
		private string _name = "";
		private readonly int _instanceId = ++s_nextId;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID()
		{
			return _instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		// A destroyed object compares equal to null and tests false, as the engine's do.
		private static bool IsNull(Object o)
		{
			return (object)o == null || o._destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return IsNull(this);
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return _instanceId;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				EngineLoop.ScheduleDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				obj.DestroyNow();
		}

		// Ends the object's life; GameObject and Component send OnDisable/OnDestroy first.
		internal virtual void DestroyNow()
		{
			_destroyed = true;
		}

		// No scene is ever unloaded here, so every object already outlives a scene change.
		public static void DontDestroyOnLoad(Object target)
		{
		}

		// A GameObject is copied with its tree (see GameObject.CloneTree); a component with the tree of its object.
		public static T Instantiate<T>(T original) where T : Object
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component match;
			if (original is GameObject)
				return (T)(Object)GameObject.CloneTree((GameObject)(Object)original, null, out match);
			if (original is Component)
			{
				GameObject.CloneTree(((Component)(Object)original).gameObject, (Component)(Object)original, out match);
				return (T)(Object)match;
			}
			Object copy = (Object)original.MemberwiseClone();
			copy._destroyed = false;
			copy.name = original.name + "(Clone)";
			return (T)copy;
		}
	}
}
