/*
 * Marks the friends scoreboard initialized once it is positioned and shared assets are ready.
 */
using UnityEngine;

public class MenuScoreboardFriends : MenuBase
{
    protected override void Update()
    {
        if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized)
        {
            m_Initialized = true;
        }
        base.Update();
    }
}
