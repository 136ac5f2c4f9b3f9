// Stand-in for the Unity engine: Transform, the place of an object in the scene tree (parent, children, position).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		private Vector3 _localPosition = Vector3.zero;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		internal void CopyLocal(Transform src)
		{
			_localPosition = src._localPosition;
			_localRotation = src._localRotation;
			_localScale = src._localScale;
		}

		#region Tree
		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent))
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if ((object)_parent != null)
				_parent._children.Remove(this);
			_parent = p;
			if ((object)p != null)
				p._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineLoop.RefreshTree(gameObject);
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		// A placeholder makes the children it lacks up to the index (named by their place).
		public Transform GetChild(int index)
		{
			while (gameObject.isPlaceholder && _children.Count <= index)
				FindPath(_children.Count.ToString(), true);
			return _children[index];
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; (object)t != null; t = t._parent)
			{
				if (ReferenceEquals(t, p))
					return true;
			}
			return false;
		}

		public Transform Find(string n)
		{
			return FindPath(n, true);
		}

		public Transform FindChild(string n)
		{
			return FindPath(n, true);
		}

		// Each part of the path names a direct child; a placeholder makes the children it lacks.
		internal Transform FindPath(string path, bool makeOnPlaceholder)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in t._children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					if (!makeOnPlaceholder || !t.gameObject.isPlaceholder)
						return null;
					GameObject made = new GameObject(part, t.gameObject._isAsset);
					made.isPlaceholder = true;
					made.transform._parent = t;
					t._children.Add(made.transform);
					EngineLoop.RefreshTree(made);
					next = made.transform;
				}
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return _children.ToArray().GetEnumerator();
		}
		#endregion

		#region Position
		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position
		{
			get { return (object)_parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)_parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get
			{
				if ((object)_parent == null)
					return _localScale;
				// This is only the product of the local scales up the chain, with rotation
				// ignored; Unity folds parent rotations into this value, so results differ under
				// rotated parents with non-uniform scale.
				return Vector3.Scale(_parent.lossyScale, _localScale);
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return (object)_parent == null ? v : _parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = (object)_parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(_localRotation) * (local - _localPosition);
			return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}

		private static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
		#endregion
	}
}
