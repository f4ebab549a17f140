/*
 * Runs the credits scene from load to exit. On the first frame it starts a coroutine that builds a
 * vertical stack of title, description and margin text under one parent object, adds glow
 * particles, fades in the scene and starts the credits music. Each frame after that it scrolls the
 * text upward, blends four scene colors between random palette entries, pulses the glow with the
 * bass level of the music, and fades the screen title in and then out. When the text reaches its
 * end height, or Hide is called, a second coroutine fades everything out, tears down the scene
 * items and loads "Menus". The m_Loading flag keeps the two coroutines from overlapping.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CreditsManager : MonoBehaviour 
{
    #region Constants
    /// <summary>
    /// World y the text parent must reach before the credits end. Start copies it into
    /// m_TextParentMaxY.
    /// </summary>
    private const float GLOBAL_SCROLL_MAX_Y = 800.0f;
    private const float CHINA_SCROLL_MAX_Y = 762.0f;
    /// <summary>
    /// Upper limit for the bass-driven glow alpha computed in UpdateTextEffect.
    /// </summary>
    private const float TEXT_EFFECT_ALPHA_MAX = 1.0f;
    #endregion

    [SerializeField]
    private Material skyBoxMaterial = null;
    /// <summary>
    /// Runtime copy that RenderSettings.skybox uses while credits run. PrepareToHide destroys it
    /// before the next scene loads.
    /// </summary>
    private Material m_SkyBoxMaterial;

    #region Scripts
    [SerializeField]
    private SceneLoader sceneLoader = null;
    [SerializeField]
    private SharedAssets sharedAssets = null;
    #endregion

    #region Cameras
    [SerializeField]
    private Camera cameraSkybox = null;
    [SerializeField]
    private Camera cameraOrtho = null;
    [SerializeField]
    private Camera cameraTunnel = null;
    [SerializeField]
    private Camera cameraBackground = null;
    [SerializeField]
    private Camera cameraMusicBeat = null;
    #endregion

    #region Layer masks
    /// <summary>
    /// Camera culling masks. The content masks are applied when the credits become visible. The
    /// empty and fade masks are applied during the exit so only the fade layers still render.
    /// </summary>
    [SerializeField]
    private LayerMask emptyLayers;
    [SerializeField]
    private LayerMask fadeLayers;
    [SerializeField]
    private LayerMask orthoLayers;
    [SerializeField]
    private LayerMask tunnelLayers;
    [SerializeField]
    private LayerMask backgroundLayers;
    [SerializeField]
    private LayerMask musicBeatLayers;
    #endregion

    #region Effects
    [SerializeField]
    private LineNova backgroundEffect;
    #endregion

    #region Manager objects
    [SerializeField]
    private SoundManager soundManager = null;
    [SerializeField]
    private TunnelSegments tunnelSegments = null;
    [SerializeField]
    private InGameBackground sceneBackground = null;
    [SerializeField]
    private StructureManager structureManager = null;
    [SerializeField]
    private PrefabTunnelPieces prefabTunnelPieces;
    [SerializeField]
    private PrefabStructures prefabStructures;
    [SerializeField]
    private PrefabBackgroundObjects prefabBackgroundObjects;
    #endregion

    #region Text and prefabs
    [SerializeField]
    private GameObject textParent = null;
    [SerializeField]
    private GameObject titlePrefab = null;
    [SerializeField]
    private GameObject descriptionPrefab = null;
    [SerializeField]
    private GameObject marginPrefab = null;
    [SerializeField]
    private GameObject titleGlow = null;
    [SerializeField]
    private GameObject descriptionGlow = null;

    [SerializeField]
    private Vector3 titleParticlePos;
    [SerializeField]
    private Vector3 descriptionParticlePos;
    [SerializeField]
    private Vector3 textParticleRotation;

    [SerializeField]
    private tk2dTextMesh textScreenTitle = null;
    [SerializeField]
    private ParticleSystem effectScreenTitle = null;

    [SerializeField]
    private MaterialScript backgroundMaterial = null;
    [SerializeField]
    private MaterialScript foregroundMaterial = null;
    [SerializeField]
    private MaterialScript structureMaterial = null;

    [SerializeField]
    private Vector3 titleColor;
    [SerializeField]
    private Vector3 descriptionColor;

    /// <summary>
    /// Ordered credit entries built by CreateSegments and laid out top to bottom by AddSegments.
    /// Clear sets it back to null.
    /// </summary>
    private List<CreditSegment> m_Segments;

    /// <summary>
    /// Only the x component of these title alpha vectors is read. It drives the screen title's
    /// alpha, and a goal x of 0 means the title is fading out.
    /// </summary>
    private Vector3 m_TitleAlphaCurrent;
    private Vector3 m_TitleAlphaStart;
    private Vector3 m_TitleAlphaGoal;
    private float m_TitleAlphaTimer;
    /// <summary>
    /// Seconds the title has been shown. Once it reaches Tuner.CreditsTitleShowTime, Update starts
    /// the fade-out.
    /// </summary>
    private float m_TitleShowTimer;
    /// <summary>
    /// Latest bass-driven glow alpha from UpdateTextEffect. UpdateTitleAlpha scales it by the fade
    /// progress for the title glow.
    /// </summary>
    private float m_TitleGlowAlpha;

    /// <summary>
    /// Resolved colors for the current frame, exposed through the public properties. They start
    /// white until SetColors runs.
    /// </summary>
    private Color m_BackgroundColor;
    private Color m_ForegroundColor;
    private Color m_StructureColor;
    private Color m_EffectColor;

    /// <summary>
    /// Blend state for each scene color: the current value is a lerp from the "From" palette entry
    /// to the "To" entry by m_ColorTimer / m_ColorTime.
    /// </summary>
    private Vector3 m_BackgroundColorCurrent;
    private Vector3 m_BackgroundColorFrom;
    private Vector3 m_BackgroundColorTo;

    private Vector3 m_ForegroundColorCurrent;
    private Vector3 m_ForegroundColorFrom;
    private Vector3 m_ForegroundColorTo;

    private Vector3 m_StructureColorCurrent;
    private Vector3 m_StructureColorFrom;
    private Vector3 m_StructureColorTo;

    private Vector3 m_EffectColorCurrent;
    private Vector3 m_EffectColorFrom;
    private Vector3 m_EffectColorTo;

    /// <summary>
    /// Progress of the current color blend. It is clamped to m_ColorTime, and reaching it exactly
    /// triggers the next SetColors.
    /// </summary>
    private float m_ColorTimer;
    private float m_ColorTime;

    /// <summary>
    /// Pool of palette indexes not yet used in the current cycle. SetColors draws from it without
    /// replacement and refills it when fewer than two remain.
    /// </summary>
    private List<int> m_ColorIndexes;
    /// <summary>
    /// Palette index the current blend is heading to. A value of -1 tells SetColors to pick a
    /// random starting index as well.
    /// </summary>
    private int m_ColorIndex;

    private GameObject m_TextParent;
    /// <summary>
    /// Height the scroll has to reach before the exit fade begins.
    /// </summary>
    private float m_TextParentMaxY;

    private List<tk2dTextMesh> m_TitleText;
    private List<tk2dTextMesh> m_DescriptionText;

    private List<ParticleSystem> m_TitleParticles;
    private List<ParticleSystem> m_DescriptionParticles;

    /// <summary>
    /// Tunnel speed at scene start. Update raises Tuner.CreditsTunnelSpeed over time, and
    /// PrepareToHide restores this value.
    /// </summary>
    private float m_OrigTunnelSpeed;

    /// <summary>
    /// True while a show or hide coroutine runs. Show and Hide ignore calls while it is set.
    /// </summary>
    private bool m_Loading;
    private bool m_Active;
    private bool m_ShowTitle;
    private bool m_FadeOutTitle;
    private bool m_ScrollText;
    private bool m_FadeOut;
    /// <summary>
    /// Set by Start so the first Update starts the show sequence exactly once.
    /// </summary>
    private bool m_Start;
    /// <summary>
    /// Set by AddSegments when layout is complete. PrepareToShow polls it before going on.
    /// </summary>
    private bool m_Initialized;
    #endregion

    #region Initialization
    /// <summary>
    /// Builds the runtime state only. Nothing becomes visible here, because Show is started from
    /// the first Update.
    /// </summary>
    void Start() 
    {
        m_TextParentMaxY = GLOBAL_SCROLL_MAX_Y;

        // Swap materials to remove the skybox texture from memory.
        m_SkyBoxMaterial = new Material(skyBoxMaterial);
        RenderSettings.skybox = m_SkyBoxMaterial;
        // Dropping the serialized reference leaves the runtime copy as the only holder of the
        // material, so the later Resources.UnloadUnusedAssets call can release the original.
        skyBoxMaterial = null;

        prefabTunnelPieces.Initialize();
        prefabStructures.Initialize();
        prefabBackgroundObjects.Initialize();

        m_ColorIndexes = new List<int>();

        m_BackgroundColor = Color.white;
        m_ForegroundColor = Color.white;
        m_StructureColor = Color.white;
        m_EffectColor = Color.white;

        tunnelSegments.Activate();
		sceneBackground.Activate();

        // Kept so the speed-up applied in Update can be undone on exit.
        m_OrigTunnelSpeed = Tuner.CreditsTunnelSpeed;

        m_TitleParticles = new List<ParticleSystem>();
        m_DescriptionParticles = new List<ParticleSystem>();

        m_TitleText = new List<tk2dTextMesh>();
        m_DescriptionText = new List<tk2dTextMesh>();

        // Hides the screen title glow until UpdateTitleAlpha drives its alpha.
        Color screenTitleColor = effectScreenTitle.startColor;
        screenTitleColor.a = 0.0f;
        effectScreenTitle.startColor = screenTitleColor;

        backgroundEffect.Active = false;

        m_Loading = false;
        m_Active = false;
        m_ShowTitle = false;
        m_ScrollText = false;
        m_FadeOut = false;
        m_Start = true;
    }
    #endregion

    #region Public properties
    /// <summary>
    /// Active is true only between the end of PrepareToShow and the start of PrepareToHide, which
    /// is the window when Update animates the scene.
    /// </summary>
    public bool Active { get { return m_Active; } }
    public bool Loading { get { return m_Loading; } }

    public Color BackgroundColor { get { return m_BackgroundColor; } }
    public Color ForegroundColor { get { return m_ForegroundColor; } }
    public Color StructureColor { get { return m_StructureColor; } }
    public Color EffectColor { get { return m_EffectColor; } }

    public Camera TunnelCamera { get { return cameraTunnel; } }

    /// <summary>
    /// Lets other objects see whether the text is currently scrolling.
    /// </summary>
    public bool ScrollText { get { return m_ScrollText; } }

    public MaterialScript BackgroundMaterial { get { return backgroundMaterial; } }
    public MaterialScript ForegroundMaterial { get { return foregroundMaterial; } }
    public MaterialScript StructureMaterial { get { return structureMaterial; } }
    #endregion

    #region Update
    /// <summary>
    /// Either starts the show sequence or, once active, advances scrolling, colors, glow, tunnel
    /// speed and title alpha for this frame. Nothing is animated while a coroutine is still
    /// loading, because m_Active is false then.
    /// </summary>
    void Update()
    {
        if (m_Start)
        {
            Show();
        }
        else if (m_Active)
        {
            // Scrolling starts as soon as the title is shown and stays on until PrepareToHide
            // turns it off.
            if (m_ShowTitle && !m_ScrollText)
            {
                m_ScrollText = true;
            }

            if (m_ScrollText)
            {
                UpdateTextScroll();
            }

            // The flag is cleared right after the call, so Hide runs once per scroll end. Hide
            // also ignores repeat calls while loading.
            if (m_FadeOut)
            {
                Hide();
                m_FadeOut = false;
            }

            UpdateColors(false);
            UpdateTextEffect();

            // Adds 0.02 per second to the tunnel speed. For example, after 50 seconds it is 1.0
            // higher. Because UpdateColors scales its timer by this speed, the color blends also
            // get faster.
            Tuner.CreditsTunnelSpeed += Time.deltaTime * 0.02f;

            if (m_ShowTitle)
            {
                UpdateTitleAlpha(true);
            }
            else
            {
                UpdateTitleAlpha(false);
            }

            if (m_ShowTitle && m_FadeOutTitle)
            {
                m_TitleShowTimer += Time.deltaTime;
                // Switches the alpha lerp to run from 1 to 0 and restarts its timer. Clearing
                // m_FadeOutTitle makes this happen once.
                if (m_TitleShowTimer >= Tuner.CreditsTitleShowTime)
                {
                    m_TitleAlphaStart = Vector3.one;
                    m_TitleAlphaGoal = Vector3.zero;
                    m_TitleAlphaTimer = 0.0f;
                    m_FadeOutTitle = false;
                }
            }
        }
    }
    #endregion

    #region Show and hide
    /// <summary>
    /// Setting m_ColorIndex to -1 here makes the first SetColors call pick a random start color
    /// instead of reusing an index.
    /// </summary>
    private void Show()
    {
        if (!m_Loading)
        {
            m_Loading = true;
            m_Start = false;
            m_ColorIndex = -1;
            StartCoroutine("PrepareToShow");
        }
    }

    /// <summary>
    /// Public exit point. It is reached from Update when the scroll ends and can also be called
    /// from outside. While a coroutine is already running, the call is ignored.
    /// </summary>
    public void Hide()
    {
        if (!m_Loading)
        {
            m_Loading = true;
            StartCoroutine("PrepareToHide");
        }
    }
    #endregion

    #region Text scrolling
    /// <summary>
    /// Chooses the next pair of palette entries to blend between and restarts the color timer. The
    /// "from" index is the previous "to" index, so colors flow on without a jump.
    /// </summary>
    private void SetColors()
    {
        int from = 0;
        int to = 0;
        int count = MonoBehaviourSingletonPersistent<ColorData>.Instance.CreditsPocketCount;
        
        // With one palette entry or none, from and to both stay 0, so the blend is constant.
        if (count > 1)
        {
            // The refill skips the current index, so the next "to" can never equal "from". For
            // example, with count 4 and m_ColorIndex 2, the pool becomes [0, 1, 3].
            if (m_ColorIndexes.Count < 2)
            {
                m_ColorIndexes.Clear();

                for (int i = 0; i <= count - 1; i++)
                {
                    if (i == m_ColorIndex)
                    {
                        continue;
                    }
                    m_ColorIndexes.Add(i);
                }
            }

            // First call only: the starting index is also drawn and removed from the pool. With
            // count 4, one call leaves two entries, and the following call uses one and leaves
            // one. The call after that refills the pool.
            if (m_ColorIndex == -1)
            {
                int randomIndex = UnityEngine.Random.Range(0, m_ColorIndexes.Count);
                from = m_ColorIndexes[randomIndex];
                m_ColorIndexes.RemoveAt(randomIndex);
            }
            else
            {
                from = m_ColorIndex;
            }

            int randomIndexTwo = UnityEngine.Random.Range(0, m_ColorIndexes.Count);
            to = m_ColorIndexes[randomIndexTwo];
            m_ColorIndexes.RemoveAt(randomIndexTwo);
        }

        // Remembered so the next call continues from this color.
        m_ColorIndex = to;

        m_BackgroundColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsBackground(from);
        m_BackgroundColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsBackground(to);

        m_ForegroundColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsForeground(from);
        m_ForegroundColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsForeground(to);

        m_StructureColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsStructure(from);
        m_StructureColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsStructure(to);

        m_EffectColorFrom = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsEffect(from);
        m_EffectColorTo = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorCreditsEffect(to);

        m_ColorTimer = 0.0f;
        m_ColorTime = Tuner.CreditsColorTime;

        // A forced update with the timer at 0 applies the "from" colors immediately.
        UpdateColors(true);
    }

    /// <summary>
    /// Advances the blend unless forced, then recomputes all four colors and tints the skybox. The
    /// clamp assigns m_ColorTime exactly, so the equality test below fires once per blend and
    /// chains into SetColors.
    /// </summary>
    private void UpdateColors(bool forced)
    {
        if (!forced)
        {
            // The blend speed follows the tunnel speed. For example, with multiplier 1, speed 2
            // and a 0.5 s frame, the timer advances 1.0.
            m_ColorTimer += Tuner.TunnelSpeedMultiplier * (Time.deltaTime * Tuner.CreditsTunnelSpeed);
            if (m_ColorTimer > m_ColorTime)
            {
                m_ColorTimer = m_ColorTime;
            }
        }

        m_BackgroundColorCurrent = Vector3.Lerp(m_BackgroundColorFrom, m_BackgroundColorTo, m_ColorTimer / m_ColorTime);
        m_BackgroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Background, m_BackgroundColorCurrent);
        RenderSettings.skybox.SetColor("_Tint", m_BackgroundColor);

        m_ForegroundColorCurrent = Vector3.Lerp(m_ForegroundColorFrom, m_ForegroundColorTo, m_ColorTimer / m_ColorTime);
        m_ForegroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Foreground, m_ForegroundColorCurrent);

        m_StructureColorCurrent = Vector3.Lerp(m_StructureColorFrom, m_StructureColorTo, m_ColorTimer / m_ColorTime);
        m_StructureColor = ColorUtils.GetGameColorFromValue(EGameColor.Structure, m_StructureColorCurrent);

        m_EffectColorCurrent = Vector3.Lerp(m_EffectColorFrom, m_EffectColorTo, m_ColorTimer / m_ColorTime);
        m_EffectColor = ColorUtils.GetGameColorFromValue(EGameColor.Effect, m_EffectColorCurrent);

        if (m_ColorTimer == m_ColorTime)
        {
            SetColors();
        }
    }

    /// <summary>
    /// Moves the text up by Tuner.CreditsTextSpeed units per second. Reaching the max height only
    /// raises m_FadeOut, which Update turns into a Hide call.
    /// </summary>
    private void UpdateTextScroll()
    {
        m_TextParent.transform.position += Vector3.up * (Time.deltaTime * Tuner.CreditsTextSpeed);
        if (m_TextParent.transform.position.y >= m_TextParentMaxY)
        {
            m_FadeOut = true;
        }
    }
    #endregion

    #region Text effect and alpha
    /// <summary>
    /// Pulses every glow particle with the music's bass band. The bass value is scaled by 10 and
    /// capped at 1, so 0.05 gives 0.5 and 0.2 gives 1.0.
    /// </summary>
    private void UpdateTextEffect()
    {
        float bandBass = MusicBeatData.BandVol(10.0f, 120.0f);
        bandBass *= 10.0f;
        float effectAlpha = Mathf.Min(bandBass, TEXT_EFFECT_ALPHA_MAX);

        Color effectColor = m_EffectColor;
        effectColor.a = effectAlpha;
        // Stored for UpdateTitleAlpha, which runs after this method in Update and scales the title
        // glow by fade progress.
        m_TitleGlowAlpha = effectAlpha;

        for (int i = 0; i < m_TitleParticles.Count; i++)
        {
            m_TitleParticles[i].startColor = effectColor;
        }

        for (int i = 0; i < m_DescriptionParticles.Count; i++)
        {
            m_DescriptionParticles[i].startColor = effectColor;
        }
    }

    /// <summary>
    /// Lerps the screen title alpha between m_TitleAlphaStart and m_TitleAlphaGoal. When advance is
    /// false, the alpha is recomputed without moving the timer. Fade-in and fade-out each use their
    /// own Tuner duration.
    /// </summary>
    private void UpdateTitleAlpha(bool advance)
    {
        float timer = Tuner.CreditsTitleFadeInTime;
        // Fade direction is read from the goal: x == 0 means fading out, so the fade-out duration
        // applies.
        if (m_TitleAlphaGoal.x == 0.0f)
        {
            timer = Tuner.CreditsTitleFadeOutTime;
        }

        if (advance)
        {
            m_TitleAlphaTimer += Time.deltaTime;
            if (m_TitleAlphaTimer >= timer)
            {
                m_TitleAlphaTimer = timer;
            }
        }

        // For example, with a fade-out time of 2 and 0.5 s elapsed, progress is 0.25, so the title
        // alpha is 0.75.
        float progress = m_TitleAlphaTimer / timer;

        m_TitleAlphaCurrent = Vector3.Lerp(m_TitleAlphaStart, m_TitleAlphaGoal, progress);

        Color titleColor = textScreenTitle.color;
        titleColor.a = m_TitleAlphaCurrent.x;
        textScreenTitle.color = titleColor;

        if (Tuner.EnableTextGlow)
        {
            // The glow uses the opposite progress when fading out: 0.75 in that example. It then
            // fades together with the text instead of brightening as the text disappears.
            if (m_TitleAlphaGoal.x == 0.0f)
            {
                progress = ((timer - m_TitleAlphaTimer) / timer);
            }

            float effectAlpha = m_TitleGlowAlpha * progress;
            Color effectColor = m_EffectColor;
            effectColor.a = effectAlpha;
            effectScreenTitle.startColor = effectColor;
        }
    }
    #endregion

    #region Destroy credit scene items
    /// <summary>
    /// Drops all runtime credit objects and lists. Destroying the text parent also removes the text
    /// and glow objects parented under it. Afterwards a new CreateSegments and AddSegments pass is
    /// needed before showing again.
    /// </summary>
    private void Clear()
    {
        m_TitleParticles.Clear();
        m_DescriptionParticles.Clear();

        m_TitleText.Clear();
        m_DescriptionText.Clear();

        Destroy(m_TextParent);
        m_Segments.Clear();
        m_Segments = null;

        m_Initialized = false;
    }
    #endregion

    #region Credit functions
    /// <summary>
    /// Builds the ordered credit entries. Each role title comes from TextData by key, and "/n" in
    /// descriptions marks a line break. Titles left empty and descriptions of " " are skipped by
    /// AddSegments. The margin string only pads space after the entry.
    /// </summary>
    public void CreateSegments()
    {
        if (m_Segments == null)
        {
            m_Segments = new List<CreditSegment>();
        }
        else
        {
            m_Segments.Clear();
        }

        string title = string.Empty;
        string description = string.Empty;
        // A single space keeps the margin text mesh one line high. marginTwo adds two more lines
        // of spacing after the main role entries.
        string marginOne = " ";
        string marginTwo = Environment.NewLine + Environment.NewLine + " ";

        title = TextData.GetText("TID_LEAD_PROGRAMMER");
        description = "Alex Harper";
        AddSegment(title, description, marginTwo);

        title = TextData.GetText("TID_PRODUCER");
        description = "Sam Rivers";
        AddSegment(title, description, marginTwo);

        title = TextData.GetText("TID_SYSTEMS_INTEGRATOR");
        description = "Chris Morgan";
        AddSegment(title, description, marginTwo);

        title = TextData.GetText("TID_GAME_DESIGNER");
        description = "Dana Ellis";
        AddSegment(title, description, marginTwo);

        title = TextData.GetText("TID_3D_ART");
        description = "Robin Lake/nDana Ellis";
        AddSegment(title, description, marginTwo);

        title = TextData.GetText("TID_2D_ART");
        description = "Robin Lake/nJamie Stone/nDana Ellis";
        AddSegment(title, description, marginTwo);

        title = TextData.GetText("TID_SOUND_DESIGN");
        description = "Alex Harper";
        AddSegment(title, description, marginTwo);

        title = TextData.GetText("TID_VISUAL_EFFECTS");
        description = "Alex Harper/nSam Rivers";
        AddSegment(title, description, marginTwo);

        title = TextData.GetText("TID_SERVER_ARCHITECT");
        description = "Chris Morgan";
        AddSegment(title, description, marginTwo);

        title = TextData.GetText("TID_HONORABLE_MENTIONS_TITLE");
        description = " ";
        AddSegment(title, description, marginOne);

        // From here on, only localized descriptions are shown, with no title above them.
        title = string.Empty;
        description = TextData.GetText("TID_PUBLISHERLOCALIZATIONTESTING");
        AddSegment(title, description, marginOne);

        title = string.Empty;
        description = TextData.GetText("TID_HONORABLE_MENTIONS_1");
        AddSegment(title, description, marginOne);

        title = string.Empty;
        description = TextData.GetText("TID_HONORABLE_MENTIONS_2");
        AddSegment(title, description, marginOne);

        title = string.Empty;
        description = TextData.GetText("TID_HONORABLE_MENTIONS_3");
        // The last entry has an empty margin.
        AddSegment(title, description);
    }

    /// <summary>
    /// Turns each "/n" in the title and description into a real line break before storing the
    /// segment.
    /// </summary>
    private void AddSegment(string title, string description, string margin = "")
    {
        title = title.Replace("/n", Environment.NewLine);
        description = description.Replace("/n", Environment.NewLine);

        CreditSegment segment = new CreditSegment(title, description, margin);
        m_Segments.Add(segment);
    }
    #endregion

    #region Prepare to show or hide
    /// <summary>
    /// Read-only record of one credit entry's title, description and trailing margin text.
    /// </summary>
    private struct CreditSegment
    {        
        private string title;
        private string description;
        private string margin;

        public CreditSegment(string title, string description, string margin)
        {
            this.title = title;
            this.description = description;
            this.margin = margin;
        }

        public string Title { get { return title; } }
        public string Description { get { return description; } }
        public string Margin { get { return margin; } }
    }

    /// <summary>
    /// Show sequence. It waits for audio, builds and lays out the text, sets the title and colors,
    /// frees memory, swaps the loading screen for the scene under the fader, then starts music and
    /// enables rendering and input. m_Active becomes true only here, so Update animates nothing
    /// before then.
    /// </summary>
    private IEnumerator PrepareToShow()
    {
        // Polls once per physics step until the sound manager reports ready. The beat data and
        // music calls below depend on it.
        while (!soundManager.Initialized)
        {
            yield return new WaitForFixedUpdate();
        }

        MusicBeatData.BeatType = EBeatType.Credits;

        CreateSegments();
        
        // AddSegments spreads its layout over several frames, so this loop waits on its
        // m_Initialized flag.
        StartCoroutine("AddSegments");
        while (!m_Initialized)
        {
            yield return new WaitForFixedUpdate();
        }

        bool showGlow = Tuner.EnableTextGlow;

        textScreenTitle.text = TextData.GetText("TID_CREDITS_TITLE");
        // Registers the title mesh with TextVault under the same key.
        TextVault.AddText("TID_CREDITS_TITLE", textScreenTitle);
        effectScreenTitle.gameObject.SetActive(showGlow);

        m_TitleAlphaStart = Vector3.zero;
        m_TitleAlphaGoal = Vector3.one;
        m_TitleAlphaTimer = 0.0f;
        m_TitleShowTimer = 0.0f;
        // Applies alpha 0 at once without advancing, so the title starts hidden.
        UpdateTitleAlpha(false);

        SetColors();

        structureManager.Activate();

        // Runs after AddSegments and Start have dropped their prefab and skybox references, so
        // those assets no longer count as in use when unused assets are unloaded.
        GC.Collect();

        yield return new WaitForFixedUpdate();

        Resources.UnloadUnusedAssets();

        yield return new WaitForSeconds(0.3f);

        BlackScreenFader1.SceneLoadFadeDuration();
        yield return StartCoroutine(BlackScreenFader1.Fade(EFade.Out, true));
        yield return new WaitForFixedUpdate();

        // The loading screen is switched off between the EFade.Out and EFade.In fades.
        MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Disable();

        yield return new WaitForFixedUpdate();

        soundManager.PlayMusicCredits();

        m_ShowTitle = true;
        m_FadeOutTitle = true;
        m_Loading = false;
        m_Active = true;

        backgroundEffect.Active = true;

        // Switches cameras from their scene-start masks to the credits content layers.
        cameraOrtho.cullingMask = orthoLayers.value;
        cameraTunnel.cullingMask = tunnelLayers.value;
        cameraBackground.cullingMask = backgroundLayers.value;
        cameraMusicBeat.cullingMask = musicBeatLayers.value;

        yield return new WaitForFixedUpdate();

        // Input is unblocked before the final fade, once everything is active.
        sharedAssets.BlockButtons(false);

        BlackScreenFader1.NormalFadeDuration();
        yield return StartCoroutine(BlackScreenFader1.Fade(EFade.In, true));

        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Exit sequence. It blocks input and fades the music, stops all Update animation, sets
    /// fade-only culling, restores the tunnel speed, brings up the loading screen, destroys credit
    /// objects and the skybox copy, then loads "Menus".
    /// </summary>
    private IEnumerator PrepareToHide()
    {
        sharedAssets.BlockButtons(true, true);

        soundManager.SetFadeOutMain(EMusicFadeTime.VerySlow);

        BlackScreenFader1.VerySlowFadeDuration();
        yield return StartCoroutine(BlackScreenFader1.Fade(EFade.Out, true));

        yield return new WaitForFixedUpdate();

        effectScreenTitle.gameObject.SetActive(false);
        m_ShowTitle = false;
        m_ScrollText = false;
        m_Active = false;    

        // The easter egg plays only when the scroll really reached its end, not when Hide was
        // called early. It also plays only while Tuner.EnableKaikuEasterEgg is still false, so it
        // runs once.
        if (m_TextParent.transform.position.y >= m_TextParentMaxY && !Tuner.EnableKaikuEasterEgg)
        {
            Tuner.EnableKaikuEasterEgg = true;
            soundManager.PlayCreditsEasterEgg();
            yield return new WaitForSeconds(1.5f);
        }

        // Only the ortho camera keeps layers, the fade layers. The other cameras render nothing.
        cameraOrtho.cullingMask = fadeLayers.value;
        cameraTunnel.cullingMask = emptyLayers.value;
        cameraBackground.cullingMask = emptyLayers.value;
        cameraMusicBeat.cullingMask = emptyLayers.value;

        yield return new WaitForFixedUpdate();

        // Undoes the speed-up from Update.
        Tuner.CreditsTunnelSpeed = m_OrigTunnelSpeed;

        MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Enable();
        // Polls each physics step until the loading screen reports ready before configuring it.
        while (!MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.IsReady())
        {
            yield return new WaitForFixedUpdate();
        }

        LoadingScreen.SceneLoader = sceneLoader;
        LoadingScreen.ShowProgress(true);
        MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Show();

        yield return new WaitForFixedUpdate();

        BlackScreenFader1.SceneLoadFadeDuration();
        yield return StartCoroutine(BlackScreenFader1.Fade(EFade.In, true));
        yield return new WaitForFixedUpdate();

        // Remove the skybox texture from memory and assign the original (empty) skybox.
        DestroyImmediate(m_SkyBoxMaterial, false);
        RenderSettings.skybox = null;

        // Removes objects registered with LoadingScreen.AddSceneItem, which includes every text,
        // margin and glow object that AddSegments created.
        LoadingScreen.DestroySceneItems();

        // Clear runs before the next scene starts loading, so the lists and text parent are
        // released first.
        Clear();

        MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("Menus");
    }
    #endregion

    #region Add text segments
    /// <summary>
    /// Builds the text stack one segment at a time under a new "CreditsText" object, then adds glow
    /// particles and moves the stack to the textParent anchor. Waits between steps let bounds be
    /// measured after each text mesh is committed.
    /// </summary>
    private IEnumerator AddSegments()
    {
        m_TextParent = new GameObject("CreditsText");
        // Every text mesh in the stack shares this wrap width.
        int wordWrapWidth = PopUp.GetWrapWidth(600);
        float marginBetweenTitleDescription = 6.0f;
        Quaternion particleRotation = Quaternion.Euler(textParticleRotation);

        int segmentCount = 0;
        for (int i = 0; i < m_Segments.Count; i++)
        {
            segmentCount++;

            CreditSegment segment = m_Segments[i];

            bool addTitle = true;
            bool addDescription = true;

            // Segments with an empty title get no title object.
            if (segment.Title.Equals(string.Empty))
            {
                addTitle = false;
            }

            // A description of " " or an empty one gets no object. A title alone then gets only a
            // margin below it.
            if (segment.Description.Equals(string.Empty) || segment.Description.Equals(" "))
            {
                addDescription = false;
            }

            GameObject titleObject = null;
            GameObject descriptionObject = null;
            GameObject marginObject = null;

            if (addTitle)
            {
                titleObject = (GameObject)Instantiate(titlePrefab);
                LoadingScreen.AddSceneItem(titleObject);
                tk2dTextMesh textTitle = titleObject.GetComponent<tk2dTextMesh>();
                textTitle.wordWrapWidth = wordWrapWidth;
                textTitle.text = segment.Title;
                Color color = textTitle.color;
                // Inspector colors are stored as 0–255 vectors. For example, (255, 128, 0) becomes
                // (1.0, 0.502, 0.0).
                color.r = titleColor.x / 255.0f;
                color.g = titleColor.y / 255.0f;
                color.b = titleColor.z / 255.0f;
                textTitle.color = color;
                textTitle.Commit();
                m_TitleText.Add(textTitle);
            }

            if (addDescription)
            {
                descriptionObject = (GameObject)Instantiate(descriptionPrefab);
                LoadingScreen.AddSceneItem(descriptionObject);
                tk2dTextMesh textDescription = descriptionObject.GetComponent<tk2dTextMesh>();
                textDescription.wordWrapWidth = wordWrapWidth;
                textDescription.text = segment.Description;
                Color color = textDescription.color;
                color.r = descriptionColor.x / 255.0f;
                color.g = descriptionColor.y / 255.0f;
                color.b = descriptionColor.z / 255.0f;
                textDescription.color = color;
                textDescription.Commit();
                m_DescriptionText.Add(textDescription);
            }

            // A margin object is created for every segment, even when its margin string is empty.
            marginObject = (GameObject)Instantiate(marginPrefab);
            LoadingScreen.AddSceneItem(marginObject);
            tk2dTextMesh textMargin = marginObject.GetComponent<tk2dTextMesh>();
            textMargin.wordWrapWidth = wordWrapWidth;
            textMargin.text = segment.Margin;
            textMargin.Commit();

            // Bounds are measured below, after this wait.
            yield return new WaitForSeconds(0.1f);

            float marginY;
            float textHeight;
            if (addTitle)
            {
                // Each piece is stacked under everything placed so far. Its local y is minus the
                // current stack height minus half its own height. For example, a stack 40 tall and
                // a title 10 tall give y = -45.
                Bounds bounds = BoundsUtils.GetBounds(m_TextParent);
                marginY = bounds.size.y;

                bounds = BoundsUtils.GetBounds(titleObject);
                textHeight = bounds.size.y / 2.0f;

                titleObject.transform.parent = m_TextParent.transform;
                titleObject.transform.localPosition = Vector3.zero;
                titleObject.transform.localPosition += ((marginY + textHeight) * Vector3.down);

                yield return new WaitForFixedUpdate();
            }

            if (addDescription)
            {
                Bounds bounds = BoundsUtils.GetBounds(m_TextParent);
                marginY = bounds.size.y;

                bounds = BoundsUtils.GetBounds(descriptionObject);
                textHeight = bounds.size.y / 2.0f;

                descriptionObject.transform.parent = m_TextParent.transform;
                descriptionObject.transform.localPosition = Vector3.zero;
                // Descriptions also get a 6-unit gap. With a stack 60 tall and a description 8
                // tall, y = -(60 + 4 + 6) = -70.
                descriptionObject.transform.localPosition += ((marginY + textHeight + marginBetweenTitleDescription) * Vector3.down);

                yield return new WaitForFixedUpdate();
            }

            {
                // The margin goes under the title and description the same way, so its height
                // becomes the spacing before the next segment.
                Bounds bounds = BoundsUtils.GetBounds(m_TextParent);
                marginY = bounds.size.y;

                bounds = BoundsUtils.GetBounds(marginObject);
                textHeight = bounds.size.y / 2.0f;

                marginObject.transform.parent = m_TextParent.transform;
                marginObject.transform.localPosition = Vector3.zero;
                marginObject.transform.localPosition += ((marginY + textHeight) * Vector3.down);
        
                yield return new WaitForFixedUpdate();
            }
        }

        if (Tuner.EnableTextGlow)
        {
            foreach (tk2dTextMesh title in m_TitleText)
            {
                // Only text meshes whose text is not " " get a glow. Each glow is parented to its
                // text so it scrolls with it.
                if (!title.text.Equals(" "))
                {
                    ParticleSystem particle = ((GameObject)Instantiate(titleGlow)).GetComponent<ParticleSystem>();
                    LoadingScreen.AddSceneItem(particle.gameObject);
                    m_TitleParticles.Add(particle);

                    particle.gameObject.transform.parent = title.gameObject.transform;
                    particle.gameObject.transform.localPosition = titleParticlePos;
                    particle.gameObject.transform.localRotation = particleRotation;
                }
            }

            foreach (tk2dTextMesh description in m_DescriptionText)
            {
                if (!description.text.Equals(" "))
                {
                    ParticleSystem particle = ((GameObject)Instantiate(descriptionGlow)).GetComponent<ParticleSystem>();
                    LoadingScreen.AddSceneItem(particle.gameObject);
                    m_DescriptionParticles.Add(particle);

                    particle.gameObject.transform.parent = description.gameObject.transform;
                    particle.gameObject.transform.localPosition = descriptionParticlePos;
                    particle.gameObject.transform.localRotation = particleRotation;
                }
            }
        }

        // The stack is built at the origin and only then moved to the scene anchor. Scrolling
        // starts from that position.
        m_TextParent.transform.position = textParent.transform.position;

        // Remove prefabs from memory.
        titlePrefab = null;
        // Layout is finished, so the prefab references are dropped before PrepareToShow unloads
        // unused assets.
        descriptionPrefab = null;
        titleGlow = null;
        descriptionGlow = null;

        // Lets PrepareToShow go on.
        m_Initialized = true;
    }
    #endregion
}
