using UnityEngine;
using System;
using System.Collections;
#if UNITY_5
using UnityEngine.SceneManagement;
#endif

public class Loader : MonoBehaviour
{
    public static event Action EventGameLaunched;
    public static event Action EventLoadingFinished;
    public static event Action EventLoaderStarted;

    public ProgressBar _ProgressBar;
    private bool m_bPreload;
    private bool m_bPreloadFinished;
    private bool loading;

    private static bool m_bFirstLoad = true;
    private AsyncOperation m_async;


    public static bool FirstLoad
    {
        get { return m_bFirstLoad; }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        PlayerPrefs.SetInt("TitleScreen", 1);
        MenuManager.MenuLoadedEvent += EvMenuLoaded;
        DownloadObb.ObbLoadedEvent += EvObbLoaded;
    }

    // Use this for initialization
    void Start()
    {        
        string base64EncodedPublicKey = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER"; // puth there your key (google in app public key)

        GoogleIAB.init(base64EncodedPublicKey);     
    }

    // Update is called once per frame
    void Update()
    {
        if (m_async != null)
        {
            if (m_async.progress <= 0.89f)
            {
                _ProgressBar.SetValue(m_async.progress + 0.1f);
            }
            else if (!m_bPreload)
            {
                _ProgressBar.SetValue(1.0f);

                m_bPreload = true;
                StartCoroutine(LoadMenu());
            }
            else if (m_bPreload && !m_bPreloadFinished)
            {
                if (m_async.isDone)
                {
                    m_bPreloadFinished = true;
                    StartCoroutine(EnableMenu());
                }
            }
        }
    }

    void OnDestroy()
    {
        MenuManager.MenuLoadedEvent -= EvMenuLoaded;
        DownloadObb.ObbLoadedEvent -= EvObbLoaded;
    }

    private void LaunchMenu()
    {
        if (EventLoaderStarted != null)
        {
            EventLoaderStarted();
        }

        Invoke("LoadScene", 1.0f);
    }

    private void LoadScene()
    {
        _ProgressBar.SetValue(0.1f);

        if (LocalizationManager.singleton != null)
            LocalizationManager.singleton.BuildFont();

        m_async = Application.LoadLevelAsync("Menu");
        m_async.allowSceneActivation = false;

        loading = true;
    }

    private void EvMenuLoaded()
    {
        MenuManager.MenuLoadedEvent -= EvMenuLoaded;
    }

    private void EvObbLoaded()
    {
        DownloadObb.ObbLoadedEvent -= EvObbLoaded;
        LaunchMenu();
    }

    private IEnumerator LoadMenu()
    {
        Time.timeScale = 1.0f;
        if (Preloader.instance != null)
        {
            Destroy(Preloader.instance.gameObject);
        }

        GameCenterWrapper.instance.login();

        if (!GameSettings.fullVersion) // jezeli nie kupił
        {
            IDRewardedAdsManager.singleton.InitAds();
        }

        yield return 0;

        QualityManager.singleton.CacheShaders();

        yield return 0;

        m_async.allowSceneActivation = true;
    }

    private IEnumerator EnableMenu()
    {
        while (!m_async.isDone || MenuManager.instance == null)
        {
            yield return 0;
        }

        yield return 0;

        if (ReklamyManaga.instance && !GameSettings.fullVersion)
        {
            ReklamyManaga.instance.ShowInterstitialForLoading();
        }

        if (EventLoadingFinished != null)
        {
            EventLoadingFinished();
        }

        yield return new WaitForSeconds(0.1f);

        if (EventGameLaunched != null)
        {
            EventGameLaunched();
        }

        yield return new WaitForSeconds(0.35f);

        if (MenuManager.instance)
        {
            MenuManager.instance.gameObject.SetActive(true);
            MenuManager.instance.StartMenu();
        }

        yield return 0;

        m_bFirstLoad = false;
        Destroy(gameObject);
    }
}
