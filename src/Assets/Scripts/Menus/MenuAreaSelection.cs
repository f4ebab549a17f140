/*
 * Builds and animates the area-selection menu: a scrolling list with one panel per game area, each
 * either open or locked depending on the player's level. Appear, GoAway and Select do not slide
 * the menu the way MenuBase does; instead they set a fade start, a goal and a duration, and Update
 * runs that fade. Each frame Update lerps the panel alphas and the back button's and title's
 * position and alpha until the timer reaches its maximum, then acts on whichever state just
 * finished. Update builds the list once, after base positioning and the shared assets are ready,
 * and briefly calls Show then Hide to record the on-screen position that ShowElements later
 * restores. Buttons are blocked when a fade starts and unblocked when an Opening or Closing fade
 * ends.
 */
using UnityEngine;

public class MenuAreaSelection : MenuBase
{
    /// <summary>
    /// Fade duration in seconds for Appear and GoAway; Select uses the shorter FADE_TIME_SELECTED.
    /// </summary>
    private const float FADE_TIME_DEFAULT = 0.5f;
    private const float FADE_TIME_SELECTED = 0.25f;
    private const float ITEM_MARGIN_X = 0.0f;
    /// <summary>
    /// Vertical step between panels, added to the running offset before each panel is placed.
    /// </summary>
    private const float ITEM_MARGIN_Y = 26.0f;
    private const float ITEM_EXTRA_SPACE_Y = 2.0f;
    /// <summary>
    /// Subtracted from the measured height of listContent to give the scrollable content length.
    /// </summary>
    private const float LIST_HEIGHT_DECREASE = 134.5f;

    // SerializeField
    [SerializeField] private TextStripe titleStripe;
    [SerializeField] private GameObject openPanelPrefab;
    [SerializeField] private GameObject lockedPanelPrefab;
    [SerializeField] private tk2dUIScrollableArea scrollingArea;
    [SerializeField] private GameObject listContent;
    [SerializeField] private GameObject buttonBackObject;
    [SerializeField] private tk2dSprite buttonBackSprite;
    [SerializeField] private tk2dTextMesh textTitle;
    [SerializeField] private GameObject helperScrollingArea;
    [SerializeField] private GameObject helperScrollingPosition;

    // Area panels
    private System.Collections.Generic.List<AreaOpenPanel> m_OpenPanels;
    private System.Collections.Generic.List<AreaLockedPanel> m_LockedPanels;

    // Alpha
    private Vector3 m_FadeStart;
    /// <summary>
    /// Only the x component is used, as the fade alpha; start and goal are always 0 or 1.
    /// </summary>
    private Vector3 m_FadeGoal;

    // Back button
    private Vector3 m_BackButtonVisible;
    /// <summary>
    /// Start sets the hidden position 30 units above the visible one.
    /// </summary>
    private Vector3 m_BackButtonHidden;

    // Title
    private Vector3 m_TitleVisible;
    /// <summary>
    /// Start sets the hidden position 30 units left of the visible one.
    /// </summary>
    private Vector3 m_TitleHidden;

    // Position when visible
    private Vector3 m_MenuPosition;

    // State
    public enum EState
    {
        /// <summary>
        /// Invalid means no fade is running, and Update skips the whole fade block.
        /// </summary>
        Invalid,
        Opening,
        Closing,
        Selected
    };
    private EState m_State;
    /// <summary>
    /// Seconds into the current fade, clamped to m_MaxTime.
    /// </summary>
    private float m_StateTimer;
    private float m_MaxTime; // For shwing/hiding feature

    // Return to Hangar at the end of the animation
    private bool m_BackToHangar;

    // Getters/Setters
    public EState State
    {
        get { return m_State; }
    }
    public bool BackToHangar
    {
        set { m_BackToHangar = value; }
    }

    #region MenuBase

    protected override void Start()
    {
        // Call base
        base.Start();

        // Setup
        m_FadeStart = Vector3.zero;
        m_FadeGoal = Vector3.zero;
        m_TempVector = Vector3.zero;
        // The visible positions are the scene-authored local positions captured here, and the
        // hidden ones are derived from them.
        m_BackButtonVisible = buttonBackObject.transform.localPosition;
        m_BackButtonHidden = m_BackButtonVisible;
        m_BackButtonHidden.y += 30.0f;
        m_TitleVisible = textTitle.gameObject.transform.localPosition;
        m_TitleHidden = m_TitleVisible;
        m_TitleHidden.x -= 30.0f;

        // Title
        textTitle.text = TextData.GetText("TID_SELECT_AREA");
        TextVault.AddText("TID_SELECT_AREA", textTitle); // Add to vault

        // Stripe
        titleStripe.Prepare();

        // Set state
        m_State = EState.Invalid;
    }


    void OnDestroy()
    {
        // Remove references
        openPanelPrefab = null;
        lockedPanelPrefab = null;
    }


    protected override void Update()
    {
        // Create list and continue?
        if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized)
        {
            // Create list
            CreateList();

            // Show and hide to get the position we're going to use when we're on the Hud layer
            Show();
            // Show puts the root at x=0, y=0 and the saved z; that position is captured here, and
            // Hide then moves the root to x=10000.
            m_MenuPosition = m_MyTransform.position;
            Hide();

            // Done
            m_Initialized = true;
        }

        // State?
        if (m_State != EState.Invalid)
        {
            // Update timer
            m_StateTimer += Time.deltaTime;
            // Clamping keeps the lerp factor at or below 1 and lets the exact equality test
            // further down succeed.
            if (m_StateTimer >= m_MaxTime)
            {
                m_StateTimer = m_MaxTime;
            }

            // Update element alphas
            m_TempVector = Vector3.Lerp(m_FadeStart, m_FadeGoal, m_StateTimer / m_MaxTime);
            float alpha = m_TempVector.x;
            for (int index = 0; index < m_OpenPanels.Count; index++)
            {
                m_OpenPanels[index].SetAlpha(alpha);
            }
            for (int index = 0; index < m_LockedPanels.Count; index++)
            {
                m_LockedPanels[index].SetAlpha(alpha);
            }

            // Back button position
            if (m_State == EState.Opening)
            {
                m_TempVector = Vector3.Lerp(m_BackButtonHidden, m_BackButtonVisible, m_StateTimer / m_MaxTime);
            }
            else
            if ((m_State == EState.Closing) || (m_State == EState.Selected))
            {
                m_TempVector = Vector3.Lerp(m_BackButtonVisible, m_BackButtonHidden, m_StateTimer / m_MaxTime);
            }
            buttonBackObject.transform.localPosition = m_TempVector;

            // Title position
            if (m_State == EState.Opening)
            {
                m_TempVector = Vector3.Lerp(m_TitleHidden, m_TitleVisible, m_StateTimer / m_MaxTime);
            }
            else
            if ((m_State == EState.Closing) || (m_State == EState.Selected))
            {
                m_TempVector = Vector3.Lerp(m_TitleVisible, m_TitleHidden, m_StateTimer / m_MaxTime);
            }
            textTitle.gameObject.transform.localPosition = m_TempVector;

            // Back button alpha
            Color color = buttonBackSprite.color;
            color.a = alpha;
            buttonBackSprite.color = color;

            // Title alpha
            color = textTitle.color;
            color.a = alpha;
            textTitle.color = color;

            // Reached max time?
            if (m_StateTimer == m_MaxTime)
            {
                switch (m_State)
                {
                    case EState.Opening:
                        // Opening leaves the elements shown and only releases the buttons.
                        menuHub.SharedAssets.BlockButtons(false);
                        break;

                    case EState.Closing:
                        HideElements();
                        menuHub.SharedAssets.BlockButtons(false);
                        break;

                    case EState.Selected:
                        HideElements();
                        // After the selection fade the hub is told to hide the area selection with
                        // false, whereas OnBack passes true.
                        menuHub.HideAreaSelection(false);
                        break;
                }

                // Done
                m_State = EState.Invalid;
            }
        }

        // Call base
        base.Update();
    }

    #endregion

    /// <summary>
    /// Starts the 0.25 s fade-out that ends with the hub hiding this menu; buttons stay blocked
    /// during the fade and Update does not unblock them when it ends.
    /// </summary>
    public void Select()
    {
        // Block buttons
        menuHub.SharedAssets.BlockButtons(true);

        // Hide title stripe
        titleStripe.HideStripe();

        // State
        m_StateTimer = 0.0f;
        m_MaxTime = FADE_TIME_SELECTED;

        // Fade out
        m_FadeStart.x = 1.0f;
        m_FadeGoal.x = 0.0f;

        // Done
        m_State = EState.Selected;
    }

    /// <summary>
    /// Overrides the base slide without calling it, so only the fade runs. The call is rejected
    /// only while already Opening; a running Closing or Selected fade is restarted from alpha 0.
    /// </summary>
    public override bool Appear(EMenuDirection fromDirection, bool instant)
    {
        // Already opening?
        if (m_State == EState.Opening)
        {
            // Already doing
            return false;
        }

        // Block buttons
        menuHub.SharedAssets.BlockButtons(true, true);

        // State
        m_StateTimer = 0.0f;
        m_MaxTime = FADE_TIME_DEFAULT;

        // Fade in
        m_FadeStart.x = 0.0f;
        m_FadeGoal.x = 1.0f;

        // Show title stripe
        titleStripe.ShowStripe();

        // Show elements
        ShowElements();

        // Done
        m_State = EState.Opening;

        // OK
        return true;
    }

    /// <summary>
    /// Fade-out counterpart of Appear, also without the base slide. It is rejected only while
    /// already Closing, and it always starts from alpha 1.
    /// </summary>
    public override bool GoAway(TKSwipeDirection toDirection, bool instant)
    {
        // Already closing?
        if (m_State == EState.Closing)
        {
            // Already doing
            return false;
        }

        // Block buttons
        menuHub.SharedAssets.BlockButtons(true, true);

        // State
        m_StateTimer = 0.0f;
        m_MaxTime = FADE_TIME_DEFAULT;

        // Fade out
        m_FadeStart.x = 1.0f;
        m_FadeGoal.x = 0.0f;

        // Hide title stripe
        titleStripe.HideStripe();

        // Back to Hangar?
        if (m_BackToHangar)
        {
            // Toggle menus
            menuHub.ShowHangarAfterAreaSelection();
            // The hangar ships are returned to the normal zoom state as part of the switch back to
            // the hangar.
            menuHub.MenuShips.SetZooming(EShipZoomState.Normal, false);

            // Don't come back after "Closing"
            m_BackToHangar = false;
        }

        // Done
        m_State = EState.Closing;

        // OK
        return true;
    }

    /// <summary>
    /// Called once from Update. Lock state is decided here from SaveManager.PlayerLevel, and each
    /// panel keeps it for the rest of the list's life.
    /// </summary>
    public void CreateList()
    {
        // Create lists
        m_OpenPanels = new System.Collections.Generic.List<AreaOpenPanel>();
        m_LockedPanels = new System.Collections.Generic.List<AreaLockedPanel>();

        // Starting Y
        float listOffsetY = 0;
        // Trace: the offset starts at -28, becomes -2 for the first panel (local y = +2) and 24
        // for the second (local y = -24).
        listOffsetY -= 28.0f; // Initial offset

        // Get item list
        System.Collections.Generic.List<GameArea> areas = AreaData.GetAreas();
        foreach (GameArea area in areas)
        {
            // Advance
            listOffsetY += ITEM_MARGIN_Y;

            // Create
            GameObject item = null;
            bool isLocked = false;
            // A player level equal to the required level counts as unlocked.
            if (SaveManager.PlayerLevel >= area.requiredLevel)
            {
                item = (GameObject)GameObject.Instantiate(openPanelPrefab);
            }
            else
            {
                item = (GameObject)GameObject.Instantiate(lockedPanelPrefab);
                isLocked = true;
            }

            // Add
            LoadingScreen.AddSceneItem(item); // Hide until needed

            // Parent
            item.transform.parent = listContent.transform;

            // Offset
            item.transform.localPosition = Vector3.zero;
            // The offsets accumulate from zero: 0.1 toward negative z, then ITEM_MARGIN_X (0) to
            // the left.
            item.transform.localPosition += Vector3.back*0.1f; // A bit front
            item.transform.localPosition += Vector3.left*ITEM_MARGIN_X;
            // The offset is multiplied by Vector3.down, so a growing offset places each later
            // panel lower.
            item.transform.localPosition += Vector3.down*listOffsetY;

            // Is locked?
            if (isLocked)
            {
                // Info
                AreaLockedPanel lockedPanel = item.GetComponent<AreaLockedPanel>();
                lockedPanel.SetInfo(area);
                m_LockedPanels.Add(lockedPanel);
            }
            else
            {
                // Info
                AreaOpenPanel openPanel = item.GetComponent<AreaOpenPanel>();
                openPanel.SetInfo(area, this);
                m_OpenPanels.Add(openPanel);
            }
        }

        // Modify scroll area length
        Bounds bounds = BoundsUtils.GetBounds(listContent);
        // The content length is the panels' combined bounds height minus 134.5.
        scrollingArea.ContentLength = bounds.size.y - LIST_HEIGHT_DECREASE;
    }

    /// <summary>
    /// Makes the menu visible at its recorded position and resets every animated element to its
    /// fade-in starting values.
    /// </summary>
    private void ShowElements()
    {
        // Main layer
        LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HUD);
        // The whole hierarchy goes to the HUD layer first, then the root and the two scrolling
        // helpers are put back on the hidden layer, so only the remaining children end up on the
        // HUD layer.
        gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        helperScrollingArea.layer = LayerUtils.LAYER_ID_HIDDEN;
        helperScrollingPosition.layer = LayerUtils.LAYER_ID_HIDDEN;

        // Position
        m_MyTransform.position = m_MenuPosition;

        // Panels
        for (int index = 0; index < m_OpenPanels.Count; index++)
        {
            // HideExtraSpace is reset on every panel each time the menu opens.
            m_OpenPanels[index].HideExtraSpace();
            m_OpenPanels[index].SetAlpha(0.0f);
        }
        for (int index = 0; index < m_LockedPanels.Count; index++)
        {
            m_LockedPanels[index].HideExtraSpace();
            m_LockedPanels[index].SetAlpha(0.0f);
        }

        // Back button
        Color color = buttonBackSprite.color;
        color.a = 0.0f;
        buttonBackSprite.color = color;
        buttonBackObject.transform.localPosition = m_BackButtonHidden;

        // Title
        color = textTitle.color;
        color.a = 0.0f;
        textTitle.color = color;
        textTitle.gameObject.transform.localPosition = m_TitleHidden;

        // Scrolling position
        scrollingArea.Value = 0.0f;
    }

    /// <summary>
    /// Puts the whole hierarchy on the hidden layer and moves the root 1000 units to the right of
    /// its recorded position.
    /// </summary>
    private void HideElements()
    {
        // Main layer
        LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);

        // Position
        m_MyTransform.position = m_MenuPosition + (Vector3.right * 1000.0f);
    }

    /// <summary>
    /// Asks the hub to hide the area selection with true, which differs from the false passed after
    /// a selection.
    /// </summary>
    void OnBack()
    {
        // Back to hangar
        menuHub.HideAreaSelection(true);
    }
}
