/*
 * Spins a transform at a constant rate around any chosen mix of axes, keeping its own running
 * Euler angles instead of reading them back from the transform. Init must run before Enable,
 * SetLatestRotation or the SetAngle methods, because they all write through the transform it
 * caches. Enable resets to startRot and lets Update add to the angles each frame until Disable.
 * Each enabled frame also copies the angles into a static field shared by all instances, which
 * SetLatestRotation reads back.
 */
using UnityEngine;

public class AutoRotation : MonoBehaviour
{
    [SerializeField]
    private bool rotateX;
    [SerializeField]
    private bool rotateY;
    [SerializeField]
    private bool rotateZ;
    [SerializeField]
    private float speed;
    [SerializeField]
    private Vector3 startRot;

    private Transform m_Transform;
    private Vector3 m_CurrentRotation;
    private bool m_Enabled;
    private bool m_Initialized;

    // for transitions
    private static Vector3 s_LatestRotation; // don't save

    #region Properties

    public bool RotateX
    {
        set { this.rotateX = value; }
    }

    public bool RotateY
    {
        set { this.rotateY = value; }
    }

    public bool RotateZ
    {
        set { this.rotateZ = value; }
    }

    public float Speed
    {
        get { return this.speed; }
        set { this.speed = value; }
    }

    public Vector3 CurrentRotation
    {
        get { return this.m_CurrentRotation; }
    }

    #endregion

    // call in Awake()
    public void Init()
    {
        // A second call returns at once, so the angles and the shared static value are not reset
        // again.
        if (m_Initialized)
        {
            return;
        }

        // reset Rotation
        s_LatestRotation = Vector3.zero;
        m_CurrentRotation = startRot;

        m_Transform = gameObject.transform;
        m_Initialized = true;
        m_Enabled = false;
    }

    // for transitions
    public void SetLatestRotation()
    {
        // A zero vector means "nothing stored", so a rotation of exactly (0,0,0) is never
        // restored.
        if (s_LatestRotation != Vector3.zero)
        {
            m_CurrentRotation = s_LatestRotation;
            m_Transform.rotation = Quaternion.Euler(m_CurrentRotation);
        }
    }

    private void Update()
    {
        if (!m_Enabled)
        {
            return;
        }

        if (this.rotateX)
        {
            // Angles grow without wrapping; with speed 90 at 60 fps each enabled axis gains 1.5
            // degrees per frame, and Quaternion.Euler accepts values past 360.
            m_CurrentRotation.x += Time.deltaTime * speed;
        }

        if (this.rotateY)
        {
            m_CurrentRotation.y += Time.deltaTime * speed;
        }

        if (this.rotateZ)
        {
            m_CurrentRotation.z += Time.deltaTime * speed;
        }

        m_Transform.rotation = Quaternion.Euler(m_CurrentRotation);

        // for transitions
        s_LatestRotation = m_CurrentRotation;
    }

    public void Enable()
    {
        // Each restart begins from the serialized start angles and drops any rotation reached
        // before Disable.
        m_CurrentRotation = startRot;
        m_Transform.rotation = Quaternion.Euler(startRot);
        m_Enabled = true;
    }

    public void Disable()
    {
        m_Enabled = false;
    }

    /// <summary>
    /// Sets one axis directly even while disabled; if enabled, Update keeps adding to the new value
    /// on the next frame.
    /// </summary>
    public void SetAngleX(float angle)
    {
        m_CurrentRotation.x = angle;
        m_Transform.rotation = Quaternion.Euler(m_CurrentRotation);
    }

    public void SetAngleY(float angle)
    {
        m_CurrentRotation.y = angle;
        m_Transform.rotation = Quaternion.Euler(m_CurrentRotation);
    }
}
