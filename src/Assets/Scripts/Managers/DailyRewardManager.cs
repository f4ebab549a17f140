/*
 * Tracks a daily reward streak saved in PlayerPrefs as a streak value and the UTC time of the last
 * collection. Activate measures the hours since then against a Tuner window: inside it, the saved
 * value is offered; past its upper bound, the streak falls to 1 and is offered; too soon, nothing
 * happens. Collect follows an offer, raising and capping the streak, restamping the time and
 * clearing the flag.
 */
using UnityEngine;
using System;

public class DailyRewardManager : MonoBehaviourSingletonPersistent<DailyRewardManager>
{
    private const string KEY_REWARD_VALUE       = "reward_value";
    private const string KEY_LAST_REWARD_TIME   = "last_reward_time";
    
    private int m_RewardValue = 0;
    private int m_CurrentReward = 0;
    private int m_NextReward = 0;
    private long m_LastRewardTime = 0;
    
    /// <summary>
    /// Set by ActivateReward and cleared by Collect; while true, Activate returns early, so the
    /// offer stays fixed.
    /// </summary>
    private bool m_CollectReward = false;

    public bool IsReward
    {
        get { return m_CollectReward; }
    }
    
    public int CurrentReward
    {
        get { return m_CurrentReward; }
    }
    
    public int NextReward
    {
        get { return m_NextReward; }
    }

    public void Activate()
    {
        if (m_CollectReward)
            return;
        
        m_RewardValue = PlayerPrefs.GetInt(KEY_REWARD_VALUE, 1);
        m_LastRewardTime = Convert.ToInt64(PlayerPrefs.GetString(KEY_LAST_REWARD_TIME, "0"));
        
        // With no saved time, stamping now makes the gap near zero, so the first reward waits
        // until the minimum hours pass.
        if (m_LastRewardTime == 0)
        {
            ResetTimer();
        }

        int timeMin = Tuner.DAILY_REWARD_NORMAL_TIME;
        int timeMax = 100000;

        // A streak above 1 gets a bounded window, so a late return drops it to 1 below.
        if (m_RewardValue > 1)
        {
            timeMin = Tuner.DAILY_REWARD_MULTIPLY_TIME_MIN;
            timeMax = Tuner.DAILY_REWARD_MULTIPLY_TIME_MAX;
        }
        
        DateTime now = DateTime.UtcNow;
        DateTime last = DateTime.FromBinary(m_LastRewardTime);
        TimeSpan diff = now.Subtract(last);
        
        float diffHours = (float)diff.TotalHours;
        
        if (diffHours >= timeMin && diffHours <= timeMax)
        {
            ActivateReward();
        }
        else if (diffHours > timeMax)
        {
            m_RewardValue = 1;
            PlayerPrefs.SetInt(KEY_REWARD_VALUE, m_RewardValue);
            
            ActivateReward();
        }
    }
    
    private void ActivateReward()
    {
        // A saved value of 3, for example, offers 3 now and shows 4 as next, capped at the
        // maximum.
        m_CurrentReward = m_RewardValue;
        m_NextReward = m_CurrentReward + 1;
        
        if (m_NextReward > Tuner.DAILY_REWARD_VALUE_MAX)
        {
            m_NextReward = Tuner.DAILY_REWARD_VALUE_MAX;
        }
        
        m_CollectReward = true;
    }
    
    private void ResetTimer()
    {
        PlayerPrefs.SetString(KEY_LAST_REWARD_TIME, DateTime.UtcNow.ToBinary().ToString());
        
        m_LastRewardTime = Convert.ToInt64(PlayerPrefs.GetString(KEY_LAST_REWARD_TIME, "0"));
    }
    
    public int Collect()
    {
        m_RewardValue++;
        
        if (m_RewardValue > Tuner.DAILY_REWARD_VALUE_MAX)
        {
            m_RewardValue = Tuner.DAILY_REWARD_VALUE_MAX;
        }
        
        ResetTimer();
        
        PlayerPrefs.SetInt(KEY_REWARD_VALUE, m_RewardValue);
        
        m_CollectReward = false;
        
        // Returns the amount set by the last ActivateReward, not the incremented value just saved.
        return m_CurrentReward;
    }
}
