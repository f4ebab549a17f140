/// \defgroup scripting Scripting
/// \brief
///   All the control are implemented in the Scripting module.

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// \ingroup scripting
/// \brief
///   Class that control the loading of each scene.
/// \details
///   A %LoadingScreen starts to wait for all assets to be initiated before loading.
/// \see \ref using-and-destroying-floaters
public class LoadingScreen : MonoBehaviourSingletonPersistent<LoadingScreen>
{
    /// <summary>
    /// Static, so it survives scene changes. It is cleared by Disable or by a synchronous load.
    /// </summary>
    private static bool s_FirstLoadingTime = true;

    /// <summary>
    /// Seconds for the bar to animate from empty to full.
    /// </summary>
    private const float FULL_PROGRESS_TIME = 1.5f;

    [SerializeField] private GameObject cameraBackground = null; ///< %GameObject with the camera that render the background
    [SerializeField] private GameObject cameraOrtho = null;      ///< %GameObject with the camera that render the loading screen
    [SerializeField] private GameObject cameraScene = null;      ///< %GameObject with the camera that render the scene
    [SerializeField] private GameObject lightSource = null;      ///< %GameObject with the scene light

    [SerializeField] private ParticleSystem dustParticles = null; ///< %GameObject with the dust particle system

    [SerializeField] private GameObject playerLives = null; ///< %GameObject with player life counter (unused)

    [SerializeField] private tk2dTextMesh textLoading = null; ///< %GameObject with the loading text
    [SerializeField] private tk2dTextMesh textHint = null;    ///< %GameObject with the loading hint

    [SerializeField] private GameObject parentLifeCounter = null;    ///< %GameObject parent that contain all life counter
    [SerializeField] private tk2dSprite iconLifeCounter = null;      ///< %GameObject with the life counter icon
    [SerializeField] private tk2dTextMesh textLifeCounter = null;    ///< %GameObject with the life counter text
    [SerializeField] private tk2dTextMesh textLifeTimer = null;      ///< %GameObject with life timer text

    [SerializeField] private GameObject loadingBarParent = null; ///< %GameObject parent that contain all loading bar sprites
    [SerializeField] private tk2dClippedSprite spriteLoadingBar = null; ///< %GameObject with the loading bar sprite

    private SceneLoader m_SceneLoader; ///< %SceneLoader instance being used by current loading
    private Rect m_ClipRect; ///< Clip rectangle of the loading bar sprite
    private float m_LoadingBarMaxWidth; ///< Max width of the loading bar
    private float m_LoadingProgress; ///< Current loading progress
    private float m_PreLoadingPercent; ///< Percentage corresponding to the pre loading time

    private string m_LifeCounterText; ///< Text of the life counter
    private string[] m_ParamsCounter; ///< Parameters to replace in the life counter text
    private string[] m_ParamsTimer; ///< Parameters to replace in the life timer text
    private bool m_LifeCounterReady; ///< True when life counter is finished setup
    private bool m_Active; ///< True when loading screen is active

    // progress bar animation
    private Vector2 m_ProgressCurrent;  ///< Current progress being displayed
    private Vector2 m_ProgressStart;  ///< Value that starts the progress animation
    private Vector2 m_ProgressEnd;  ///< Value that ends the progress animation
    private float m_ProgressTimer; ///< Timer of the animation of the progress bar
    private float m_ProgressTime;  ///< Time used for the progress bar animation
    private bool m_AddProgress; ///< True when is calculating progress to be added

    private bool m_EnableAsync; ///< True when SceneLoader should do loading process in background (true only for mobile)
    private string m_NextScene; ///< Next scene to load
    private bool m_PreLoading; ///< True when it is waiting that tunnel cache is loaded
    private bool m_InGameLastStep;  ///< True when in the last step of the progress

    private bool m_Finalizing; ///< True when the last progress was ready for the scene loader
    private bool m_SceneLoaded; ///< True when the scene is loaded

    private List<GameObject> m_SceneItems; ///< List of objects preloaded
    private static bool s_InitFacebook = true; ///< True when must need to check for login info from Facebook
    private static bool s_WaitingForSocial; ///< True when connecting to Facebook

    /// \brief
    ///   Enable or disable waiting for Facebook login.
    public static bool WaitingForSocial { set { s_WaitingForSocial = value; } }

    /// \brief
    ///   True when loading screen is active
    public static bool Active { get { return Instance.m_Active; } }

    /// \brief
    ///   Configure the %SceneLoader that need to be passed to the loading screen
    public static SceneLoader SceneLoader { set { Instance.m_SceneLoader = value; } }

    /// \brief
    ///   Enable or disable the loading bar
    public static void ShowProgress(bool enable)
    {
        Instance.loadingBarParent.SetActive(enable);
    }

    /// \brief
    ///   Return true when the loading bar is shown.
    public static bool IsProgressShown()
    {
        return Instance.loadingBarParent.activeSelf;
    }

    /// \brief
    ///   True when scene finish to be loaded
    public static bool SceneLoaded { get { return Instance.m_SceneLoaded; } }

    /// \brief
    ///   First configuration done when loadingscreen is created
    void Start()
    {
        m_SceneItems = new List<GameObject>();

        textHint.wordWrapWidth = PopUp.GetWrapWidth(600f);

        InitLifeTimer();

        // The full width is read before any clipping, and every later width is a fraction of it.
        // Max 200 at progress 0.7 gives 140.
        m_LoadingBarMaxWidth = spriteLoadingBar.ClipRect.width;
        m_ClipRect = new Rect();

        m_ProgressCurrent = new Vector2();
        m_ProgressStart = new Vector2();
        m_ProgressEnd = new Vector2();


        // The screen starts hidden until Show is called.
        Hide();
    }

    /// \brief
    ///   adds gameobject to a list of objects to be destroyed when the scene change.
    public static void AddSceneItem(GameObject item)
    {
        Instance.m_SceneItems.Add(item);
    }

    /// \brief
    ///   Destroy all objects in to the destroy list.
    public static void DestroySceneItems()
    {
        for(int n = 0;n < Instance.m_SceneItems.Count;n++)
        {
            Instance.DestroySceneItem(Instance.m_SceneItems[n]);
        }

        // The list is emptied even if some entries were already destroyed.
        Instance.m_SceneItems.Clear();
    }

    /// \brief
    ///   Destroy an item added to the destroy list.
    public void DestroySceneItem(GameObject item)
    {
        // Unity's null test also catches items that were already destroyed.
        if(item == null)
        {
            return;
        }


        Renderer[] renderers = item.GetComponentsInChildren<Renderer>(true);
        if(renderers != null)
        {
            for(int n = 0;n < renderers.Length;n++)
            {
                Renderer renderer = renderers[n];

                // Reading materials gives the renderer its own instances, and these are not freed
                // along with the GameObject. Each one is destroyed here.
                Material[] materials = renderer.materials;
                if(materials != null)
                {
                    for(int i = 0;i < materials.Length;i++)
                    {
                        // With false, DestroyImmediate refuses to destroy project assets.
                        DestroyImmediate(materials[i], false);
                    }
                }
            }
        }

        ParticleSystem[] particles = item.GetComponentsInChildren<ParticleSystem>(true);
        if(particles != null)
        {
            for(int n = 0;n < particles.Length;n++)
            {
                ParticleSystemRenderer renderer = (ParticleSystemRenderer)particles[n].GetComponent<Renderer>();

                Material[] materials = renderer.materials;
                if(materials != null)
                {
                    for(int i = 0;i < materials.Length;i++)
                    {
                        DestroyImmediate(materials[i], false);
                    }
                }
            }
        }

        DestroyImmediate(item, false);
    }

    /// \brief
    ///   Update the loading bar with the progress
    private void UpdateLoadingBar(float progress)
    {
        if(!m_PreLoading)
        {
            // Outside preloading, scene-load progress is squeezed into the span left after the
            // preload share. With a 0.5 share, a load progress of 0.4 draws at 0.4 * 0.5 + 0.5 =
            // 0.7. During preloading the value is drawn as given, because the caller has already
            // scaled it by the share.
            float scale = 1.0f - m_PreLoadingPercent;
            progress *= scale;
            progress += m_PreLoadingPercent;
        }

        m_ClipRect = spriteLoadingBar.ClipRect;
        m_ClipRect.width = m_LoadingBarMaxWidth * progress;
        spriteLoadingBar.ClipRect = m_ClipRect;
    }

    /// \brief
    ///   Public method that enable the animations in the loading screen.
    public void Enable()
    {
        TextVault.ClearAll();

        textHint.text = MonoBehaviourSingletonPersistent<HintData>.Instance.GetNextHint();

        // The countdown is shown only while lives are below the maximum.
        if(SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
        {
            int minutes = LifeTimeUpdater.TimerMinutes;
            int seconds = LifeTimeUpdater.TimerSeconds;

            // Reuses the arrays allocated in InitLifeTimer, so Start must have run first.
            m_ParamsTimer[0] = minutes.ToString();
            m_ParamsTimer[1] = seconds.ToString();

            string text = TextData.GetText("TID_LIFE_TIME");
            text = TextUtils.SetParameters(text, m_ParamsTimer);

            textLifeTimer.gameObject.layer = LayerUtils.LAYER_ID_LOADING_MENU;
            textLifeTimer.text = text;
        }
        else
        {
            textLifeTimer.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        }

        m_LifeCounterReady = false;
        StartCoroutine("UpdateLifeCounter");

        dustParticles.Play();
    }

    /// \brief
    ///   Public method that stop the animations in the %Loading screen.
    /// \details
    ///   Can activate the %MotionGuides
    public void Disable()
    {
            // StopCoroutine with a string only stops coroutines that were started with the same
            // string, which is why these are started by name.
            StopCoroutine("UpdateConnection");
            StopCoroutine("AutoUpdateProgressBar");

        if(m_Active)
        {
            // After the first loading screen is hidden, the first-time initialization in
            // UpdateConnection is skipped.
            s_FirstLoadingTime = false;

            MotionGuides.SetCameras();
            Hide();
        }
    }

    /// \brief Activate the %LoadingScreen to be displayed.
    public void Show()
    {
        Show(true);
    }

    /// \brief
    ///   Activate the %LoadingScreen to be displayed.
    /// \param showLoadingBar True if the loading bar should be shown
    public void Show(bool showLoadingBar)
    {
        // Set so that values from the preload phase are drawn without remapping.
        m_PreLoading = true;

        textLoading.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        textHint.gameObject.layer = LayerUtils.LAYER_ID_LOADING_MENU;

        ShowLifeCounter();

        cameraBackground.SetActive(true);
        cameraOrtho.SetActive(true);
        cameraScene.SetActive(true);
        lightSource.SetActive(true);

        if(loadingBarParent.activeSelf)
        {
            
            // Async loading with a progress bar needs the bar requested, a Pro license and
            // combined system and graphics memory above the limit. Otherwise only the loading text
            // is shown. When the bar parent is already inactive, this block is skipped and
            // m_EnableAsync keeps its previous value.
            float mem = (float) (SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize);
            if(showLoadingBar && Application.HasProLicense() == true && mem > GameSettings.RAM_LIMIT_TO_ENABLE_ASYNC)
            {
                m_EnableAsync = true;
                
                
                UpdateLoadingBar(0.0f);
            }
            else
            {
                textLoading.text = TextData.GetText("TID_LOADING");
                textLoading.gameObject.layer = LayerUtils.LAYER_ID_LOADING_MENU;

                ShowProgress(false);

                m_EnableAsync = false;
            }
        }

        // Half the bar is reserved for floater-cache preloading while the cache is not yet
        // initialized. Otherwise the scene load fills the whole bar.
        m_PreLoadingPercent = 0.0f;

        if(!FloaterCache.Initialized)
        {
            m_PreLoadingPercent = 0.5f;
        }

        m_Active = true;
    }

    ///\brief
    ///   Activate all text and icon elements of the life counter
    private void ShowLifeCounter()
    {
        iconLifeCounter.gameObject.layer = LayerUtils.LAYER_ID_LOADING_MENU;
        textLifeCounter.gameObject.layer = LayerUtils.LAYER_ID_LOADING_MENU;

        if(SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
        {
            textLifeTimer.gameObject.layer = LayerUtils.LAYER_ID_LOADING_MENU;
        }
    }

    /// \brief Deactivate the loading screen without destroy it.
    private void Hide()
    {
        cameraBackground.SetActive(false);
        cameraOrtho.SetActive(false);
        cameraScene.SetActive(false);
        lightSource.SetActive(false);

        textLoading.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        textHint.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;

        HideLifeCounter();

        dustParticles.Pause();

        m_Active = false;
    }

    ///\brief
    ///   Deactivate all text and icon elements of the life counter
    private void HideLifeCounter()
    {
        iconLifeCounter.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        textLifeCounter.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        textLifeTimer.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
    }

    /// \brief
    ///   Return true when life counter is finished setup
    public bool IsReady()
    {
        return m_LifeCounterReady;
    }

    /// \brief Start loading process.
    public void StartLoading(string nextScene)
    {
        m_NextScene = nextScene;

        StartCoroutine("UpdateConnection");
    }

    /// \brief
    ///   Display the loading bar animation for the next part of the loading
    private void AddProgress(float progress)
    {
        m_ProgressStart.x = m_LoadingProgress;
        m_ProgressEnd.x = progress;

        m_ProgressTimer = 0.0f;
        // Animation length scales with the distance covered, and an empty-to-full sweep takes
        // FULL_PROGRESS_TIME. A step from 0.2 to 0.5 lasts 0.3 * 1.5 = 0.45 s.
        m_ProgressTime = (progress - m_LoadingProgress) * FULL_PROGRESS_TIME;

        m_AddProgress = true;
    }

    /// \brief
    ///   Update the loading bar progress
    private void UpdateProgress()
    {
        // While the target is full and the last step is held for the in-game case, the bar stays
        // still until Game stops waiting for stripes. Only after that does the animation resume.
        if(m_ProgressEnd.x == 1.0f && m_InGameLastStep)
        {
            if(Game.Instance != null && !Game.Instance.WaitingStripes)
            {
                m_InGameLastStep = false;
            }

            return;
        }

        float time = Time.deltaTime;
        // The step is capped at 0.02 s, so a long frame during loading advances the bar animation
        // by at most that much.
        if(time > 0.02f)
        {
            time = 0.02f;
        }

        m_ProgressTimer += time;
        // The timer is clamped to exactly m_ProgressTime so that the equality test below detects
        // the end of the step.
        if(m_ProgressTimer > m_ProgressTime)
        {
            m_ProgressTimer = m_ProgressTime;
        }

        float timeInc = m_ProgressTimer / m_ProgressTime;

        m_ProgressCurrent = Vector2.Lerp(m_ProgressStart, m_ProgressEnd, timeInc);

        UpdateLoadingBar(m_ProgressCurrent.x);

        if(m_ProgressTimer == m_ProgressTime)
        {
            // The reached value is committed only when the step completes, so the next AddProgress
            // starts from where the bar stopped.
            m_LoadingProgress = m_ProgressCurrent.x;
            m_AddProgress = false;
        }
    }

    /// \brief
    ///   Configure the initial strings of the life counter
    private void InitLifeTimer()
    {
        m_ParamsCounter = new string[2];
        m_ParamsTimer = new string[2];
        // The template is captured once before any update, because UpdateLifeCounter overwrites
        // this text with formatted values.
        m_LifeCounterText = textLifeCounter.text;
    }

    /// \brief
    ///   Update the life counter
    private IEnumerator UpdateLifeCounter()
    {
        // IconUtils is shared, so this waits until no other text is using it, then waits again
        // after SetTextWithIcon before reporting ready.
        while(IconUtils.IsActive)
        {
            yield return new WaitForFixedUpdate();
        }

        int lifeCurrent = SaveManager.PlayerLives;
        int lifeMax = SaveManager.PlayerLivesMax;

        Vector3 pos = parentLifeCounter.transform.localPosition;
        // With full lives the timer text is hidden, and the counter sits at y -6 instead of 6.
        if(lifeCurrent == lifeMax)
        {
            pos.y = -6;
        }
        else
        {
            pos.y = 6.0f;
        }
        parentLifeCounter.transform.localPosition = pos;

        m_ParamsCounter[0] = lifeCurrent.ToString();
        m_ParamsCounter[1] = lifeMax.ToString();

        string text = m_LifeCounterText;
        text = TextUtils.SetParameters(text, m_ParamsCounter);

        textLifeCounter.text = text;
        textLifeCounter.Commit();

        IconUtils.SetTextWithIcon(textLifeCounter, iconLifeCounter.gameObject, TextAlign.ScreenCenter);

        while(IconUtils.IsActive)
        {
            yield return new WaitForFixedUpdate();
        }

        m_LifeCounterReady = true;
    }

    /// \brief
    ///   Update the loading bar without any loading bar animation, to be called in a coroutine
    private IEnumerator AutoUpdateProgressBar()
    {
        // State is reset on every start so that flags from a previous load do not carry over.
        m_AddProgress = false;
        m_Finalizing = false;
        m_SceneLoaded = false;
        m_LoadingProgress = 0.0f;

        bool loop = true;
        // The loop variable is never cleared, so this coroutine runs until Disable stops it by
        // name. A new step is taken only when the previous animation has finished.
        while(loop)
        {
            if(m_SceneLoader.IsLoading && !m_SceneLoaded)
            {
                if(m_AddProgress)
                {
                    UpdateProgress();
                }
                else if(m_Finalizing)
                {
                    // The scene counts as loaded only on the pass after the animation to 1.0 has
                    // completed.
                    m_SceneLoaded = true;
                }
                else if(m_SceneLoader.Progress > m_LoadingProgress)
                {
                    float progress = m_SceneLoader.Progress;

                    // progress == 0.9 -> We have to activate the scene.
                    // progress > 0.9  -> Everything is ready but not finished yet.
                    // progress == 1.0 -> Everything is ready and finished processing.
                    if(progress == 0.9f)
                    {
                        m_SceneLoader.StartScene();
                    }
                    else if(progress == 1.0f)
                    {
                        m_InGameLastStep = false;
                        // When a "Game" object exists, the final full bar is held in
                        // UpdateProgress until Game.WaitingStripes clears.
                        if(GameObject.Find("Game") != null)
                        {
                            m_InGameLastStep = true;
                        }

                        m_Finalizing = true;
                    }

                    AddProgress(progress);
                }
            }

            yield return new WaitForFixedUpdate();
        }
    }

    /// \brief
    ///   Request authentication and wait for login and leaderboard response, to be called in a coroutine
    private IEnumerator UpdateConnection()
    {
        // Test internet connection
        bool testingInternet = true;

        float waitTime = Tuner.InternetTestMaxTime;

        ConnectionTester.Instance.TestConnection();

        // The deadline only counts down while the tester reports that it is still testing.
        while(testingInternet)
        {
            yield return new WaitForFixedUpdate();

            if(ConnectionTester.Testing)
            {
                waitTime -= Time.deltaTime;
                if(waitTime <= 0.0f)
                {
                    testingInternet = false;
                }
            }
            else
            {
                testingInternet = false;
            }
        }

        if(ConnectionTester.Connection)
        {
            // Login Social Networking User Info
            if(s_InitFacebook)
            {
                // Static, so the Facebook setup runs at most once per run, and only on the first
                // load with a connection.
                s_InitFacebook = false;
                s_WaitingForSocial = false;

                if(SocialNetworking.IsFacebookSupported())
                {
                    // Login is awaited only on mobile devices. The wait ends when the
                    // WaitingForSocial setter clears the flag or SocialConnectMaxTime runs out.
                    if(GameSettings.MobileDevice)
                    {
                        s_WaitingForSocial = true;
                    }

                    if(s_WaitingForSocial)
                    {
                        SocialNetworking.Instance.Init();

                        waitTime = Tuner.SocialConnectMaxTime;

                        while(s_WaitingForSocial)
                        {
                            yield return new WaitForFixedUpdate();

                            waitTime -= Time.deltaTime;
                            if(waitTime <= 0.0f)
                            {
                                s_WaitingForSocial = false;
                            }
                        }
                    }
                }
            }

            // Connect to Server
            if(OctopusClient.Instance.Leaderboard == null)
            {
                // Waits up to ServerConnectMaxTime for a leaderboard.
                bool waitForServer = true;

                waitTime = Tuner.ServerConnectMaxTime;

                while(waitForServer)
                {
                    while(waitForServer)
                    {
                        yield return new WaitForFixedUpdate();

                        waitTime -= Time.deltaTime;
                        if(waitTime <= 0.0f)
                        {
                            waitForServer = false;
                        }
                        else if(OctopusClient.Instance.Leaderboard != null)
                        {
                            waitForServer = false;
                        }
                    }

                    yield return new WaitForFixedUpdate();
                }
            }
        }

        // Runs on the first load, and on every load in private mode when Facebook is supported.
        if(s_FirstLoadingTime || (MenuFlowData.PrivateMode && SocialNetworking.IsFacebookSupported()))
        {
            // Init Menu Progress Flow Info
            MenuFlowData.Instance.Init();
        }

        yield return new WaitForFixedUpdate();

        if(s_FirstLoadingTime)
        {
            // Init enemy counts per area
            EnemyData.Instance.SetEnemyCountPerAreas1();
            EnemyData.Instance.SetEnemyCountPerAreas2();
            EnemyData.Instance.SetEnemyCountPerAreas3();
        }

        // Init Floaters
        if(!FloaterCache.Initialized)
        {
            FloaterCache.Instance.Init();
        }

        // Wait until floater cache preload floaters, then load game scene
        if(m_EnableAsync)
        {
            m_PreLoading = true;

            int currentStep = 0;
            int stepsToAddProgress = 10;

            float currentProgress = 0.0f;
            float newProgress = 0.0f;

            // Each pass queues a bar step only after the cache percentage has risen ten times, so
            // the bar moves in chunks rather than on every small rise. With a 0.5 share, a
            // LoadPercentage of 0.6 targets 0.3 on the bar.
            while(m_PreLoading)
            {
                if(m_AddProgress)
                {
                    UpdateProgress();
                }

                if(!FloaterCache.Initialized)
                {
                    newProgress = FloaterCache.LoadPercentage;

                    newProgress *= m_PreLoadingPercent;

                    if(newProgress > currentProgress)
                    {
                        currentProgress = newProgress;

                        if(currentStep < stepsToAddProgress)
                        {
                            currentStep += 1;
                        }
                    }
                }

                if(!m_AddProgress)
                {
                    if(currentStep == stepsToAddProgress)
                    {
                        AddProgress(newProgress);

                        currentStep = 0;
                    }
                    else if(FloaterCache.Initialized)
                    {
                        if(currentProgress < m_PreLoadingPercent)
                        {
                            AddProgress(m_PreLoadingPercent);

                            currentProgress = m_PreLoadingPercent;
                        }
                        else
                        {
                            m_PreLoading = false;
                        }
                    }
                }

                yield return new WaitForFixedUpdate();
            }

            // m_PreLoading is false by now, so AutoUpdateProgressBar's values are remapped above
            // the preload share. Its reset of m_LoadingProgress to 0 therefore continues the bar
            // from where preloading left it.
            m_SceneLoader.Activate(m_NextScene);

            StartCoroutine("AutoUpdateProgressBar");
        }
        else
        {
            // Wait until floater cache preload floaters, then load game scene
            while(!FloaterCache.Initialized)
            {
                yield return new WaitForFixedUpdate();
            }

            // A blocking load with no progress bar, reached once the cache is ready. Clearing the
            // flag here keeps the first-time initialization from repeating.
            Application.LoadLevel(m_NextScene);

            s_FirstLoadingTime = false;
        }
    }
}
