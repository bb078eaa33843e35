// Plain stand-in for the Unity engine (not the engine): MonoBehaviour, coroutines and yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// Resumes when this much game time has passed.
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Resumes after the next fixed step.
	public class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int resumeFrame;
		internal double until;
		internal bool fixedWait;
		internal Coroutine waitOn;	// a nested coroutine
		internal Coroutine waiter;	// who waits on this one

		internal Coroutine()
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result;
			if (!Engine.Call(this, methodName, value, out result) || !(result is IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartRoutine(this, (IEnumerator)result, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName); }

		public void StopAllCoroutines() { Engine.StopRoutines(this, null); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public void CancelInvoke() { Engine.CancelInvokes(this); }

		public static void print(object message) { Debug.Log(message); }
	}
}
