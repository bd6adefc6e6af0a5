using System;
using UnityEngine;

namespace com.lantavik.gamemgmt
{
	/// <summary>
	/// One named sound or theme of the AudioManager. The manager gives it an AudioSource at start,
	/// set from clip, volume, pitch and loop, and marks whether it is a theme. channel is the theme
	/// channel it was last played in.
	/// </summary>
	[Serializable]
	public class AudioManagerClip
	{
		public string name = string.Empty;
		public AudioClip clip;
		[Range(0f, 1f)]
		public float volume = 1f;
		[Range(0.1f, 3f)]
		public float pitch = 1f;
		public bool loop = false;
		public int channel = 0;

		[HideInInspector]
		public bool isTheme = false;
		[HideInInspector]
		public AudioSource source;
	}
}
