// Stand-in for the NGUI widget kit: EventDelegate, a callback or a method named on a MonoBehaviour, called with its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Serializable, as NGUI's is, so that an instantiated copy gets delegates of its own.
[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		public Type expectedType = typeof(void);

		object _value;
		bool _hasValue;

		public Parameter()
		{
		}

		public Parameter(UnityEngine.Object obj, string field)
		{
			this.obj = obj;
			this.field = field;
		}

		public Parameter(object val)
		{
			value = val;
		}

		// A set value wins; otherwise the named field or property of obj, or obj itself.
		public object value
		{
			get
			{
				if (_hasValue)
					return _value;

				if (obj != null && !string.IsNullOrEmpty(this.field))
				{
					Type t = obj.GetType();
					FieldInfo fi = t.GetField(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (fi != null)
						return fi.GetValue(obj);

					PropertyInfo pi = t.GetProperty(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (pi != null)
						return pi.GetValue(obj, null);
				}
				return obj;
			}
			set
			{
				_value = value;
				_hasValue = true;
			}
		}

		public Type type
		{
			get
			{
				object v = value;
				return v != null ? v.GetType() : expectedType;
			}
		}
	}

	public delegate void Callback();

	static readonly Parameter[] _noParameters = new Parameter[0];

	MonoBehaviour _target;
	string _methodName;
	Callback _callback;
	MethodInfo _method;
	Parameter[] _parameters = _noParameters;

	public bool oneShot = false;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		Set(call);
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	public MonoBehaviour target
	{
		get { return _target; }
		set { Set(value, _methodName); }
	}

	public string methodName
	{
		get { return _methodName; }
		set { Set(_target, value); }
	}

	// One entry for each argument of the named method, filled in by the caller before Execute.
	public Parameter[] parameters
	{
		get { return _parameters; }
	}

	public bool isValid
	{
		get { return _callback != null || (_target != null && _method != null); }
	}

	public void Set(Callback call)
	{
		Clear();
		if (call == null)
			return;

		_callback = call;
		_target = call.Target as MonoBehaviour;
		_methodName = call.Method.Name;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		_target = target;
		_methodName = methodName;

		if (target == null || string.IsNullOrEmpty(methodName))
			return;

		_method = FindMethod(target.GetType(), methodName);
		if (_method == null)
		{
			Debug.Log("EventDelegate: " + target.GetType() + " has no method " + methodName);
			return;
		}

		ParameterInfo[] infos = _method.GetParameters();
		_parameters = new Parameter[infos.Length];
		for (int i = 0; i < infos.Length; ++i)
		{
			_parameters[i] = new Parameter();
			_parameters[i].expectedType = infos[i].ParameterType;
		}
	}

	public void Clear()
	{
		_target = null;
		_methodName = null;
		_callback = null;
		_method = null;
		_parameters = _noParameters;
	}

	public bool Execute()
	{
		if (_callback != null)
		{
			_callback();
			return true;
		}

		if (_target == null || _method == null)
			return false;

		object[] args = null;
		if (_parameters.Length > 0)
		{
			args = new object[_parameters.Length];
			for (int i = 0; i < _parameters.Length; ++i)
				args[i] = _parameters[i] != null ? _parameters[i].value : null;
		}

		try
		{
			_method.Invoke(_target, args);
		}
		catch (TargetInvocationException e)
		{
			// Invoke wraps an exception thrown by the called method in a
			// TargetInvocationException; this stub rethrows the inner exception instead, with its
			// stack trace kept, so callers and EngineLoop.Errors see the method's own exception.
			// NGUI lets the wrapper through.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (mi.Name == name)
					return mi;
			}
		}
		return null;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback)
		{
			Callback call = (Callback)obj;
			if (call.Equals(_callback))
				return true;
			return _target != null && ReferenceEquals(call.Target, _target) && call.Method.Name == _methodName;
		}

		EventDelegate del = obj as EventDelegate;
		if (del != null)
		{
			if (del._callback != null || _callback != null)
				return del._callback != null && del._callback.Equals(_callback);
			return ReferenceEquals(del._target, _target) && del._methodName == _methodName;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return _methodName != null ? _methodName.GetHashCode() : 0;
	}

	public override string ToString()
	{
		if (_target != null)
			return _target.GetType() + "/" + _methodName;
		return _callback != null ? _methodName : "[delegate]";
	}

	#region Lists

	// Calls each delegate of the list in order; one-shot delegates leave the list once called. An
	// exception in one is logged and kept in EngineLoop.Errors, as the engine does with a script's,
	// and the rest still run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;

		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try
				{
					del.Execute();
				}
				catch (Exception e)
				{
					EngineLoop.Errors.Add(e);
					Debug.LogException(e);
				}

				// The callee may have changed the list.
				if (i >= list.Count)
					break;
				if (list[i] != del)
					continue;

				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return null;

		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null)
			return;

		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
			return null;

		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(callback))
				return existing;
		}

		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		Add(list, ev, ev != null && ev.oneShot);
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null)
			return;

		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(ev))
				return;
		}

		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;

		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null)
			return false;

		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(ev))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	#endregion
}
