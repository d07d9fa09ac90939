/*
 * Plays one clip out of a set. Init swaps each clip for AudioManager's shared copy by name.
 * PlayIndex skips indices out of range, and with no source plays the clip at the origin.
 */
using UnityEngine;
using System;

/// <summary>
/// A set of clips played at random or by index.
/// </summary>
[Serializable]
public class CustomAudioSourceData
{
	public bool playOnAwake;
	public AudioClip[] clips;

	public void Init(AudioSource source)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			AudioManager.LoadSFX(ref clips[i]);
		}
	}

	public void PlayRandom(AudioSource source)
	{
		// With no clips, Range(0, 0) returns 0, which PlayIndex then rejects.
		PlayIndex(source, UnityEngine.Random.Range(0, clips.Length));
	}

	public void PlayIndex(AudioSource source, int idx)
	{
		if (idx < 0 || idx >= clips.Length)
		{
			return;
		}
		if (source)
		{
			source.clip = clips[idx];
			source.Play();
		}
		else
		{
			AudioSource.PlayClipAtPoint(clips[idx], Vector3.zero);
		}
	}

	public void PlayClipAtPoint(Vector3 position)
	{
		if (clips.Length > 0)
		{
			AudioSource.PlayClipAtPoint(clips[UnityEngine.Random.Range(0, clips.Length)], position);
		}
	}
}
