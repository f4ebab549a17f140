using UnityEngine;

/// <summary>
/// Produces the current tunnel bend from Perlin noise. It also maps an object's depth onto the
/// roundness curve to give position offsets and angles.
/// </summary>
public class WorldOffset : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField] private AnimationCurve curveTunnelRoundness;

    #endregion

    #region Constants

    // - max offset left/right (x)
    static float MAX_OFFSET_X = 650;

    // - max offset up/down (y)
    static float MAX_OFFSET_Y = 700;

    // - max rotation angle x
    static float MAX_ANGLE_X = 45;

    // - max rotation angle y
    static float MAX_ANGLE_Y = 65;

    // - tunnel curve for the world
    static float TUNNEL_CURVE_WIDTH = 950;
    static float TUNNEL_CURVE_HEIGHT = 950;

    // - perlin noise
    static float TUNNEL_NOISE_WAVELENGTH = 0.1f;

    #endregion

    #region Private Fields

    // - perlin noise timers
    private float m_PerlinTimerX = 0;
    private float m_PerlinTimerY = 0;

    // - the current offset for this frame
    private float m_OffsetX;
    private float m_OffsetY;

    #endregion

    #region Properties

    public float OffsetX
    {
        get { return m_OffsetX; }
    }

    public float OffsetY
    {
        get { return m_OffsetY; }
    }

    #endregion

    #region Public Methods

    public void Activate()
    {
        m_OffsetX = 0;
        m_OffsetY = 0;
        SetPerlinTimers();
    }

    void Update()
    {
        if (!CanUpdate()) { return; }

        // - update the perlin noise xpos
        float speed = Game.SpeedManager.SpeedPercentage;
        // Zero speed freezes the tunnel bend. At SpeedPercentage 1, the noise input advances 0.5
        // per second after the wavelength factor.
        m_PerlinTimerX += Time.deltaTime * speed * 5.0f;
        m_PerlinTimerY += Time.deltaTime * speed * 5.0f;

        // - find the current offset
        m_OffsetX = TUNNEL_CURVE_WIDTH * PerlinNoise.PerlinNoise1D(m_PerlinTimerX * TUNNEL_NOISE_WAVELENGTH);
        m_OffsetY = TUNNEL_CURVE_HEIGHT * PerlinNoise.PerlinNoise1D(m_PerlinTimerY * TUNNEL_NOISE_WAVELENGTH);

        // - clamp the offset
        if (m_OffsetX > MAX_OFFSET_X)
        {
            m_OffsetX = MAX_OFFSET_X;
        }
        else if (m_OffsetX < -MAX_OFFSET_X)
        {
            m_OffsetX = -MAX_OFFSET_X;
        }

        if (m_OffsetY > MAX_OFFSET_Y)
        {
            m_OffsetY = MAX_OFFSET_Y;
        }
        else if (m_OffsetY < -MAX_OFFSET_Y)
        {
            m_OffsetY = -MAX_OFFSET_Y;
        }
    }

    /// <summary>
    /// Assumes a positive startPosZ; zero makes t infinite or NaN. Example: start 1000 and current
    /// 250 give t = 0.75. Beyond the start t goes negative, and the curve's wrap mode decides the
    /// result.
    /// </summary>
    public float GetOffset(float startPosZ, float currentPosZ, float maxOffset)
    {
        // - find the distance into the curve we're currently at
        float distIntoCurve = startPosZ - currentPosZ;

        // - clamp our curve amount to the start position
        if (distIntoCurve > startPosZ)
        {
            distIntoCurve = startPosZ;
        }

        // - find the t to use with our animation curve
        float t = distIntoCurve / startPosZ;

        // - evaluate the offset
        float val = curveTunnelRoundness.Evaluate(t);

        // - calculate the offset
        float offset = val * maxOffset;

        return offset;
    }

    public float GetAngleX(float startPosZ, float currentPosZ, float maxOffset)
    {
        // - find the distance into the curve we're currently at
        float distIntoCurve = startPosZ - currentPosZ;

        // - clamp our curve amount to the start position
        if (distIntoCurve > startPosZ)
        {
            distIntoCurve = startPosZ;
        }

        // - find the t to use with our animation curve
        float t = distIntoCurve / startPosZ;

        // - evaluate the offset
        float val = curveTunnelRoundness.Evaluate(t);

        // - find our offset percentage
        float offPerc = maxOffset / MAX_OFFSET_Y;

        // - find our offset angle
        float maxAngleX = offPerc * MAX_ANGLE_X;

        // - calculate the offset
        float offset = val * maxAngleX;

        return offset;
    }

    public float GetAngleY(float startPosZ, float currentPosZ, float maxOffset)
    {
        // - find the distance into the curve we're currently at
        float distIntoCurve = startPosZ - currentPosZ;

        // - clamp our curve amount to the start position
        if (distIntoCurve > startPosZ)
        {
            distIntoCurve = startPosZ;
        }

        // - find the t to use with our animation curve
        float t = distIntoCurve / startPosZ;

        // - evaluate the offset
        float val = curveTunnelRoundness.Evaluate(t);

        // - find our offset percentage
        float offPerc = maxOffset / MAX_OFFSET_X;

        // - find our offset angle
        float maxAngleY = offPerc * MAX_ANGLE_Y;

        // - calculate the offset
        float offset = val * maxAngleY;

        return offset;
    }

    #endregion

    #region Private Methods

    private void SetPerlinTimers()
    {
        // A random start gives each activation a different tunnel path.
        m_PerlinTimerX = Random.Range(0f, 9999f);
        m_PerlinTimerY = Random.Range(0f, 9999f);
    }

    /// <summary>
    /// When this returns false, the offsets keep their last values.
    /// </summary>
    private bool CanUpdate()
    {
        // - check that the component needs updating
        if (Game.Instance == null || Game.Intro)
        {
            return false;
        }

        // - check that the world has active tunnel peices or path markers
        if (Game.TunnelSegments.ActiveTunnelPieceCount == 0 && Game.TunnelSegments.ActivePathMarkerCount == 0)
        {
            return false;
        }

        return true;
    }

    #endregion
}
