/*
 * A per-scene spawner that picks the level scene for the selected world and level and loads it
 * additively. It loads the GUI scene first when no MenuManager exists. Start finds CameraFX by tag
 * and calls LoadLevel. LoadLevel's coroutine wires GUI objects into GameStatusSingleplayer, loads
 * lights and the level, and freezes objects for a tutorial when one applies. It then fades in with
 * LevelStart as the callback. Spawned objects are parented here and their particles recorded, so
 * PauseParticles and CleanupLevel act on them.
 */
using System.Collections;
using System.Collections.Generic;
using Extensions;
using UnityEngine;

public class LevelSpawner : MonoBehaviour
{
    public CameraFX cameraFX;

    public GameObject trashCan;

    List<ParticleSystem> particleSystems;
    List<ParticleEmitter> particleEmitters;

    public static LevelSpawner instance;

    void Awake()
    {
        instance = this;
        // An identity transform makes the local positions of spawned children equal their world
        // positions.
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        particleSystems = new List<ParticleSystem>();
        particleEmitters = new List<ParticleEmitter>();
    }

    void Start()
    {
        // Expects an object tagged cameraFX that carries a CameraFX component.
        GameObject camFX = GameObject.FindGameObjectWithTag("cameraFX");
        cameraFX = camFX.GetComponent<CameraFX>();

        LoadLevel();
    }

    public void LoadLevel()
    {
        int selectedWorld = GameSettings.instance.selectedWorld+1;
        string levelName;

        int levelNo = GameSettings.instance.selectedLevel + 1;
        if (selectedWorld < 1)
        {
            selectedWorld = 1;
        }

        //track user endless multiplier maximums
        if (GameStatusSingleplayer.gameMode == GameMode.Classic && GameStatusSingleplayer.instance.newScoreMultiplier == 9)
        {
            // Counts levels started with the multiplier at 9; the exact checks for 10 and 15
            // report each achievement only as the count passes that value.
            GameStatusSingleplayer.instance.endlessMaxMultiplierLevels++;
            
            if (GameStatusSingleplayer.instance.endlessMaxMultiplierLevels == 10)
            {
                Achievements.instance.reportAchievement("EM2");
            }
            else if (GameStatusSingleplayer.instance.endlessMaxMultiplierLevels == 15)
            {
                Achievements.instance.reportAchievement("EM3");
            }
        }

        // custom classic lvls
        if (GameStatusSingleplayer.gameMode == GameMode.Classic && GameSettings.instance.customClassicLevels)
        {
            string[] classicLevels = GameSettings.instance.GetCustomClassicLevels();
            // The index equals selectedLevel. Past the end it restarts at 0 rather than wrapping:
            // with 8 levels, selectedLevel 8 and selectedLevel 9 both load entry 0.
            int wrapAround = levelNo - 1;

            if (wrapAround >= classicLevels.Length)
            {
                // reset the custom level list
                wrapAround = 0;
            }

            // get the level from the custom level list
            levelName = classicLevels[wrapAround];
        }
        else
        {
            string prefix = GameSettings.instance.GetLevelNamePrefix(GameSettings.instance.selectedWorld);
            // The level number is zero-padded to two digits: prefix p with selectedLevel 4 gives
            // p_05, and three-digit numbers are not cut.
            levelName = string.Format("{0}_{1:d2}", prefix, levelNo);
        }

        if (!GameSettings.fullVersion)
        {
            if (ReklamyManaga.instance)
            {
                ReklamyManaga.instance.LevelStarted();
            }
        }

        // load the scene
        StartCoroutine("LoadLevelC", levelName);
    }

    IEnumerator LoadLevelC(string level_name)
    {
        // we need "GUI"

        if (MenuManager.instance == null)
        {
            // The GUI scene is loaded only once; later calls skip it and just wait a frame.
            yield return Application.LoadLevelAdditiveAsync("GUI");
            // Waits a frame after loading before reading MenuManager.instance.
            yield return 0;
            MenuObject[] menuObjects = MenuManager.instance.gameObject.GetComponentsInChildren<MenuObject>();
            foreach (MenuObject obj in menuObjects)
            {
                // Objects with other tags are ignored, and a later object with the same tag
                // replaces an earlier one.
                if (obj.CompareTag("success"))
                {
                    GameStatusSingleplayer.instance.guiSuccess = obj;
                }
                else if (obj.CompareTag("failed"))
                {
                    GameStatusSingleplayer.instance.guiFailed = obj;
                }
                else if (obj.CompareTag("classic"))
                {
                    GameStatusSingleplayer.instance.guiClassic = obj;
                }
                else if (obj.CompareTag("tutorial"))
                {
                    GameStatusSingleplayer.instance.guiTutorial = obj;
                }
            }

            GameStatusSingleplayer.instance.scoreText = MenuManager.instance.scoreText;
            GameStatusSingleplayer.instance.scoreTextGlow = MenuManager.instance.scoreTextGlow;

        }
        else
        {
            yield return 0;
        }

        if (LightManager.instance)
        {
            if (GameStatusSingleplayer.gameMode == GameMode.Classic)
            {
                // Classic mode picks lights by endless level; other modes pick them by selected
                // level.
                LightManager.instance.LoadLightAnim(GameStatusSingleplayer.endlessLevel);
            }
            else
            {
                LightManager.instance.LoadLightAnim(GameSettings.instance.selectedLevel);
            }
        }

        yield return Application.LoadLevelAdditiveAsync(level_name);
        yield return 0;

        // Tutorial levels start behind CameraControl's blur with objects frozen. The speed-zero
        // StartBlur captures the image in OnRenderImage during the frame that this yield lets
        // render.
        if (GameStatusSingleplayer.gameMode == GameMode.Classic
            && GameSettings.instance.enableTutorials
            && GameStatusSingleplayer.instance.levelConfig.showTurorial)
        {
            CameraControl.instance.StartBlur();
            GameStatusSingleplayer.instance.FreezeObjects();
            yield return 0;
        }

        if (Loading.instance != null)
        {
            Loading.instance.LevelLoaded();
        }

        // LevelStart is passed as the callback of the fade from black.
        cameraFX.FadeIn_Color(new Callback(GameStatusSingleplayer.instance.LevelStart), Color.black);

        yield return 0;
    }

    void UpdateParticleList(GameObject go)
    {
        // GetComponentsInChildren skips inactive objects by default, so systems under inactive
        // children are not recorded.
        ParticleSystem[] pSystems = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSystem in pSystems)
        {
            particleSystems.Add(particleSystem);
        }
        ParticleEmitter[] pEmitters = go.GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter particleEmitter in pEmitters)
        {
            particleEmitters.Add(particleEmitter);
        }
    }

    public void PauseParticles(bool pause)
    {
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            // Destroyed entries fail Unity's null check and are skipped; the lists are cleared
            // only in CleanupLevel.
            if (particleSystem)
            {
                if (pause)
                {
                    particleSystem.Pause();
                }
                else
                {
                    particleSystem.Play();
                }
            }
        }
        foreach (ParticleEmitter particleEmitter in particleEmitters)
        {
            if (particleEmitter)
            {
                particleEmitter.enabled = !pause;
            }
        }
    }

    public void CleanupLevel()
    {
        GameObject root = GameObject.Find("Level");
        Destroy(root);

        particleSystems.Clear();
        particleEmitters.Clear();

        // Deactivates the spawner hierarchy, destroys every child, then reactivates the spawner
        // object. Destroy is deferred to the end of the frame, so children can be removed while
        // the loop iterates over them.
        gameObject.ActivateRecursively(false);
        foreach (Transform child in transform)
        {
            if (child.gameObject)
            {
                Destroy(child.gameObject);
            }
        }
        gameObject.active = true;
    }

    public GameObject SpawnObject(GameObject prefab)
    {
        GameObject go = (GameObject)Instantiate(prefab);
        // Parenting the object here lets CleanupLevel destroy it, and its particles are recorded
        // for PauseParticles.
        go.transform.parent = transform;
        UpdateParticleList(go);
        return go;
    }

    public GameObject SpawnObject(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        GameObject go = (GameObject)Instantiate(prefab, pos, rot);
        go.transform.parent = transform;
        UpdateParticleList(go);
        return go;
    }
}
