using UnityEngine;

/// <summary>
/// The broken padlock of a world being unlocked: darkens the menu around it while it lives.
/// </summary>
public class PadlockDestroyed : MonoBehaviour
{
	public Color darkColor = new Color(0.25f, 0.25f, 0.25f, 1.0f);

	private Color m_normalColor;
	private bool m_darken;

	public void ScreenDarken(bool force)
	{
		m_normalColor = RenderSettings.ambientLight;
		m_darken = true;
		if (force)
		{
			SetAmbient(darkColor);
		}
	}

	void Update()
	{
		if (m_darken)
		{
			SetAmbient(Color.Lerp(RenderSettings.ambientLight, darkColor, 0.1f));
		}
	}

	void OnDestroy()
	{
		if (m_darken)
		{
			SetAmbient(m_normalColor);
		}
	}

	void SetAmbient(Color color)
	{
		RenderSettings.ambientLight = color;
		if (MenuManager.instance)
		{
			MenuManager.instance.SetAmbientColor(color);
		}
	}
}
