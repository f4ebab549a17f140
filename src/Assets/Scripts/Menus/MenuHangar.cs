/// <summary>
/// Adds to MenuBase only the initialized flag, set once positioning has finished and the shared
/// assets report ready.
/// </summary>
public class MenuHangar : MenuBase
{
    protected override void Update()
    {
        // Initialize?
        if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized)
        {
            // Do it
            m_Initialized = true;
        }

        // Call base
        base.Update();
    }
}
