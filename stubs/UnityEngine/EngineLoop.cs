// Stand-in for the Unity engine: the frame loop (messages to scripts, Invoke, coroutines, deferred Destroy, Time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public bool cancelled;
		}

		private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<Object> s_destroys = new List<Object>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

		private static bool s_inFrame;
		private static bool s_inEndOfFrame;

		// Exceptions thrown by scripts; the engine logs them and goes on with the frame.
		public static readonly List<Exception> Errors = new List<Exception>();

		public static void Run(int frames, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < frames; i++)
				Frame(deltaTime);
		}

		public static void Frame(float deltaTime)
		{
			// Time moves by the delta given (1/30 s a frame through Run by default), not by how
			// long the frame took as in Unity, and no FixedUpdate is ever sent, though Unity calls
			// it on a fixed step before Update.
			Time.Advance(deltaTime);
			s_inFrame = true;
			try
			{
				foreach (MonoBehaviour mb in LiveBehaviours())
				{
					if (mb._enableSent && !mb._started && !mb._destroyed)
					{
						mb._started = true;
						Send(mb, "Start");
					}
				}
				Triggers.Step();
				foreach (MonoBehaviour mb in LiveBehaviours())
				{
					if (mb._started && mb._enableSent && !mb._destroyed)
						Send(mb, "Update");
				}
				FireInvokes();
				StepCoroutines(false);
				foreach (MonoBehaviour mb in LiveBehaviours())
				{
					if (mb._started && mb._enableSent && !mb._destroyed)
						Send(mb, "LateUpdate");
				}
				// OnGUI is sent once a frame here, while Unity calls it at least once a frame and
				// again for each GUI event, layout and repaint among them.
				foreach (MonoBehaviour mb in LiveBehaviours())
				{
					if (mb._started && mb._enableSent && !mb._destroyed)
						Send(mb, "OnGUI");
				}
				s_inEndOfFrame = true;
				StepCoroutines(true);
				s_inEndOfFrame = false;
				ProcessDestroys();
				Input.EndFrame();
			}
			finally
			{
				s_inFrame = false;
				s_inEndOfFrame = false;
			}
		}

		// Destroys every object, drops every Invoke and coroutine and starts Time again.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_sceneObjects.ToArray())
			{
				if ((object)go.transform.parent == null)
					go.DestroyNow();
			}
			foreach (GameObject go in GameObject.s_sceneObjects.ToArray())
				go.DestroyNow();
			GameObject.s_sceneObjects.Clear();
			s_invokes.Clear();
			s_coroutines.Clear();
			s_destroys.Clear();
			Errors.Clear();
			Time.ResetTime();
			Resources.ClearCache();
			Camera.s_main = null;
			Input.ResetInput();
			Triggers.Clear();
			SceneManagement.SceneManager.ResetScene();
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.s_sceneObjects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go._components)
				{
					if (c is MonoBehaviour)
						list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		#region Messages
		private static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			(Type, string, int) key = (type, name, argCount);
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			s_methods[key] = found;
			return found;
		}

		// Calls a script method; an exception is reported and the frame goes on, as in the engine.
		private static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
				return null;
			}
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		// Sends a message by name; a message that returns IEnumerator (such as Start) runs as a coroutine.
		internal static void Send(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null)
				return;
			IEnumerator routine = Call(mb, m, null) as IEnumerator;
			if (routine != null && !mb._destroyed)
				StartCoroutine(mb, routine, name);
		}

		internal static bool SendMessageTo(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = value == null ? FindMethod(mb.GetType(), name, 0) : null;
			object[] args = null;
			if (m == null)
			{
				m = FindMethod(mb.GetType(), name, 1);
				args = new object[] { value };
			}
			if (m == null)
			{
				m = FindMethod(mb.GetType(), name, 0);
				args = null;
			}
			if (m == null)
				return false;
			IEnumerator routine = Call(mb, m, args) as IEnumerator;
			if (routine != null && !mb._destroyed && mb.gameObject.activeInHierarchy)
				StartCoroutine(mb, routine, name);
			return true;
		}

		internal static IEnumerator CallForCoroutine(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			return Call(mb, m, null) as IEnumerator;
		}
		#endregion

		#region Life cycle
		internal static void RefreshTree(GameObject go)
		{
			if (go._isAsset || go._destroyed)
				return;
			foreach (Component c in go._components.ToArray())
			{
				if (c is MonoBehaviour)
					RefreshBehaviour((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform._children.ToArray())
				RefreshTree(child.gameObject);
		}

		// Sends Awake (first activation), OnEnable or OnDisable so that the script's state follows
		// its object's activity and its enabled flag.
		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			GameObject go = mb.gameObject;
			if (mb._destroyed || (object)go == null || go._isAsset)
				return;
			if (go.activeInHierarchy && !mb._awoken)
			{
				mb._awoken = true;
				Send(mb, "Awake");
			}
			if (mb._destroyed)
				return;
			bool shouldRun = go.activeInHierarchy && mb.enabled;
			if (shouldRun && !mb._enableSent)
			{
				mb._enableSent = true;
				Send(mb, "OnEnable");
			}
			else if (!shouldRun && mb._enableSent)
			{
				mb._enableSent = false;
				Send(mb, "OnDisable");
			}
			if (!go.activeInHierarchy)
				StopCoroutines(mb, c => true);
		}

		internal static void EndBehaviour(MonoBehaviour mb)
		{
			if (mb._destroyed)
				return;
			if (mb._enableSent)
			{
				mb._enableSent = false;
				Send(mb, "OnDisable");
			}
			if (mb._awoken)
				Send(mb, "OnDestroy");
			StopCoroutines(mb, c => true);
			CancelInvoke(mb, null);
		}

		internal static void ScheduleDestroy(Object obj)
		{
			s_destroys.Add(obj);
		}

		private static void ProcessDestroys()
		{
			Object[] due = s_destroys.ToArray();
			s_destroys.Clear();
			foreach (Object o in due)
			{
				if (!o._destroyed)
					o.DestroyNow();
			}
		}
		#endregion

		#region Invoke
		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			s_invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			foreach (InvokeEntry e in s_invokes)
			{
				if (ReferenceEquals(e.target, target) && (method == null || e.method == method))
					e.cancelled = true;
			}
			s_invokes.RemoveAll(e => e.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return s_invokes.Exists(e => !e.cancelled && ReferenceEquals(e.target, target) && (method == null || e.method == method));
		}

		private static void FireInvokes()
		{
			List<InvokeEntry> due = s_invokes.FindAll(e => e.time <= Time.time);
			due.Sort((a, b) => a.time.CompareTo(b.time));
			foreach (InvokeEntry e in due)
			{
				if (e.cancelled)
					continue;
				if (e.target._destroyed)
				{
					s_invokes.Remove(e);
					continue;
				}
				s_invokes.Remove(e);
				MethodInfo m = FindMethod(e.target.GetType(), e.method, 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
					continue;
				}
				Call(e.target, m, null);
			}
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (ReferenceEquals(c._owner, owner) && !c._done && which(c))
					Stop(c);
			}
		}

		private static void Stop(Coroutine c)
		{
			c._done = true;
			s_coroutines.Remove(c);
			if (c._child != null && !c._child._done)
				Stop(c._child);
		}

		// Runs the routine to its next yield and notes what it waits for.
		private static void Advance(Coroutine c)
		{
			while (!c._done)
			{
				bool more;
				try
				{
					more = c._routine.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					more = false;
				}
				if (c._done)
					return;
				if (!more)
				{
					Finish(c);
					return;
				}
				object y = c._routine.Current;
				c._waitFor = y;
				c._child = null;
				c._resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds)
					c._resumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				else if (y is WaitForEndOfFrame)
					c._resumeFrame = s_inFrame && !s_inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
				else if (y is Coroutine)
				{
					if (((Coroutine)y)._done)
						continue;
					((Coroutine)y)._waiters.Add(c);
				}
				else if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					Coroutine child = new Coroutine(c._owner, (IEnumerator)y, null);
					s_coroutines.Add(child);
					c._child = child;
					c._waitFor = child;
					child._waiters.Add(c);
					Advance(child);
					if (child._done)
						continue;
				}
				return;
			}
		}

		private static void Finish(Coroutine c)
		{
			c._done = true;
			s_coroutines.Remove(c);
			foreach (Coroutine w in c._waiters.ToArray())
			{
				if (!w._done && ReferenceEquals(w._waitFor, c))
					Advance(w);
			}
			c._waiters.Clear();
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c._waitFor;
			if (y is WaitForEndOfFrame)
				return endOfFrame && Time.frameCount >= c._resumeFrame;
			if (endOfFrame)
				return false;
			if (y is Coroutine)
				return ((Coroutine)y)._done;
			if (Time.frameCount < c._resumeFrame)
				return false;
			if (y is WaitForSeconds)
				return Time.time >= c._resumeTime;
			if (y is CustomYieldInstruction)
				return !((CustomYieldInstruction)y).keepWaiting;
			if (y is AsyncOperation)
				return ((AsyncOperation)y).isDone;
			return true;
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c._done)
					continue;
				if (c._owner._destroyed)
				{
					Stop(c);
					continue;
				}
				if (Ready(c, endOfFrame))
					Advance(c);
			}
		}
		#endregion
	}
}
