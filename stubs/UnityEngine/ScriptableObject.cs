// Stand-in for the Unity engine (UnityEngine, UnityEngine.Analytics): ScriptableObject data assets, Resources and Analytics.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var so = (T)Engine.Construct(typeof(T));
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

	/// <summary>Unity Analytics: events are written to the log.</summary>
	public static class Analytics
	{
		public static void CustomEvent(string eventName, IDictionary<string, object> fields)
		{
			Debug.Log("Analytics event: " + eventName + " {" + string.Join(", ", fields) + "}");
		}
	}
}
