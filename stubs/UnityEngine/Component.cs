// Stand-in for the Unity engine: Component and Behaviour, the parts attached to a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return (object)_gameObject == null ? null : _gameObject.transform; }
		}

		public override string name
		{
			get { return (object)_gameObject == null ? base.name : _gameObject.name; }
			set
			{
				if ((object)_gameObject == null)
					base.name = value;
				else
					_gameObject.name = value;
			}
		}

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return _gameObject.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return _gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return _gameObject.GetComponentInParent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return _gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		// Copy made by Instantiate: the same field values, a fresh engine state.
		internal virtual Component CloneShallow()
		{
			// MemberwiseClone leaves reference fields on the original's objects, while Unity's
			// Instantiate points references into the cloned hierarchy at the copies.
			Component copy = (Component)MemberwiseClone();
			copy._destroyed = false;
			return copy;
		}

		internal override void DestroyNow()
		{
			if (_destroyed)
				return;
			if (this is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (this is MonoBehaviour)
				EngineLoop.EndBehaviour((MonoBehaviour)this);
			if ((object)_gameObject != null)
				_gameObject._components.Remove(this);
			_destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (this is MonoBehaviour && !_destroyed)
					EngineLoop.RefreshBehaviour((MonoBehaviour)this);
			}
		}

		internal bool isActiveAndEnabled
		{
			get { return _enabled && (object)gameObject != null && gameObject.activeInHierarchy; }
		}
	}
}
