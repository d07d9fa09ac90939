using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
#if UNITY_WINRT
using UnityEngine.Metro;
#endif

[RequireComponent(typeof(AudioSource))]
public class MenuManager : MonoBehaviour 
{

	int scoreMultiplier = 1;

	#region Public Inspector fields
	public GameObject guiCamera;
	public MenuObject currentMenu;
	public MenuObject mainMenu;
	public MenuButton buyFullButton;
	public MenuButton resetButton;
	public IDNews newsPage;
	public CameraFX cameraFX;
	public MenuObject worldSelector;
	public MenuObject levelSelector;
	public MenuObject bonusSevelSelector;
	public MenuObject unlockWorlds;
	public GameObject[] notificationsButtons;
	public CustomTextMesh collectedStars;
	public Light mainLight;
	public TouchFX touchFX;
	public CustomTextMesh scoreText;
	public CustomTextMesh scoreTextGlow;
	public GameObject scoreToBeatPivot;
    public CustomTextMesh scoreToBeatNick;
    public CustomTextMesh scoreToBeatValue;
	
	public CustomTextMesh scoreMyBest;
	public CustomTextMesh scoreMyBestWP8;
    LocalizationTextMesh scoreToBeatNickLocText = null;

    [HideInInspector]
    public string scoreToBeatPlayerId = null;

    public TextMesh scoreMultiplierText;
    public Renderer scoreToBeatAvatar;
	public Texture2D scoreToBeatDefaultTexture;
	public float cameraSpringAnimTime = 1.0f;
	public MenuObject ballSelector;
	public MenuObject congratulationsMenu;

	public GameObject settingsPrefab;
	public GameObject menuShadowProjector;
	public GameObject credits;
    public GameObject newRecord;
	public GameObject unlockAll;
	public GameObject unlockEndless;
	public GameObject removeAdsButton;
	public GameObject removeAdsWP8Button;
	public Rigidbody logoPlate;
	
	public AudioClip pressedSfx;
	public AudioClip lockedSfx;
	public AudioClip swapScreenSfx;
	
	/// <summary>
	/// The relative time it takes to press a button
	/// </summary>
	public float pressedDelay = 0.2f;

	/// <summary>
	/// How fast do we press a button.
	/// Higher values will make the animation faster.
	/// </summary>
	public float pressAnimSpeed = 0.2f;

	/// <summary>
	/// How fast do we release the push of a button.
	/// The lower the speed, the quicker the button releases.
	/// </summary>
	public float releaseAnimSpeed = 0.05f;

	/// <summary>
	/// How deep do we press the button.
	/// The higher the value, the deeper the button moves when pressed.
	/// </summary>
	public float pressAnimDepth = 0.25f;
	
	public AnimationCurve cameraSpringAnim;
	#endregion

	#region Protected members
	protected float currentPressedDelay = 0.0f;
	protected float springAnimTimer = 0.0f;
	protected GameObject detachObject;
	public Color whiteFontsColor;
	public Material[] whiteFonts;
	public Color redFontsColor;
	public Material[] redFonts;

	/// <summary>
	/// The button we've pressed.
	/// </summary>
	protected MenuButton buttonPressed = null;
	private MenuButton delayedButton;
	private bool delayedButtonPressed = false;

	/// <summary>
	/// The grab position.
	/// Initial position of the touch sequence.
	/// If the touch sequence ends in a different position
	/// we won't use it to press a button.
	/// </summary>
	protected Vector2 grabPosition = Vector2.zero;
	protected bool grabbed = false;
	protected bool unlockSequence = false;
	/// <summary>
	/// The target menu.
	/// </summary>
	[HideInInspector]
	public MenuObject targetMenu = null;
	protected bool handleButtons = false;
	protected List<MenuObject> m_vMenus = new List<MenuObject>();
	#endregion
	
	#region Private members
	private Camera raycastCamera;
	private CameraAnimator cameraAnimator;
	private GuiTogglePlate starsToggle;
	private TouchFX localTouchFX;
	private MenuWorld[] menuWorlds;
	#endregion
	
	public static bool isGame = false;
	
	
	private bool delayedBack = false;
	
	public static MenuManager instance = null;
	public static int finishedWorld = -1;

    int layerGUI;
    int layerPlates;
    int layerChains;
	static bool quitPressed = false;
	public static bool freezedIngameGui = false;

	public static bool buyPressed = false;
	
	public static event System.Action MenuLoadedEvent = null;
	
	static private int m_nUnlockWorld = -100;
    public static int WorldUnlock
    {
        get
        {
            if (m_nUnlockWorld < -1)
                m_nUnlockWorld = PlayerPrefs.GetInt("UnlockWorld", 0);

            return m_nUnlockWorld;
        }

        set 
        {
            if (m_nUnlockWorld != value)
            {
                m_nUnlockWorld = value;
                PlayerPrefs.SetInt("UnlockWorld", m_nUnlockWorld);
            }
        }
    }

	static private int m_nUnlockEndless = -100;
	public static int EndlessUnlock
	{
		get
		{
			if (m_nUnlockEndless < -1)
				m_nUnlockEndless = PlayerPrefs.GetInt("UnlockEndless", 0);

			return m_nUnlockEndless;
		}

		set 
		{
			if (m_nUnlockEndless != value)
			{
				m_nUnlockEndless = value;
				PlayerPrefs.SetInt("UnlockEndless", m_nUnlockEndless);
			}
		}
	}

	private bool m_bTitleScreen = false;
	static bool chartboostDisplayed = false;
	
	void Awake()
	{
		instance = this;

		if (worldSelector!=null)
		{
			menuWorlds = worldSelector.gameObject.GetComponentsInChildren<MenuWorld>();
		}
		if (collectedStars) starsToggle = collectedStars.GetComponent<GuiTogglePlate>();

		currentPressedDelay = pressedDelay;
		
		layerGUI = 1 << LayerMask.NameToLayer("GUI");
        layerPlates = 1 << LayerMask.NameToLayer("Plates");
        layerChains = 1 << LayerMask.NameToLayer("Chain");

        if (!Application.loadedLevelName.Contains("Menu"))
        {
            raycastCamera = guiCamera.camera;
            isGame = true;

        }
        else
        {
            raycastCamera = Camera.main;
            isGame = false;
        }

        springAnimTimer = 0.0f;
        grabbed = false;
        unlockSequence = false;
        scoreToBeatPlayerId = string.Empty;

		AudioManager.LoadSFX(ref pressedSfx);
		AudioManager.LoadSFX(ref lockedSfx);
		AudioManager.LoadSFX(ref swapScreenSfx);

        if (scoreToBeatNick != null)
            scoreToBeatNickLocText = scoreToBeatNick.gameObject.GetComponent<LocalizationTextMesh>();

        if (scoreMultiplierText)
            scoreMultiplierText.gameObject.SetActive(false);

        scoreMultiplier = 1;
	}
	
	// Use this for initialization
	void Start()
	{
		foreach (Transform mo in currentMenu.transform.parent)
		{
			MenuObject o = mo.gameObject.GetComponent<MenuObject>();
			if (o)
				m_vMenus.Add(o);
		}

        if (!isGame)
        {
            Enabled();

            SetAmbientColor(RenderSettings.ambientLight);

            if (unlockAll != null)
            {
                MenuButton button = unlockAll.GetComponent<MenuButton>();
                button.activateMenu = null;
            }
        }
        else
        {
            if (ShadowProjector.main)
                ShadowProjector.main.gameObject.SetActive(true);
        }

		if (scoreToBeatValue != null)
			scoreToBeatValue.text = string.Empty;

        if (scoreToBeatNick != null)
            scoreToBeatNick.text = string.Empty;

		RecreateFX();
		
		if (guiCamera)
			cameraAnimator = guiCamera.gameObject.GetComponent<CameraAnimator>();
		
		EnableInput(false);

		GameObject fx = GameObject.FindGameObjectWithTag("cameraFX");
		if (fx)
            cameraFX = fx.GetComponent<CameraFX>();

		m_bTitleScreen = PlayerPrefs.GetInt("TitleScreen", 0) != 0 ? true : false;
		PlayerPrefs.SetInt("TitleScreen", 0);

		if (GameSettings.instance.selectedWorld >= GameSettings.instance.finalWorld && GameSettings.instance.selectedLevel > 0)
		{
			quitPressed = true;
		}

        if (!m_bTitleScreen && !isGame && GameSettings.instance.selectedWorld >= 0)
        {
			int unlock = WorldUnlock;

            if (GameStatusSingleplayer.gameMode == GameMode.Classic)
			{
				currentMenu = targetMenu = worldSelector;
				Vector3 pos = worldSelector.transform.position;
				pos.z = guiCamera.transform.position.z;
				guiCamera.transform.position = pos;
                
				cameraAnimator.MoveCamera(worldSelector.GetTargetPosition(), worldSelector.GetOffset(), worldSelector.rotation);
				worldSelector.FireFadeInEvent();
			}
            else
			{
				bool sequenceStarted = false;
				if (unlock > 0 || finishedWorld > 0)
				{	// start sequence
					if (!quitPressed)
					{	// but only when we need it
						EnableInput(false);
						UnlockSequence(true);				
						currentMenu = targetMenu = worldSelector;
						Vector3 pos = worldSelector.transform.position;
						pos.z = guiCamera.transform.position.z;
						guiCamera.transform.position = pos;
                    
						cameraAnimator.MoveCamera(worldSelector.GetTargetPosition(), worldSelector.GetOffset(), worldSelector.rotation);
						worldSelector.FireFadeInEvent();
						if (unlock > 0)
						{
						}
						else if (EndlessUnlock > 0)
						{
							MenuUnlockEndless mue = unlockEndless.GetComponent<MenuUnlockEndless>();
							mue.finishWorld = true;
						}
						else
						{
							Invoke("FinishWorld", 1.5f);
						}
						sequenceStarted = true;
					}
				}
                
				if (!sequenceStarted)
				{
					MenuLevel.delay = 0.2f;

					if (GameSettings.instance.selectedWorld >= GameSettings.instance.finalWorld)
					{
						bonusSevelSelector.gameObject.SetActive(true);
						
						currentMenu = targetMenu = bonusSevelSelector;
						Vector3 pos = bonusSevelSelector.transform.position;
						pos.z = guiCamera.transform.position.z;
						guiCamera.transform.position = pos;
						
						cameraAnimator.MoveCamera(	bonusSevelSelector.GetTargetPosition(), bonusSevelSelector.GetOffset(),
													bonusSevelSelector.rotation);
						bonusSevelSelector.FireFadeInEvent();
					}
					else
					{
						Vector3 pos = new Vector3(0.0f, 15.0f, 0.0f);
						
						levelSelector.gameObject.SetActive(false);
						Vector3 fromPos = worldSelector.GetTargetPosition() + pos;
						fromPos.z = levelSelector.transform.position.z;
						
						levelSelector.transform.position = fromPos;
						levelSelector.gameObject.SetActive(true);
						
						currentMenu = targetMenu = levelSelector;
						fromPos = levelSelector.transform.position;
						fromPos.z = guiCamera.transform.position.z;
						guiCamera.transform.position = fromPos;
						
						cameraAnimator.MoveCamera (	levelSelector.GetTargetPosition(), levelSelector.GetOffset(),
													levelSelector.rotation);
						
						levelSelector.FireFadeInEvent();
					}
				}
				
			}
		}
		else
		{
			targetMenu = currentMenu;
			if (!isGame && targetMenu != null)
			{
				cameraAnimator.MoveCamera(	targetMenu.GetTargetPosition(), targetMenu.GetOffset(),
											targetMenu.rotation);
			}
		}

		quitPressed = false;

		// force position update so the FadeIn event is processed (mostly useful in editor)
		targetMenu.GetTargetPosition();

		if (!Loader.FirstLoad)
		{
			StartMenu();
		}

		if (isGame)
		{
            UpdateScores();
		}
		else
		{
			if (!GameSettings.fullVersion)
			{
				if (GameSettings.instance.unlockedWorld > 2)
					ShowUnlockAll(true);
				else
				{
					if (unlockAll.collider) unlockAll.collider.enabled = false;
					if (unlockAll.renderer) unlockAll.renderer.enabled = false;
					ShowUnlockAll(false);
				}
			}
			else
			{
				if (removeAdsButton) removeAdsButton.SetActive(false);
				if (removeAdsWP8Button) removeAdsWP8Button.SetActive(false);
			}
		}

		bool notifications_enabled = false;
        foreach (GameObject notify_button in notificationsButtons)
        {
            if (notify_button)
            {
				notify_button.SetActive(notifications_enabled);
            }
        }
        Shader.WarmupAllShaders();

		if (MenuLoadedEvent != null)
		{
			// force setting proper settings values
			gameObject.SetActive(false);

			MenuLoadedEvent();
		}
	}
	
	void Enabled()
	{
		instance = this;

		if (isGame && GameStatusSingleplayer.gameMode == GameMode.Classic)
		{
			GameCenterWrapper.EventUpdateScoreToBeat += EvUpdateScoreToBeat;
		}

		if (!isGame)
			IDGoogleIABEventListener.noAdsPurchasedEvent += EvNoAdsPurchased;

		Prime31.EtceteraAndroidManager.alertButtonClickedEvent += EvAlertButtonClicked;
	}

	void Disabled()
	{
		if (isGame && GameStatusSingleplayer.gameMode == GameMode.Classic)
		{
			GameCenterWrapper.EventUpdateScoreToBeat -= EvUpdateScoreToBeat;
		}

		if (!isGame)
			IDGoogleIABEventListener.noAdsPurchasedEvent -= EvNoAdsPurchased;

		Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= EvAlertButtonClicked;

		instance = null;
		CancelInvoke();

		GC.Collect();
	}
	void OnEnable()
	{
        if (isGame)
            Enabled();
	}

    void OnDisable()
	{
        if (isGame)
            Disabled();
    }

	void OnDestroy()
	{
        if (!isGame)
            Disabled();

		CustomPlane[] arrCustomPlanes = gameObject.GetComponentsInChildren<CustomPlane>(true);
		if (arrCustomPlanes != null)
		{
			foreach (CustomPlane cp in arrCustomPlanes)
			{
				cp.Cleanup();
			}
		}
	}

	void OnApplicationPause(bool bPause)
	{
		if (!bPause)
			RenderMenuShadow();
	}

	void RenderMenuShadow()
	{
		if (menuShadowProjector != null && QualityManager.renderShadows && menuShadowProjector.camera != null)
		{
			bool bActive = menuShadowProjector.activeSelf;
			menuShadowProjector.SetActive(true);
			int nCullingMask = menuShadowProjector.camera.cullingMask;
			menuShadowProjector.camera.cullingMask = 0;
			menuShadowProjector.camera.Render();
			menuShadowProjector.camera.cullingMask = nCullingMask;
			menuShadowProjector.SetActive(bActive);
		}
	}

	void Update()
	{
		bool newtouch = false;
		if (isGame && springAnimTimer > 0.0f)
		{	// spring target_pos
			float progress = Mathf.Clamp01(springAnimTimer / cameraSpringAnimTime);
			springAnimTimer -= Time.deltaTime;
			
			if (targetMenu != null && springAnimTimer <= 0.8f)
			{	// show new menu
				OnFadeOutEnd();
			}
			Vector3 guiPos = guiCamera.transform.localPosition;
			guiPos.y = cameraSpringAnim.Evaluate(1.0f - progress) * 2.0f;
			guiCamera.transform.localPosition = guiPos;
		}

		if (Input.touches.Length < 2 && handleButtons && !unlockSequence && !CameraPivotMove.isZooming)
		{
			MenuButton touched = null;
			if (Input.GetMouseButtonDown(0))
			{
				buttonPressed = GetButtonTouched();
				grabPosition = GetTouchPosition();
				grabbed = true;
				

				if (buttonPressed != null)
				{
					if (buttonPressed.locked)
					{
						// do nothing, we don't want to interact with this button in any way
					}
					else if (buttonPressed.handleTouch == HandleTouch.Pressed)
					{
						HandleButton(buttonPressed, pressedDelay, true);
						return;
					}
				}
			}

			if ((grabbed && Input.GetMouseButton(0)) || Input.GetMouseButton(1))
			{
                if (!isGame)
				{
					touched = GetButtonTouched();
					if (touched && !touched.ignorePressAnim)
					{
						touched.Push();
					}
				}

				RaycastHit hit;
				if (Physics.Raycast(raycastCamera.ScreenPointToRay(GetTouchPosition()), out hit, 200.0f, layerPlates | layerChains))
				{	// center of the screen
					if (hit.rigidbody)
					{
						hit.rigidbody.AddForceAtPosition(	Vector3.forward * UnityEngine.Random.Range(0.0f, 3000.0f) * Time.deltaTime,
															hit.point);
					}
					Vector3 fxPosition = hit.point + (guiCamera.transform.position - hit.point).normalized;
					if (!localTouchFX)
					{
						RecreateFX();
					}
					
					localTouchFX.transform.position = fxPosition;
					localTouchFX.transform.rotation = Quaternion.LookRotation(hit.normal);
					newtouch = true;
				}
			}
			if ((Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)))
			{
				RaycastHit hit;
				if (Physics.Raycast(raycastCamera.ScreenPointToRay(GetTouchPosition()), out hit, 200.0f, layerPlates | layerChains))
				{	// center of the screen
					if (hit.rigidbody)
					{
						hit.rigidbody.AddForceAtPosition(	Vector3.forward * 300.0f,
															hit.point);
					}
				}
			}
			
			if (grabbed && Input.GetMouseButtonUp(0))
			{
				touched = GetButtonTouched();
				
				grabbed = false;
				float grabDistance = Vector2.Distance(grabPosition, GetTouchPosition());

				if ((touched != null) &&
                    ((touched == buttonPressed && touched.handleTouch == HandleTouch.Released && grabDistance < 50.0f) ||
				  	 (touched.handleTouch == HandleTouch.ReleasedSpecial)))
				{	// it has worked out
					if (touched.locked)
					{
						AudioSource.PlayClipAtPoint(lockedSfx, Vector3.zero);
					}
					else
					{
						HandleButton(touched, pressedDelay, true);
					}
				}
			}
			
			if (!touched)
			{
				if (delayedBack)
				{	// back to ballSelector
					if (GameStatusSingleplayer.instance.IsPaused())
					{
						GameStatusSingleplayer.instance.Pause(false);
						CameraControl.instance.StartBlur(-2.5f);
					}
					
					SwitchToMenu(ballSelector.previousMenu.GetComponent<MenuObject>());
				}
				else if (Input.GetKeyUp(KeyCode.Escape) && currentMenu && currentMenu.backButton)
				{	// pass Esc to back button
					HandleButton(currentMenu.backButton, 0.0f, true);
				}
			}
			
			delayedBack = false;
		}
		
		if (localTouchFX)
		{
			localTouchFX.Emit(newtouch);
		}
	}
	
	public void StartMenu()
	{
		OnFadeOutEnd();

		if (isGame)
		{
            if (GameSettings.instance.iCloudKeysChanged)
            {
                GameSettings.instance.MergeICloudData();
            }

            Time.fixedDeltaTime = QualityManager.selected.fixedDeltaTime;

			if (cameraFX)
				cameraFX.SetColor(Color.black);
		}
		else
		{
			Time.fixedDeltaTime = QualityManager.selected.fixedDeltaTime;
			if (PlayerPrefs.GetInt("EnableMusic", 1) == 1)
				PlayMusic();

			if (!chartboostDisplayed && !GameSettings.fullVersion)
			{
				chartboostDisplayed = true;
				Invoke("ShowChartboost", 0.7f);
			}

		}
	}

	void ShowChartboost()
	{
	}
	
	public void PlayMusic()
	{
		CustomAudioSource custom_audio_source = GetComponent<CustomAudioSource>();
		audio.volume = 1.0f;
		if (audio.clip)
            audio.Play();
		else if (custom_audio_source)
            custom_audio_source.Play();
	}

	public void PauseMusic()
	{
		if (audio.clip)
		audio.Pause();
	}
	
	MenuButton GetButtonTouched()
	{
		MenuButton buttonTouched = null;
		RaycastHit hit = new RaycastHit();
		
		if (Physics.Raycast(raycastCamera.ScreenPointToRay(GetTouchPosition()), out hit, 200.0f, layerGUI))
			buttonTouched = (MenuButton)hit.transform.gameObject.GetComponent(typeof(MenuButton));

		if (!buttonTouched &&
            Physics.Raycast(raycastCamera.ScreenPointToRay(GetTouchPosition()), out hit, 200.0f, layerPlates))
		{
			buttonTouched = (MenuButton)hit.transform.gameObject.GetComponent(typeof(MenuButton));
		}
		if (buttonTouched && !buttonTouched.enabled)
		{
			buttonTouched = null;
		}
		
		return buttonTouched;
	}
	
	public void HandleButton(MenuButton button, float delay, bool pressed)
	{
		if (button.buttonType == ButtonType.Info)
		{
			return;
		}

		currentPressedDelay = delay;
		if (!button.ignorePressSfx && pressed)
		{
			if (button.customSfx)
			{
				button.PlayCustomSfx();
			}
			else
			{
				AudioSource.PlayClipAtPoint(pressedSfx, Vector3.zero);
			}
		}

		if (button.delay > Single.Epsilon)
		{
			delayedButton = button;
			delayedButtonPressed = pressed;
			
			EnableInput(false);
			Invoke("HandleButton", button.delay);
		}
		else
		{
			delayedButton = null;
			
			HandleButton(button, pressed);
		}
	}

	public void HandleButton()
	{
		if (delayedButton != null)
		{
			EnableInput(true);
			
			HandleButton(delayedButton, delayedButtonPressed);
			
			delayedButton = null;
		}
	}

	/// <summary>
	/// Handles the button press
	/// </summary>
	/// <param name="button">Button.</param>
	/// <param name="pressed">Pressed.</param>
	public void HandleButton(MenuButton button, bool pressed)
	{
        if (button.buttonType == ButtonType.Info)
        {
            return;
        }

		bool forceShowHide = false;

		switch(currentMenu.menuType)
		{
			case MenuType.Main:			 HandleMainMenu(button); break;
			case MenuType.SelectWorld:	 HandleWorldSelector(button); break;
			case MenuType.SelectLevel:	 HandleLevelSelector(button); break;
			case MenuType.Options:		 HandleOptionsMenu(button); break;
			case MenuType.Info:	 		 HandleInfo(button); break;
			case MenuType.UnlockWorlds:	 HandleUnlockWorlds(button); break;
			case MenuType.GUIMain:		 HandleGUIMain(button); break;
			case MenuType.GUIPause:		 forceShowHide = HandleGUIPause(button); break;
			case MenuType.GUISuccess:	 HandleGUISuccess(button); break;
			case MenuType.GUIFailed:	 HandleGUIFailed(button); break;
			case MenuType.GUIBalls:		 HandleGUIBalls(button); break;
			case MenuType.GUITutorial:	 HandleGUITutorial(button); break;
			case MenuType.GUIUnlocked:	 HandleGUIUnlocked(button); break;
		}
	
		if (button.buttonType == ButtonType.Show)
		{
			button.Show();
		}
		else if (button.buttonType == ButtonType.Hide)
		{
			button.Hide();
		}
		else if (button.buttonType == ButtonType.Back || forceShowHide)
		{
			if (currentMenu.slider && currentMenu.menuType != MenuType.Main)
			{
				currentMenu.slider.ActivateSlide(false);
			}
		}

		// notify
		button.BroadcastMessage("OnPressed", SendMessageOptions.DontRequireReceiver);
		
		if (button.activateMenu && !forceShowHide)
        {
            
			if (currentMenu.slider)
			{
				currentMenu.slider.ActivateSlide(false);
			}
			SwitchToMenu(button);
			
		}
	}
	
	void HandleMainMenu(MenuButton button)
	{
        MenuSlider slider = currentMenu.slider;
		if (button.buttonType == ButtonType.Play)
		{
            slider.homeIcon.Show(false);

            EnableInput(false);

			int loaded_world = WorldUnlock;
			if (loaded_world > 0)
			{
				UnlockWorld(loaded_world);
			}
			else if (EndlessUnlock > 0)
			{
				UnlockEndless(EndlessUnlock);
			}
		}
		if (button.buttonType == ButtonType.Options)
		{
            slider.homeIcon.Show(false);

			EnableInput(false);

			MenuScroll menuScroll = credits.GetComponent<MenuScroll>();
			menuScroll.Reset();
		}
		if (button.buttonType == ButtonType.News)
		{
            slider.homeIcon.Show(false);
		}
		
		if (button.buttonType == ButtonType.Quit)
		{
			if (slider.homeIcon.active)
			{
				Application.Quit();
            }
		}
		
		if (button.buttonType == ButtonType.Back)
		{
			if (slider.homeIcon.active)
			{
                slider.homeIcon.Show(false);
			}
			else
			{
                slider.homeIcon.Show(true);
			}
		}
		
		if (button.buttonType == ButtonType.Achievements)
		{
            slider.homeIcon.Show(false);

			if (GameCenterWrapper.instance && GameCenterWrapper.instance.checkGCLogged())
            {
                GameCenterWrapper.instance.mergeAchievements();
				GameCenterWrapper.instance.showAchievements();
			}
			else
			{
				BrateZoGameServices.singleton.requestedButton = button;
			}
		}
		
		if (button.buttonType == ButtonType.Leaderboards)
		{
            slider.homeIcon.Show(false);

            if (GameCenterWrapper.instance && GameCenterWrapper.instance.checkGCLogged())
            {
                BrateZoGameServices.singleton.displayLeaderboards();
			}
			else
			{
				BrateZoGameServices.singleton.requestedButton = button;
			}
		}
		
		if (button.buttonType == ButtonType.GetFull)
		{
            if( Util.CheckInternetConnection() == true )
            {
                PurchaseFullVersion();

                FlurryWrapper.logEvent("Button pressed: GetFull (MainMenu)");
            }
            
		}
	}

	void HandleWorldSelector(MenuButton button)
	{
        if (button.buttonType == ButtonType.Back)
        {
            EnableInput(false);
            currentMenu.slider.homeIcon.Show(false);
        }

		if (button.buttonType == ButtonType.World)
		{
			GameStatusSingleplayer.gameMode = GameMode.Normal;

			EnableInput(false);
			currentMenu.slider.homeIcon.Show(false);
			
			int worldIndex = button.intValue - 1;
			
			GameSettings.instance.selectedWorld = worldIndex;

			if (currentMenu.slider)
			{
				currentMenu.slider.ActivateSlide(false);
			}
			
			Vector3 pos = new Vector3(0.0f, 15.0f, 0.0f);
			
			MenuLevel.delay = 0.2f;
			
			
			Vector3 fromPos = button.transform.parent.position + pos;
			fromPos.z = levelSelector.transform.position.z;
			
			levelSelector.transform.position = fromPos;

            GameSettings.instance.WorldLaunched(worldIndex);
        }
		if (button.buttonType == ButtonType.Dot)
		{
            if (currentMenu.slider && currentMenu.slider.dotTimeout <= 0.0f)
            {
                currentMenu.slider.SetSlot(button.intValue - 1);
            }
		}
		if (!button.locked && button.buttonType == ButtonType.Classic)
		{
			GameStatusSingleplayer.gameMode = GameMode.Classic;
			
			EnableInput(false);

			currentMenu.slider.homeIcon.Show(false);			
			
			int worldIndex = button.intValue - 1;
			
			GameSettings.instance.selectedWorld = worldIndex;
			
			if (currentMenu.slider)
			{
				currentMenu.slider.ActivateSlide(false);
			}
			
			button.activateMenu = null;	// prevent auto switch
			
			if (GameSettings.instance.randomClassicLevels)
			{
				GameSettings.instance.selectedLevel = UnityEngine.Random.Range(0, 20);
			}
			else
			{
				GameSettings.instance.selectedLevel = 0;
			}
			GameSettings.instance.isNewGame = true;

			GameSettings.instance.EndlessLaunched(worldIndex);

			Invoke("LoadLevelC", currentPressedDelay);
		}
		if (button.buttonType == ButtonType.News)
		{
			RegisterNotifications();
			FlurryWrapper.logEvent("Button pressed: Notify (WorldSelector)");
		}
		if (button.buttonType == ButtonType.Leaderboards )
		{
            string board_name = GameStatusSingleplayer.GetBoardName(button.intValue);
            if (GameCenterWrapper.instance && GameCenterWrapper.instance.checkGCLogged())
            {
				GameCenterWrapper.instance.showLeaderboards(board_name);
            }
            else
            {
                BrateZoGameServices.singleton.requestedButton = button;
            }
		}
		if (button.buttonType == ButtonType.GetFull)
		{
            if( Util.CheckInternetConnection() == true )
            {
                PurchaseFullVersion();

                FlurryWrapper.logEvent("Button pressed: GetFull (WorldSelector)");
            }
            
		}
		if (button.buttonType == ButtonType.Unlock)
		{
			FlurryWrapper.logEvent("Button pressed: BuyFull (WorldSelector)");
			PurchaseFullVersion();
		}
		if (button.buttonType == ButtonType.UnlockAll)
		{
			EnableInput(false);
			
			currentMenu.slider.homeIcon.Show(false);
			
			if (currentMenu.slider)
			{
				currentMenu.slider.ActivateSlide(false);
			}
			
			Vector3 pos = new Vector3(0.0f, -20.0f, 0.0f);
			
			MenuLevel.delay = 0.2f;
			
			unlockWorlds.gameObject.SetActive(false);

			Vector3 fromPos = button.transform.parent.position + pos;
			fromPos.z = unlockWorlds.transform.position.z;
			
			unlockWorlds.transform.position = fromPos;
			unlockWorlds.gameObject.SetActive(true);
		}
		if (button.buttonType == ButtonType.Trailer)
		{
            if( Util.CheckInternetConnection() == true )
            {
                Application.OpenURL("http://www.youtube.com/watch?v=-4dtHbIaeHc");
                FlurryWrapper.logEvent("Button pressed: Trailer (WorldSelector)");
            }

		}
	}
	
	void HandleLevelSelector(MenuButton button)
	{
		if (button.buttonType == ButtonType.Back)
		{
			if (WorldUnlock > 0)
			{
				UnlockSequence(false);
			}
			else
			if (EndlessUnlock > 0)
			{
				UnlockEndless(EndlessUnlock);
			}
		}
		if (button.buttonType == ButtonType.Level)
		{
			EnableInput(false);
			GameSettings.instance.selectedLevel = button.intValue - 1;
			GameSettings.instance.isNewGame = true;
			Invoke("LoadLevelC", currentPressedDelay);
		}
		if (button.buttonType == ButtonType.Scores)
		{
			currentMenu.gameObject.BroadcastMessage("SwitchScore");
		}
		if (button.buttonType == ButtonType.News)
		{
			RegisterNotifications();
			FlurryWrapper.logEvent("Button pressed: Notify (LevelSelector)");
		}
		if (button.buttonType == ButtonType.Share)
		{
			string text = GetSocialWorldScoreText(LocalizationManager.singleton.GetText("ID_SYS_031"));
			ShareScreenshot(text);
			FlurryWrapper.logEvent("Button pressed: Share (LevelSelector)");
		}
	}

    private string GetSocialWorldScoreText(string source_txt)
    {
        int score = 0;
        string world_name = string.Empty;

        int world_idx = GameSettings.instance.selectedWorld;

        score = GameSettings.instance.GetWorldScore(world_idx);

        {
            world_name = ": " + GameSettings.instance.GetFullName(world_idx);
        }

        string text = string.Format(source_txt, score, world_name);

        return text;
    }

	public void RecreateFX()
	{
		if (localTouchFX == null)
		{
			localTouchFX = (TouchFX)GameObject.Instantiate(touchFX);
			if (LevelSpawner.instance)
				localTouchFX.transform.parent = LevelSpawner.instance.transform;
		}
	}
	
	public void SetMultiplier(int multiplier)
	{
        scoreMultiplier = multiplier;
	}

	public void ShowNewRecord(bool show)
	{
		if (newRecord)
        {
		    newRecord.SetActive(show);
        }
	}

	void LoadLevel(string level_name)
	{
		Loading.loadLevel = level_name;
		Application.LoadLevel("Loading");
	}

	void LoadLevelC()
	{
	    EnableInput(false);
		
		cameraFX.FadeOut_Color(new Callback(DelayedLoadLevel), Color.black);
	}
	
	#region submenu handlers
	void HandleOptionsMenu(MenuButton button)
	{
		if (button.buttonType == ButtonType.Back)
		{
			iCloudPrefsWrapper.Save();
		}
		if (button.buttonType == ButtonType.Restart)
		{
			Prime31.EtceteraAndroid.showAlert(	string.Empty,
												LocalizationManager.singleton.GetText("ID_SYS_019"),
												LocalizationManager.singleton.GetText("ID_SYS_021"),
												LocalizationManager.singleton.GetText("ID_SYS_020"));
		}

		if (button.buttonType == ButtonType.SwitchLanguage)
		{
			LocalizationManager.singleton.SwitchLanguage();
		}
		if (button.buttonType == ButtonType.Unlock)
		{
			PurchaseFullVersionBanner();
		}
        if (button.buttonType == ButtonType.RestoreIAP)
        {
            EvBtnRestorePressed();
        }
	}
	

    public void EvBtnRestorePressed()
    {
        if (Util.CheckInternetConnection() == true)
        {
            EnableInput(false);
            buttonPressed = null;

            RegisterQueryPurchasesEvents();
            if (IDGoogleIABEventListener.singleton.restorePurchases() == false)
            {
                UnregisterQueryPurchasesEvents();
                EnableInput(true);
            }
        }
    }

    private void RegisterQueryPurchasesEvents()
    {
        GoogleIABManager.queryInventorySucceededEvent += EvQueryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
    }

    private void UnregisterQueryPurchasesEvents()
    {
        GoogleIABManager.queryInventorySucceededEvent -= EvQueryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
    }

    private void EvQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        UnregisterQueryPurchasesEvents();

        EnableInput(true);

        if (purchases.Count == 0)
        {
            Prime31.EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_035"), false);
        }
        else
            Prime31.EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_034"), false);
    }

    void queryInventoryFailedEvent(string error)
    {
        UnregisterQueryPurchasesEvents();

        EnableInput(true);
        Prime31.EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_033"), false);
    }

	void HandleInfo(MenuButton button)
	{
		string boardName = GameSettings.gameIDPrefix + "ScoreGlobal";
		if (button.buttonType == ButtonType.Leaderboards )
		{
			if (GameCenterWrapper.instance && GameCenterWrapper.instance.checkGCLogged())
			{
				GameCenterWrapper.instance.showLeaderboards(boardName);
			}
			else
			{
				BrateZoGameServices.singleton.requestedButton = button;
			}
		}
		if (button.buttonType == ButtonType.Facebook)
		{
            if( Util.CheckInternetConnection() == true )
            {
                Application.OpenURL("https://www.facebook.com/lorlarix.fan");
                FlurryWrapper.logEvent("Button pressed: Facebook link (WorldSelector)");
            }

		}
		if (button.buttonType == ButtonType.Twitter)
		{
            if( Util.CheckInternetConnection() == true )
            {
                Application.OpenURL("https://twitter.com/lorlarixgames");
                FlurryWrapper.logEvent("Button pressed: Twitter link (WorldSelector)");
            }

		}
		if (button.buttonType == ButtonType.News)
		{
			if (newsPage != null)
			{
				newsPage.OpenNewsPage();
			}

			FlurryWrapper.logEvent("Button pressed: News");
		}
		if (button.buttonType == ButtonType.Share)
		{
			string text = GetSocialGlobalScoreText(LocalizationManager.singleton.GetText("ID_SYS_031"));
			ShareScreenshot(text);
			FlurryWrapper.logEvent("Button pressed: Share (global)");
		}
	}
	
	void HandleUnlockWorlds(MenuButton button)
	{
	}

	private string GetSocialGlobalScoreText(string source_txt)
	{
        int totalScore = 0;
        string world_name = string.Empty;

        totalScore = GameSettings.instance.totalScore;

        string text = string.Format(source_txt, totalScore, world_name);

        return text;
    }
	#endregion
	
	#region Submenu GUI handlers
	void HandleGUIMain(MenuButton button)
	{
		if (button.buttonType == ButtonType.Pause)
		{
			EnableInput(false);
			GameStatusSingleplayer.instance.Pause(true);
			button.Show();
		}
		if (button.buttonType == ButtonType.Restart && GameStatusSingleplayer.gameMode == GameMode.Normal)
		{
			EnableInput(false);
			instance.guiCamera.camera.depth = 10.0f;
			RequestRestartLevel();
		}
        if (button.buttonType == ButtonType.GetFull)
        {
            PurchaseFullVersionBanner();
        }
	}
	
	bool HandleGUIPause(MenuButton button)
	{
		if (button.buttonType == ButtonType.Back)
		{
			EnableInput(false);
			currentMenu.FireFadeOutEvent();
			currentMenu = currentMenu.previousMenu;
			
			button.Hide();
			CameraControl.instance.StartBlur(-2.0f);
			return true;
		}
		
		if (button.buttonType == ButtonType.Restart)
		{
			EnableInput(false);
			currentMenu.FireFadeOutEvent();
			currentMenu = currentMenu.previousMenu;
			
			button.Hide();
            instance.guiCamera.camera.depth = 10.0f;
            RequestRestartLevel();
		}
		
		if (button.buttonType == ButtonType.Quit)
		{
			EnableInput(false);
            if (GameStatusSingleplayer.instance && GameStatusSingleplayer.gameMode == GameMode.Classic)
            {
                int score = GameStatusSingleplayer.instance.GetScore();
                if (score > GameSettings.instance.GetScoreClassic())
                {
                    GameSettings.instance.SetScoreClassic(score);
                }
                GameSettings.instance.Save(GameSettings.instance.GetScoreClassic());
            }
                
			currentMenu.FireFadeOutEvent();
			currentMenu = currentMenu.previousMenu;
			
			button.Hide();
            instance.guiCamera.camera.depth = 10.0f;
			cameraFX.EnableAudioFade(true);
            cameraFX.FadeOut_Color(new Callback(DelayedLoadMenu), Color.black);
		}

        if (button.buttonType == ButtonType.GetFull)
        {
            PurchaseFullVersionBanner();
        }

		return false;
	}

    public void ShowBuyFull()
    {
        delayedCongratulationsFinish = new Callback(DelayedLoadMenu);
        
        SwitchToMenu(congratulationsMenu);
    }

	private Callback delayedCongratulationsFinish = null;
	void ShowCongratulations( Callback callback )
	{
		delayedCongratulationsFinish = callback;

		currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
	}
	
	private int GetWorldScore()
	{
		int worldIndex = GameSettings.instance.selectedWorld;
		int score = 0;
		
		if (GameStatusSingleplayer.gameMode == GameMode.Classic)
		{
			score = GameSettings.instance.GetWorldScoreClassic(worldIndex);
		}
		else
		{
			score = GameSettings.instance.GetWorldScore(worldIndex);
		}
		
		
		return score;
	}
	
	void HandleGUISuccess(MenuButton button)
	{
		if (GuiSuccess.unlocked)
		{
			if (button.buttonType == ButtonType.Next)
			{
				EnableInput(false);

				ShowCongratulations(new Callback(DelayedLoadNextLevel));
			}
			if (button.buttonType == ButtonType.Restart)
			{
				EnableInput(false);

                if (GameSettings.instance.selectedWorld < GameSettings.instance.GetActiveWorldsNum())
                {
                	ShowCongratulations(new Callback(DelayedRestartLevel));
                }
                else
                {
					currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
                	cameraFX.FadeOut_Color(new Callback(DelayedRestartLevel), Color.black);
                }
			}
			if (button.buttonType == ButtonType.Quit)
			{
				EnableInput(false);
				
				ShowCongratulations(new Callback(DelayedLoadMenu));
			}
		}
		else
		{
			if (button.buttonType == ButtonType.Next)
			{
				EnableInput(false);
				
				currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
				cameraFX.FadeOut_Color(new Callback(DelayedLoadNextLevel), Color.black);
			}
			if (button.buttonType == ButtonType.Restart)
			{
				EnableInput(false);
                instance.guiCamera.camera.depth = 10.0f;
				currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
				cameraFX.FadeOut_Color(new Callback(DelayedRestartLevel), Color.black);
			}
			if (button.buttonType == ButtonType.Quit)
			{
				EnableInput(false);
                instance.guiCamera.camera.depth = 10.0f;
                currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
				cameraFX.EnableAudioFade(true);
                cameraFX.FadeOut_Color(new Callback(DelayedLoadMenu), Color.black);
			}
		}

		if (button.buttonType == ButtonType.Share)
		{
			string text = GetSocialLevelScoreText(LocalizationManager.singleton.GetText("ID_SYS_031"));
			ShareScreenshot(text);
            if (GameStatusSingleplayer.gameMode == GameMode.Normal)
            {
				FlurryWrapper.logEvent("Button pressed: Share (summary)");
			}
			else
			{
				FlurryWrapper.logEvent("Button pressed: Share (endless)");
			}
		}
		if (button.buttonType == ButtonType.News)
		{
			RegisterNotifications();
			FlurryWrapper.logEvent("Button pressed: Notify (summary)");
		}

        if (button.buttonType == ButtonType.GetFull)
        {
            PurchaseFullVersionBanner();
        }
		
	}

    private string GetSocialLevelScoreText(string source_txt)
    {
        int score = 0;
        string world_name = string.Empty;

        int world_idx = GameSettings.instance.selectedWorld;
        {
            if (GameStatusSingleplayer.gameMode == GameMode.Normal)
            {
                int level_num = GameSettings.instance.selectedLevel + 1;

                score = GameSettings.instance.GetLevelScore();
                {
                    world_name = ": LEVEL " + string.Format(GameSettings.instance.worlds[world_idx].levelNum + "-" + level_num.ToString());
                }
            }
            else
            {
                score = GameSettings.instance.GetCurrentWorldScoreClassic();
                {
                    world_name = string.Format(": {0} ({1})", GameSettings.instance.GetFullName(world_idx),
                                                                LocalizationManager.singleton.GetText("ID_M_024"));
                }
            }
        }

        string text = string.Format(source_txt, score, world_name);

        return text;
    }

	void HandleGUIFailed(MenuButton button)
	{
		if (button.buttonType == ButtonType.Restart)
		{
			EnableInput(false);
			
			currentMenu.FireFadeOutEvent();
			currentMenu = currentMenu.previousMenu;
			
			button.Hide();
            
			RequestRestartLevel();
            
		}
	
		if (button.buttonType == ButtonType.Quit)
		{
			EnableInput(false);
			
			currentMenu.FireFadeOutEvent();
			currentMenu = currentMenu.previousMenu;
			button.Hide();
			instance.guiCamera.camera.depth = 10.0f;
			cameraFX.EnableAudioFade(true);
            cameraFX.FadeOut_Color(new Callback(DelayedLoadMenu), Color.black);
		}

        if (button.buttonType == ButtonType.GetFull)
        {
            PurchaseFullVersionBanner();
        }
	}

	void HandleGUIBalls(MenuButton button)
	{
		bool exit = false;
		
		if (button.buttonType == ButtonType.UpgradeBall)
		{
			int cost = 500;
			
			if ((GameSettings.instance.cansTotal >= cost) && (GameSettings.instance.ballsLevel < 4))
			{
				GameSettings.instance.ballsLevel += 1;
				GameSettings.instance.cansTotal -= cost;
			}
			
			exit = true;
		}
		if (button.buttonType == ButtonType.SkipLevel)
		{
			int cost = 50;
			if (GameSettings.instance.cansTotal >= cost)
			{
				GameSettings.instance.cansTotal -= cost;
				EnableInput(false);
				Invoke("SkipLevel", 2.0f);
			}
		}
		if (button.buttonType == ButtonType.Powerup)
		{
			int idx = Mathf.Clamp(button.intValue - 1, 0, GameStatusSingleplayer.instance.ballPowerups.Length);
            ShopItem shopItem = GameStatusSingleplayer.instance.ballPowerups[idx];
			
			if (GameSettings.instance.cansTotal >= shopItem.cost)
			{
				
				GameStatusSingleplayer.instance.UpgradeBall(GameStatusSingleplayer.instance.selectedBall,
															idx);
				
				GameSettings.instance.cansTotal -= shopItem.cost;
			}
			
			exit = true;
		}
		
		
		if (exit)
		{
			EnableInput(false);
			
			GameStatusSingleplayer.instance.Pause(false);
			
			CameraControl.instance.StartBlur(-2.5f);
			
			SwitchToMenu(ballSelector.previousMenu.GetComponent<MenuObject>());
		}
		
	}

	void HandleGUITutorial(MenuButton button)
	{
		if (button.buttonType == ButtonType.Back)
		{
			button.Hide();
			
			EnableInput(false);
			
			CameraControl.instance.StartBlur(-2.5f,
											 new Callback(GameStatusSingleplayer.instance.CreateBalls));
		}

        if (button.buttonType == ButtonType.GetFull)
        {
            PurchaseFullVersionBanner();
        }
	}

	void HandleGUIUnlocked(MenuButton button)
	{
		if (button.buttonType == ButtonType.Back)
		{
			EnableInput(false);
			cameraFX.FadeOut_Color(delayedCongratulationsFinish, Color.black);
			
			currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
		}
		if (button.buttonType == ButtonType.GetFull)
		{
            PurchaseFullVersion();

            FlurryWrapper.logEvent("Button pressed: GetFull (unlock)");
		}
		

		if (button.buttonType == ButtonType.Facebook)
		{
            if( Util.CheckInternetConnection() == true )
            {
                Prime31.EtceteraAndroid.showCustomWebView("https://www.facebook.com/lorlarix.fan",
                                                       true,
                                                       false);
                FlurryWrapper.logEvent("Button pressed: Facebook link (unlock)");
            }

		}
		if (button.buttonType == ButtonType.Twitter)
		{
            if( Util.CheckInternetConnection() == true )
            {
                Prime31.EtceteraAndroid.showCustomWebView("https://twitter.com/lorlarixgames",
                                                       true,
                                                       false);

                FlurryWrapper.logEvent("Button pressed: Twitter link (unlock)");
            }

		}
		
		if (button.buttonType == ButtonType.GetFull)
		{
			PurchaseFullVersionBanner();
		}
		
		if (button.buttonType == ButtonType.Credits && CreditsManager.singleton.CheckAd())
		{
			currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
			cameraFX.FadeOut_Color(new Callback(DelayedWatchAd), Color.black);
		}
		if (button.buttonType == ButtonType.News)
		{
			RegisterNotifications();
			FlurryWrapper.logEvent("Button pressed: Notify (unlock)");
		}
	}
	#endregion
	
	public void SwitchToMenu(MenuObject menu)
	{
		EnableInput(false);
		targetMenu = menu;
		
		Vector3 pos = currentMenu.transform.position;
		Vector3 posTarget = targetMenu.transform.position;
		pos.z = posTarget.z = 0.0f;
		
		if (Vector3.Distance(pos, posTarget) > 2.0f)
		{
			if (localTouchFX)
			{
				localTouchFX.particleSystem.SetParticles(null, 0);
			}
			
			springAnimTimer = cameraSpringAnimTime;
		}
		else
		{
			Invoke("OnFadeOutEnd", 0.5f);
		}
		
		if (freezedIngameGui)
		{
			springAnimTimer = 0.0f;
			freezedIngameGui = false;
		}
	}
	
	public void SwitchToMenu(MenuButton button)
	{
		EnableInput(false);
		targetMenu = button.activateMenu;
		ShowStars(false);
		
		if (isGame)
		{
			Vector3 pos = currentMenu.transform.position;
			Vector3 posTarget = targetMenu.transform.position;
			pos.z = posTarget.z = 0.0f;
			
			if (Vector3.Distance(pos, posTarget) > 2.0f)
			{
				if (localTouchFX)
				{
					localTouchFX.particleSystem.SetParticles(null, 0);
				}
				
				springAnimTimer = cameraSpringAnimTime;
			}
			else
			{
				OnFadeOutEnd();
			}
		}
		else
		{
			AudioSource.PlayClipAtPoint(swapScreenSfx, Vector3.zero);
			
			cameraAnimator.MoveCamera (	targetMenu.GetTargetPosition(), targetMenu.GetOffset(),
										targetMenu.rotation, null, button.animationTimeModifier,
										0.4f, currentPressedDelay, new Callback(OnFadeOutEnd));
			
			if (!targetMenu.gameObject.activeSelf)
				targetMenu.gameObject.SetActive(true);
			
			targetMenu.FireFadeInEvent();
			
			if (menuShadowProjector != null)
			{
                if (currentMenu != worldSelector) // Special moment (:
                {
                    RenderMenuShadow();
                }
                menuShadowProjector.SetActive(QualityManager.shaderMaximumLOD>100 && QualityManager.renderShadows && targetMenu == worldSelector);
            }
		}
	}

	public void EnableInput(bool enable) { handleButtons = enable; }
	public bool IsInputEnabled() { return (handleButtons && !unlockSequence); }
	
	Vector2 GetTouchPosition()
	{
		Vector2 pos = Input.mousePosition;

		if (Input.touches.Length > 0)
		{
			pos = GameSettings.CorrectTouchPosition(Input.GetTouch(0).position);
		}

		return pos;
	}
	
	public void DelayedBack()
	{
        delayedBack = true;
    }
	
	void DelayedLoadLevel()
	{
        if (isGame && GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.LevelEnd();
		}

		string level_name = GameSettings.instance.GetSelectedWorldName();
		
		AudioManager.Clear();

		if (DebugConsole.forceWorldIdx >= 0)
		{
			LoadLevel(string.Format("W{0:d2}", DebugConsole.forceWorldIdx + 1));
		}
		else
		{
			LoadLevel(level_name);
		}
	}

    public void CreditsRefilled()
    {
        EnableInput(false);
        instance.guiCamera.camera.depth = 10.0f;
        RequestRestartLevel();
        
    }

    void RequestRestartLevel()
    {
        if (!GameSettings.fullVersion && ReklamyManaga.instance)
        {
            ReklamyManaga.instance.RefreshBanner();
        }
        cameraFX.FadeOut_Color(new Callback(DelayedRestartLevel), Color.black);
    }

	void DelayedWatchAd()
	{
		StartCoroutine(DelayedWatchAdC());
	}
	
	IEnumerator DelayedWatchAdC()
	{
		yield return new WaitForSeconds(0.7f);
		
		CreditsManager.singleton.WatchAd();
	}
	
	void DelayedRestartLevel()
	{
        if (isGame && GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.LevelEnd();
		}
		
		if (GameStatusSingleplayer.gameMode == GameMode.Classic)
		{
			if (GameSettings.instance.randomClassicLevels)
			{
				GameSettings.instance.selectedLevel = UnityEngine.Random.Range(0, GameSettings.instance.GetLevelsNum());
			}
			else
			{
				GameSettings.instance.selectedLevel = 0;
			}
		}

		GameStatusSingleplayer.instance.RestartLevel(true);
	}
	
	void DelayedLoadNextLevel()
	{
		EnableInput(false);
		
        if (isGame && GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.LevelEnd();
		}
		
		int worldIndex = GameSettings.instance.selectedWorld;
		int levelIndex = GameSettings.instance.selectedLevel + 1;
		int levelNum = GameSettings.instance.GetLevelsNum();

        UpdateScores();
		
		if (GameStatusSingleplayer.gameMode == GameMode.Classic)
		{
			freezedIngameGui = true; // when resetting game stop rotating
            
			if (scoreMultiplierText)
			{
                if (scoreMultiplier <= 1) 
                {
                    scoreMultiplierText.gameObject.SetActive(false);
                }
                else
                {
                    if (!scoreMultiplierText.gameObject.activeSelf)
                        scoreMultiplierText.gameObject.SetActive(true);

			        scoreMultiplierText.text = scoreMultiplier.ToString();
                }
			}
			
			if (GameSettings.instance.randomClassicLevels)
			{
				GameSettings.instance.selectedLevel = UnityEngine.Random.Range(0, levelNum) - 1;
			}
			else
			{
                if (levelIndex >= levelNum)
                {
                    GameSettings.instance.selectedLevel = -1;
                    
                    GameStatusSingleplayer.instance.endlessLoop += 1;
                    switch (GameStatusSingleplayer.instance.endlessLoop)
                    {
                        case 2:
                            Achievements.instance.reportAchievement("EL1");
                            break;
                            
                        case 3:
                            Achievements.instance.reportAchievement("EL2");
                            break;
                            
                        case 5:
                            Achievements.instance.reportAchievement("EL3");
                            break;
                    }
                    
                    if (GameStatusSingleplayer.instance.endlessLoopTimer > 0.0f)
                    {
                        Achievements.instance.reportAchievement("ER1");
                    }

                    GameStatusSingleplayer.instance.ResetEndlessLoop();
                }
			}
			levelIndex = 1;
		}

		bool showBonusLevel = false;
		if (showBonusLevel || levelIndex >= levelNum)
		{
			if (!showBonusLevel)
				finishedWorld = worldIndex + 1;

			Achievements.instance.Save();
			
			AudioManager.Clear();
			
			if (ReklamyManaga.instance)
				ReklamyManaga.instance.HideBanner(true);
			
			LoadLevel(GameSettings.menuSceneName);
		}
		else
		{
			GameSettings.instance.selectedLevel += 1;
			GameStatusSingleplayer.instance.RestartLevel(false);
		}
	}
	
	void DelayedLoadMenu()
	{
        if (isGame && GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.LevelEnd();
		}
		
		quitPressed = true;
		
		Achievements.instance.Save();
		
		AudioManager.Clear();
		
		if (ReklamyManaga.instance)
			ReklamyManaga.instance.HideBanner(true);
		
		LoadLevel(GameSettings.menuSceneName);
	}

    public void SkipLevel()
    {
        EnableInput(false);
        cameraFX.FadeOut_Color(new Callback(DelayedLoadNextLevel), Color.black);
    }
	
	void OnFadeOutEnd()
	{
		if (mainLight)
		{
			mainLight.animation.Rewind();
		}

		if (!isGame)
		{
			if (currentMenu != targetMenu)
			{
				currentMenu.FireFadeOutEvent();
                currentMenu.gameObject.SetActive(false);
			}
			else if (currentMenu != null)
			{
				Vector3 camPos = guiCamera.transform.position;
				
				Shader.WarmupAllShaders();
				foreach (MenuObject mo in m_vMenus)
				{
					if (mo != currentMenu)
					{
						Transform t = mo.transform;
						Vector3 pos = t.position;
						pos.z = guiCamera.transform.position.z;
						
						guiCamera.transform.position = pos;
						
						Camera.mainCamera.Render();
						if (m_bTitleScreen)
						{
							t.gameObject.BroadcastMessage("Start", SendMessageOptions.DontRequireReceiver);
							mo.FireFadeInEvent();
						}
						t.gameObject.SetActive(false);
					}
				}
				
				if (menuShadowProjector != null)
				{
					RenderMenuShadow();
					menuShadowProjector.SetActive(QualityManager.shaderMaximumLOD>100 && QualityManager.renderShadows && targetMenu == worldSelector);
				}
				
				guiCamera.transform.position = camPos;
			}
		}
		
		currentMenu = targetMenu;
		targetMenu = null;
		
		if (isGame)
		{
			Vector3 pos = currentMenu.startPosition;
			pos.z = guiCamera.transform.position.z;
			guiCamera.transform.position = pos;
		}
		if (currentMenu.slider) currentMenu.slider.ActivateSlide(true);
		
		ShowStars(currentMenu.showStars);
		
		if (!unlockSequence)
		{
			EnableInput(true);
		}

		if (isGame)
		{
			currentMenu.FireFadeInEvent();
		}
		else
		{
			cameraFX.FadeIn(null);
		}
	}
	
	void ShowStars(bool show)
	{
		if (collectedStars && starsToggle != null)
		{
			if (show)
			{
				starsToggle.Show();
			}
			else
			{
				starsToggle.Hide();
			}
		}
	}
	
	public void FinishWorld()
	{
		GameSettings.instance.selectedWorld = finishedWorld;
		{
            MenuSlider slider = worldSelector.slider;
            slider.SetSlot(finishedWorld);
            slider.GetTargetPosition(false);
		}

		finishedWorld = -1;
		EnableInput(true);
		unlockSequence = false;
	}

	public void UnlockSequence(bool force_ambient)
	{
		if (WorldUnlock > 0)
		{
			MenuWorld world_unlocked = GetWorldUnlocked(WorldUnlock);

			if (world_unlocked!=null)
            {
				world_unlocked.CreatePadlockDestroyed();
				world_unlocked.padlockDest.ScreenDarken(force_ambient);
            }
        }
        unlockSequence = true;
	}

    public void UnlockWorld()
    {
        finishedWorld = -1;
        int unlock = WorldUnlock;
        UnlockWorld(unlock);

        worldSelector.slider.SetSlot(unlock - 1);
    }

    private void UnlockWorld( int unlock )
    {
        MenuWorld world_unlocked = GetWorldUnlocked(unlock);

        WorldUnlock = 0;
        GameSettings.instance.selectedWorld = unlock - 1;
        worldSelector.gameObject.SetActive(true);

        if (world_unlocked != null)
        {
            unlockSequence = true;
            world_unlocked.Unlock();
            {
                MenuSlider slider = worldSelector.slider;
                slider.GetTargetPosition(false);
            }
        }
    }

    MenuWorld GetWorldUnlocked(int unlock)
    {
        MenuWorld result = null;

        for (int i = 0; i < menuWorlds.Length; i++)
		{
			if (menuWorlds[i].buttons[0].intValue == unlock)
			{
                result = menuWorlds[i];
				break;
			}
		}
        return (result);
    }

	public void UnlockSequenceFinish()
	{
		unlockSequence = false;
	}
	
	public void ShowUnlockAll(bool show)
	{
		unlockAll.SetActive(false);
	}
	
	public void UnlockEndless()
    {
		MenuUnlockEndless mue = unlockEndless.GetComponent<MenuUnlockEndless>();
		
		unlockSequence = true;
		
		if (mue != null)
		{
			unlockEndless.gameObject.SetActive(true);
			mue.Show(true);
		}
	}

	private void UnlockEndless(int unlock)
	{
		MenuWorld world_unlocked = GetWorldUnlocked(unlock);
		MenuUnlockEndless mue = unlockEndless.GetComponent<MenuUnlockEndless>();

		if (world_unlocked != null && mue != null)
        {
			unlockSequence = true;
			
			GameSettings.instance.selectedWorld = unlock - 1;
			worldSelector.slider.SetSlot(unlock - 1);
			
			unlockEndless.gameObject.SetActive(true);
			mue.Show(true);
        }
	}
	
	public void UnlockAllSequence()
	{
		Color flashColor = Color.black;
		
		cameraFX.Flash(flashColor, 0.4f);
		
		UnlockAll();
		
		UnlockWorld(GameSettings.instance.selectedWorld + 1);
	}
	
	public void UnlockAll()
	{
		GameSettings.instance.UnlockAll();
		
		if (unlockAll)
		{
            if (currentMenu.menuType == MenuType.SelectWorld)
            {
                worldSelector.FireFadeInEvent();
            }
            unlockAll.renderer.enabled = false;
            unlockAll.renderer.collider.enabled = false;
            ShowUnlockAll(false);
		}
    }
    
    private void PurchaseFullVersionBanner()
	{
        if( Util.CheckInternetConnection() == true )
        {
            PurchaseFullVersion();

            FlurryWrapper.logEvent("Button pressed: GetFull (banner)");
        }
       
    }
	
	public void PurchaseFullVersion()
	{

		if( !IDGoogleIABEventListener.billingSupported )
		{
			Prime31.EtceteraAndroid.showToast("Billing not supported", true);
			return;
		}

		if (GameSettings.fullVersion == false)
		{
			buyPressed = true;
			GoogleIAB.purchaseProduct("pl.lorlarix.canknockdown3full");
		}
	}
	
	public void PurchaseUnlockAll()
	{
	}
	
	public void SetAmbientColor(Color color)
	{
		foreach (Material mat in this.whiteFonts)
		{
			mat.color = color;
		}
	}

    public void UpdateToBeatPhoto(string id)
    {
        if (id == scoreToBeatPlayerId)
        {
            // already got updated
            return;
        }

        string oldId = scoreToBeatPlayerId;

        scoreToBeatPlayerId = id;

        Texture2D oldTexture = (Texture2D)scoreToBeatAvatar.material.mainTexture;
        
        Texture2D texture = null;
        
        if (id != String.Empty)
        {
            texture = GameCenterWrapper.instance.GetPlayerPhoto(id);
        }
        if (texture)
        {
            scoreToBeatAvatar.material.mainTexture = texture;
        }
        else
        {
            scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture;
        }

        if (scoreToBeatAvatar.material.mainTexture != oldTexture)
        {
            if (scoreToBeatAvatar.animation)
            {
                scoreToBeatAvatar.animation.Play();
            }

        	if (oldTexture != null && oldTexture != scoreToBeatDefaultTexture)
        	{
            	GameCenterWrapper.instance.ReleasePhoto(oldId);
        	}
        }
    }

    private void EvUpdateScoreToBeat(string category)
    {
		int worldIndex = GameSettings.instance.selectedWorld;
		int myScore = 0;

		if (GameStatusSingleplayer.gameMode == GameMode.Classic)
		{
			myScore = GameSettings.instance.GetWorldScoreClassic(worldIndex);
		}
		else
		{
			myScore = GameSettings.instance.GetWorldScore(worldIndex);
		}

        UpdateScoreToBeat(category, myScore);
    }

    public void UpdateScoreToBeat( string category, int score )
	{
	}
	
	public void UpdateScores()
	{
		int myScore = 0;

		int worldIndex = GameSettings.instance.selectedWorld;
		if (GameStatusSingleplayer.gameMode == GameMode.Classic)
		{
			myScore = GameSettings.instance.GetWorldScoreClassic(worldIndex);
			
			if (isGame && GameStatusSingleplayer.instance)
			{
				myScore = Mathf.Max(myScore, GameStatusSingleplayer.instance.GetScore());
			}
			
			scoreMyBest.text = myScore.ToString();
			scoreMyBestWP8.text = myScore.ToString();
		}
		if (GameStatusSingleplayer.gameMode == GameMode.Classic)
        {
            HighScore hiscore = GameCenterWrapper.instance.GetHiscoreToBeat(GameStatusSingleplayer.GetBoardName(worldIndex + 1), myScore);

            if (hiscore != null)
            {
                UpdateToBeatPhoto(hiscore.playerId);

                scoreToBeatNick.text = hiscore.alias;
                scoreToBeatValue.text = hiscore.score.ToString();

                if (scoreToBeatNickLocText != null)
                {
                    scoreToBeatNickLocText.SetForced(true);
                    scoreToBeatNickLocText.UpdateCharacterSize();
                }
            }
            else
            {
                if (scoreToBeatNickLocText != null)
                {
                    scoreToBeatNickLocText.SetForced(false);
                    scoreToBeatNickLocText.ResetText();
                }

                LocalizationTextMesh loc_text_mesh = scoreToBeatNick.gameObject.GetComponent<LocalizationTextMesh>();
                if (loc_text_mesh != null)
                {
                    loc_text_mesh.ResetText();
                }
                scoreToBeatValue.text = string.Empty;

                scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture;
            }
        }
        else
		{
			scoreText.transform.parent.parent.gameObject.SetActive(false);
			
			scoreToBeatPivot.SetActive(false);
		}
	}

    void EvNoAdsPurchased()
    {
        if (removeAdsButton)
        {
            removeAdsButton.SetActive(false);
        }
        if (removeAdsWP8Button)
        {
            removeAdsWP8Button.SetActive(false);
        }
    }

    void EvAlertButtonClicked(string strTextButton)
	{
		print("EvAlertButtonClicked: " + strTextButton);

        if (strTextButton == LocalizationManager.singleton.GetText("ID_SYS_021"))
        {
            MenuOption[] menuOptions = currentMenu.GetComponentsInChildren<MenuOption>();
            foreach (MenuOption menuOption in menuOptions)
            {
                if (menuOption.type == OptionType.iCloud)
                {
                    menuOption.ToggleOption(false);
                }
            }
            GameSettings.instance.ResetSave();
            unlockAll.renderer.enabled = true;
            unlockAll.renderer.collider.enabled = true;
            ShowUnlockAll(false);
        }
        else if (strTextButton == LocalizationManager.singleton.GetText("ID_SYS_004"))
        {
            int world_idx = GameSettings.instance.selectedWorld;
            int score = 0;

            string boardName = GameSettings.gameIDPrefix + "ScoreGlobal";

            if (isGame)
            {
                boardName = GameStatusSingleplayer.GetBoardName(world_idx + 1);

                if (GameStatusSingleplayer.gameMode == GameMode.Classic)
                {
                    score = GameSettings.instance.GetWorldScoreClassic(world_idx);
                }
            }
            else
            {
                score = GameSettings.instance.totalScore;
            }

			String[] buttons = new String[] { LocalizationManager.singleton.GetText("ID_SYS_003") };
			string title = LocalizationManager.singleton.GetText("ID_SYS_028");

			Prime31.EtceteraAndroid.showAlert(title,
												LocalizationManager.singleton.GetText("ID_SYS_023"),
												"OK");
			if (detachObject)
				detachObject.SendMessage("Detach");
		}
	}

	[ContextMenu("FlashTest")]
	void FlashTest()
	{
		Color flashColor = Color.black;
		
		cameraFX.Flash(flashColor, 0.8f);
	}

	private void RegisterNotifications()
	{
        if( Util.CheckInternetConnection() == true )
        {
            EnableInput(false);
            PushNotifications.singleton.Register();
        }
	}

	public IEnumerator DelayedHideBezel()
    {
		yield return new WaitForSeconds(2.0f);
        EnableInput(true);

		bool notifications_enabled = false;
		if (notifications_enabled)
        {
			DisableNotifyButton();
		}
	}

	private void DisableNotifyButton()
    {
		bool flash = false;
		
		foreach (GameObject notify_button in notificationsButtons)
		{
			if (notify_button != null)
			{
				if (!isGame && notify_button.activeSelf)
				{
                    flash = true;
                }
				notify_button.SetActive(false);
			}
		}

        if (flash)
		{
			Color flashColor = Color.black;
			cameraFX.Flash(flashColor, 0.8f);
		}
	}
	
	void ShareScreenshot(string strText)
	{
		StartCoroutine(ShareScreenshotC(strText));
	}

	IEnumerator ShareScreenshotC(string text)
	{
		string file_name = "CK3_score.jpg";
		string path = Application.persistentDataPath + "/" + file_name;
		bool saved = true;
		EnableInput(false);
		Prime31.EtceteraAndroid.showProgressDialog(string.Empty, string.Empty);
		
		try
		{
			CaptureScreenshot(path);
		}
		catch (Exception e)
		{
			saved = false;
			Debug.LogError(e);
		}

		float timeout = 3.0f;
		float delta_time = 0.2f;
		while (saved && timeout > 0.0f)
		{
			yield return new WaitForSeconds(delta_time);
			timeout -= delta_time;
			if (System.IO.File.Exists(path))
			{
				timeout = 0.0f;
			}
			else if (timeout <= 0.0f)
			{
				saved = false;
			}
		}

		if (saved)
		{
            Util.ShareImage(path, "", "", "",
                text,
                "http://bit.ly/CanKnockdown3",
                new Action(EvShareCanceled),
                new Action<string>(EvShareCompleted));
		}
		else
		{
			EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[] {"OK"});
		}
		EnableInput(true);
		Prime31.EtceteraAndroid.hideProgressDialog();
	}

    void EvShareCanceled()
    {

    }

    void EvShareCompleted(string text)
    {

    }
	
	void CaptureScreenshot(string pathToScreenshot)
	{
        int screenshot_width = Screen.width;
        int screenshot_height = Screen.height;

        int max_screenshot_height = 1024;

        if (screenshot_height > max_screenshot_height)
        {
            screenshot_width = screenshot_width * max_screenshot_height / screenshot_height;
            screenshot_height = max_screenshot_height;
        }

        Texture2D screenShot = new Texture2D(screenshot_width, screenshot_height, TextureFormat.ARGB32, false);
		RenderTexture rt = RenderTexture.GetTemporary(screenshot_width, screenshot_height, 16, QualityManager.renderTextureDefaultFormat);

        Camera cam = Camera.mainCamera;
        if (isGame)
        {
			Camera rlCam = RenderLayers.instance.camera;
			rlCam.targetTexture = rt;
			rlCam.clearFlags = CameraClearFlags.SolidColor;
			rlCam.Render();
			rlCam.clearFlags = CameraClearFlags.Depth;
			rlCam.targetTexture = null;
            cam = instance.guiCamera.camera;
        }
        cam.targetTexture = rt;
        cam.Render();

        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, screenshot_width, screenshot_height), 0, 0);

        JPGEncoder encoder = new JPGEncoder(screenShot, 90.0f);
        encoder.doEncoding();

        byte[]	texData = encoder.GetBytes();

        RenderTexture.ReleaseTemporary(rt);
        RenderTexture.active = null;


        cam.targetTexture = null;
        Destroy(screenShot);
        Util.WriteAllBytes(pathToScreenshot, texData);        
    }
}
