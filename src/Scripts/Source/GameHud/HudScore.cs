using UnityEngine;

/////////////////////////////////////////////////////
/// The in-game score counter: shows the run's score as the ScoreManager adds it up.
/////////////////////////////////////////////////////
public class HudScore : MonoBehaviour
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

        counter.SetValue((int)Game.ScoreManager.BaseScore);
    }
}
