/*
 * Base behaviour for a popup panel that slides on and off screen. Init finds shared scene objects
 * by name and parks the panel off screen. SetOpening marks a pending open, and Opening waits for
 * icon layout and readiness before Enable starts the MovingIn slide. Update moves the panel each
 * frame toward the orthographic camera's position, and Hide reverses the slide through MovingOut
 * to Hidden. A static flag, shared by every popup, makes the next Update fade the screen depending
 * on whether the popup manager still reports a popup visible. NoLives popups also run two
 * coroutines that keep the lives count and refill timer texts current.
 */
using UnityEngine;
using System.Collections;
using System;

public class PopUp : MonoBehaviour
{
    [SerializeField]
    private EPopupType type;
    
    // Life Counter
    [SerializeField]
    private tk2dSprite iconLifeCounter = null;
    [SerializeField]
    private tk2dTextMesh textLifeCounter = null;
    [SerializeField]
    private tk2dTextMesh textLifeTimer = null;
    
    /// <summary>
    /// Template read from textLifeCounter at Init; it is kept because the mesh text is overwritten
    /// with the substituted string on every update.
    /// </summary>
    private string m_LifeCounterText;
    /// <summary>
    /// Argument buffers of two entries each, reused for TextUtils.SetParameters: current and max
    /// lives, and timer minutes and seconds.
    /// </summary>
    private string[] m_ParamsCounter = null;
    private string[] m_ParamsTimer   = null;

    /// <summary>
    /// Each flag is set by its life coroutine after the first render and read by IsReady; Show
    /// resets both to false before it restarts the coroutines.
    /// </summary>
    private bool m_LifeCounterReady = false;
    private bool m_LifeTimerReady   = false;

    // Text that need to be wrapped
    [SerializeField]
    private tk2dTextMesh[] textWrapped = null;
    
    // References
    protected PopupManager m_PopUpManager = null;
    protected SharedAssets m_SharedAssets = null;
    private Transform      m_OrthoTransform;
    private Transform      m_MyTransform;

    /// <summary>
    /// Scratch vector reused by the position helpers and by subclasses; Vector3 is a struct, so
    /// callers receive copies and never the field itself.
    /// </summary>
    protected Vector3 m_TempVector;
    private Vector3   m_TransitionStart;
    private Vector3   m_TransitionGoal;
    private float     m_AppearTime;
    /// <summary>
    /// Timer1 advances linearly, while Timer2 drives the lerp and is eased during MovingIn.
    /// SwitchState resets both to zero and Update clamps both to m_AppearTime.
    /// </summary>
    private float     m_TransitionTimer1;
    private float     m_TransitionTimer2;
    private EHorizontalMovement m_HorizontalMovement = EHorizontalMovement.None;

    // Current state
    protected EPopUpState m_State;

    // Movement types
    private enum EHorizontalMovement {
        None,
        SlideFromLeft,
        SlideFromRight,
        PeekFromLeft,
        PeekFromRight
    }
    
    /// <summary>
    /// Used by GetWrapWidth: the margin taken from each side of an area is its width divided by
    /// this value.
    /// </summary>
    public static float WRAP_MARGIN_DIVIDER = 30.0f;
    
    /// <summary>
    /// Off-screen distance from the camera position, applied on the axis that m_HorizontalMovement
    /// selects.
    /// </summary>
    private static float MOVE_MARGIN = 250.0f;
    /// <summary>
    /// Every position the helpers compute uses this z.
    /// </summary>
    public static float POSITION_Z = -190.0f;
    
    
    // Check if a popup should be shown according to DLCs
    protected static EPopupType s_PurchaseType = EPopupType.Invalid;
    /// <summary>
    /// One-shot request that CheckForcedPurchaseScreen reads and then resets to Invalid.
    /// </summary>
    public static EPopupType ForcedPurchaseScreen
    {
        get { return s_PurchaseType; }
        set { s_PurchaseType = value; }
    }
    
    // If the popup is currently requested to show
    private bool m_HasLifeCounter = false;
    /// <summary>
    /// True from SetOpening until Enable starts the slide in; ResurrectPopUp.Open uses it to ignore
    /// repeated calls.
    /// </summary>
    protected bool m_Opening = false;
    public bool IsOpening
    {
        get  { return m_Opening; }
    }

    public EPopupType Type
    {
        get { return type; }
    }
    
    public PopupManager PopUpManager
    {
        get { return m_PopUpManager; }
    }
    
    public EPopUpState State
    {
        get { return m_State; }
    }
    
    /// <summary>
    /// Differs from IsOpen only in also returning true while an open is pending.
    /// </summary>
    public bool Visible
    {
        get
        {
            // Consider the popup as already visible if requested
            if(m_Opening) { return true; }
            
            switch (m_State)
            {
                case EPopUpState.Visible:
                case EPopUpState.MovingIn: { return true; }
                default: { return false; }
            }
        }
    }
    
    // To start working with the fade
    private static bool s_CheckFade = false;
    
    public bool IsOpen
    {
        get
        {
            switch (m_State)
            {
                case EPopUpState.Visible:
                case EPopUpState.MovingIn:
                    return true;
                default:
                    return false;
            }
        }
    }
    
    /// <summary>
    /// True once the eased Timer2 has covered 98% of the appear time while sliding in, e.g. 0.49 s
    /// of a 0.5 s appear time.
    /// </summary>
    protected bool AlmostMovedIn()
    {
        return m_State == EPopUpState.MovingIn && m_TransitionTimer2 >= m_AppearTime * 0.98f;
    }
    
    ////////////////////////////
    // MonoBehaviour
    ////////////////////////////
    public virtual void Init()
    {
        // Objects named PopUpManager, SharedAssets and CameraOrtho must exist before Init runs;
        // otherwise Find returns null and the GetComponent call throws.
        m_PopUpManager = GameObject.Find("PopUpManager").GetComponent<PopupManager>();
        m_SharedAssets = GameObject.Find("SharedAssets").GetComponent<SharedAssets>();
        m_OrthoTransform = GameObject.Find("CameraOrtho").transform;
        m_MyTransform = gameObject.transform;
        m_TempVector = new Vector3();
        
        m_TransitionStart = new Vector3();
        m_TransitionGoal = new Vector3();

        // Puts the panel at its move-out position and zeroes both timers.
        SwitchState(EPopUpState.Hidden);
        
        m_HorizontalMovement = EHorizontalMovement.None;
        m_AppearTime = Tuner.PopUpAppearTime;
        
        // Special case because of the button positions in the upper corners
        switch (type)
        {
            case EPopupType.LevelWarp:
            case EPopupType.Resurrect:
            {
                m_HorizontalMovement = EHorizontalMovement.SlideFromRight;
                
                // These two types slide in from the right and move faster, e.g. an appear time of
                // 0.9 s becomes 0.5 s.
                m_AppearTime /= 1.8f;
                break;
            }
        }

        m_Opening = false;
        m_HasLifeCounter = false;
        
        SetWrappedText();
        
        // Only NoLives gets a life counter; for every other type m_HasLifeCounter stays false, so
        // Show, Enable, Hide and IsReady skip the life logic.
        switch (type)
        {
            // LifeCounter
            case EPopupType.NoLives:
            {
                // Collect the default values
                InitLifeTimer();
                
                break;
            }
        }
    }
    
    /// <summary>
    /// Before moving the panel, handles any fade requested by SwitchState, then advances the
    /// MovingIn or MovingOut lerp; the Hidden and Visible states do nothing here.
    /// </summary>
    protected virtual void Update()
    {
        // Start working with fade
        if (s_CheckFade)
        {
            // The flag is static, so whichever popup's Update runs first after a transition
            // performs the fade for all of them and clears the flag. The screen fades out while
            // the manager reports a popup visible and it has not already faded out, and fades back
            // in once no popup is visible.
            if (m_PopUpManager.Visible())
            {
                if (!BlackScreenFader2.WasFadingOut)
                {
                    BlackScreenFader2.FastFadeDuration();
                    StartCoroutine(BlackScreenFader2.Fade(EFade.Out));
                }
            }
            else
            {
                // The fade in is skipped when a game instance exists and Game.Exiting is set.
                if (BlackScreenFader2.WasFadingOut)
                {
                    // Retry game is the case when fade-in should not be presented
                    if (Game.Instance == null || ((Game.Instance != null) && !Game.Exiting))
                    {
                        BlackScreenFader2.FastFadeDuration();
                        StartCoroutine(BlackScreenFader2.Fade(EFade.In));
                    }
                }
            }
            
            s_CheckFade = false;
        }

        switch (m_State)
        {
            case EPopUpState.MovingIn:
            case EPopUpState.MovingOut:
            {
                // Increase the timer (based on unscaled time) for movement lerp
                m_TransitionTimer1 += Time.unscaledDeltaTime;
                
                // Check to see if we've reached our timer based for transitioning state
                if (m_TransitionTimer1 > m_AppearTime)
                {
                    m_TransitionTimer1 = m_AppearTime;
                }
                
                if (m_State == EPopUpState.MovingIn)
                {
                    // For the first half of the appear time Timer2 advances at full rate; after
                    // that each step is scaled by the fraction still remaining, so the slide eases
                    // out. E.g. with a 0.5 s appear time, Timer2 at 0.4 and a 0.02 s frame, the
                    // ratio is 0.2 and Timer2 gains 0.004.
                    float factor = 0.5f;
                    if (m_TransitionTimer1 >= m_AppearTime * factor)
                    {
                        float ratio = 1.0f - (m_TransitionTimer2 / m_AppearTime);
                        m_TransitionTimer2 += Time.unscaledDeltaTime * ratio;
                    }
                    else
                    {
                        m_TransitionTimer2 += Time.unscaledDeltaTime;
                    }
                }
                else
                {
                    // MovingOut advances linearly, so it reaches the clamp after m_AppearTime
                    // seconds.
                    m_TransitionTimer2 += Time.unscaledDeltaTime;
                }

                // Check to see if we've reached our timer based for transitioning state
                if (m_TransitionTimer2 > m_AppearTime)
                {
                    // Clamping assigns m_AppearTime exactly, which lets the equality test below
                    // match.
                    m_TransitionTimer2 = m_AppearTime;
                }
                
                // Calculate our lerp position
                m_MyTransform.position = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / m_AppearTime);
                
                // Check to see if we've made it to the goal state
                if (m_TransitionTimer2 == m_AppearTime)
                {
                    // Switch to the finished version of this state
                    switch (m_State)
                    {
                        case EPopUpState.MovingIn:
                        {
                            SwitchState(EPopUpState.Visible);
                            break;
                        }
                        case EPopUpState.MovingOut:
                        {
                            SwitchState(EPopUpState.Hidden);
                            break;
                        }
                    }
                }
                break;
            }
        }
    }
    
    /////////////
    // Members
    /////////////
    
    // Mark the popup as requested to open
    public void SetOpening()
    {
        // Only these types show the loading indicator; every type blocks buttons, hides floaters
        // and sets m_Opening.
        switch (type)
        {
            case EPopupType.BuyConfirmation:
            case EPopupType.NoLives:
            case EPopupType.RankingDetails:
            case EPopupType.Shop:
            case EPopupType.PerkInfo:
            case EPopupType.BuyConsumable:
            case EPopupType.BuyShip:
            case EPopupType.PerkUpgrade:
            {
                // Show loader for some popups when they are just opening,
                m_SharedAssets.ShowLoaderPopUpOpen();
                break;
            }
        }
        
        // Block buttons
        m_SharedAssets.BlockButtons(true);
        
        // Hide floaters so they don't overlap shop
        FloaterCache.Instance.HideAll(false);
        
        // Popup is requested to open, set to true
        m_Opening = true;
    }
    
    // Visually switch between states and perform transition animations
    private void SwitchState(EPopUpState state)
    {
        // Every state change restarts both timers. A Hide during MovingIn therefore starts a fresh
        // MovingOut from the current position instead of continuing the old lerp.
        m_State = state;
        
        m_TransitionTimer1 = 0.0f;
        m_TransitionTimer2 = 0.0f;
    
        // Need to perform a transition
        switch (state)
        {
            // Animating in
            case EPopUpState.MovingIn:
            {
                // Start from offset position
                m_MyTransform.position = GetMoveInPos();
                // Starting position
                m_TransitionStart = m_MyTransform.position;
                // Goal to come in to the center
                m_TransitionGoal = GetVisiblePos();
                
                m_SharedAssets.BlockButtons(true);
                
                // Fade in game only for the pause popup
                if (Game.Instance != null)
                {
                    // Inside a game only the Pause popup requests a fade; outside a game
                    // (Game.Instance null) every popup transition does.
                    switch (type)
                    {
                        case EPopupType.Pause:
                        {
                            s_CheckFade = true;
                            break;
                        }
                    }
                }
                else
                {
                    s_CheckFade = true;
                }

                break;
            }
            // Animating out
            case EPopUpState.MovingOut:
            {
                // Starting position
                m_TransitionStart = m_MyTransform.position;
                // Goal is to move off screen
                m_TransitionGoal = GetMoveOutPos();
                
                // Fade in game only for the pause popup
                if (Game.Instance != null)
                {
                    switch (type)
                    {
                        case EPopupType.Pause:
                        {
                            s_CheckFade = true;
                            break;
                        }
                    }
                }
                else
                {
                    s_CheckFade = true;
                }

                break;
            }
            // Hidden and not needing animation
            case EPopUpState.Hidden:
            {
                // Hidden snaps straight to the exit position without a lerp.
                m_MyTransform.position = GetMoveOutPos();
                break;
            }
        }
    }

    private Vector3 GetVisiblePos()
    {
        // The visible position takes the orthographic camera's x and y with the popup z, so the
        // panel centres on the camera wherever it sits.
        m_TempVector = m_OrthoTransform.position;
        m_TempVector.z = POSITION_Z;

        return m_TempVector;
    }
    
    private Vector3 GetMoveInPos()
    {
        m_TempVector = m_OrthoTransform.position;
        m_TempVector.z = POSITION_Z;

        // With None the panel drops in from above, except SelectWeapon, which rises from below;
        // slide and peek types start MOVE_MARGIN off to their named side. E.g. with the camera at
        // (0,0), SlideFromRight starts at (250,0,-190).
        switch (m_HorizontalMovement)
        {
            case EHorizontalMovement.None:
            {
                if(type == EPopupType.SelectWeapon)
                {
                    m_TempVector.y -= MOVE_MARGIN;
                }
                else
                {
                    m_TempVector.y += MOVE_MARGIN;
                }

                break;
            }
            case EHorizontalMovement.SlideFromLeft:
            case EHorizontalMovement.PeekFromLeft:  { m_TempVector.x += -MOVE_MARGIN; break; }
            case EHorizontalMovement.SlideFromRight:
            case EHorizontalMovement.PeekFromRight: { m_TempVector.x += MOVE_MARGIN;  break; }
        }

        return m_TempVector;
    }

    private Vector3 GetMoveOutPos()
    {
        m_TempVector = m_OrthoTransform.position;
        m_TempVector.z = POSITION_Z;

        // None leaves downward, slide types carry on out the opposite side, and peek types retreat
        // to the side they came from. E.g. with the camera at (0,0), SlideFromRight ends at
        // (-250,0,-190).
        switch (m_HorizontalMovement)
        {
            case EHorizontalMovement.None: { m_TempVector.y += -MOVE_MARGIN; break; }
            case EHorizontalMovement.SlideFromLeft: { m_TempVector.x += MOVE_MARGIN; break; }
            case EHorizontalMovement.SlideFromRight: { m_TempVector.x += -MOVE_MARGIN; break; }
            case EHorizontalMovement.PeekFromLeft: { m_TempVector.x += -MOVE_MARGIN; break; }
            case EHorizontalMovement.PeekFromRight: { m_TempVector.x += MOVE_MARGIN; break; }
        }

        return m_TempVector;
    }
    
    /// <summary>
    /// Restarts both life text coroutines by string name, which lets Hide stop them with
    /// StopCoroutine(string); the ready flags are cleared first so IsReady waits for a fresh
    /// render.
    /// </summary>
    public virtual void Show()
    {
        // Life counter and timer
        if (m_HasLifeCounter)
        {
            m_LifeCounterReady = false;
            m_LifeTimerReady   = false;
            
            // Call text updater
            StartCoroutine("UpdateLifeCounter");
            StartCoroutine("UpdateLifeTimer");
        }
    }
    
    // Don't set visible!!! When each object comes back from anim, it should check that on its own (except when disabling the pause button has to be done)
    // Because of this, anim speed for each object should be the same so they show-up at the same time and their look doesn't break
    public virtual void Enable()
    {
        if (m_HasLifeCounter)
        {
            ShowLifeCounter();
        }
        
        // The slide in starts before m_Opening is cleared, so Visible stays true across the
        // handover.
        SwitchState(EPopUpState.MovingIn);
        
        m_Opening = false;
    }
    
    public virtual void Hide()
    {
        if (m_HasLifeCounter)
        {
            // Stopping by name matches the string-based StartCoroutine calls in Show.
            StopCoroutine("UpdateLifeCounter");
            StopCoroutine("UpdateLifeTimer");
            HideLifeCounter();
        }
        SwitchState(EPopUpState.MovingOut);
    }

    /////////////////////////
    // Handling navigation
    /////////////////////////
    private void OnBack()
    {
        Back();
    }
    
    public virtual void Back()
    {
        Hide();
    }
    
    // Close without animation
    public virtual void ForceClose()
    {
        Hide();
    }

    ////////////////////////////
    // Forced buy screen from DLC
    ////////////////////////////
    public static void CheckForcedPurchaseScreen()
    {
        // The request is read once and always reset to Invalid, so each request fires at most
        // once. BuyConfirmation asks both shop objects, where found, to check their forced buy;
        // SelectWeapon buys the ship through MenuHub only if CanAffordShip; any other value is
        // only cleared.
        switch (s_PurchaseType)
        {
            // Show popup in specific popup manager
            case EPopupType.BuyConfirmation:
            case EPopupType.SelectWeapon:
            {
                if (s_PurchaseType == EPopupType.BuyConfirmation)
                {
                    GameObject popUp;
                    
                    popUp = GameObject.Find("ShipConsumables");
                    if (popUp != null)
                    {
                        ShipConsumables PartsShop = popUp.GetComponent<ShipConsumables>();
                        PartsShop.CheckForcedBuy();
                    }

                    popUp = GameObject.Find("ShipPerks");
                    if (popUp != null)
                    {
                        ShipPerks PerksShop = popUp.GetComponent<ShipPerks>();
                        PerksShop.CheckForcedBuy();
                    }
                }
                else if (s_PurchaseType == EPopupType.SelectWeapon)
                {
                    GameObject popUp = null;
                    
                    // Ship select screen
                    popUp = GameObject.Find("MenuHub");
                    if (popUp != null)
                    {
                        MenuHub hub = popUp.GetComponent<MenuHub>();
                        if (hub.CanAffordShip())
                        {
                            hub.BuyShip();
                        }
                    }
                }

                break;
            }
        }

        // Reset
        s_PurchaseType = EPopupType.Invalid;
    }

    /// <summary>
    /// Popups without a life counter are always ready; otherwise both life coroutines must have
    /// finished a pass since the last Show.
    /// </summary>
    public bool IsReady()
    {
        if (m_HasLifeCounter)
        {
            return (m_LifeCounterReady && m_LifeTimerReady);
        }

        return true;
    }

    /// <summary>
    /// Removes a margin of areaWidth / WRAP_MARGIN_DIVIDER from each side and rounds half away from
    /// zero; e.g. 600 gives a margin of 20 and returns 560.
    /// </summary>
    public static int GetWrapWidth(float areaWidth)
    {
        float Width_5percent = areaWidth / WRAP_MARGIN_DIVIDER;
        float NewWidth = areaWidth - (2 * Width_5percent);
        return (int)System.Math.Round(NewWidth, 0, System.MidpointRounding.AwayFromZero);
    }
    
    private void SetWrappedText()
    {
        // Null entries are skipped, and Commit applies the new width to each mesh.
        for (int i = 0; i < textWrapped.Length; i++)
        {
            if (textWrapped[i] != null)
            {
                textWrapped[i].wordWrapWidth = 487;
                textWrapped[i].Commit();
            }
        }
    }
    
    ////////////////////////////
    // LifeCounter
    ////////////////////////////
    private void InitLifeTimer()
    {
        // Sets the flag that Show, Enable, Hide and IsReady check.
        m_HasLifeCounter = true;
        
        m_ParamsCounter = new string[2];
        m_ParamsTimer   = new string[2];
        
        // Text message with parameters
        m_LifeCounterText = textLifeCounter.text;
    }
    
    private void ShowLifeCounter()
    {
        LayerUtils.SetLayerRecursively(iconLifeCounter.gameObject, LayerUtils.LAYER_NAME_HUD);
        LayerUtils.SetLayerRecursively(textLifeCounter.gameObject, LayerUtils.LAYER_NAME_HUD);

        // Timer text is shown only while lives are below the maximum; UpdateLifeTimer keeps it
        // hidden otherwise.
        if (SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
        {
            LayerUtils.SetLayerRecursively(textLifeTimer.gameObject, LayerUtils.LAYER_NAME_HUD);
        }
    }

    private void HideLifeCounter()
    {
        LayerUtils.SetLayerRecursively(iconLifeCounter.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        LayerUtils.SetLayerRecursively(textLifeCounter.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        LayerUtils.SetLayerRecursively(textLifeTimer.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
    }
    
    private IEnumerator UpdateLifeCounter()
    {
        // The -1 sentinels make the first pass render unless the saved values are themselves -1.
        int currentLife = -1;
        int maxLife     = -1;
        
        while (true)
        {
            // Compare with prev value
            if (currentLife != SaveManager.PlayerLives || maxLife != SaveManager.PlayerLivesMax)
            {
                // Wait until we get an icon
                while (IconUtils.IsActive)
                {
                    yield return new WaitForFixedUpdate();
                }
                
                // The wait above keeps this layout from starting while IconUtils is busy, and the
                // wait below delays the ready flag until the icon has been placed.
                m_ParamsCounter[0] = SaveManager.PlayerLives.ToString();
                m_ParamsCounter[1] = SaveManager.PlayerLivesMax.ToString();

                string text = m_LifeCounterText;
                // Substitutes current lives, then max lives, into a copy of the stored template,
                // so the original placeholders survive for the next update.
                text = TextUtils.SetParameters(text, m_ParamsCounter);
                textLifeCounter.text = text;
                textLifeCounter.Commit();

                IconUtils.SetTextWithIcon(textLifeCounter, iconLifeCounter.gameObject, TextAlign.ScreenCenter);
                
                // Wait until icons were put-into place
                while (IconUtils.IsActive)
                {
                    yield return new WaitForFixedUpdate();
                }
                
                // Set after the first full render and left true for later updates.
                m_LifeCounterReady = true;
                
                currentLife = SaveManager.PlayerLives;
                maxLife = SaveManager.PlayerLivesMax;
            }
            
            yield return new WaitForFixedUpdate();
        }
    }
    
    private IEnumerator UpdateLifeTimer()
    {
        // As in UpdateLifeCounter, the -1 sentinels force a render on the first pass.
        float timeMinutes = -1.0f;
        float timeSeconds = -1.0f;
        
        while (true)
        {
            // Compare with prev value
            if (timeMinutes != LifeTimeUpdater.TimerMinutes || timeSeconds != LifeTimeUpdater.TimerSeconds)
            {
                // Hide timer when max is reached
                if (SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
                {
                    // The minutes and seconds are substituted into the TID_LIFE_TIME text, in that
                    // order.
                    m_ParamsTimer[0] = LifeTimeUpdater.TimerMinutes.ToString();
                    m_ParamsTimer[1] = LifeTimeUpdater.TimerSeconds.ToString();
                    
                    string text = TextData.GetText("TID_LIFE_TIME");
                    text = TextUtils.SetParameters(text, m_ParamsTimer);

                    // Show text if it's not the first updated
                    if (m_LifeTimerReady)
                    {
                        // The layer is left alone on the first pass, so ShowLifeCounter decides
                        // the initial visibility; later changes show the text again, e.g. after it
                        // was hidden at max lives.
                        LayerUtils.SetLayerRecursively(textLifeTimer.gameObject, LayerUtils.LAYER_NAME_HUD);
                    }
                    textLifeTimer.text = text;
                }
                else
                {
                    // At max lives the timer is hidden, but the sentinels still update, so the
                    // text is rebuilt only when the timer values change again.
                    LayerUtils.SetLayerRecursively(textLifeTimer.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
                }
                
                timeMinutes = LifeTimeUpdater.TimerMinutes;
                timeSeconds = LifeTimeUpdater.TimerSeconds;
            }
            
            // Set to true after the first update
            m_LifeTimerReady = true;
            // The ready flag is set at the end of every pass, whether or not the text changed.
            yield return new WaitForFixedUpdate();
        }
    }
    
    /// <summary>
    /// Shows the popup and slides it in only after any icon layout has finished and IsReady reports
    /// both life texts rendered.
    /// </summary>
    protected virtual IEnumerator Opening()
    {
        while (IconUtils.IsActive)
        {
            yield return new WaitForFixedUpdate();
        }

        Show();

        while (!IsReady())
        {
            yield return new WaitForFixedUpdate();
        }
        
        Enable();
    }
}
