using UnityEngine;
using System.Collections;

/// <summary>
/// Full-screen colour over the view (its renderer's material colour): fades and flashes in real
/// time, so it also runs while the game is paused.
/// </summary>
public class CameraFX : MonoBehaviour
{
	public float fadeTime = 0.5f;

	private Color m_color = Color.black;	// a scene starts covered, as the one before faded out
	private bool m_audioFade;

	public void SetColor(Color color)
	{
		StopAllCoroutines();
		Apply(color);
	}

	public void FadeOut_Color(Callback callback, Color color)
	{
		Fade(color, m_color.a, 1.0f, fadeTime, callback);
	}

	public void FadeIn_Color(Callback callback, Color color)
	{
		Fade(color, 1.0f, 0.0f, fadeTime, callback);
	}

	public void FadeIn(Callback callback)
	{
		Fade(m_color, m_color.a, 0.0f, fadeTime, callback);
	}

	public void Flash(Color color, float time)
	{
		Fade(color, 1.0f, 0.0f, time, null);
	}

	/// <summary>
	/// With audio fade on, the sound fades out with the picture.
	/// </summary>
	public void EnableAudioFade(bool enable)
	{
		m_audioFade = enable;
	}

	void Fade(Color color, float from, float to, float time, Callback callback)
	{
		StopAllCoroutines();
		StartCoroutine(FadeC(color, from, to, time, callback));
	}

	IEnumerator FadeC(Color color, float from, float to, float time, Callback callback)
	{
		float start = Time.realtimeSinceStartup;
		float t;
		while ((t = (Time.realtimeSinceStartup - start) / time) < 1.0f)
		{
			color.a = Mathf.Lerp(from, to, t);
			Apply(color);
			yield return null;
		}
		color.a = to;
		Apply(color);

		if (callback != null)
		{
			callback();
		}
	}

	void Apply(Color color)
	{
		// a fade-in always brings the sound back
		if (m_audioFade || color.a < m_color.a)
		{
			AudioListener.volume = GameSettings.masterVolume * (1.0f - color.a);
		}
		m_color = color;
		if (renderer)
		{
			renderer.enabled = color.a > 0.0f;
			renderer.material.color = color;
		}
	}
}
