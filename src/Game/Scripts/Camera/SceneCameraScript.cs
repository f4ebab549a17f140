/*
 * Moves the scene camera. During the level intro it places the scene and background cameras once
 * at the intro or game viewpoint; afterwards it lerps a position offset for level-change pans and
 * turns the camera with the player's y rotation every frame. Intro camera-to-camera pans go
 * through CameraToCameraPan, with the background camera given the same change. While locked on,
 * the camera faces a target and the background camera turns by the same angle change.
 */
using UnityEngine;

public class SceneCameraScript : MonoBehaviour
{
    #region Serialized fields

    [SerializeField] private Vector3 m_StartingRotation;

    #endregion


    #region Private Fields

    private Transform m_MyTransform;
    /// <summary>
    /// Local position from Start; pans add m_PanChangeVector to it rather than moving from the
    /// current position.
    /// </summary>
    private Vector3 m_StartingPosition;
    /// <summary>
    /// Offset that panning currently applies; each new pan starts from it, so interrupting a pan
    /// carries on from where the camera is.
    /// </summary>
    private Vector3 m_PanChangeVector;
    private Vector3 m_PanStartVector;
    private Vector3 m_PanGoalVector;
    private float m_PanTimer;
    private float m_PanTime;
    private bool m_Panning;
    private bool m_InitCamera;

    private Vector3 m_RotationChange;
    private Vector3 m_RotationGoal;
    private Transform m_TargetTransform;
    private bool m_LockedOn;

    private EIntroPanSide m_IntroPanSide;

    #endregion


    #region Properties

    public EIntroPanSide IntroPanSide
    {
        get { return m_IntroPanSide; }
    }

    public bool LockedOn
    {
        get { return m_LockedOn; }
    }

    #endregion


    #region Public Methods

    void Start()
    {
        m_MyTransform = gameObject.transform;
        m_StartingPosition = m_MyTransform.localPosition;
        m_PanChangeVector = Vector3.zero;
        m_PanStartVector = Vector3.zero;
        m_PanGoalVector = Vector3.zero;
        m_PanTimer = 1;
        m_PanTime = 1;
        m_InitCamera = true;
    }

    void Update()
    {
        if (Game.Entering || Game.Exiting)
        {
            return;
        }

        // - update the intro camera postion
        if (Game.Level.IntroPhase)
        {
            // - set up the camera position
            if (m_InitCamera)
            {
                // Game.Intro chooses the intro front viewpoint and a pan side; otherwise the
                // camera starts at the in-game viewpoint.
                if (Game.Intro)
                {
                    m_MyTransform.position = Game.SceneCameraIntroFront.transform.position;
                    m_MyTransform.rotation = Game.SceneCameraIntroFront.transform.rotation;

                    Game.BackgroundCameraTransform.position = Game.BackgroundCameraIntroFront.transform.position;
                    Game.BackgroundCameraTransform.rotation = Game.BackgroundCameraIntroFront.transform.rotation;

                    // The int overload's max is exclusive, so this draws 1 to 100 and values up to
                    // 50 choose Left: an even chance.
                    m_IntroPanSide = (Random.Range(1, 100 + 1) <= 50 ? EIntroPanSide.Left : EIntroPanSide.Right);
                }
                else
                {
                    m_MyTransform.position = Game.SceneCameraGame.transform.position;
                    m_MyTransform.rotation = Game.SceneCameraGame.transform.rotation;

                    Game.BackgroundCameraTransform.position = Game.BackgroundCameraGame.transform.position;
                    Game.BackgroundCameraTransform.rotation = Game.BackgroundCameraGame.transform.rotation;
                }

                m_InitCamera = false;
            }
        }
        else
        {
            UpdatePanning();
        }

        if (m_LockedOn)
        {
            UpdateLockedOn();
        }
    }

    /// <summary>
    /// Stops a pan where it is; the offset already applied stays.
    /// </summary>
    public void Reset()
    {
        m_Panning = false;
    }

    public void IntroPanToFrontSide(float time)
    {
        switch (m_IntroPanSide)
        {
            case EIntroPanSide.Left:
                {
                    CameraToCameraPan.Use.StartCameraPan(Game.SceneCameraMain, Game.SceneCameraIntroFrontLeft, time);
                }
                break;
            case EIntroPanSide.Right:
                {
                    CameraToCameraPan.Use.StartCameraPan(Game.SceneCameraMain, Game.SceneCameraIntroFrontRight, time);
                }
                break;
        }

        // Read after the main camera's pan starts and passed to a background camera pan of the
        // same time, so these calls must keep this order.
        Vector3 posStart = CameraToCameraPan.Use.PositionChange;
        Vector3 rotStart = CameraToCameraPan.Use.RotationChange;
        CameraToCameraPan.Use.StartCameraPan(Game.BackgroundCamera, posStart, rotStart, time);

    }

    public void IntroPanToBack(float time)
    {
        CameraToCameraPan.Use.StartCameraPan(Game.SceneCameraMain, Game.SceneCameraIntroBack, time);

        Vector3 posStart = CameraToCameraPan.Use.PositionChange;
        Vector3 rotStart = CameraToCameraPan.Use.RotationChange;
        CameraToCameraPan.Use.StartCameraPan(Game.BackgroundCamera, posStart, rotStart, time);
    }

    public void IntroPanToNormal(float time)
    {
        CameraToCameraPan.Use.StartCameraPan(Game.SceneCameraMain, Game.SceneCameraGame, time);

        Vector3 posStart = CameraToCameraPan.Use.PositionChange;
        Vector3 rotStart = CameraToCameraPan.Use.RotationChange;
        CameraToCameraPan.Use.StartCameraPan(Game.BackgroundCamera, posStart, rotStart, time);
    }

    /// <summary>
    /// The level-change and reset pans differ only in duration and goal; each restarts the timer
    /// from the current offset.
    /// </summary>
    public void PanInLevelChange()
    {
        m_Panning = true;
        m_PanTimer = 0;
        m_PanTime = 0.5f;
        m_PanStartVector = m_PanChangeVector;
        m_PanGoalVector = GameSettings.CameraPanInLevelChange;
    }

    public void PanOutLevelChange()
    {
        m_Panning = true;
        m_PanTimer = 0;
        m_PanTime = 0.75f;
        m_PanStartVector = m_PanChangeVector;
        m_PanGoalVector = GameSettings.CameraPanOutLevelChange;
    }

    public void ResetPanning()
    {
        m_Panning = true;
        m_PanTimer = 0;
        m_PanTime = 2f;
        m_PanStartVector = m_PanChangeVector;
        m_PanGoalVector = Vector3.zero;
    }

    public void SetLockedOn(GameObject target)
    {
        m_TargetTransform = target.transform;
        m_LockedOn = true;
    }

    public void FreeLockedOn()
    {
        m_LockedOn = false;
    }

    #endregion

    #region Private Methods

    private void UpdateLockedOn()
    {
        // - find the rotation of the main camera
        m_RotationGoal = m_TargetTransform.position - m_MyTransform.position;

        // - rotate our main camera
        Vector3 prevRot = m_MyTransform.rotation.eulerAngles;
        m_MyTransform.rotation = Quaternion.LookRotation(m_RotationGoal);
        Vector3 curRot = m_MyTransform.rotation.eulerAngles;

        // An Euler difference can jump by 360 when an angle wraps, which Quaternion.Euler below
        // treats as the same rotation.
        Vector3 yawChange = curRot - prevRot;

        // - rotate the background camera with the same values as the main camera
        Vector3 uv = Game.BackgroundCameraTransform.rotation.eulerAngles + yawChange;
        Game.BackgroundCameraTransform.rotation = Quaternion.Euler(uv);
    }

    private void UpdatePanning()
    {
        if (m_Panning)
        {
            // The timer is clamped so the exact equality below ends the pan; e.g. with time 0.5
            // and 0.3 s frames it goes 0.3, then 0.5 rather than 0.6.
            if (m_PanTimer < m_PanTime)
            {
                m_PanTimer += Time.deltaTime;
                if (m_PanTimer > m_PanTime)
                {
                    m_PanTimer = m_PanTime;
                }
            }
            m_PanChangeVector = Vector3.Lerp(m_PanStartVector, m_PanGoalVector, (m_PanTimer / m_PanTime));
            m_MyTransform.localPosition = m_StartingPosition + m_PanChangeVector;

            if (m_PanTimer == m_PanTime)
            {
                m_Panning = false;
            }
        }

        // Runs every frame after the intro, panning or not: yaw is the serialized starting
        // rotation plus the player's y rotation, and with background objects enabled the scene
        // background gets the same yaw.
        if (Game.PlayerManager.Player)
        {
            m_MyTransform.localRotation = Quaternion.Euler(new Vector3(m_StartingRotation.x, (m_StartingRotation.y + Game.PlayerManager.Player.GetRotationY()), m_StartingRotation.z));
            if (Tuner.EnableBackgroundObjects)
            {
                Game.SceneBackground.ApplyCameraRotation(0, Game.PlayerManager.Player.GetRotationY(), 0);
            }
        }
    }


    #endregion
}
