// Stand-in for the Unity engine: GameObject, the holder of components in the scene tree.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's GameObject: each object holds its Transform as its first component, joins a
	/// scene list unless built as an asset, and answers component queries by walking its own
	/// component list and its Transform's children, skipping destroyed components. CloneTree copies
	/// a whole tree, points the copies' references into the new tree, and then passes the copy to
	/// EngineLoop.RefreshTree.
	/// </summary>
	public sealed class GameObject : Object
	{
		// Every live object of the scene (prefab assets loaded through Resources are not in it).
		internal static readonly List<GameObject> s_sceneObjects = new List<GameObject>();

		internal readonly List<Component> _components = new List<Component>();
		private readonly Transform _transform;
		internal bool _activeSelf = true;
		internal bool _isAsset;
		private string _tag = "Untagged";

		// A stand-in for a prefab that no engine file describes: Find of a missing child makes it,
		// GetComponent of a missing component attaches it.
		public bool isPlaceholder;
		// The Resources path of the prefab that a placeholder and its copies stand for, for the
		// stand-ins of plug-ins that read a data file shipped there.
		public string placeholderPath;

		/// <summary>
		/// A plain field here takes any int, while Unity's layer setter rejects values outside 0 to
		/// 31 with an error.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			_isAsset = isAsset;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (!isAsset)
				s_sceneObjects.Add(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return _tag; }
			// Unity throws when a tag is not defined in its tag list; this setter stores any
			// string.
			set { _tag = value; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf)
					return false;
				Transform p = _transform._parent;
				return (object)p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			_activeSelf = value;
			EngineLoop.RefreshTree(this);
		}

		#region Components
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
				return _transform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c._gameObject = this;
			_components.Add(c);
			foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type req = ((RequireComponent)a).m_Type0;
				if (req != null && FindComponent(req) == null)
					AddComponent(req);
			}
			if (c is MonoBehaviour)
				EngineLoop.RefreshBehaviour((MonoBehaviour)c);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		// A placeholder attaches a component it is asked for and lacks.
		internal Component FindOrAttach(Type type)
		{
			Component c = FindComponent(type);
			// Unity's GetComponent gives null for a component the object lacks. Here a placeholder
			// attaches a new instance of any concrete Component type instead.
			if (c == null && isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				c = AddComponent(type);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)FindOrAttach(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return FindOrAttach(type);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && c.GetType().Name == type)
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in _components)
			{
				if (!c._destroyed && c is T)
					result.Add((T)(object)c);
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		private Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component found = SearchChildren(this, type, includeInactive);
			if (found == null && isPlaceholder)
				found = FindOrAttach(type);
			return found;
		}

		private static Component SearchChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return null;
			Component c = go.FindComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in go._transform._children)
			{
				c = SearchChildren(child.gameObject, type, includeInactive);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		private Component GetComponentInParent(Type type)
		{
			// Unity's GetComponentInParent skips inactive objects by default. This walk returns
			// the first match up the chain, whether its object is active or not.
			for (Transform t = _transform; (object)t != null; t = t._parent)
			{
				Component c = t.gameObject.FindComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			CollectChildren(this, includeInactive, result);
			return result.ToArray();
		}

		private static void CollectChildren<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go._components)
			{
				if (!c._destroyed && c is T)
					result.Add((T)(object)c);
			}
			foreach (Transform child in go._transform._children)
				CollectChildren(child.gameObject, includeInactive, result);
		}
		#endregion

		#region Find
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in s_sceneObjects.ToArray())
				{
					if (go._destroyed || (object)go._transform._parent != null || go.name != rootName)
						continue;
					if (slash < 0)
						return go.activeInHierarchy ? go : null;
					Transform t = go._transform.FindPath(path.Substring(slash + 1), false);
					if ((object)t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in s_sceneObjects)
			{
				if (!go._destroyed && go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}
		#endregion

		#region Destroy and clone
		internal override void DestroyNow()
		{
			if (_destroyed)
				return;
			foreach (Transform child in _transform._children.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in _components.ToArray())
			{
				if (c is MonoBehaviour)
					EngineLoop.EndBehaviour((MonoBehaviour)c);
			}
			Transform parent = _transform._parent;
			if ((object)parent != null)
				parent._children.Remove(_transform);
			_transform._parent = null;
			foreach (Component c in _components)
				c._destroyed = true;
			_destroyed = true;
			s_sceneObjects.Remove(this);
		}

		// Copies the tree of original: each component by a copy of its fields, references to objects
		// of the tree pointed at their copies. As the engine's serialization does, the copy gets its
		// own lists, arrays and [Serializable] objects (an NGUI button's click list among them), and
		// a delegate on a component of the tree calls the copy. Returns the copy of the root.
		internal static GameObject CloneTree(GameObject original, Component match, out Component matchClone)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> clones = new List<Component>();
			GameObject root = CopyNode(original, map, clones);
			root.name = original.name + "(Clone)";

			Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (Component c in clones)
				RemapFields(c, map, copies);

			matchClone = (object)match != null ? (Component)map[match] : null;
			EngineLoop.RefreshTree(root);
			return root;
		}

		private static GameObject CopyNode(GameObject src, Dictionary<Object, Object> map, List<Component> clones)
		{
			GameObject go = new GameObject(src.name, false);
			map[src] = go;
			go._activeSelf = src._activeSelf;
			go._tag = src._tag;
			go.layer = src.layer;
			go.isPlaceholder = src.isPlaceholder;
			go.placeholderPath = src.placeholderPath;
			go._transform.CopyLocal(src._transform);
			map[src._transform] = go._transform;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed)
					continue;
				Component copy = c.CloneShallow();
				copy._gameObject = go;
				go._components.Add(copy);
				map[c] = copy;
				clones.Add(copy);
			}
			foreach (Transform child in src._transform._children)
			{
				GameObject childCopy = CopyNode(child.gameObject, map, clones);
				childCopy._transform._parent = go._transform;
				go._transform._children.Add(childCopy._transform);
			}
			return go;
		}

		private static void RemapFields(Component c, Dictionary<Object, Object> map, Dictionary<object, object> copies)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				if (t.Assembly == typeof(GameObject).Assembly && t.Namespace == "UnityEngine" && (t == typeof(MonoBehaviour) || t == typeof(Behaviour)))
					continue;
				RemapDeclaredFields(c, t, map, copies);
			}
		}

		private static void RemapDeclaredFields(object owner, Type t, Dictionary<Object, Object> map, Dictionary<object, object> copies)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.FieldType.IsValueType || f.FieldType == typeof(string))
					continue;
				object value = f.GetValue(owner);
				object copy = CopyValue(value, map, copies);
				if (!ReferenceEquals(copy, value))
					f.SetValue(owner, copy);
			}
		}

		private static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		private static object CopyValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> copies)
		{
			if (value == null)
				return null;
			Object obj = value as Object;
			if ((object)obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			Delegate del = value as Delegate;
			if (del != null)
			{
				Object target = del.Target as Object;
				Object mapped;
				if ((object)target == null || del.GetInvocationList().Length != 1 || !map.TryGetValue(target, out mapped))
					return value;
				return Delegate.CreateDelegate(del.GetType(), mapped, del.Method);
			}

			Type type = value.GetType();
			bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			bool serializable = !type.IsValueType && type != typeof(string) && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false);
			if (!list && !type.IsArray && !serializable)
				return value;

			object copy;
			if (copies.TryGetValue(value, out copy))
				return copy;
			if (type.IsArray)
			{
				Array array = (Array)((Array)value).Clone();
				copies[value] = array;
				if (!type.GetElementType().IsValueType)
				{
					for (int i = 0; i < array.Length; i++)
						array.SetValue(CopyValue(array.GetValue(i), map, copies), i);
				}
				return array;
			}
			if (list)
			{
				System.Collections.IList items = (System.Collections.IList)Activator.CreateInstance(type);
				copies[value] = items;
				foreach (object item in (System.Collections.IList)value)
					items.Add(CopyValue(item, map, copies));
				return items;
			}
			copy = s_memberwiseClone.Invoke(value, null);
			copies[value] = copy;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				RemapDeclaredFields(copy, t, map, copies);
			return copy;
		}
		#endregion
	}
}
