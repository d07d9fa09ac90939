using UnityEngine;

/// <summary>
/// Base of the menu parts: follows the fade-in and fade-out of the MenuObject on its object or
/// nearest parent.
/// </summary>
public class GuiComponent : MonoBehaviour
{
	private MenuObject m_menu;

	protected virtual void Awake()
	{
		for (Transform t = transform; t != null && !m_menu; t = t.parent)
		{
			m_menu = t.GetComponent<MenuObject>();
		}
		if (m_menu)
		{
			m_menu.FadeInEvent += EvFadeIn;
			m_menu.FadeOutEvent += EvFadeOut;
		}
	}

	protected virtual void OnDestroy()
	{
		if (m_menu != null)
		{
			m_menu.FadeInEvent -= EvFadeIn;
			m_menu.FadeOutEvent -= EvFadeOut;
		}
	}

	protected virtual void EvFadeIn()
	{
	}

	protected virtual void EvFadeOut()
	{
	}
}
