using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shares one copy of each sound effect (by name) until the scene is left.
/// </summary>
public static class AudioManager
{
	private static Dictionary<string, AudioClip> ms_clips = new Dictionary<string, AudioClip>();

	public static void LoadSFX(ref AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		AudioClip loaded;
		if (ms_clips.TryGetValue(clip.name, out loaded) && loaded != null)
		{
			clip = loaded;
		}
		else
		{
			ms_clips[clip.name] = clip;
		}
	}

	public static void Clear()
	{
		ms_clips.Clear();
	}
}
