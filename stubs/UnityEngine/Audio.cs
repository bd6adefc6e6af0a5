// Stand-in for the Unity engine (UnityEngine): AudioClip, AudioSource, AudioListener. No sound is made: what would be heard
// is logged ("Audio: play|one-shot|stop CLIP"); clips, volumes and play state are kept, and a source stops by itself when a
// non-looping clip has played its length (in unscaled time, as audio ignores Time.timeScale). Only what src/ and the host call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		AudioClip() { }
		internal float length { get; private set; }

		/// e.g. AudioClip.Create("click", 22050, 1, 44100, false) is a 0.5 s clip.
		public static AudioClip Create(string name, int sampleCount, int channelCount, int sampleRate, bool streamed)
		{
			return new AudioClip { name = name, length = sampleRate > 0 ? (float)sampleCount / sampleRate : 0f };
		}
	}

	public class AudioSource : Behaviour, IEngineAnimate
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		float vol = 1f;
		[NonSerialized] bool playing, awoken;
		[NonSerialized] float position;
		[NonSerialized] List<float> oneShots;

		public float volume { get { return vol; } set { vol = Math.Clamp(value, 0f, 1f); } }
		public bool isPlaying { get { return playing || (oneShots != null && oneShots.Count > 0); } }

		public void Play()
		{
			awoken = true;
			if (clip == null) return;
			playing = true; position = 0;
			Debug.Log("Audio: play " + clip.name + " (volume " + vol.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + ")");
		}
		public void Stop()
		{
			if (isPlaying) Debug.Log("Audio: stop " + clip?.name);
			playing = false; position = 0; oneShots?.Clear();
		}
		public void PlayOneShot(AudioClip shot)
		{
			if (shot == null || shot.length <= 0) return;
			(oneShots ??= new List<float>()).Add(shot.length);
			Debug.Log("Audio: one-shot " + shot.name);
		}

		void IEngineAnimate.EngineAnimate()
		{
			if (!awoken) { awoken = true; if (playOnAwake && clip != null) Play(); }
			float dt = Time.unscaledDeltaTime * Math.Abs(pitch);
			if (playing && clip != null)
			{
				position += dt;
				float len = clip.length;
				if (position >= len)
				{
					if (loop && len > 0) position %= len;
					else { playing = false; position = 0; }
				}
			}
			if (oneShots != null)
			{
				for (int i = 0; i < oneShots.Count; i++) oneShots[i] -= dt;
				oneShots.RemoveAll(x => x <= 0);
			}
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		static AudioListener() { Engine.Resetting += () => { volume = 1f; }; }
	}
}
