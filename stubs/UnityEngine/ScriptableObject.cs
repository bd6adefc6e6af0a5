// Stand-in for the Unity engine (UnityEngine): ScriptableObject data assets, and Resources.UnloadUnusedAssets.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Engine.Construct(type);
			so.name = string.Empty;
			Engine.CallMessage(so, "Awake");
			Engine.CallMessage(so, "OnEnable");
			return so;
		}
	}

	public static class Resources
	{
		/// <summary>Nothing is cached by the stand-in; the operation finishes on the next frame.</summary>
		public static AsyncOperation UnloadUnusedAssets() { return Engine.CompleteNextFrame(new AsyncOperation()); }
	}
}

namespace UnityEngine.Analytics
{
	using System.Collections.Generic;

	public enum AnalyticsResult { Ok = 0 }

	/// <summary>Unity Analytics: events are written to the log.</summary>
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics event: " + customEventName + " {" + string.Join(", ", eventData) + "}");
			return AnalyticsResult.Ok;
		}
	}
}
