// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal readonly string _methodName;
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();
		internal object _waitFor;
		internal Coroutine _child;
		internal int _resumeFrame;
		internal float _resumeTime;
		internal bool _done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			_owner = owner;
			_routine = routine;
			_methodName = methodName;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Only isDone is kept, and only the engine sets it through _isDone; Unity's AsyncOperation
		/// also has progress and a completed event.
		/// </summary>
		internal bool _isDone;

		public bool isDone
		{
			get { return _isDone; }
		}
	}
}
