// Stand-in for the Unity engine (UnityEngine): Coroutine, AsyncOperation and the yield instructions the scripts wait on
// (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float delay) { seconds = delay; }
	}

	public sealed class WaitForEndOfFrame { }
	public sealed class WaitForFixedUpdate { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>Waits on unscaled time, which the host advances frame by frame.</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		/// <summary>
		/// The deadline is fixed at construction, so an instance made early or yielded again waits
		/// from then; Unity's starts counting at its first check and resets once done.
		/// </summary>
		public WaitForSecondsRealtime(float delay) { until = Time.unscaledTime + delay; }
		public override bool keepWaiting { get { return Time.unscaledTime < until; } }
	}

	public class AsyncOperation
	{
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		internal void Complete()
		{
			progress = 1f;
			isDone = true;
		}
	}

	public sealed class Coroutine
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Until }

		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Wait wait;
		internal int resumeFrame;
		internal float resumeTime;
		internal Func<bool> until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready(Wait phase)
		{
			if (done || Time.frameCount < resumeFrame) return false;
			switch (wait)
			{
				case Wait.Seconds: return phase == Wait.Frame && Time.time >= resumeTime;
				case Wait.Until: return phase == Wait.Frame && until();
				default: return wait == phase;
			}
		}

		/// <summary>Runs the routine until its next yield; a yielded IEnumerator runs nested at once.</summary>
		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.ReportException(e); Stop(); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				resumeFrame = Time.frameCount + 1;
				// Other values, an AsyncOperation included, wait one frame here; Unity holds a
				// coroutine that yields an AsyncOperation until the operation is done.
				wait = Wait.Frame;
				if (y is WaitForSeconds ws) { wait = Wait.Seconds; resumeTime = Time.time + ws.seconds; }
				else if (y is WaitForEndOfFrame) { wait = Wait.EndOfFrame; if (!Engine.pastEndOfFrame) resumeFrame = Time.frameCount; }
				else if (y is WaitForFixedUpdate) wait = Wait.FixedUpdate;
				else if (y is Coroutine co) { wait = Wait.Until; until = () => co.done; resumeFrame = Time.frameCount; }
				return;
			}
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}
	}
}
