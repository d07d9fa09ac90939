using UnityEngine;
using System.Collections;

public enum ButtonType
{
	None, Info, Show, Hide, Back, Play, Options, News, Quit, Achievements, Leaderboards, GetFull, World, Dot, Classic,
	Unlock, UnlockAll, Trailer, Level, Scores, Share, Restart, SwitchLanguage, RestoreIAP, Facebook, Twitter, Pause,
	Next, UpgradeBall, SkipLevel, Powerup, Credits
}

public enum HandleTouch { Released, Pressed, ReleasedSpecial }

public enum MenuType
{
	Main, SelectWorld, SelectLevel, Options, Info, UnlockWorlds,
	GUIMain, GUIPause, GUISuccess, GUIFailed, GUIBalls, GUITutorial, GUIUnlocked
}

public enum MenuSlideState { None, Horizontal, Vertical }

public enum eLepyVertical { Brak, Gora, Dol }

public enum eLepyHorizontal { Brak, Lewo, Prawo }

/// <summary>
/// A touchable menu button; MenuManager reads its data and runs its handler.
/// </summary>
public class MenuButton : MonoBehaviour
{
	public ButtonType buttonType;
	public HandleTouch handleTouch;
	public bool locked;
	public int intValue;
	public MenuObject activateMenu;
	public float delay;
	public float animationTimeModifier = 1.0f;
	public bool ignorePressAnim;
	public bool ignorePressSfx;
	public AudioClip customSfx;

	private Vector3 m_startPosition;
	private int m_pushFrames;
	private bool m_pushing;

	void Awake()
	{
		m_startPosition = transform.localPosition;
		AudioManager.LoadSFX(ref customSfx);
	}

	/// <summary>
	/// Called every frame the button is held: keeps it pressed in, and it comes back once the
	/// calls stop.
	/// </summary>
	public void Push()
	{
		m_pushFrames = 2;
		if (!m_pushing)
		{
			StartCoroutine(PushC());
		}
	}

	IEnumerator PushC()
	{
		m_pushing = true;
		MenuManager menu = MenuManager.instance;
		Vector3 pressed = m_startPosition + Vector3.forward * menu.pressAnimDepth;
		Vector3 velocity = Vector3.zero;
		while (m_pushFrames > 0 || (transform.localPosition - m_startPosition).sqrMagnitude > 0.00001f)
		{
			if (m_pushFrames > 0)
			{
				m_pushFrames--;
				transform.localPosition = Vector3.Lerp(transform.localPosition, pressed, menu.pressAnimSpeed);
			}
			else
			{
				transform.localPosition = Vector3.SmoothDamp(transform.localPosition, m_startPosition, ref velocity, menu.releaseAnimSpeed);
			}
			yield return null;
		}
		transform.localPosition = m_startPosition;
		m_pushing = false;
	}

	public void PlayCustomSfx()
	{
		AudioSource.PlayClipAtPoint(customSfx, Vector3.zero);
	}

	/// <summary>
	/// Slides in the menu this button activates.
	/// </summary>
	public void Show()
	{
		if (activateMenu)
		{
			GuiPause gui = activateMenu.GetComponent<GuiPause>();
			if (gui)
			{
				gui.ShowQuick();
			}
		}
	}

	/// <summary>
	/// Slides out the menu that holds this button.
	/// </summary>
	public void Hide()
	{
		GuiPause gui = GetComponentInParent<GuiPause>();
		if (gui)
		{
			gui.HideQuick();
		}
	}
}
