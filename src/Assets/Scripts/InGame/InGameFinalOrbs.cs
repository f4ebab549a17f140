/*
 * Runs the end-of-run orb tally as a timed state machine: Idle, Show, Collect, Wait, Hide, then
 * back to Idle. Init must run before Show, because it places and prepares the four stripes the
 * other states show, count and hide. Show takes the run's orbs and the saved total, and each later
 * state is entered through SwitchState, which sets that state's timer or counters. Update then
 * advances the state each frame. Leaving Hide saves the run into the inventory first and only then
 * starts the game over.
 */
using UnityEngine;

/////////////////////////////////////////////////////
/// The end of a run that ends without resurrection: shows the orbs collected in the run and the
/// orb total they go into, counts the total up, then saves the run's orbs and cubes into the
/// inventory and hands on to the game over (as quitting a run saves them before leaving).
/////////////////////////////////////////////////////
public class InGameFinalOrbs : MonoBehaviour
{
    private enum EFinalOrbsState
    {
        Idle,
        Show,
        Collect,
        Wait,
        Hide
    }

    private const float FADE_TIME = 0.5f;
    private const int COLLECT_STEPS = 12;

    [SerializeField]
    private TextStripe stripeCollectedTitle = null;
    [SerializeField]
    private TextStripe stripeCollectedCounter = null;
    [SerializeField]
    private TextStripe stripeTotalTitle = null;
    [SerializeField]
    private TextStripe stripeTotalCounter = null;
    [SerializeField]
    private float collectTime = 1.0f;
    [SerializeField]
    private float waitTime = 1.0f;

    private EFinalOrbsState m_State = EFinalOrbsState.Idle;
    private float m_Timer;
    private float m_CollectStepTimer;
    private int m_CollectStep;
    private int m_RunOrbs;
    private int m_PreviousTotal;
    private bool m_Prepared;

    public void Init()
    {
        // The stripes are positioned and prepared only on the first Init. Later calls only reset
        // the state to Idle, so the panel can be shown again.
        if (!m_Prepared)
        {
            stripeCollectedTitle.stripePosition = ETextStripePosition.FinalOrbsCollectedTitle;
            stripeCollectedCounter.stripePosition = ETextStripePosition.FinalOrbsCollectedCounter;
            stripeTotalTitle.stripePosition = ETextStripePosition.FinalOrbsTotalTitle;
            stripeTotalCounter.stripePosition = ETextStripePosition.FinalOrbsTotalCounter;

            stripeCollectedTitle.Prepare();
            stripeCollectedCounter.Prepare();
            stripeTotalTitle.Prepare();
            stripeTotalCounter.Prepare();

            m_Prepared = true;
        }

        m_State = EFinalOrbsState.Idle;
    }

    public void Show()
    {
        // A Show that arrives while the sequence is already running is ignored. This keeps it from
        // restarting or re-reading the totals partway through.
        if (m_State != EFinalOrbsState.Idle)
        {
            return;
        }

        // The orbs AddCollectedToInventory will save, and the total before them.
        m_RunOrbs = (int)Game.PlayerManager.OrbsPerRun;
        m_PreviousTotal = SaveManager.GetOrbs();

        SwitchState(EFinalOrbsState.Show);
    }

    private void Update()
    {
        switch (m_State)
        {
            case EFinalOrbsState.Show:
            {
                m_Timer -= Time.deltaTime;
                if (m_Timer <= 0f)
                {
                    SwitchState(EFinalOrbsState.Collect);
                }
                break;
            }
            case EFinalOrbsState.Collect:
            {
                m_CollectStepTimer += Time.deltaTime;
                // The step timer is set back to zero rather than reduced, so at most one step
                // happens per frame and leftover time is dropped. With collectTime 1, each step
                // takes about 0.083 s.
                if (m_CollectStepTimer >= collectTime / COLLECT_STEPS)
                {
                    m_CollectStepTimer = 0f;
                    m_CollectStep++;
                    // Integer division keeps the counter whole. For example, with 25 run orbs,
                    // step 5 adds 25*5/12 = 10, and step 12 adds exactly 25.
                    stripeTotalCounter.SetCounterValue(m_PreviousTotal + m_RunOrbs * m_CollectStep / COLLECT_STEPS);
                }

                // Steps rise by one, so this test is met exactly once. The cash register sound
                // plays only when the run brought orbs.
                if (m_CollectStep == COLLECT_STEPS)
                {
                    if (m_RunOrbs > 0)
                    {
                        Game.SoundManager.PlayCashRegister();
                    }
                    SwitchState(EFinalOrbsState.Wait);
                }
                break;
            }
            case EFinalOrbsState.Wait:
            {
                m_Timer -= Time.deltaTime;
                if (m_Timer <= 0f)
                {
                    SwitchState(EFinalOrbsState.Hide);
                }
                break;
            }
            case EFinalOrbsState.Hide:
            {
                m_Timer -= Time.deltaTime;
                if (m_Timer <= 0f)
                {
                    // The state returns to Idle before the game calls, so a Show made during or
                    // after them is accepted.
                    SwitchState(EFinalOrbsState.Idle);

                    Game.Instance.AddCollectedToInventory();
                    Game.Instance.ActivateGameOver();
                }
                break;
            }
        }
    }

    private void SwitchState(EFinalOrbsState state)
    {
        switch (state)
        {
            case EFinalOrbsState.Show:
            {
                // Show and Hide each wait FADE_TIME while the stripes animate in or out.
                m_Timer = FADE_TIME;

                stripeCollectedCounter.SetCounterValue(m_RunOrbs);
                stripeTotalCounter.SetCounterValue(m_PreviousTotal);

                stripeCollectedTitle.ShowStripe();
                stripeCollectedCounter.ShowStripe();
                stripeTotalTitle.ShowStripe();
                stripeTotalCounter.ShowStripe();
                break;
            }
            case EFinalOrbsState.Collect:
            {
                m_CollectStepTimer = 0f;
                m_CollectStep = 0;
                break;
            }
            case EFinalOrbsState.Wait:
            {
                m_Timer = waitTime;
                break;
            }
            case EFinalOrbsState.Hide:
            {
                m_Timer = FADE_TIME;

                stripeCollectedTitle.HideStripe();
                stripeCollectedCounter.HideStripe();
                stripeTotalTitle.HideStripe();
                stripeTotalCounter.HideStripe();
                break;
            }
        }

        // The new state is stored after its setup. Idle has no setup case and is only stored.
        m_State = state;
    }
}
