// Stand-in for the Unity engine (UnityEngine): Time — scaled and unscaled clocks the host advances frame by frame.
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static int captureFramerate { get; set; }
		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}
	}
}
