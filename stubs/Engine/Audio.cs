// Stands in for the engine's audio: sources record what plays, nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		// Every clip started, in order, for the host to read.
		public static readonly List<AudioClip> played = new List<AudioClip>();

		public AudioClip clip;
		public float volume = 1f;
		bool m_Playing;
		float m_Start;

		// Plays for the clip's length, at least through the frame it started on.
		public bool isPlaying { get { return m_Playing && clip != null && Time.time <= m_Start + clip.length; } }

		public void Play()
		{
			if (clip == null)
				return;
			m_Playing = true;
			m_Start = Time.time;
			played.Add(clip);
		}

		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { played.Add(clip); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
