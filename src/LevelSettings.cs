using UnityEngine;

/// <summary>
/// One level's save: best score, stars (4 marks a perfect run) and the speedy badge. Setters save at
/// once under "lvlSc", "lvlSt" and "speedy" followed by GameSettings.GetLevelSaveName(world, level).
/// </summary>
public class LevelSettings
{
	private string m_strKey;
	private int score_local;
	private int stars_local;
	private bool speedy_local;
	public int prevStars;
	public bool prevSpeedy;

	public LevelSettings(int world, int level)
	{
		m_strKey = GameSettings.GetLevelSaveName(world, level);
	}

	public int score
	{
		get { return score_local; }
		set
		{
			score_local = value;
			WorldSettings.SaveInt("lvlSc" + m_strKey, value);
		}
	}

	public int stars
	{
		get { return stars_local; }
		set
		{
			stars_local = value;
			WorldSettings.SaveInt("lvlSt" + m_strKey, value);
		}
	}

	public bool speedy
	{
		get { return speedy_local; }
		set
		{
			speedy_local = value;
			WorldSettings.SaveInt("speedy" + m_strKey, value ? 1 : 0);
		}
	}

	public void Reload()
	{
		score_local = WorldSettings.LoadInt("lvlSc" + m_strKey);
		stars_local = WorldSettings.LoadInt("lvlSt" + m_strKey);
		speedy_local = WorldSettings.LoadInt("speedy" + m_strKey) != 0;
	}

	public void Reset()
	{
		score_local = stars_local = prevStars = 0;
		speedy_local = prevSpeedy = false;
	}
}
