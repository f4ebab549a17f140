/*
 * Runs a pooled tunnel piece (floor, wall or path marker) that moves toward the camera along an
 * animation curve in z. The first time the piece has travelled far enough, it asks TunnelSegments
 * either to spawn the next piece of its kind or to switch between the tunnel and path-marker
 * phases. Init caches the scene managers; Activate places the piece, records its start position
 * and arms the one-shot spawn flag. Update returns false when the game state blocks updating, so
 * subclasses can skip their own work. Past destroyPosZ, ReturnItem takes the piece off
 * TunnelSegments' active list and back to its PrefabTunnelPieces pool.
 */
using UnityEngine;

public class TunnelPieceScript : MonoBehaviour
{
    [SerializeField] private AnimationCurve approachCurve;
    [SerializeField] protected ETunnelPieceName pieceName;
    [SerializeField] protected ETunnelPieceType pieceType;
    [SerializeField] protected float destroyPosZ;
    /// <summary>
    /// Child objects whose renderers SetMaterial replaces; every entry needs a Renderer component.
    /// </summary>
    [SerializeField] private GameObject[] pieces;

    private TunnelSegments m_TunnelSegments;
    private PrefabTunnelPieces m_PrefabTunnels;
    private InGameBackground m_SceneBackground;
    protected Transform m_MyTransform;
    private AnimationCurve m_SelectedCurveZ;
    protected Vector3 m_TempVector;
    private Vector3 m_Rotation;
    private Vector3 m_StartPos;
    protected float m_CurveTime;
    protected bool m_Credits;

    /// <summary>
    /// One-shot flag set by Activate and cleared once this piece triggers a spawn or a phase
    /// switch, so each activation chains at most one follow-up.
    /// </summary>
    private bool m_SpawnNextSegment;

    public ETunnelPieceName PieceName
    {
        get { return pieceName; }
        set { pieceName = value; }
    }

    public ETunnelPieceType PieceType
    {
        get { return pieceType; }
        set { pieceType = value; }
    }

    public void SetMaterial(Material material)
    {
        // Reading Renderer.material creates a per-renderer instance, so that instance is destroyed
        // before the passed material is assigned, keeping instances from piling up.
        for (int i = 0; i < pieces.Length; ++i )
        {
            Material tempMat = pieces[i].GetComponent<Renderer>().material;
            Destroy(tempMat);

            pieces[i].GetComponent<Renderer>().material = material;
        }
    }

    public virtual void Init()
    {
        m_Credits = false;
        GameObject creditsManager = GameObject.Find("CreditsManager");
        if (creditsManager != null)
        {
            m_Credits = true;
        }

        m_TunnelSegments = GameObject.Find("TunnelSegments").GetComponent<TunnelSegments>();
        m_PrefabTunnels = GameObject.Find("TunnelPieces").GetComponent<PrefabTunnelPieces>();
        m_SceneBackground = GameObject.Find("InGameBackground").GetComponent<InGameBackground>();

        m_MyTransform = gameObject.transform;
        m_TempVector = Vector3.zero;
    }

    /// <summary>
    /// Returns bool so overrides can call base.Update and stop early when it reports false.
    /// </summary>
    protected virtual bool Update()
    {
        if (!CanUpdate()) return false;

        UpdateCurves();
        UpdateRotation();

        if (m_SpawnNextSegment)
        {
            // Distance covered in z since Activate, positive because pieces move toward lower z.
            // Example: start z 300 and current z 120 give 180.
            float distanceTravelt = (m_StartPos - m_MyTransform.position).z;

            // During an area change, only the piece type driving the current phase counts distance
            // toward the switch: floors while the tunnel is active, path markers otherwise. Walls
            // take no part.
            if (m_TunnelSegments.ChangingArea)
            {
                float distance = m_TunnelSegments.GetSwitchMargin();

                if ((m_TunnelSegments.Active && pieceType == ETunnelPieceType.Floor) ||
                    (!m_TunnelSegments.Active && pieceType == ETunnelPieceType.PathMarker))
                {
                    // Background removal starts TUNNEL_MARGIN_TO_REMOVE units before the switch
                    // point and repeats each frame until the switch clears the spawn flag.
                    if (distanceTravelt >= (distance - BackgroundObject.TUNNEL_MARGIN_TO_REMOVE))
                    {
                        m_SceneBackground.RemoveBeforeSwitch();
                    }

                    if (distanceTravelt >= distance)
                    {
                        // ShowOrHide flips the phase and spawns the new phase's first pieces, so
                        // this piece stops chaining.
                        m_TunnelSegments.ShowOrHide();
                        m_SpawnNextSegment = false;
                    }
                }
            }
            else
            {
                // Normal chaining: a piece spawns its successor of the same kind once it has moved
                // the distance TunnelSegments last picked for that kind.
                if (m_TunnelSegments.Active)
                {
                    if (pieceType == ETunnelPieceType.Floor)
                    {
                        if (distanceTravelt >= m_TunnelSegments.RequiredFloorDistance)
                        {
                            m_TunnelSegments.SpawnFloorSegment();
                            m_SpawnNextSegment = false;
                        }
                    }
                    else if (pieceType == ETunnelPieceType.Wall)
                    {
                        if (distanceTravelt >= m_TunnelSegments.RequiredWallDistance)
                        {
                            m_TunnelSegments.SpawnWallSegment();
                            m_SpawnNextSegment = false;
                        }
                    }
                }
                else
                {
                    if (pieceType == ETunnelPieceType.PathMarker)
                    {
                        if (distanceTravelt >= m_TunnelSegments.RequiredPathMarkerDistance)
                        {
                            m_TunnelSegments.SpawnPathMarkerSegment();
                            m_SpawnNextSegment = false;
                        }
                    }
                }
            }
        }

        // destroyPosZ is an absolute world z, not relative to the camera.
        if (m_MyTransform.position.z <= destroyPosZ)
        {
            ReturnItem();
        }

        return true;
    }

    public virtual void Activate(float endPosX, float endPosY)
    {
        m_CurveTime = 0.0f;
        if (!m_MyTransform) m_MyTransform = gameObject.transform;

        SetStartingPosition(endPosX, endPosY);
        SetStartingRotation();

        // Applies curve time 0 without advancing, so the start position recorded next already has
        // the curve's initial z.
        UpdateCurves(false);


        // Must follow UpdateCurves so that distance travelled is measured from the curve's
        // starting z rather than from z 0.
        m_StartPos = m_MyTransform.position;
        m_SpawnNextSegment = true;

        enabled = true;
        gameObject.SetActive(true);
    }

    protected virtual void SetStartingPosition(float endPosX, float endPosY)
    {
        float x = 0.0f;
        // endPosX is not used here, only the caller's y; z is 0 until the curve sets it.
        float y = endPosY;
        float z = 0.0f;

        m_SelectedCurveZ = approachCurve;

        m_TempVector.x = x;
        m_TempVector.y = y;
        m_TempVector.z = z;
        m_MyTransform.position = m_TempVector;
    }

    private void SetStartingRotation()
    {
        // Base pieces never spin: UpdateRotation applies a zero vector.
        m_Rotation = Vector3.zero;
    }

    protected virtual void UpdateCurves()
    {
        UpdateCurves(true);
    }

    private void UpdateCurves(bool advance)
    {
        if (advance)
        {
            float speedScale = 1.0f;
            if (m_Credits)
            {
                speedScale = Tuner.CreditsTunnelSpeed;
            }
            else
            {
                speedScale = Game.SpeedManager.SpeedPercentage;
            }
            // Same scaling as the structures: tunnel multiplier × deltaTime × game speed, or × the
            // credits speed in credits mode.
            m_CurveTime += Tuner.TunnelSpeedMultiplier * (Time.deltaTime * speedScale);
        }

        Vector3 temp = m_MyTransform.localPosition;

        if (m_SelectedCurveZ != null) temp.z = m_SelectedCurveZ.Evaluate(m_CurveTime);

        m_MyTransform.localPosition = temp;
    }

    private void UpdateRotation()
    {
        m_MyTransform.Rotate(Vector3.right, Time.deltaTime * m_Rotation.x);
        m_MyTransform.Rotate(Vector3.up, Time.deltaTime * m_Rotation.y);
        m_MyTransform.Rotate(Vector3.forward, Time.deltaTime * m_Rotation.z);
    }

    public void ReturnItem()
    {
        // The active-list removal is required: ReturnAll keeps calling ReturnItem on index 0 and
        // only ends when each call shrinks the list.
        switch (pieceType)
        {
            case ETunnelPieceType.PathMarker:
                m_TunnelSegments.RemoveActivePathMarker(this);
                m_PrefabTunnels.ReturnPathMarker(gameObject);
                break;

            case ETunnelPieceType.Floor:
                m_TunnelSegments.RemoveActiveTunnelPiece(this);
                m_PrefabTunnels.ReturnFloor(gameObject);
                break;

            case ETunnelPieceType.Wall:
                m_TunnelSegments.RemoveActiveTunnelPiece(this);
                m_PrefabTunnels.ReturnWall(gameObject);
                break;

        }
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
