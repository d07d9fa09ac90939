using UnityEngine;

/// <summary>
/// One world's save: its 20 levels, unlocks and classic score. Setters save at once under the keys
/// GameSettings.ResetICloud deletes, to the cloud too when GameSettings.useICloud. Sums and the
/// "previous" values (what the menus last showed) are kept until recalculated or reset.
/// </summary>
public class WorldSettings
{
	public LevelSettings[] levelSettings;
	private int m_nWorld;
	private int m_nScore;
	private int m_nStars;
	private int m_nPrevScore;
	private int m_nPrevStars;
	private int m_nPrevScoreClassic;
	private int unlockedLevel_local;
	private int scoreClassic_local;
	private bool unlockedEndless_local;
	private bool launchedEndless_local;
	private bool launchedWorld_local;

	public int unlockedLevel
	{
		get { return unlockedLevel_local; }
		set { unlockedLevel_local = value; SaveInt("unlockedLevel" + m_nWorld, value); }
	}

	public int scoreClassic
	{
		get { return scoreClassic_local; }
		set { scoreClassic_local = value; SaveInt("lvlCSc" + m_nWorld, value); }
	}

	public bool unlockedEndless
	{
		get { return unlockedEndless_local; }
		set { unlockedEndless_local = value; SaveInt("unlockedEndless" + m_nWorld, value ? 1 : 0); }
	}

	public bool launchedEndless
	{
		get { return launchedEndless_local; }
		set { launchedEndless_local = value; SaveInt("launchedEndless" + m_nWorld, value ? 1 : 0); }
	}

	public bool launchedWorld
	{
		get { return launchedWorld_local; }
		set { launchedWorld_local = value; SaveInt("launchedWorld" + m_nWorld, value ? 1 : 0); }
	}

	public static void SaveInt(string key, int value)
	{
		PlayerPrefsWrapper.SetIntSecure(key, value);
		if(GameSettings.useICloud)
			PlayerPrefsWrapper.SetIntSecureCloud(key, value);
	}

	// With the cloud on, the larger of the two values wins and is written to the other side.
	public static int LoadInt(string key)
	{
		int value = PlayerPrefsWrapper.GetIntSecure(key, 0);
		if(GameSettings.useICloud)
		{
			int cloud = PlayerPrefsWrapper.GetIntSecureCloud(key, 0);
			if(cloud > value)
				PlayerPrefsWrapper.SetIntSecure(key, value = cloud);
			else if(cloud < value)
				PlayerPrefsWrapper.SetIntSecureCloud(key, value);
		}
		return value;
	}

	/// <summary>
	/// saveIdx is the world's 1-based number in the save keys.
	/// </summary>
	public void Init(int saveIdx)
	{
		m_nWorld = saveIdx;
		levelSettings = new LevelSettings[20];
		for(int i = 0; i < levelSettings.Length; i++)
			levelSettings[i] = new LevelSettings(saveIdx, i + 1);
		Reload();
		foreach(LevelSettings l in levelSettings)
		{
			l.prevStars = l.stars;
			l.prevSpeedy = l.speedy;
		}
		RecalcScore();
		RecalcStars();
		ResetPrevScore();
		ResetPrevStars();
		ResetPrevScoreClassic();
	}

	public void Reload()
	{
		unlockedLevel_local = LoadInt("unlockedLevel" + m_nWorld);
		scoreClassic_local = LoadInt("lvlCSc" + m_nWorld);
		unlockedEndless_local = LoadInt("unlockedEndless" + m_nWorld) != 0;
		launchedEndless_local = LoadInt("launchedEndless" + m_nWorld) != 0;
		launchedWorld_local = LoadInt("launchedWorld" + m_nWorld) != 0;
		foreach(LevelSettings l in levelSettings)
			l.Reload();
	}

	// In memory only: the callers delete the saved keys themselves.
	public void Reset()
	{
		unlockedLevel_local = scoreClassic_local = 0;
		unlockedEndless_local = launchedEndless_local = launchedWorld_local = false;
		foreach(LevelSettings l in levelSettings)
			l.Reset();
		m_nScore = m_nStars = m_nPrevScore = m_nPrevStars = m_nPrevScoreClassic = 0;
	}

	public void RecalcScore()
	{
		m_nScore = 0;
		foreach(LevelSettings l in levelSettings)
			m_nScore += l.score;
	}

	public void RecalcStars()
	{
		m_nStars = 0;
		foreach(LevelSettings l in levelSettings)
			m_nStars += Mathf.Clamp(l.stars, 0, 3);
	}

	public int GetScore()
	{
		return m_nScore;
	}

	public int GetStars()
	{
		return m_nStars;
	}

	public int GetScoreClassic()
	{
		return scoreClassic_local;
	}

	public int GetPrevScore()
	{
		return m_nPrevScore;
	}

	public void ResetPrevScore()
	{
		m_nPrevScore = m_nScore;
	}

	public int GetPrevStars()
	{
		return m_nPrevStars;
	}

	public void ResetPrevStars()
	{
		m_nPrevStars = m_nStars;
	}

	public int GetPrevScoreClassic()
	{
		return m_nPrevScoreClassic;
	}

	public void ResetPrevScoreClassic()
	{
		m_nPrevScoreClassic = scoreClassic_local;
	}
}
