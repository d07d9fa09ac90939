using UnityEngine;

/// <summary>
/// A level button of the level selector (its MenuButton's intValue is the level number): shows
/// the level's stars, or its score after SwitchScore, and is locked past the unlocked level.
/// </summary>
public class MenuLevel : GuiComponent
{
	/// <summary>
	/// Wait before the next level button shows its stars; each one adds a little so they appear
	/// one after another.
	/// </summary>
	public static float delay = 0.0f;

	public GameObject[] stars;
	public CustomTextMesh scoreText;
	public GameObject padlock;

	private MenuButton m_button;
	private bool m_showScore;

	protected override void Awake()
	{
		base.Awake();
		m_button = GetComponent<MenuButton>();
	}

	protected override void EvFadeIn()
	{
		m_button.locked = m_button.intValue > GameSettings.instance.GetUnlockedLevel();
		if (padlock)
		{
			padlock.SetActive(m_button.locked);
		}

		m_showScore = false;
		foreach (GameObject star in stars)
		{
			star.SetActive(false);
		}
		Invoke("UpdateLevel", delay);
		delay += 0.05f;
	}

	public void SwitchScore()
	{
		m_showScore = !m_showScore;
		UpdateLevel();
	}

	void UpdateLevel()
	{
		int level = m_button.intValue - 1;
		int count = m_showScore ? 0 : GameSettings.instance.GetLevelStars(level);
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < count);
		}
		if (scoreText)
		{
			scoreText.text = GameSettings.instance.GetLevelScore(level).ToString();
			scoreText.gameObject.SetActive(m_showScore);
		}
	}
}
