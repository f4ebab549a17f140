/*
 * Slides a GUI element between two positions that come from marker objects. On the first
 * LateUpdate it records the world positions of the sliderIn and sliderOut markers and destroys
 * them, and Update starts no transition until that has happened. SetFade either snaps the element
 * to a position (Show, Hide) or starts an eased move (Appear, GoAway). UpdateTransition advances
 * that move each frame through MovingIn or MovingOut until it settles in Visible or Hidden. Appear
 * and GoAway can reverse a move that is still running.
 */
using UnityEngine;

public class SliderElement : MonoBehaviour
{
    [SerializeField]
    private GameObject sliderIn = null;
    [SerializeField]
    private GameObject sliderOut = null;
    [SerializeField]
    private float fadeTime = -1f;

    private Vector3 m_PositionIn;
	private Vector3 m_PositionOut;
    
    private Vector3 m_TransitionStart;
	private Vector3 m_TransitionGoal;

    /// <summary>
    /// Real elapsed time of the current move, clamped to the fade time; it decides when the eased
    /// second half begins.
    /// </summary>
    private float m_TransitionTimer1 = 0.0f;
    /// <summary>
    /// Eased progress time that drives the lerp factor; the move finishes only when it equals the
    /// fade time.
    /// </summary>
    private float m_TransitionTimer2 = 0.0f;

    private Transform m_MyTransform = null;
    /// <summary>
    /// True until the first LateUpdate has read the markers; while true, Update skips transitions
    /// and m_PositionIn and m_PositionOut are not yet set.
    /// </summary>
    private bool m_SetPositions = true;

    private ETransitionState m_TransitionState = ETransitionState.Hidden;

    public bool SettingPositions
    {
        get { return m_SetPositions; }
    }

    public ETransitionState State
    {
        get { return m_TransitionState; }
    }

    /// <summary>
    /// A move still heading to the in position counts as visible, while MovingOut counts as not
    /// visible.
    /// </summary>
    public bool Visible
    {
        get
        {
            switch(m_TransitionState)
            {
                case ETransitionState.Visible:
                case ETransitionState.MovingIn:
                {
                    return true;
                }
            }
            return false;
        }
    }
    
    protected virtual void Start()
    {
        // The markers go to the hidden layer for the frame before LateUpdate reads and destroys
        // them.
        sliderIn.layer = LayerUtils.LAYER_ID_HIDDEN;
        sliderOut.layer = LayerUtils.LAYER_ID_HIDDEN;
        m_MyTransform = gameObject.transform;
    }

    protected virtual void Update()
    {
        if (m_SetPositions == false)
        {
            UpdateTransition();
        }
    }

    void LateUpdate()
    {
        // The markers are destroyed right after they are read, so this branch runs once and the
        // positions can never be read again.
        if (m_SetPositions == true)
        {
            m_PositionIn = sliderIn.transform.position;
			m_PositionOut = sliderOut.transform.position;

			Destroy(sliderIn);
			Destroy(sliderOut);

            m_SetPositions = false;
        }
    }

    /// <summary>
    /// fadeIn picks the in or out position, and immediate picks an instant snap over an animated
    /// move; a snap also ends any running move because it sets Visible or Hidden directly.
    /// </summary>
    public void SetFade(bool fadeIn, bool immediate)
    {
        if (fadeIn)
        {
            if (immediate)
            {
                Show();
            }
            else
            {
                Appear();
            }
        }
        else
        {
            if (immediate)
            {
                Hide();
            }
            else
            {
                GoAway();
            }
        }
    }

    private void Show()
    {
        m_MyTransform.position = m_PositionIn;
        m_TransitionState = ETransitionState.Visible;
    }

    private void Hide()
    {
        m_MyTransform.position = m_PositionOut;
        m_TransitionState = ETransitionState.Hidden;
    }

    private void Appear()
    {
        // Dont start a new transition if we are currently visible or moving in.
        if (m_TransitionState == ETransitionState.Visible || m_TransitionState == ETransitionState.MovingIn)
        {
            return;
        }

        // The move starts from wherever the element stands now, so a reversal begins at the point
        // the outgoing move had reached.
        m_TransitionStart = m_MyTransform.position;
		m_TransitionGoal = m_PositionIn;

        if (m_TransitionState == ETransitionState.Hidden)
        {
            m_TransitionTimer1 = 0.0f;
        }
        else if (m_TransitionState == ETransitionState.MovingOut)
        {
            // A reversal seeds the timer with the complement of its elapsed time: with a fade time
            // of 1.0 and 0.3 s already spent moving out, both timers become 0.7, so the lerp
            // factor starts at 0.7.
            if(fadeTime==-1)
            {
                m_TransitionTimer1 = Tuner.HudFadeTime - m_TransitionTimer1;
            }
            else
            {
                m_TransitionTimer1 = fadeTime - m_TransitionTimer1;
            }
        }

        m_TransitionTimer2 = m_TransitionTimer1;
        m_TransitionState = ETransitionState.MovingIn;
    }

    private void GoAway()
    {
        // Dont start a new transition if we are currently hidden or moving out.
        if (m_TransitionState == ETransitionState.Hidden || m_TransitionState == ETransitionState.MovingOut)
        {
            return;
        }

        // Mirrors Appear: the move starts from the current position, and the timers are seeded the
        // same way when a MovingIn move is reversed.
        m_TransitionStart = m_MyTransform.position;
		m_TransitionGoal = m_PositionOut;

        if (m_TransitionState == ETransitionState.Visible)
        {
            m_TransitionTimer1 = 0.0f;
        }
        else if (m_TransitionState == ETransitionState.MovingIn)
        {
            if (fadeTime == -1)
            {
                m_TransitionTimer1 = Tuner.HudFadeTime - m_TransitionTimer1;
            }
            else
            {
                m_TransitionTimer1 = fadeTime - m_TransitionTimer1;
            }
        }

        m_TransitionTimer2 = m_TransitionTimer1;
        m_TransitionState = ETransitionState.MovingOut;
    }

    private void UpdateTransition()
    {
        switch(m_TransitionState)
        {
            case ETransitionState.MovingIn:
            case ETransitionState.MovingOut:
            {
                float deltaTime = Time.deltaTime;
                // While the tutorial is active and the player is alive, unscaled time is used, so
                // the move keeps running when the time scale changes.
                if (Game.Instance != null && Game.Tutorial.Active && !Game.PlayerManager.PlayerKilled)
                {
                    deltaTime = Time.unscaledDeltaTime;
                }
                float fadeTimer = fadeTime;
                if(fadeTimer==-1)
                {
                    fadeTimer = Tuner.HudFadeTime;
                }

                m_TransitionTimer1 += deltaTime;
                if (m_TransitionTimer1 > fadeTimer)
                {
                    m_TransitionTimer1 = fadeTimer;
                }

                // Increase speed after half time.
                if (m_TransitionTimer1 >= fadeTimer * 0.5f)
                {
                    float speedUp = 1.0f - m_TransitionTimer2 / fadeTimer;
                    m_TransitionTimer2 += deltaTime * speedUp;
                }
                else
                {
                    m_TransitionTimer2 += deltaTime;
                }

                if (m_TransitionTimer2 > fadeTimer)
                {
                    m_TransitionTimer2 = fadeTimer;
                }

                // The factor runs from timer2 / fadeTimer up to 1; it starts at 0 for a fresh move
                // and at the seeded value for a reversed one.
                m_MyTransform.position = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / fadeTimer);

                // Exact equality can hold because timer2 is clamped to fadeTimer above; after the
                // state settles, later frames leave the position alone.
                if (m_TransitionTimer2 == fadeTimer)
                {
                    switch(m_TransitionState)
                    {
                        case ETransitionState.MovingIn:
                        {
                            m_TransitionState = ETransitionState.Visible;
                            break;
                        }
                        case ETransitionState.MovingOut:
                        {
                            m_TransitionState = ETransitionState.Hidden;
                            break;
                        }
                    }
                }
                break;
            }
        }
    }
}
