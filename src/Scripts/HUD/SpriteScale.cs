using UnityEngine;

/////////////////////////////////////////////////////
/// Scales a HUD sprite (stripe, text, icon, counter, flash) from one size to another over scaleTime.
/// fadeIn: from DefaultScale up to the sprite's own scale. fadeOut: from its own scale down to DefaultScale.
/// Neither: a pulse from its own scale to pulseScale. pingPongScale: each turn goes there and back.
/// turns: how many turns to play; with turns 0 one turn, or endless turns when repeatScale is set.
/////////////////////////////////////////////////////
public class SpriteScale : MonoBehaviour
{
    public bool fadeIn = false;
    public bool fadeOut = false;
    public bool pingPongScale = false;
    public bool repeatScale = false;
    public bool ignoreTimeScale = false;
    public float scaleTime = 0.25f;
    public float pulseScale = 1.25f;
    public int turns = 0;

    private Transform m_MyTransform;
    private Vector3 m_BaseScale;
    private float m_DefaultScale = 0.0f;
    private float m_StartFactor;
    private float m_EndFactor;
    private float m_Timer;
    private int m_TurnsDone;
    private bool m_Returning;
    private bool m_Scaled;
    private bool m_Active;

    public bool Active
    {
        get { return m_Active; }
    }

    public float DefaultScale
    {
        set { m_DefaultScale = value; }
    }

    public void Init()
    {
        m_MyTransform = gameObject.transform;

        // The sprite's own scale, taken while this effect doesn't hold it.
        if (!m_Scaled)
        {
            m_BaseScale = m_MyTransform.localScale;
        }
    }

    public void Activate()
    {
        Init();

        if (fadeIn)
        {
            m_StartFactor = m_DefaultScale;
            m_EndFactor = 1.0f;
        }
        else if (fadeOut)
        {
            m_StartFactor = 1.0f;
            m_EndFactor = m_DefaultScale;
        }
        else
        {
            m_StartFactor = 1.0f;
            m_EndFactor = pulseScale;
        }

        m_Timer = 0.0f;
        m_TurnsDone = 0;
        m_Returning = false;
        m_Active = true;

        SetFactor(m_StartFactor);
    }

    public void Deactivate()
    {
        Init();

        m_Active = false;
        if (m_Scaled)
        {
            m_MyTransform.localScale = m_BaseScale;
            m_Scaled = false;
        }
    }

    private void Update()
    {
        if (!m_Active)
        {
            return;
        }

        if (ignoreTimeScale)
        {
            m_Timer += Time.unscaledDeltaTime;
        }
        else
        {
            m_Timer += Time.deltaTime;
        }

        float progress = 1.0f;
        if (scaleTime > 0.0f)
        {
            progress = Mathf.Clamp01(m_Timer / scaleTime);
        }

        if (m_Returning)
        {
            SetFactor(Mathf.Lerp(m_EndFactor, m_StartFactor, progress));
        }
        else
        {
            SetFactor(Mathf.Lerp(m_StartFactor, m_EndFactor, progress));
        }

        if (progress < 1.0f)
        {
            return;
        }

        // One way of the turn done.
        m_Timer = 0.0f;
        if (pingPongScale && !m_Returning)
        {
            m_Returning = true;
            return;
        }

        m_Returning = false;
        m_TurnsDone++;

        bool endless = repeatScale && turns <= 0;
        if (endless || m_TurnsDone < turns)
        {
            SetFactor(m_StartFactor);
        }
        else
        {
            m_Active = false;
        }
    }

    private void SetFactor(float factor)
    {
        m_MyTransform.localScale = m_BaseScale * factor;
        m_Scaled = true;
    }
}
