/*
 * Plays a grow-then-shrink pop for a consumable's icon on the HUD layer and then applies the
 * consumable. Init builds the scale vectors and parks every icon, hidden, at iconDepth. Activate
 * picks the icon whose ConsumableType matches and starts the grow phase. It also shifts speed,
 * plays the inventory sound, silences music, turns on the screen effect, and grants
 * invulnerability or the shield. Update, skipped while paused, scales the icon from startScale to
 * endScale and back, each half taking half of Tuner.BoosterActivationTime. When the animation
 * finishes, Update hides the icon, calls ActivatePickup and turns the screen effect off.
 */
using UnityEngine;

public class BoosterActivation : MonoBehaviour {
    private enum EScaleState
    {
        Increase    = 0,
        Decrease    = 1
    }

    [SerializeField]
    private ConsumableIconLookup[]          consumableIcons;
    [SerializeField]
    private float                           startScale;
    [SerializeField]
    private float                           endScale;
    [SerializeField]
    private float                           iconDepth;

    private Vector3                         m_StartScale;
    private Vector3                         m_EndScale;
    private Vector3                         m_ScaleVector1;
    private Vector3                         m_ScaleVector2;
    private float                           m_ScaleTimer;
    private GameObject                      m_ActiveIcon;
    private EConsumableType                 m_ActiveType;
    private int                             m_Index;
    private EScaleState                     m_ScaleState;

    private bool                            m_Active;

    public bool Active { get { return m_Active; } }
    public EConsumableType ActiveType { get { return m_ActiveType; } }

    public void Init()
    {
        m_StartScale = new Vector3(startScale, startScale, 1.0f);
        m_EndScale   = new Vector3(endScale,   endScale,   1.0f);

        for (int i = 0; i < consumableIcons.Length; ++i)
        {
            consumableIcons[i].GetIconNormal().transform.position = new Vector3(0.0f, 0.0f, iconDepth);
            consumableIcons[i]. GetIconNormal().layer = LayerUtils.LAYER_ID_HIDDEN;
        }
    }

    public void Activate(EConsumableType type)
    {
        m_ActiveType = type;
        // This is a linear search by type. If no entry matches, m_Index keeps the value from the
        // previous call, which is 0 on first use.
        for (int i = 0; i < consumableIcons.Length; ++i)
        {
            if (consumableIcons[i].ConsumableType == type)
            {
                m_Index = i;
                break;
            }
        }

        m_ScaleTimer = 0.0f;

        m_ActiveIcon = consumableIcons[m_Index].GetIconNormal();
        m_ActiveIcon.transform.localScale = m_StartScale;
        m_ActiveIcon.layer = LayerUtils.LAYER_ID_HUD;
        m_ScaleVector1 = m_StartScale;
        m_ScaleVector2 = m_EndScale;
        m_ScaleState = EScaleState.Increase;

        m_Active = true;

        Game.SpeedManager.SetSpeedShift(ESpeedShift.BoosterActivation);
        Game.SoundManager.PlayAddToInventory();
        Game.SoundManager.SetSilentMusic(true);

        Game.PlayerManager.ActivateScreenEffect(EScreenEffect.BoosterActivation, true);

        switch (type)
        {
            // Bomb falls through to Boost, so both make the player invulnerable at once. Every
            // other type except Shield gets no effect here until ActivatePickup runs at the end of
            // the animation.
            case EConsumableType.Bomb:
                case EConsumableType.Boost:
                    if (Game.PlayerManager.Player != null)
                    {
                        Game.PlayerManager.Player.EnableInvulnerability( );
                    }
                    break;
            case EConsumableType.Shield:
                if (Game.PlayerManager.Player != null)
                {
                    Game.PlayerManager.Player.ShieldActive = true;
                }
                break;
        }
    }

    private void Update()
    {
        if (!CanUpdate())
        {
            return;
        }

        if (!m_Active)
        {
            return;
        }

        float doubleWayTime = Tuner.BoosterActivationTime * 0.5f;
        // Exact float equality works because the else branch clamps the timer to doubleWayTime.
        // The frame after a half finishes, with the icon already at its target scale, therefore
        // lands here to switch phase.
        if (m_ScaleTimer == doubleWayTime)
        {
            m_ScaleTimer = 0.0f;
            switch (m_ScaleState)
            {
                case EScaleState.Increase:
                    // Swapping the lerp endpoints reverses the animation, which is why both scale
                    // states below can share the same Lerp call.
                    m_ScaleVector1 = m_EndScale;
                    m_ScaleVector2 = m_StartScale;
                    m_ScaleState = EScaleState.Decrease;
                    break;
                case EScaleState.Decrease:
                    // animation completed
                    m_ActiveIcon.layer = LayerUtils.LAYER_ID_HIDDEN;
                    m_Active = false;
                    if (Game.PlayerManager.Player != null)
                    {
                        Game.PlayerManager.ActivatePickup(m_ActiveType);
                    }
                    Game.PlayerManager.ActivateScreenEffect(EScreenEffect.BoosterActivation, false);
                    break;
            }
        }
        else
        {
            // Dividing by Time.timeScale turns scaled delta time back into real seconds. For
            // example, 0.01 at a timeScale of 0.5 becomes 0.02, so the pop keeps its length
            // whatever time scale is set.
            m_ScaleTimer += Time.deltaTime * (1.0f/Time.timeScale);

            if ( m_ScaleTimer > doubleWayTime )
            {
                m_ScaleTimer = doubleWayTime;
            }

            float percentage = m_ScaleTimer / doubleWayTime;
            switch (m_ScaleState)
            {
                case EScaleState.Increase:
                    m_ActiveIcon.transform.localScale = Vector3.Lerp( m_ScaleVector1, m_ScaleVector2, percentage );
                    break;
                case EScaleState.Decrease:
                    m_ActiveIcon.transform.localScale = Vector3.Lerp( m_ScaleVector1, m_ScaleVector2, percentage );
                    break;
            }
        }
    }

    /// <summary>
    /// Reports whether the animation may advance this frame; only Game.Paused blocks it.
    /// </summary>
    private bool CanUpdate()
    {
        if (Game.Paused)
        {
            return false;
        }

        return true;
    }
}
