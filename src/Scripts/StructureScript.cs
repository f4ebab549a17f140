/*
 * Runs a pooled scenery object that slides toward the camera along an animation curve in z while
 * rising into place in y. Once it falls far enough behind the camera, it hides itself and goes
 * back to its pool. Init must run once first to cache the layer, the managers and the camera
 * transform; Activate then resets position, rotation and timers for each reuse. Each frame, Update
 * advances the z curve and the y rise at a rate scaled by game speed, or by the credits speed when
 * a CreditsManager object exists. ReturnObject picks the pool from the EStructureType.
 */
using System;
using UnityEngine;

public class StructureScript : MonoBehaviour
{
    [SerializeField] private AnimationCurve approachCurve;
    [SerializeField] private EStructureType m_PieceType;
    [SerializeField] private float riseTime;
    [SerializeField] private float riseStartY;      // How far below the ground center will it spawn from
    [SerializeField] private float sidePosX;        // How far to the side the structure will be on screen

    private StructureManager m_StructureManager;
    private PrefabStructures m_PrefabStructures;
    private CreditsManager m_CreditsManager;
    private Transform m_SceneCameraTransform;
    private Transform m_MyTransform;
    private AnimationCurve m_SelectedCurveZ;
    /// <summary>
    /// Input to approachCurve: accumulated speed-scaled time since Activate, not wall-clock time,
    /// so slowing or pausing the game slows the approach.
    /// </summary>
    private float m_CurveTime;
    private float m_BottomDestroyPosZ;
    private Vector3 m_TempVector;
    private Vector3 m_Rotation;
    private Vector3 m_TranslationStart;
    private Vector3 m_TranslationGoal;
    private Vector3 m_TranslationCurrent;
    /// <summary>
    /// Progress of the rise, clamped to riseTime in UpdatePosition; divided by riseTime it gives
    /// the lerp fraction from riseStartY to 0.
    /// </summary>
    private float m_TranslationTimer;
    private bool m_Credits;
    private int m_Layer;

    public EStructureType PieceType
    {
        set { m_PieceType = value; }
    }

    public void Init()
    {
        // Cached because Hide switches the object to the hidden layer; Activate restores this
        // value.
        m_Layer = gameObject.layer;

        m_Credits = false;
        // Credits mode depends only on whether an object named CreditsManager exists when Init
        // runs; it selects both the camera and the speed source.
        GameObject creditsManager = GameObject.Find("CreditsManager");
        if (creditsManager != null)
        {
            m_CreditsManager = creditsManager.GetComponent<CreditsManager>();
            m_Credits = true;
        }
    
        m_MyTransform = gameObject.transform;
        m_TempVector = Vector3.zero;

        // These lookups expect objects with these exact names to exist; a null Find result would
        // make GetComponent throw a NullReferenceException.
        m_StructureManager = GameObject.Find("StructureManager").GetComponent<StructureManager>();
        m_PrefabStructures = GameObject.Find("Structures").GetComponent<PrefabStructures>();

        if (m_Credits)
        {
            m_SceneCameraTransform = m_CreditsManager.TunnelCamera.transform;
        }
        else
        {
            m_SceneCameraTransform = GameObject.Find("CameraScene").transform;
        }
        

        // Hide writes to m_MyTransform, so it must come after that field is set; the object stays
        // inactive until Activate.
        Hide();
    }

	// Update is called once per frame
	void Update()
    {
        if (!CanUpdate()) return;

        UpdateCurves();
        UpdatePosition();
        UpdateRotation();

        // m_BottomDestroyPosZ is relative to the camera: with -500 and the camera at z 100, the
        // object is returned once its z is at or below -400.
        if (m_MyTransform.position.z <= (m_SceneCameraTransform.position.z + m_BottomDestroyPosZ))
        {
            ReturnObject();
        }
	}

    public void Activate()
    {
        m_CurveTime = 0.0f;
        // Covers Activate being called before Init has cached the transform.
        if (!m_MyTransform) m_MyTransform = gameObject.transform;

        // Order matters: SetStartingPosition assigns m_SelectedCurveZ, which UpdateCurves reads
        // below.
        SetScreenDestroyLines();
        SetStartingPosition();
        SetStartingRotation();

        m_TranslationStart = Vector3.zero;
        m_TranslationGoal = Vector3.zero;

        // Only y is interpolated, from riseStartY to 0; x and z come from the starting position
        // and the curve.
        m_TranslationStart.y = riseStartY;
        m_TranslationGoal.y = 0.0f;

        m_TranslationTimer = 0.0f;

        // Passing false applies curve time 0 and rise fraction 0 without advancing the timers, so
        // the first visible frame already sits at the curve's start z and at riseStartY.
        UpdateCurves(false);
        UpdatePosition(false);

        enabled = true;
        gameObject.SetActive(true);
        // Restores the layer cached in Init, which Hide replaced with the hidden layer.
        gameObject.layer = m_Layer;
        gameObject.SetActive(true);
    }

    private void SetScreenDestroyLines()
    {
        m_BottomDestroyPosZ = -500.0f;
    }

    private void SetStartingPosition()
    {
        float x = 0.0f;
        float y = 0.0f;
        float z = 0.0f;

        // CenterStructure and any unlisted type keep x at 0.
        switch (m_PieceType)
        {
            case EStructureType.LeftSideStructure:
                x = -sidePosX;
                break;

            case EStructureType.RightSideStructure:
                x = sidePosX;
                break;

            case EStructureType.SideStructure:
            case EStructureType.SideStructureRotating:
                // The int overload of Random.Range excludes its max, so this yields 1 or 2, giving
                // each side even odds.
                if(UnityEngine.Random.Range(1, 3) == 1)
                {
                    x = -sidePosX;
                }
                else
                {
                    x = sidePosX;
                }
                break;
        }

        // Every type uses the same serialized curve.
        m_SelectedCurveZ = approachCurve;

        m_TempVector.x = x;
        m_TempVector.y = y;
        m_TempVector.z = z;
        // z is written as 0 here; UpdateCurves overwrites it from the curve straight after.
        m_MyTransform.position = m_TempVector;
    }

    private void SetStartingRotation()
    {
        // Only rotating side pieces get a spin rate; UpdateRotation ignores m_Rotation for every
        // other type.
        if(m_PieceType == EStructureType.SideStructureRotating)
        {
            m_Rotation = Vector3.zero;

            // Rate in degrees per second about y, because UpdateRotation multiplies it by
            // deltaTime; the sign comes from the same 1-or-2 coin flip.
            float rotateSpeed = 3.5f;

            int random = UnityEngine.Random.Range(1, 3);

            switch (random)
            {
                case 1:
                    m_Rotation.y = rotateSpeed;
                    break;

                case 2:
                    m_Rotation.y = -rotateSpeed;
                    break;
            }
        }
    }

    private void UpdateCurves()
    {
        UpdateCurves(true);
    }

    private void UpdateCurves(bool advance)
    {
        if (advance)
        {
            float speedScale = 1.0f;
            if(m_Credits)
            {
                speedScale = Tuner.CreditsTunnelSpeed;
            }
            else
            {
                speedScale = Game.SpeedManager.SpeedPercentage;
            }
            // Example: multiplier 2, deltaTime 0.016 and speed 0.5 add 2 × 0.016 × 0.5 = 0.016 to
            // the curve time.
            m_CurveTime += Tuner.TunnelSpeedMultiplier * (Time.deltaTime * speedScale);
        }

        // Only local z is replaced, keeping the x from the starting position and the y from the
        // rise; a null curve leaves z unchanged.
        Vector3 temp = m_MyTransform.localPosition;

        if (m_SelectedCurveZ != null) temp.z = m_SelectedCurveZ.Evaluate(m_CurveTime);

        m_MyTransform.localPosition = temp;
    }

    private void UpdateRotation()
    {
        if(m_PieceType == EStructureType.SideStructureRotating)
        {
            m_MyTransform.Rotate(Vector3.right, Time.deltaTime * m_Rotation.x);
            m_MyTransform.Rotate(Vector3.up, Time.deltaTime * m_Rotation.y);
            m_MyTransform.Rotate(Vector3.forward, Time.deltaTime * m_Rotation.z);
        }
    }

    private void UpdatePosition()
    {
        UpdatePosition(true);
    }

    private void UpdatePosition(bool advance)
    {
        if (advance)
        {
            // Eases out: the rate falls linearly as the timer nears riseTime and is floored at
            // 0.01 so the end is still reached. Example: riseTime 2 and timer 1 give 0.5.
            float speedScale = 1.0f - m_TranslationTimer / riseTime;
            if (speedScale < 0.01f) speedScale = 0.01f; // don't stop completely

            float speedScale2 = 1.0f;
            if(m_Credits)
            {
                speedScale2 = Tuner.CreditsTunnelSpeed;
            }
            else
            {
                speedScale2 = Game.SpeedManager.SpeedPercentage;
            }
            m_TranslationTimer += Tuner.TunnelSpeedMultiplier * (Time.deltaTime * speedScale * speedScale2);
            // The clamp keeps the lerp fraction below at most 1, so the object settles exactly at
            // y 0.
            if (m_TranslationTimer > riseTime) m_TranslationTimer = riseTime;
        }
        m_TranslationCurrent = Vector3.Lerp(m_TranslationStart, m_TranslationGoal, m_TranslationTimer / riseTime);

        // Only y is overwritten, leaving the curve-driven z and the starting x intact.
        m_TempVector = m_MyTransform.localPosition;
        m_TempVector.y = m_TranslationCurrent.y;
        m_MyTransform.localPosition = m_TempVector;
    }

    public void ReturnObject()
    {
        // Hides and deactivates the object before it is handed back to a pool.
        Hide();

        m_StructureManager.RemoveActiveStructure(this);

        // Center and both random-side types share one pool, while fixed left and right pieces have
        // their own; any other type is hidden and dropped from the active list without returning
        // to a pool.
        switch (m_PieceType)
        {
            case EStructureType.CenterStructure:
            case EStructureType.SideStructure:
            case EStructureType.SideStructureRotating:
                m_PrefabStructures.ReturnStructure(gameObject);
                break;

            case EStructureType.LeftSideStructure:
                m_PrefabStructures.ReturnLeftStructure(gameObject);
                break;

            case EStructureType.RightSideStructure:
                m_PrefabStructures.ReturnRightStructure(gameObject);
                break;

        }
    }

    private void Hide()
    {
        // Parks the object at (10000, 0, 10000), far from the play area, before deactivating it.
        m_MyTransform.position = Vector3.zero;
        m_MyTransform.position += Vector3.right * 10000.0f;
        m_MyTransform.position += Vector3.forward * 10000.0f;

        gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        gameObject.SetActive(false);
    }

    private bool CanUpdate()
    {
        // Outside credits, the game instance and level must exist and the game must be unpaused;
        // in credits mode updates always run.
        if (!m_Credits)
        {
            if (Game.Instance == null || Game.Level == null) return false;
        }
        
        if (!m_Credits && Game.Paused) return false;

        return true;
    }
}
