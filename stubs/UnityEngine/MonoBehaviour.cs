// Stands in for UnityEngine.MonoBehaviour: Invoke by name and coroutines run by the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> mRoutines = new List<Coroutine>();
		internal List<Engine.Invocation> mInvokes = new List<Engine.Invocation>();

		public void Invoke(string method, float time) { InvokeRepeating(method, time, -1f); }
		public void InvokeRepeating(string method, float time, float repeatRate)
		{
			mInvokes.Add(new Engine.Invocation { method = method, at = Time.sTime + time, rate = repeatRate });
			Engine.sInvokers.Add(this);
		}
		public void CancelInvoke() { mInvokes.Clear(); }
		public void CancelInvoke(string method) { mInvokes.RemoveAll(i => i.method == method); }
		public bool IsInvoking(string method) { return mInvokes.Any(i => i.method == method); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			IEnumerator e = Engine.CallMethod(this, method, value) as IEnumerator;
			return e == null ? null : Engine.Start(this, e, method);
		}
		public void StopCoroutine(string method) { foreach (Coroutine c in mRoutines.Where(c => c.method == method).ToList()) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in mRoutines.ToList()) c.Stop(); }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public partial class AsyncOperation : YieldInstruction
	{
		internal bool mDone;
		public bool isDone { get { return mDone; } }
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object waitFor;
		internal double until;
		internal int frame;
		internal bool inEndOfFrame;
		internal bool done;
		internal Coroutine parent;

		internal void Stop()
		{
			done = true;
			owner.mRoutines.Remove(this);
		}

		// runs the routine to its next yield; on finish wakes the coroutine waiting for it
		internal void Step()
		{
			if (done) return;
			waitFor = null;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Engine.Error(e, owner); more = false; }
			if (done) return;
			if (!more)
			{
				Stop();
				if (parent != null && parent.waitFor == this) parent.Step();
				return;
			}
			object y = routine.Current;
			if (y is IEnumerator ie) y = Engine.Start(owner, ie, null);
			if (y is Coroutine c)
			{
				if (c.done) y = null;
				else c.parent = this;
			}
			if (y is WaitForSeconds w) until = Time.sTime + w.mSeconds;
			waitFor = y;
			frame = Time.frameCount;
			inEndOfFrame = Engine.sEndOfFrame;
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			bool later = Time.frameCount > frame;
			switch (waitFor)
			{
				case WaitForEndOfFrame _: return endOfFrame && (later || !inEndOfFrame);
				case WaitForSeconds _: return !endOfFrame && later && Time.Due(until);
				case Coroutine c: return false;
				case AsyncOperation a: return !endOfFrame && later && a.isDone;
				case WWW w: return !endOfFrame && later && w.isDone;
				default: return !endOfFrame && later;
			}
		}
	}
}
