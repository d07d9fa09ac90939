using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state of the level being played: balls, score, pause and the end of the level.
/// </summary>
public class GameStatusSingleplayer : MonoBehaviour
{
	public static GameStatusSingleplayer instance;

	public static GameMode gameMode = GameMode.Normal;
	public static bool firstSession = true;
	public static bool isLoading = false;
	public static int endlessLevel = 0;
	public static float realtimeDelta = 0;

	// ball prefabs by GameSettings.ballsLevel
	public GameObject[] ballPrefabs;
	public Vector3 ballSpacing = new Vector3(1, 0, 0);
	public ShopItem[] ballPowerups;
	public int pointsPerTarget = 100;
	// time the last ball gets to knock the targets before the level is judged
	public float levelEndDelay = 3f;

	[HideInInspector] public MenuObject guiSuccess;
	[HideInInspector] public MenuObject guiFailed;
	[HideInInspector] public MenuObject guiClassic;
	[HideInInspector] public MenuObject guiTutorial;
	[HideInInspector] public CustomTextMesh scoreText;
	[HideInInspector] public CustomTextMesh scoreTextGlow;

	[HideInInspector] public Ball selectedBall;

	// endless (classic) counters
	[HideInInspector] public int newScoreMultiplier = 1;
	[HideInInspector] public int endlessMaxMultiplierLevels = 0;
	[HideInInspector] public int endlessLoop = 1;
	[HideInInspector] public float endlessLoopTimer = 0;

	// what the finished level unlocked, read by the congratulations plate
	[HideInInspector] public int unlockedWorld = -1;
	[HideInInspector] public bool unlockedBuyFull;
	[HideInInspector] public bool unlockedOutOfCredits;
	[HideInInspector] public bool unlockedComingSoon;

	private LevelConfig m_levelConfig;
	private MenuObject m_guiMain;
	private int m_score;
	private int m_ballsInPlay;
	private bool m_paused;
	private float m_gameTime;
	private float m_lastRealtime;
	private List<Rigidbody> m_frozenBodies = new List<Rigidbody>();
	private List<Vector3> m_frozenVelocities = new List<Vector3>();

	public LevelConfig levelConfig
	{
		get
		{
			if (!m_levelConfig)
			{
				m_levelConfig = FindObjectOfType<LevelConfig>();
			}
			return m_levelConfig;
		}
	}

	public static string GetBoardName(int world)
	{
		return GameSettings.gameIDPrefix + "ScoreClassic" + world;
	}

	void Awake()
	{
		instance = this;
		m_lastRealtime = Time.realtimeSinceStartup;
	}

	void Start()
	{
		if (GameSettings.instance.isNewGame)
		{
			GameSettings.instance.isNewGame = false;
			NewGame();
		}
	}

	void Update()
	{
		realtimeDelta = Time.realtimeSinceStartup - m_lastRealtime;
		m_lastRealtime = Time.realtimeSinceStartup;

		if (!m_paused)
		{
			m_gameTime += realtimeDelta;
			endlessLoopTimer -= realtimeDelta;
		}
	}

	void NewGame()
	{
		m_score = 0;
		newScoreMultiplier = 1;
		endlessLevel = 0;
		endlessLoop = 1;
		ResetEndlessLoop();
	}

	public void ResetEndlessLoop()
	{
		endlessLoopTimer = GameSettings.instance.GetWorldEndlessTimeLimit();
	}

	public float GameTime()
	{
		return m_gameTime;
	}

	public int GetScore()
	{
		return m_score;
	}

	public bool IsPaused()
	{
		return m_paused;
	}

	/// <summary>
	/// Stops the level's bodies and particles. Time keeps running, since the pause blur runs on it.
	/// </summary>
	public void Pause(bool pause)
	{
		Freeze(pause);
		if (LevelSpawner.instance)
		{
			LevelSpawner.instance.PauseParticles(pause);
		}
	}

	public void FreezeObjects()
	{
		Freeze(true);
	}

	void Freeze(bool freeze)
	{
		m_paused = freeze;
		if (freeze)
		{
			foreach (DynamicObject obj in FindObjectsOfType<DynamicObject>())
			{
				Rigidbody body = obj.rigidbody;
				if (body && !body.isKinematic)
				{
					m_frozenBodies.Add(body);
					m_frozenVelocities.Add(body.velocity);
					body.isKinematic = true;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_frozenBodies.Count; ++i)
			{
				if (m_frozenBodies[i])
				{
					m_frozenBodies[i].isKinematic = false;
					m_frozenBodies[i].velocity = m_frozenVelocities[i];
				}
			}
			m_frozenBodies.Clear();
			m_frozenVelocities.Clear();
		}
	}

	/// <summary>
	/// Called after the fade-in: the tutorial menu when the level asks for it, else the balls.
	/// </summary>
	public void LevelStart()
	{
		firstSession = false;
		unlockedWorld = -1;
		if (gameMode != GameMode.Classic)
		{
			m_score = 0;
		}
		UpdateScoreText();

		if (LightManager.instance)
		{
			LightManager.instance.Play();
		}

		bool tutorial = gameMode == GameMode.Classic && GameSettings.instance.enableTutorials && levelConfig.showTurorial;

		// the in-game menu shown first is the main one; a restart from success goes back to it
		if (!m_guiMain)
		{
			m_guiMain = MenuManager.instance.currentMenu;
		}
		MenuObject menu = tutorial ? guiTutorial : m_guiMain;
		if (MenuManager.instance.currentMenu != menu)
		{
			MenuManager.instance.SwitchToMenu(menu);
		}
		else
		{
			// a restart from a menu that already went back to the main one: the touch comes back here
			MenuManager.instance.EnableInput(true);
		}

		if (!tutorial)
		{
			CreateBalls();
		}
	}

	public void CreateBalls()
	{
		GameObject prefab = ballPrefabs[Mathf.Clamp(GameSettings.instance.ballsLevel, 0, ballPrefabs.Length - 1)];
		Transform spawn = FindObjectOfType<ShootArea>().ballSpawnPoint.transform;

		m_ballsInPlay = levelConfig.balls;
		for (int i = 0; i < m_ballsInPlay; ++i)
		{
			LevelSpawner.instance.SpawnObject(prefab, spawn.position + ballSpacing * i, spawn.rotation);
		}
		selectedBall = NextBall();
	}

	Ball NextBall()
	{
		foreach (Ball ball in FindObjectsOfType<Ball>())
		{
			if (!ball.removed)
			{
				return ball;
			}
		}
		return null;
	}

	/// <summary>
	/// Replaces the ball with the power-up's ball.
	/// </summary>
	public void UpgradeBall(Ball ball, int powerup)
	{
		GameObject go = LevelSpawner.instance.SpawnObject(ballPowerups[powerup].prefab, ball.transform.position, ball.transform.rotation);
		Destroy(ball.gameObject);
		selectedBall = go.GetComponent<Ball>();
	}

	/// <summary>
	/// A ball has left the shoot area; after the last one the level is judged.
	/// </summary>
	public void RemoveBall()
	{
		m_ballsInPlay--;
		selectedBall = NextBall();
		if (m_ballsInPlay == 0)
		{
			Invoke("LevelFinished", levelEndDelay);
		}
	}

	void LevelFinished()
	{
		int knocked = 0;
		bool cleared = true;
		foreach (DynamicObject obj in FindObjectsOfType<DynamicObject>())
		{
			if (obj.type != DynamicObjectType.Ball)
			{
				if (obj.IsKnocked())
				{
					knocked++;
				}
				else
				{
					cleared = false;
				}
			}
		}

		Achievements.instance.CansKnocked += knocked;
		GameSettings.instance.cansTotal += knocked;
		m_score += knocked * pointsPerTarget * newScoreMultiplier;
		UpdateScoreText();

		GameSettings settings = GameSettings.instance;
		if (gameMode == GameMode.Classic)
		{
			if (cleared)
			{
				endlessLevel++;
				newScoreMultiplier = Mathf.Min(newScoreMultiplier + 1, 9);
				MenuManager.instance.SetMultiplier(newScoreMultiplier);
			}
			MenuManager.instance.ShowNewRecord(m_score > settings.GetScoreClassic());
			settings.SetScoreClassic(m_score);
			settings.Save(settings.GetScoreClassic());
		}
		else if (cleared)
		{
			MenuManager.instance.ShowNewRecord(m_score > settings.GetLevelScore());
			settings.SetLevelScore(m_score);
			settings.SetLevelStars(3);
			settings.UnlockLevel();
			settings.RecalcStats();

			unlockedWorld = settings.CheckWorldUnlocked();
			if (unlockedWorld > 0)
			{
				MenuManager.WorldUnlock = unlockedWorld;
			}
			int endless = settings.CheckEndlessUnlocked();
			if (endless >= 0)
			{
				MenuManager.EndlessUnlock = endless + 1;
			}
			settings.Save(settings.GetWorldScore(settings.selectedWorld));
		}

		MenuManager.instance.SwitchToMenu(cleared ? guiSuccess : guiFailed);
	}

	void UpdateScoreText()
	{
		if (scoreText)
		{
			scoreText.text = m_score.ToString();
		}
		if (scoreTextGlow)
		{
			scoreTextGlow.text = m_score.ToString();
		}
	}

	/// <summary>
	/// The level is being left: stop judging it, let go of the pause and the blur.
	/// </summary>
	public void LevelEnd()
	{
		CancelInvoke("LevelFinished");
		if (m_paused)
		{
			Pause(false);
		}
		CameraControl.instance.DisableBlur();
	}

	/// <summary>
	/// Reloads the stage; a new game also starts the endless score again.
	/// </summary>
	public void RestartLevel(bool newGame)
	{
		if (newGame)
		{
			NewGame();
		}
		LevelSpawner.instance.CleanupLevel();
		LevelSpawner.instance.LoadLevel();
	}
}
