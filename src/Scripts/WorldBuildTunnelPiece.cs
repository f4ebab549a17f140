/*
 * Adds a build-in animation on top of the base tunnel piece's z motion. Depending on piece type
 * and name, the piece either slides its left and right children from ±worldBuildDistanceStart to
 * ±endPosX, or slides the whole piece up from below to a goal height. Activate resets the start
 * and goal vectors for each reuse. Update eases progress toward worldBuildMoveTime after the base
 * curve step. Init must run first so the children are found and their default rotations stored for
 * restoring on reuse.
 */
using System;
using UnityEngine;

public class WorldBuildTunnelPiece : TunnelPieceScript
{
    /// <summary>
    /// When true, the piece must have children named left and right, and the animation moves them
    /// instead of the root.
    /// </summary>
    [SerializeField] private bool worldBuildMultiPieces;
    [SerializeField] private bool randomMultiPieceSwapping;
    [SerializeField] private float worldBuildMoveTime;
    [SerializeField] private float worldBuildDistanceStart;

    private Transform m_LeftObject;
    private Transform m_RightObject;
    private Quaternion m_LeftObjectDefaultRot;
    private Quaternion m_RightObjectDefaultRot;

    private Vector3 m_ObjectStartPos;
    private Vector3 m_ObjectGoalPos;
    private Vector3 m_ObjectCurrentPos;

    private Vector3 m_LeftStartPos;
    private Vector3 m_LeftGoalPos;
    private Vector3 m_LeftCurrentPos;

    private Vector3 m_RightStartPos;
    private Vector3 m_RightGoalPos;
    private Vector3 m_RightCurrentPos;

    private Vector3 m_LeftRotation;
    private Vector3 m_RightRotation;

    private float m_PieceMoveTime;

    public override void Init()
    {
        base.Init();

        if (worldBuildMultiPieces)
        {
            m_LeftObject = ObjectUtils.GetChildObject(gameObject, "left").GetComponent<Transform>();
            m_RightObject = ObjectUtils.GetChildObject(gameObject, "right").GetComponent<Transform>();

            m_LeftObjectDefaultRot = m_LeftObject.localRotation;
            m_RightObjectDefaultRot = m_RightObject.localRotation;
        }
    }

    protected override bool Update()
    {
        // Stops when the base skipped its update, such as while paused, so the build animation
        // freezes along with the z motion.
        if (!base.Update()) return false;

        // The rate falls linearly with progress and is floored at 0.01. Example:
        // worldBuildMoveTime 1 and progress 0.8 give 0.2.
        float speedScale = 1.0f - m_PieceMoveTime / worldBuildMoveTime;
        if (speedScale < 0.01f) speedScale = 0.01f; // don't stop completely

        float speedScale2 = 1.0f;
        if (m_Credits)
        {
            speedScale2 = Tuner.CreditsTunnelSpeed;
        }
        else
        {
            speedScale2 = Game.SpeedManager.SpeedPercentage;
        }
        m_PieceMoveTime += Tuner.TunnelSpeedMultiplier * (Time.deltaTime * speedScale * speedScale2);
        if (m_PieceMoveTime > worldBuildMoveTime) m_PieceMoveTime = worldBuildMoveTime;

        if (worldBuildMultiPieces)
        {
            m_LeftCurrentPos = Vector3.Lerp(m_LeftStartPos, m_LeftGoalPos, m_PieceMoveTime / worldBuildMoveTime);
            m_RightCurrentPos = Vector3.Lerp(m_RightStartPos, m_RightGoalPos, m_PieceMoveTime / worldBuildMoveTime);

            m_LeftObject.localPosition = m_LeftCurrentPos;
            m_RightObject.localPosition = m_RightCurrentPos;
        }
        else
        {
            m_ObjectCurrentPos = Vector3.Lerp(m_ObjectStartPos, m_ObjectGoalPos, m_PieceMoveTime / worldBuildMoveTime);

            // Keeps the z just set by the base curve step and takes x and y from the build lerp.
            m_TempVector = m_ObjectCurrentPos;
            m_TempVector.z = m_MyTransform.localPosition.z;
            m_MyTransform.localPosition = m_TempVector;
        }

        UpdateRotation();

        return true;
    }

    public override void Activate(float endPosX, float endPosY)
    {
        base.Activate(endPosX, endPosY);

        // Runs after base.Activate, which has already placed the piece and applied the curve's
        // start z.
        m_PieceMoveTime = 0.0f;
        if (worldBuildMultiPieces)
        {
            m_LeftStartPos = Vector3.zero;
            m_RightStartPos = Vector3.zero;
            m_LeftGoalPos = Vector3.zero;
            m_RightGoalPos = Vector3.zero;
        }
        else
        {
            m_ObjectStartPos = Vector3.zero;
            m_ObjectGoalPos = Vector3.zero;
        }

        // Walls, FloowConnector floors and path markers move their children along x. Example:
        // worldBuildDistanceStart 100 and endPosX 40 move left from -100 to -40 and right from 100
        // to 40. Other names keep zero vectors and stay put.
        if (pieceType == ETunnelPieceType.Wall || (pieceType == ETunnelPieceType.Floor && pieceName == ETunnelPieceName.FloowConnector))
        {
            m_LeftStartPos.x = -worldBuildDistanceStart;
            m_RightStartPos.x = worldBuildDistanceStart;
            m_LeftGoalPos.x = -endPosX;
            m_RightGoalPos.x = endPosX;
        }
        else if (pieceType == ETunnelPieceType.Floor && pieceName == ETunnelPieceName.FloorTrain1)
        {
            m_ObjectStartPos.y = -worldBuildDistanceStart;
            // The goal sits 20 units below the y that TunnelSegments picked.
            m_ObjectGoalPos.y = endPosY - 20.0f;
        }
        else if (pieceType == ETunnelPieceType.PathMarker)
        {
            m_LeftStartPos.x = -worldBuildDistanceStart;
            m_RightStartPos.x = worldBuildDistanceStart;
            m_LeftGoalPos.x = -endPosX;
            m_RightGoalPos.x = endPosX;
        }

        if (worldBuildMultiPieces)
        {
            m_LeftObject.localRotation = m_LeftObjectDefaultRot;
            m_RightObject.localRotation = m_RightObjectDefaultRot;

            m_LeftCurrentPos = m_LeftStartPos;
            m_RightCurrentPos = m_RightStartPos;

            m_LeftObject.localPosition = m_LeftCurrentPos;
            m_RightObject.localPosition = m_RightCurrentPos;
        }
        else
        {
            m_ObjectCurrentPos = m_ObjectStartPos;
            // This overwrites the y and curve z that base.Activate set; the next Update restores z
            // from the curve.
            m_MyTransform.localPosition = m_ObjectCurrentPos;
        }

        SetStartingRotation();
    }

    private void SetStartingRotation()
    {
        // Both spin vectors are zeroed on every activation, so the per-frame Rotate calls leave
        // the restored default rotations unchanged.
        m_LeftRotation = Vector3.zero;
        m_RightRotation = Vector3.zero;
    }

    /// <summary>
    /// Chooses each axis independently: on a roll of 2 out of {1, 2} the rate is drawn from [-max,
    /// -min], otherwise from [min, max].
    /// </summary>
    private Vector3 SetRotation(Vector3 rotation, float min, float max)
    {
        if (UnityEngine.Random.Range(1, 3) == 2)
        {
            rotation.x = UnityEngine.Random.Range(-max, -min);
        }
        else
        {
            rotation.x = UnityEngine.Random.Range(min, max);
        }

        if (UnityEngine.Random.Range(1, 3) == 2)
        {
            rotation.y = UnityEngine.Random.Range(-max, -min);
        }
        else
        {
            rotation.y = UnityEngine.Random.Range(min, max);
        }

        if (UnityEngine.Random.Range(1, 3) == 2)
        {
            rotation.z = UnityEngine.Random.Range(-max, -min);
        }
        else
        {
            rotation.z = UnityEngine.Random.Range(min, max);
        }

        return rotation;
    }

    private void UpdateRotation()
    {
        // Spin applies only to the left and right children; single-object pieces are never rotated
        // here.
        if (worldBuildMultiPieces)
        {
            m_LeftObject.Rotate(Vector3.right, Time.deltaTime * m_LeftRotation.x);
            m_LeftObject.Rotate(Vector3.up, Time.deltaTime * m_LeftRotation.y);
            m_LeftObject.Rotate(Vector3.forward, Time.deltaTime * m_LeftRotation.z);

            m_RightObject.Rotate(Vector3.right, Time.deltaTime * m_RightRotation.x);
            m_RightObject.Rotate(Vector3.up, Time.deltaTime * m_RightRotation.y);
            m_RightObject.Rotate(Vector3.forward, Time.deltaTime * m_RightRotation.z);
        }
    }
}
