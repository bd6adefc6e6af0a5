// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates, UnityEventBase and UnityEvent, with the inspector's
// persistent calls (a target object and a method name) that the host wires and Instantiate re-targets.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	/// <summary>
	/// Events that run their inspector-style persistent calls through the engine's reflection, then
	/// their runtime listeners. A runtime listener that throws surfaces wrapped in
	/// TargetInvocationException, because DynamicInvoke wraps it, unlike Unity's direct delegate
	/// call.
	/// </summary>
	public delegate void UnityAction();
	public delegate void UnityAction<A>(A first);
	public delegate void UnityAction<A, B>(A first, B second);
	public delegate void UnityAction<A, B, C>(A first, B second, C third);

	[Serializable]
	public abstract class UnityEventBase
	{
		[Serializable]
		internal class PersistentCall
		{
			public Object target;
			public string methodName;
			public object argument;
			public bool hasArgument;
		}

		internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
		[NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

		/// <summary>What the inspector stores: a call of target.methodName([argument]) that Instantiate re-targets into the clone.</summary>
		public void AddPersistentListener(Object target, string methodName)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}
		public void AddPersistentListener(Object target, string methodName, object argument)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });
		}
		public void RemoveAllListeners() { listeners.Clear(); }

		protected void InvokeAll()
		{
			foreach (PersistentCall call in persistentCalls.ToArray())
			{
				if (call.target == null) continue;
				object[] callArgs = call.hasArgument ? new[] { call.argument } : Array.Empty<object>();
				MethodInfo m = Engine.FindMethod(call.target.GetType(), call.methodName, callArgs.Length) ?? Engine.FindMethod(call.target.GetType(), call.methodName, 0);
				if (m == null) { Debug.LogError("UnityEvent: no method " + call.methodName + " on " + call.target); continue; }
				Engine.Call(call.target, m, m.GetParameters().Length == 0 ? null : callArgs);
			}
			foreach (Delegate d in listeners.ToArray()) d.DynamicInvoke();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction listener) { listeners.Add(listener); }
		public void RemoveListener(UnityAction listener) { listeners.Remove(listener); }
		public void Invoke() { InvokeAll(); }
	}
}
