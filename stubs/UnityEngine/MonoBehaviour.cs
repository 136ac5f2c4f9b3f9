// Stand-in for the Unity engine: MonoBehaviour, the script component (messages, Invoke, coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _enableSent;
		internal bool _started;

		internal override Component CloneShallow()
		{
			MonoBehaviour copy = (MonoBehaviour)base.CloneShallow();
			copy._awoken = false;
			copy._enableSent = false;
			copy._started = false;
			return copy;
		}

		#region Invoke
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.IsInvoking(this, methodName);
		}
		#endregion

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = EngineLoop.CallForCoroutine(this, methodName);
			if (routine == null)
				return null;
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this, c => true);
		}
		#endregion
	}
}
