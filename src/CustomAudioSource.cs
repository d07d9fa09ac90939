/*
 * Plays sounds from a serialized data object through this object's AudioSource, or at the world
 * origin when there is none. The data is set up in Awake so that Start can play it at once.
 */
using UnityEngine;
using System;

[Serializable]
public class CustomAudioSource : MonoBehaviour
{
    public CustomAudioSourceData data;

    void Awake()
    {
        data.Init(audio);
    }

    // Use this for initialization
    void Start()
    {
        if (data.playOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        if (audio)
        {
            data.PlayRandom(audio);
        }
        else
        {
            data.PlayClipAtPoint(Vector3.zero);
        }
    }

    void PlayIdx1()
    {
        PlayIdx(0);
    }

    void PlayIdx2()
    {
        PlayIdx(1);
    }

    void PlayIdx3()
    {
        PlayIdx(2);
    }

    void PlayIdx4()
    {
        PlayIdx(3);
    }

    void PlayIdx5()
    {
        PlayIdx(4);
    }

    void PlayIdx(int idx)
    {
        if (audio)
        {
            // Stops and clears the current clip so that the indexed sound replaces it.
            audio.Stop();
            audio.clip = null;
        }

        data.PlayIndex(audio, idx);
    }
}
