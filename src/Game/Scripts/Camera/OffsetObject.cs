/*
 * Bends a game object along the world's tunnel curve: each LateUpdate shifts its x and y by
 * WorldOffset's curve offset for its depth and tilts it to match. Init must run before Activate,
 * which snapshots WorldOffset's current offsets as this object's maximum, so each object keeps the
 * bend from when it was activated.
 */
using UnityEngine;

public class OffsetObject : MonoBehaviour
{
    #region serialized fields

    [SerializeField] private bool disableOffset;

    #endregion



    #region Protected Fields

    protected float m_MaxOffsetX;
    protected float m_MaxOffsetY;
    protected float m_StartPosZ;
    protected float m_NormalPosX;
    protected float m_NormalPosY;
    
    protected float m_RotationX;
    protected float m_RotationY;

    protected Vector3 m_PreviousLocalPos;
    protected Transform m_MyTransform;
    protected Vector3 m_TempVector;

    private WorldOffset m_WorldOffset;

    #endregion


    #region Public Methods

    public virtual void Init()
    {
        m_TempVector = new Vector3();
        m_MyTransform = gameObject.transform;
        // Found by name, so the scene needs an object called WorldOffset carrying that component.
        m_WorldOffset = GameObject.Find("WorldOffset").GetComponent<WorldOffset>();
    }

    public virtual void Activate()
    {
        m_MaxOffsetX = m_WorldOffset.OffsetX;
        m_MaxOffsetY = m_WorldOffset.OffsetY;

        m_RotationX = 0;
        m_RotationY = 0;
    }

    protected virtual bool Update()
    {
        return true;
    }

    protected virtual void LateUpdate()
    {
        // don't update the offset if the component has it disabled
        if (disableOffset)
        {
            return;
        }

        // - find the offset
        float offsetX = m_WorldOffset.GetOffset(m_StartPosZ, m_MyTransform.localPosition.z, m_MaxOffsetX);
        float offsetY = m_WorldOffset.GetOffset(m_StartPosZ, m_MyTransform.localPosition.z, m_MaxOffsetY);

        // - position our object
        m_TempVector = m_MyTransform.position;
        // Only x and y are replaced, from the stored base position; z keeps whatever the transform
        // already has.
        m_TempVector.x = m_NormalPosX + offsetX;
        m_TempVector.y = m_NormalPosY + offsetY;
        m_MyTransform.position = m_TempVector;

        // - find the rotation angle
        m_RotationX = m_WorldOffset.GetAngleX(m_StartPosZ, m_MyTransform.localPosition.z, m_MaxOffsetY);
        m_RotationY = m_WorldOffset.GetAngleY(m_StartPosZ, m_MyTransform.localPosition.z, m_MaxOffsetX);

        // - invert the x-rotation
        m_RotationX = -m_RotationX;

        // - rotate the object
        Quaternion rot = Quaternion.Euler(m_RotationX, m_RotationY, 0f);
        m_MyTransform.rotation = rot;
    }

    #endregion
}
