using UnityEngine;

/////////////////////////////////////////////////////
/// A HUD sprite that flies from where something was collected to its target on the HUD
/// (an inventory slot, the orb counter). Active while it flies; the owner hides it when it arrives.
/////////////////////////////////////////////////////
public class SpriteTransition : MonoBehaviour
{
    [SerializeField]
    private float moveTime = 0.5f;

    private GameObject m_Target;
    private Transform m_MyTransform;
    private Vector3 m_StartPosition;
    private Vector3 m_TempVector;
    private float m_TargetDepth;
    private float m_Timer;
    private bool m_Active;

    public bool Active
    {
        get { return m_Active; }
    }

    public float TargetDepth
    {
        set { m_TargetDepth = value; }
    }

    private void Start()
    {
        // Pooled sprites wait hidden until they are sent off.
        if (!m_Active)
        {
            gameObject.SetActive(false);
        }
    }

    public void Init(GameObject target)
    {
        m_Target = target;
    }

    public void Activate(Vector3 position)
    {
        m_MyTransform = gameObject.transform;
        m_StartPosition = position;
        m_StartPosition.z = m_TargetDepth;
        m_MyTransform.position = m_StartPosition;
        m_Timer = 0.0f;
        m_Active = true;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        if (!m_Active)
        {
            return;
        }

        if (Game.Paused)
        {
            return;
        }

        m_Timer += Time.deltaTime;

        float progress = 1.0f;
        if (moveTime > 0.0f)
        {
            progress = Mathf.Clamp01(m_Timer / moveTime);
        }

        m_TempVector = m_Target.transform.position;
        m_TempVector.z = m_TargetDepth;
        m_MyTransform.position = Vector3.Lerp(m_StartPosition, m_TempVector, progress);

        if (progress >= 1.0f)
        {
            m_Active = false;
        }
    }
}
