/*
 * Base class for menus that slide onto and off the screen. Update first waits 0.25 s of unscaled
 * time for any autoPosition helpers, switches them off and records the z. It then shows the Main
 * menu and hides every other menu, and after that it advances the transitions each frame. Appear
 * and GoAway set a start and a goal offset by Tuner.MenuTransitionLength in the given direction
 * and enter MovingIn or MovingOut. Two timers produce an ease-out, and Show or Hide snaps the menu
 * to its final position and state. Subclasses call base.Start and base.Update and build on
 * m_Positioned and m_Initialized.
 */
using UnityEngine;

public class MenuBase : MonoBehaviour
{
    // Serialized
    [SerializeField] protected EMenuType menuType;
    [SerializeField] protected MenuHub menuHub;
    [SerializeField] protected ScreenPlacement[] autoPosition;

    // Auto placement
    private float m_AutoPositionTimer;

    // Transitions
    private Vector3 m_TransitionStart;
    private Vector3 m_TransitionGoal;
    /// <summary>
    /// Timer1 is the linear clock that decides when a transition ends; Timer2 is the eased clock
    /// that drives the position lerp.
    /// </summary>
    private float m_TransitionTimer1;
    private float m_TransitionTimer2;

    // Temporal vector (no allocation)
    protected Vector3 m_TempVector;

    // Transform
    protected Transform m_MyTransform;
    /// <summary>
    /// Recorded once positioning finishes; Show, Hide and both transitions keep this z.
    /// </summary>
    private float m_MyPosZ;

    // State and timing
    private ETransitionState m_TransitionState;
    private float m_TransitionTimeMax;

    // Are we initialized?
    protected bool m_Positioned;
    protected bool m_Initialized;
    public bool Initialized { get { return m_Initialized; } }

    // Getters
    public EMenuType MenuType { get { return menuType; } }

    #region Protected utils

    /// <summary>
    /// True when visible, or when moving in with the eased timer at 70% or more; with a 0.5 s
    /// maximum that means Timer2 is at least 0.35.
    /// </summary>
    protected bool AlmostMovedIn()
    {
        return ((m_TransitionState == ETransitionState.Visible) ||
                ((m_TransitionState == ETransitionState.MovingIn) && (m_TransitionTimer2 >= m_TransitionTimeMax * 0.7f)));
    }

    protected bool AlmostMovedOut()
    {
        return ((m_TransitionState == ETransitionState.Hidden) ||
                ((m_TransitionState == ETransitionState.MovingOut) && (m_TransitionTimer2 >= m_TransitionTimeMax * 0.7f)));
    }
    #endregion

    #region Unity callbacks

    protected virtual void Start()
    {
        // Timing for animations
        m_TransitionTimeMax = Tuner.MenuTransitionTime;
        // The area-selection menu uses 1/2.3 of the shared transition time.
        if (menuType == EMenuType.AreaSelection)
        {
            m_TransitionTimeMax = Tuner.MenuTransitionTime / 2.3f;
        }

        // Temporal vector (no allocation)
        m_TempVector = new Vector3();

        // Transform
        m_MyTransform = gameObject.transform;

        // Positioning
        m_AutoPositionTimer = 0.25f;
    }


    protected virtual void Update()
    {
        // Position in first frame, but wait steady positions
        if (!m_Positioned)
        {
            // Auto position?
            if(autoPosition != null)
            {
                // Wait
                m_AutoPositionTimer -= Time.unscaledDeltaTime;
    			if (m_AutoPositionTimer <= 0.0f)
    			{
    				m_Positioned = true;
    			}	
            }
            else
            {
                // No auto placement
                m_Positioned = true;
            }

            // Done?
            if (m_Positioned)
            {
                // Inactivate auto position
                if (autoPosition != null)
                {
                    for (int index = 0; index < autoPosition.Length; index++)
                    {
                        if (autoPosition[index] != null)
                        {
                            autoPosition[index].Active = false;
                        }
                    }
                }

                // Initial position
                m_MyPosZ = m_MyTransform.position.z;

                // Initial state
                if (menuType == EMenuType.Main)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }
        else // Update transition
        {
            UpdateTransition();
        }
    }
    #endregion

    #region Virtual methods

    public bool Appear(EMenuDirection fromDirection)
    {
        return Appear(fromDirection, false);
    }

    public virtual bool Appear(EMenuDirection fromDirection, bool instant)
    {
        // Reject is moving now
        if ((m_TransitionState == ETransitionState.Visible) || (m_TransitionState == ETransitionState.MovingIn))
        {
            // Exclude
            return false;
        }

        // Interpolation data
        m_TransitionGoal = Vector3.zero;
        m_TransitionStart = Vector3.zero;
        // Only z is kept; the goal's x and y of zero are the centred, on-screen position.
        m_TransitionStart.z = m_MyPosZ;
        m_TransitionGoal.z = m_MyPosZ;

        // Starting point
        float size = Tuner.MenuTransitionLength;
        // The menu starts size units off in the given direction, for example Left gives x = -size;
        // any other value starts from the centre.
        switch (fromDirection)
        {
            case EMenuDirection.Up:
                m_TransitionStart.y = size;
                break;

            case EMenuDirection.Down:
                m_TransitionStart.y = -size;
                break;

            case EMenuDirection.Left:
                m_TransitionStart.x = -size;
                break;

            case EMenuDirection.Right:
                m_TransitionStart.x = size;
                break;
        }
        if (m_TransitionState == ETransitionState.Hidden)
        {
            // Take from start point
            m_MyTransform.position = m_TransitionStart;
            m_TransitionTimer1 = 0.0f;
        }
        else
        if (m_TransitionState == ETransitionState.MovingOut)
        {
            // Take from current position (inversed z1 to keep position when moving it and z2=z1)
            m_TransitionTimer1 = m_TransitionTimeMax - m_TransitionTimer1;
        }
        // The eased timer restarts from the linear one, so both begin equal.
        m_TransitionTimer2 = m_TransitionTimer1;

        // Instantly done?
        if (instant)
        {
            // Leaves 0.1 s of unscaled time, so the transition finishes within about that time and
            // still ends through Show or Hide.
            m_TransitionTimer1 = m_TransitionTimeMax - 0.1f;
            m_TransitionTimer2 = m_TransitionTimeMax - 0.1f;
        }

        // State
        m_TransitionState = ETransitionState.MovingIn;

        // OK
        return true;
    }

    public bool GoAway(TKSwipeDirection toDirection)
    {
        return GoAway(toDirection, false);
    }

    /// <summary>
    /// Mirror of Appear: rejected when hidden or already moving out. A visible menu starts from the
    /// centre, and one that is moving in reverses.
    /// </summary>
    public virtual bool GoAway(TKSwipeDirection toDirection, bool instant)
    {
        // Do nothing if away or going away
        if ((m_TransitionState == ETransitionState.Hidden) || (m_TransitionState == ETransitionState.MovingOut))
        {
            return false;
        }

        // Interpolation data
        m_TransitionStart = Vector3.zero;
        m_TransitionGoal = Vector3.zero;
        m_TransitionStart.z = m_MyPosZ;
        m_TransitionGoal.z = m_MyPosZ;

        // Goal point
        float size = Tuner.MenuTransitionLength;
        // The goal is size units off in the swipe direction; any other direction leaves the goal
        // at the centre.
        switch (toDirection)
        {
            case TKSwipeDirection.Up:
                m_TransitionGoal.y = size;
                break;

            case TKSwipeDirection.Down:
                m_TransitionGoal.y = -size;
                break;

            case TKSwipeDirection.Left:
                m_TransitionGoal.x = -size;
                break;

            case TKSwipeDirection.Right:
                m_TransitionGoal.x = size;
                break;
        }
        if (m_TransitionState == ETransitionState.Visible)
        {
            // Take from start point
            m_MyTransform.position = m_TransitionStart;
            m_TransitionTimer1 = 0.0f;
        }
        else
        if (m_TransitionState == ETransitionState.MovingIn)
        {
            // Take from current position (inversed z1 to keep position when moving it and z2=z1)
            m_TransitionTimer1 = m_TransitionTimeMax - m_TransitionTimer1;
        }
        m_TransitionTimer2 = m_TransitionTimer1;

        // Instantly done?
        if (instant)
        {
            m_TransitionTimer1 = m_TransitionTimeMax - 0.1f;
            m_TransitionTimer2 = m_TransitionTimeMax - 0.1f;
        }

        // State
        m_TransitionState = ETransitionState.MovingOut;

        // Clean floaters?
        if (menuType == EMenuType.Main)
        {
            // When the Main menu leaves, every floater held by FloaterCache is hidden.
            MonoBehaviourSingletonPersistent<FloaterCache>.Instance.HideAll();
        }

        // OK
        return true;
    }
    #endregion

    #region Private utils

    /// <summary>
    /// Snaps the menu to x=0, y=0 at the saved z and marks it Visible; used at the end of MovingIn
    /// and directly by subclasses.
    /// </summary>
    protected void Show()
    {
        // No vertical or horizontal displacement
        m_TempVector.x = 0.0f;
        m_TempVector.y = 0.0f;
        m_TempVector.z = m_MyPosZ;
        m_MyTransform.position = m_TempVector;

        // State
        m_TransitionState = ETransitionState.Visible;
    }

    /// <summary>
    /// Parks the menu at x=10000, outside the view, and marks it Hidden.
    /// </summary>
    protected void Hide()
    {
        // Far from camera
        m_TempVector.x = 10000.0f;
        m_TempVector.y = 0.0f;
        m_TempVector.z = m_MyPosZ;
        m_MyTransform.position = m_TempVector;

        // State
        m_TransitionState = ETransitionState.Hidden;
    }

    /// <summary>
    /// Advances MovingIn and MovingOut only; Visible and Hidden need no per-frame work.
    /// </summary>
    private void UpdateTransition()
    {
        // Make transition if needed
        switch (m_TransitionState)
        {
            case ETransitionState.MovingIn:
            case ETransitionState.MovingOut:
                // First timer
                m_TransitionTimer1 += Time.unscaledDeltaTime;
                if (m_TransitionTimer1 > m_TransitionTimeMax)
                {
                    m_TransitionTimer1 = m_TransitionTimeMax;
                }

                // Second timer to create an ease-in and ease-out effect
                if (m_TransitionTimer1 >= m_TransitionTimeMax * 0.5f)
                {
                    float progress = 1.0f - (m_TransitionTimer2 / m_TransitionTimeMax);
                    m_TransitionTimer2 += Time.unscaledDeltaTime * progress;
                }
                else
                {
                    m_TransitionTimer2 += Time.unscaledDeltaTime;
                }
                if (m_TransitionTimer2 > m_TransitionTimeMax)
                {
                    m_TransitionTimer2 = m_TransitionTimeMax;
                }

                // Interpolate position
                m_MyTransform.position = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / m_TransitionTimeMax);

                // Done?
                if (m_TransitionTimer1 == m_TransitionTimeMax)
                {
                    // State
                    switch (m_TransitionState)
                    {
                        case ETransitionState.MovingIn:
                            Show();
                            break;

                        case ETransitionState.MovingOut:
                            Hide();
                            break;
                    }
                }
                break;
        }
    }
    #endregion
}
