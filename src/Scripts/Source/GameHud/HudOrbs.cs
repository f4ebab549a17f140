using System;
using UnityEngine;

/////////////////////////////////////////////////////
/// The in-game orb counter: shows the orbs of the run, less those still flying to it (HudOrbAdder).
/////////////////////////////////////////////////////
public class HudOrbs : MonoBehaviour
{
    [SerializeField]
    private HudCounter counter;

    private bool m_Active;

    public void Activate()
    {
        counter.SetValue(0);
        m_Active = true;
    }

    private void Update()
    {
        if (!m_Active || Game.Entering || Game.Exiting)
        {
            return;
        }

        float orbs = Mathf.Max(Game.PlayerManager.OrbsPerRun - Game.HudOrbAdder.PendingOrbs, 0f);
        counter.SetValue((int)Math.Round(orbs, 0, MidpointRounding.AwayFromZero));
    }
}
