/*
 * Shows an end-of-level reward panel that counts a whole number of orbs up on screen in twelve
 * steps, crediting each step to the player and to missions as it goes. Activate rounds the reward
 * and enters Show. Update then walks Show, Collect, Wait and Hide on timers, skipping frames while
 * the game is paused, and the return to Idle starts the level change effect. Idle deactivates the
 * object, so Update does not run again until Activate shows it.
 */
using System;
using UnityEngine;

public class HudLevelReward : MonoBehaviour
{
    private enum ELevelRewardState
    {
        Idle,
        Show,
        Collect,
        Wait,
        Hide
    }

    private const float FADE_IN_TIME = 0.75f;
    private const float FADE_OUT_TIME = 0.25f;

    /// <summary>
    /// Number of count-up steps. The last step adds the remainder, so the total always equals the
    /// rounded reward.
    /// </summary>
    private const int COLLECT_STEPS = 12;

    [SerializeField]
    private float collectTime;
    [SerializeField]
    private float waitTime;

    [SerializeField]
    private SpriteScale scalerStripe;
    [SerializeField]
    private SpriteScale scalerIconReward;
    [SerializeField]
    private SpriteScale scalerIconOrb;
    [SerializeField]
    private SpriteScale scalerTextOrbs;
    [SerializeField]
    private tk2dTextMesh textOrbs;

    private ELevelRewardState m_State;
    private float m_Timer;

    private float m_PreviousOrbs;
    private int m_RewardOrbs;
    private int m_CollectedOrbs;
    private int m_OrbsPerCollectStep;
    private int m_TimesCollected;
    private float m_CollectStepTimer;
    private float m_CollectStepTime;
    private bool m_Active;

    /// <summary>
    /// True from Show until the panel returns to Idle.
    /// </summary>
    public bool Active
    {
        get
        {
            return m_Active;
        }
    }

    private void Start()
    {
        SwitchState(ELevelRewardState.Idle);
    }

    private void Update()
    {
        if (Game.Paused)
        {
            return;
        }

        switch (m_State)
        {
            case ELevelRewardState.Show:
            {
                m_Timer -= Time.deltaTime;

                if (m_Timer <= 0)
                {
                    SwitchState(ELevelRewardState.Collect);
                }

                break;
            }
            case ELevelRewardState.Collect:
            {
                // At most one step is taken per frame, so a frame longer than m_CollectStepTime
                // still adds only one step.
                m_CollectStepTimer += Time.deltaTime;

                if (m_CollectStepTimer >= m_CollectStepTime)
                {
                    m_TimesCollected++;
                    m_CollectStepTimer = 0f;

                    int value = m_OrbsPerCollectStep;

                    // Example: 13 orbs give 13 / 12 = 1 per step, so steps 1 to 11 add 1 each and
                    // step 12 adds 13 - 11 = 2. With 5 orbs every step but the last adds 0, and
                    // the last adds 5.
                    if (m_TimesCollected == COLLECT_STEPS)
                    {
                        value = m_RewardOrbs - m_CollectedOrbs;
                    }

                    CollectOrbs(value);
                }

                // Checked in the same frame as the twelfth step, so the sound and Wait follow
                // right after the final credit.
                if (m_TimesCollected == COLLECT_STEPS)
                {
                    Game.SoundManager.PlayCashRegister();

                    SwitchState(ELevelRewardState.Wait);
                }

                break;
            }
            case ELevelRewardState.Wait:
            {
                m_Timer -= Time.deltaTime;

                if (m_Timer <= 0)
                {
                    SwitchState(ELevelRewardState.Hide);
                }

                break;
            }
            case ELevelRewardState.Hide:
            {
                m_Timer -= Time.deltaTime;

                if (m_Timer <= 0)
                {
                    SwitchState(ELevelRewardState.Idle);

                    // The level change effect starts only after the panel has scaled out and gone
                    // Idle.
                    Game.Level.SetLevelChangeEffect();
                }

                break;
            }
        }
    }

    public void Activate(float orbs)
    {
        // Rounds half away from zero, so 12.5 becomes 13. Integer division then truncates the
        // per-step amount.
        m_RewardOrbs = (int)System.Math.Round((double)orbs, 0, MidpointRounding.AwayFromZero);
        m_OrbsPerCollectStep = m_RewardOrbs / COLLECT_STEPS;

        SwitchState(ELevelRewardState.Show);
    }

    private void CollectOrbs(int value)
    {
        m_CollectedOrbs += value;

        // The label shows the running total, not the step value.
        textOrbs.text = NumberUtils.NumberToMetric(m_CollectedOrbs);

        // Each step is credited as it happens, including steps worth 0.
        Game.PlayerManager.IncreaseOrbs(value);

        Game.MissionManager.OrbCollected(value, true);
    }

    private void SetScalerIn(SpriteScale scaler)
    {
        scaler.pingPongScale = false;
        scaler.repeatScale = false;
        scaler.fadeOut = false;
        scaler.fadeIn = true;
        scaler.turns = 0;
        scaler.scaleTime = FADE_OUT_TIME;
        scaler.Activate();
    }

    private void SetScalerOut(SpriteScale scaler)
    {
        scaler.pingPongScale = false;
        scaler.repeatScale = false;
        scaler.fadeIn = false;
        scaler.fadeOut = true;
        scaler.turns = 0;
        scaler.scaleTime = FADE_OUT_TIME;
        scaler.Activate();
    }

    private void Show()
    {
        gameObject.SetActive(true);

        SetScalerIn(scalerStripe);
        SetScalerIn(scalerIconReward);
        SetScalerIn(scalerIconOrb);
        SetScalerIn(scalerTextOrbs);
    }

    private void Hide()
    {
        SetScalerOut(scalerStripe);
        SetScalerOut(scalerIconReward);
        SetScalerOut(scalerIconOrb);
        SetScalerOut(scalerTextOrbs);
    }

    private void SwitchState(ELevelRewardState state)
    {
        switch (state)
        {
            case ELevelRewardState.Idle:
            {
                gameObject.SetActive(false);

                m_Active = false;

                break;
            }
            case ELevelRewardState.Show:
            {
                // Show waits FADE_OUT_TIME, the same scale time SetScalerIn gives the scalers, so
                // counting starts as they finish scaling in.
                m_Timer = FADE_OUT_TIME;

                textOrbs.text = "0";

                m_Active = true;

                Show();

                break;
            }
            case ELevelRewardState.Collect:
            {
                m_Timer = 0;

                // Example: a collectTime of 1.2 gives one step every 0.1 seconds.
                m_CollectStepTime = collectTime / COLLECT_STEPS;
                m_CollectStepTimer = 0;
                m_CollectedOrbs = 0;
                m_TimesCollected = 0;

                break;
            }
            case ELevelRewardState.Wait:
            {
                m_Timer = waitTime;

                break;
            }
            case ELevelRewardState.Hide:
            {
                m_Timer = FADE_OUT_TIME;

                Hide();

                break;
            }
        }

        m_State = state;
    }
}
