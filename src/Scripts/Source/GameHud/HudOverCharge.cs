/*
 * Increase adds charge only while Tuner enables the mode and the meter is not already active,
 * clamping at maxCharge; reaching it sets Active and switches the level dust and music. Update
 * drains it while active and not paused, and at zero calls Disable and resumes level music unless
 * the game is exiting.
 */
using UnityEngine;

/////////////////////////////////////////////////////
/// The overcharge meter. Kills fill it (PlayerManager.IncreaseOverDrive); when full the overcharge
/// is on (Active) and the meter drains over activeTime, then it is off and fills again.
/////////////////////////////////////////////////////
public class HudOverCharge : MonoBehaviour
{
    [SerializeField]
    private tk2dClippedSprite meter;
    [SerializeField]
    private float maxCharge = 1.0f;
    [SerializeField]
    private float activeTime = 10.0f;

    private float m_Charge;
    private bool m_Active;

    public bool Active
    {
        get { return m_Active; }
    }

    public void Increase(float value)
    {
        if (!Tuner.EnableOverChargeMode || m_Active)
        {
            return;
        }

        m_Charge = Mathf.Min(m_Charge + value, maxCharge);
        if (m_Charge >= maxCharge)
        {
            m_Active = true;
            Game.Level.SwitchDustMode(ELevelDustMode.Overdrive);
            Game.SoundManager.PlayMusicOverdrive();
        }

        UpdateMeter();
    }

    public void Disable()
    {
        m_Charge = 0.0f;
        m_Active = false;
        UpdateMeter();
    }

    private void Update()
    {
        if (!m_Active || Game.Paused)
        {
            return;
        }

        // Drains maxCharge over activeTime: with 1 and 10 that is 0.1 per second, so a full meter
        // empties in 10 s of unpaused time.
        m_Charge -= maxCharge * Time.deltaTime / activeTime;
        if (m_Charge <= 0.0f)
        {
            Disable();
            if (!Game.Exiting)
            {
                Game.SoundManager.ResumeLevelMusic(true);
            }
            return;
        }

        UpdateMeter();
    }

    private void UpdateMeter()
    {
        Rect clipRect = meter.ClipRect;
        // The clip height is the filled fraction from 0 to 1; a charge of 0.25 out of 1 shows a
        // quarter of the meter.
        clipRect.height = m_Charge / maxCharge;
        meter.ClipRect = clipRect;
    }
}
