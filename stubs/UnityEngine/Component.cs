// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour and SendMessageOptions — component lookup,
// messages by name, enabled state, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { DontRequireReceiver }

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; } }
		public bool CompareTag(string wanted) { return go.CompareTag(wanted); }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool alsoInactive = false) { return go.GetComponentInChildren<T>(alsoInactive); }
		public T[] GetComponentsInChildren<T>(bool alsoInactive = false) { return go.GetComponentsInChildren<T>(alsoInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string method, object value, SendMessageOptions receiverRule) { go.SendMessage(method, value, receiverRule); }
		internal bool SendMessageArgs(string method, params object[] args) { return go.SendMessageArgs(method, args); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				Engine.OnEnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy && !destroyed; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, onEnableCalled;
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object line) { Debug.Log(line); }

		// ---- Coroutines ----
		public Coroutine StartCoroutine(IEnumerator steps) { return StartCoroutine(steps, null); }
		Coroutine StartCoroutine(IEnumerator steps, string routineName)
		{
			if (go == null || !go.activeInHierarchy || destroyed)
			{
				Debug.LogError("No coroutine runs on " + name + ": its object is inactive");
				return null;
			}
			var co = new Coroutine(this, steps, routineName);
			coroutines.Add(co);
			Engine.coroutines.Add(co);
			co.Advance();
			return co;
		}
		public Coroutine StartCoroutine(string routineName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), routineName, 0);
			return StartCoroutine((IEnumerator)m.Invoke(this, null), routineName);
		}
		public void StopCoroutine(string routineName) { foreach (var co in coroutines.ToArray()) if (co.methodName == routineName) co.Stop(); }
		public void StopCoroutine(Coroutine running) { if (running != null && running.owner == this) running.Stop(); }
		public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }

		// ---- Invoke (scaled time) ----
		public void Invoke(string method, float delay)
		{
			Engine.invocations.Add(new Engine.Invocation { owner = this, methodName = method, at = Time.time + delay });
		}
	}
}
