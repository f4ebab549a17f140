/*
 * Builds a session's missions into three difficulty queues, each paired with prebuilt text
 * stripes, and runs the active mission through a per-frame state machine. Activate fills the
 * queues and stripes. Update then moves through Waiting, Incoming, Details, OnGoing and Completed
 * or Failed, while SwitchState does the entry work for each state. Gameplay code calls
 * EnemyKilled, OrbCollected, PowerUpCollected, PowerUpUsed and EnemyDodged to count progress
 * through the HudMissionStatus panel, which reports completion. The head of each queue lines up
 * with the heads of its reward and detail stripe lists; once a mission is taken, its stripes are
 * dropped as they finish showing. Init must run before Activate, and the loop only runs after
 * Active is set to true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives in the scene as a component; its serialized banner stripes and status panel must be
/// assigned there before Init runs.
/// </summary>
public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Selects which queue and stripe lists a mission comes from. It is derived from the current
    /// level, not from any player choice.
    /// </summary>
    private enum EDifficulty
    {
        Easy = 0,
        Normal,
        Hard
    }

    /// <summary>
    /// States of the mission loop. Stopped is entered from StopActiveMission, when the HUD hides or
    /// the player dies, and is left through ReactivateMission or Activate.
    /// </summary>
    private enum EMissionState
    {
        Stopped = 0,
        Waiting,
        Incoming,
        IncomingShow,
        Details,
        OnGoing,
        Completed,
        Failed
    }

    /// <summary>
    /// Highest levels that draw from the easy and normal queues when SwitchState takes a mission;
    /// any level above NORMAL_MISSIONS_MAX_LEVEL uses the hard queue.
    /// </summary>
    private const int EASY_MISSIONS_MAX_LEVEL   = 3;
    private const int NORMAL_MISSIONS_MAX_LEVEL = 6;

    /// <summary>
    /// Seconds the two detail stripes stay on screen when a mission is announced; the reward stripe
    /// instead stays COMPLETED_TIME seconds.
    /// </summary>
    private const float DETAILS_TIME    = 1.0f;
    private const float COMPLETED_TIME  = 2.5f;

    /// <summary>
    /// Shared banners for incoming, completed and failed, prepared once in Init and reused for
    /// every mission in every session.
    /// </summary>
    [SerializeField] private TextStripe         stripeMissionIncoming = null;
    [SerializeField] private TextStripe         stripeMissionCompleted = null;
    [SerializeField] private TextStripe         stripeMissionFailed = null;
    /// <summary>
    /// HUD panel that holds the active mission's remaining count, reports IsCompleted and exposes a
    /// transition State; progress events only count while that State is MovingIn or IsShowing.
    /// </summary>
    [SerializeField] private HudMissionStatus   m_MissionStatus = null;

    /// <summary>
    /// One queue of pending missions per difficulty, filled in Activate and always consumed from
    /// index 0.
    /// </summary>
    private List<Mission>               m_EasyMissionQueue;
    private List<Mission>               m_NormalMissionQueue;
    private List<Mission>               m_HardMissionQueue;
    /// <summary>
    /// Stripes built alongside each queued mission; entry i of each list belongs to queue entry i
    /// until the mission is taken, after which its stripes stay at index 0 until they finish
    /// showing.
    /// </summary>
    private List<TextStripe>            m_EasyMissionRewardStripe;
    private List<TextStripe>            m_NormalMissionRewardStripe;
    private List<TextStripe>            m_HardMissionRewardStripe;
    private List<TextStripe>            m_EasyMissionDetailStripe1;
    private List<TextStripe>            m_NormalMissionDetailStripe1;
    private List<TextStripe>            m_HardMissionDetailStripe1;
    private List<TextStripe>            m_EasyMissionDetailStripe2;
    private List<TextStripe>            m_NormalMissionDetailStripe2;
    private List<TextStripe>            m_HardMissionDetailStripe2;
    /// <summary>
    /// The mission being played. SetActiveMission writes it, and the event handlers and Completed
    /// entry read its type, target, power-up and reward.
    /// </summary>
    private Mission                     m_ActiveMission;
    private EDifficulty                 m_ActiveDifficulty;
    /// <summary>
    /// State held just before StopActiveMission switched to Stopped; ReactivateMission reads it to
    /// decide how to resume.
    /// </summary>
    private EMissionState               m_PreviousState;
    private EMissionState               m_CurrentState;
    /// <summary>
    /// Scratch result of the reward interpolation in CreateMission; only its x component is used.
    /// </summary>
    private Vector2                     m_TempVector;
    /// <summary>
    /// Countdown in seconds before the next mission is announced; it is reset on each entry to
    /// Waiting.
    /// </summary>
    private float                       m_Timer;
    private string                      m_DetailsText;
    private string                      m_RewardText;
    /// <summary>
    /// Two-slot buffer reused by GetMissionDetailsText for templates that take an item name and a
    /// count.
    /// </summary>
    private string[]                    m_Params;
    /// <summary>
    /// Gate for Update, ReactivateMission and ShowHud. Activate sets it to false, so the caller
    /// must set Active to true afterwards to start the loop.
    /// </summary>
    private bool                        m_Active;

    public bool         Active                   { set { m_Active = value; } }
    /// <summary>
    /// True once the status panel is no longer setting its positions.
    /// </summary>
    public bool         Initialized             { get { return !m_MissionStatus.SettingPositions; } }

    /// <summary>
    /// Prepares the three shared banners and allocates every queue and stripe list. Activate calls
    /// Clear on these lists, so Init has to run first.
    /// </summary>
    public void Init()
    {
        stripeMissionIncoming.Prepare();
        stripeMissionCompleted.Prepare();
        stripeMissionFailed.Prepare();

        m_EasyMissionQueue = new List<Mission>();
        m_NormalMissionQueue = new List<Mission>();
        m_HardMissionQueue = new List<Mission>();
        m_EasyMissionRewardStripe = new List<TextStripe>();
        m_NormalMissionRewardStripe = new List<TextStripe>();
        m_HardMissionRewardStripe = new List<TextStripe>();
        m_EasyMissionDetailStripe1 = new List<TextStripe>();
        m_NormalMissionDetailStripe1 = new List<TextStripe>();
        m_HardMissionDetailStripe1 = new List<TextStripe>();
        m_EasyMissionDetailStripe2 = new List<TextStripe>();
        m_NormalMissionDetailStripe2 = new List<TextStripe>();
        m_HardMissionDetailStripe2 = new List<TextStripe>();
        // Sized for the two parameters that the no-collect and no-use templates take.
        m_Params = new string[2];
    }

    /// <summary>
    /// Destroys any stripe objects still held in the lists when this component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        ClearStripes();
    }

    /// <summary>
    /// Polls whether every generated stripe has finished preparing. It returns false at the first
    /// list that still holds a stripe whose Initialized is false, and true once all nine lists
    /// pass.
    /// </summary>
    public bool StripesReady()
    {
        if (StripesReady(m_EasyMissionRewardStripe) == false)
        {
            return false;
        }

        if (StripesReady(m_NormalMissionRewardStripe) == false)
        {
            return false;
        }

        if (StripesReady(m_HardMissionRewardStripe) == false)
        {
            return false;
        }

        if (StripesReady(m_EasyMissionDetailStripe1) == false)
        {
            return false;
        }

        if (StripesReady(m_NormalMissionDetailStripe1) == false)
        {
            return false;
        }

        if (StripesReady(m_HardMissionDetailStripe1) == false)
        {
            return false;
        }

        if (StripesReady(m_EasyMissionDetailStripe2) == false)
        {
            return false;
        }

        if (StripesReady(m_NormalMissionDetailStripe2) == false)
        {
            return false;
        }

        if (StripesReady(m_HardMissionDetailStripe2) == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Null lists and null entries count as ready, so a list that is empty or not yet built passes.
    /// </summary>
    private bool StripesReady(List<TextStripe> stripes)
    {
        if (stripes != null)
        {
            for (int i = 0; i < stripes.Count; i++)
            {
                if (stripes[i] != null)
                {
                    if (stripes[i].Initialized == false)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Runs over all nine per-mission stripe lists; the three shared banner stripes are left alone.
    /// </summary>
    private void ClearStripes()
    {
        ClearStripes(m_EasyMissionRewardStripe);
        ClearStripes(m_NormalMissionRewardStripe);
        ClearStripes(m_HardMissionRewardStripe);
        ClearStripes(m_EasyMissionDetailStripe1);
        ClearStripes(m_NormalMissionDetailStripe1);
        ClearStripes(m_HardMissionDetailStripe1);
        ClearStripes(m_EasyMissionDetailStripe2);
        ClearStripes(m_NormalMissionDetailStripe2);
        ClearStripes(m_HardMissionDetailStripe2);
    }

    /// <summary>
    /// Destroys each stripe's GameObject and then empties the list, so later reads at index 0
    /// cannot reach a destroyed stripe.
    /// </summary>
    private void ClearStripes(List<TextStripe> stripes)
    {
        if (stripes != null)
        {
            for (int i = 0; i < stripes.Count; i++)
            {
                TextStripe temp = stripes[i];
                if (temp != null)
                {
                    if (temp.gameObject != null)
                    {
                        Destroy(temp.gameObject);
                    }
                }
            }

            stripes.Clear();
        }
    }

    /// <summary>
    /// Rebuilds the session. It clears the queues and stripes, generates missions for each
    /// difficulty with three stripes apiece, sets the status panel fade and enters Waiting with a
    /// fresh timer. It leaves m_Active false, so nothing advances until Active is set.
    /// </summary>
    public void Activate()
    {
        // New stripes are parented under the scene object named TextStripes and placed at its
        // origin.
        GameObject stripeParent = GameObject.Find("TextStripes");
        // With Stopped as the previous state, ReactivateMission takes neither of its branches
        // until a stop has been recorded.
        m_PreviousState = EMissionState.Stopped;

        m_EasyMissionQueue.Clear();
        m_NormalMissionQueue.Clear();
        m_HardMissionQueue.Clear();
        ClearStripes();

        // Create missions
        int divisor = (Tuner.MissionsPerSession / 3);

        // Easy
        for (int i = 0; i < divisor;)
        {
            // Rejection sampling: a draw that targets a power-up, chaser, interceptor or train is
            // dropped and redrawn. i only advances at the end of an accepted pass, so the queue
            // ends with exactly divisor missions. divisor is MissionsPerSession / 3 with integer
            // division, so 10 missions per session give 3 per queue.
            MissionStruct ms = MonoBehaviourSingletonPersistent<MissionData>.Instance.GetRandomMission();
            EMissionTarget target = ms.target;
            if (target == EMissionTarget.Powerup || target == EMissionTarget.Chaser || target == EMissionTarget.Interceptor || target == EMissionTarget.Train)
            {
                continue;
            }

            // The mission and its reward stripe and two detail stripes are appended together, so
            // all four lists keep the same index for it.
            Mission mission = CreateMission(EDifficulty.Easy, ms);
            m_EasyMissionQueue.Add(mission);

            // Create a reward stripe for this mission.
            TextStripe rewardStripe = GetRewardStripe(mission, stripeParent);
            m_EasyMissionRewardStripe.Add(rewardStripe);

            TextStripe detailStripe1 = GetDetailStripe1(mission, stripeParent);
            m_EasyMissionDetailStripe1.Add(detailStripe1);

            TextStripe detailStripe2 = GetDetailStripe2(mission, stripeParent);
            m_EasyMissionDetailStripe2.Add(detailStripe2);

            // This increment counts accepted missions only; the continue above skips it.
            i++;
        }

        // Normal
        for (int i = 0; i < divisor;)
        {
            // Normal missions reject only interceptor and train targets, redrawing as in the easy
            // loop.
            MissionStruct ms = MonoBehaviourSingletonPersistent<MissionData>.Instance.GetRandomMission();
            EMissionTarget target = ms.target;
            if (target == EMissionTarget.Interceptor || target == EMissionTarget.Train)
            {
                continue;
            }

            Mission mission = CreateMission(EDifficulty.Normal, ms);
            m_NormalMissionQueue.Add(mission);

            // Create a reward stripe for this mission.
            TextStripe rewardStripe = GetRewardStripe(mission, stripeParent);
            m_NormalMissionRewardStripe.Add(rewardStripe);

            TextStripe detailStripe1 = GetDetailStripe1(mission, stripeParent);
            m_NormalMissionDetailStripe1.Add(detailStripe1);

            TextStripe detailStripe2 = GetDetailStripe2(mission, stripeParent);
            m_NormalMissionDetailStripe2.Add(detailStripe2);

            i++;
        }

        // Hard
        for (int i = 0; i < divisor; ++i)
        {
            // Hard missions accept any draw, so this loop's counter advances on every pass.
            MissionStruct ms = MonoBehaviourSingletonPersistent<MissionData>.Instance.GetRandomMission();

            Mission mission = CreateMission(EDifficulty.Hard, ms);
            m_HardMissionQueue.Add(mission);

            // Create a reward stripe for this mission.
            TextStripe rewardStripe = GetRewardStripe(mission, stripeParent);
            m_HardMissionRewardStripe.Add(rewardStripe);

            TextStripe detailStripe1 = GetDetailStripe1(mission, stripeParent);
            m_HardMissionDetailStripe1.Add(detailStripe1);

            TextStripe detailStripe2 = GetDetailStripe2(mission, stripeParent);
            m_HardMissionDetailStripe2.Add(detailStripe2);
        }

        m_MissionStatus.SetFade(false, true);

        // Entering Waiting draws the first random delay before a mission is announced.
        SwitchState(EMissionState.Waiting);

        m_Active = false;
    }

    /// <summary>
    /// Turns a template into a concrete mission. It picks a random consumable the player's ship
    /// supports, draws a count and interpolates the reward between rewardMin and a top reward by
    /// count / countMax.
    /// </summary>
    private Mission CreateMission(EDifficulty difficulty, MissionStruct structure)
    {
        Vector2 rewardVector = new Vector2();

        Vector2 countVector = new Vector2();

        ShipHull playerShip = SaveManager.PlayerShip;
        List<EConsumableType> supported = playerShip.SupportedConsumables;
        // Random.Range with int arguments excludes the upper bound, so the result is a valid index
        // from 0 to Count - 1.
        int supportedCount = UnityEngine.Random.Range(0, supported.Count);

        // Every mission carries a consumable even when its target is not a power-up. Only power-up
        // icons and the power-up name in the detail text read it.
        EConsumableType powerUp = supported[supportedCount];

        int countMin = structure.countMin;
        int rewardMin = structure.rewardMin;
        int countMax = structure.countMax;
        int rewardMax = structure.rewardMax;

        int count = 0;
        int reward = 0;

        bool isPowerUp = false;
        // Use missions and power-up collect missions are bounded by how many of the chosen
        // consumable the ship can hold, not by the template's count range or the difficulty
        // factor.
        if (structure.type == EMissionType.Use || (structure.type == EMissionType.Collect && structure.target == EMissionTarget.Powerup))
        {
            isPowerUp = true;
        }

        if (isPowerUp == true)
        {
            // The int upper bound is exclusive, so the +1 makes the count range from countMin to
            // GetConsumableMax inclusive.
            count = UnityEngine.Random.Range(countMin, (SaveManager.PlayerShip.GetConsumableMax(powerUp) + 1));

            // Get Reward
            rewardVector.x = rewardMin;
            // Only x is interpolated. It runs from rewardMin at t = 0 to rewardMax at t = 1, where
            // t is count / countMax.
            countVector.x = rewardMax;

            float temp = ((float)count / (float)countMax);
            // Vector2.Lerp clamps t to 0..1, so a count above countMax yields rewardMax.
            m_TempVector = Vector2.Lerp(rewardVector, countVector, temp);

            // Rounds half away from zero, so 142.5 becomes 143.
            reward = (int)Math.Round(m_TempVector.x, 0, MidpointRounding.AwayFromZero);
        }
        else
        {
            // The spreads are taken before the caps are lowered, so the difficulty factor scales
            // the template's full range.
            int countRange = (countMax - countMin);
            int rewardRange = (rewardMax - rewardMin);

            // The factor trims the top of both ranges. Easy keeps the lower 40 percent of the
            // spread, normal keeps 70 percent, and hard keeps the whole range because the factor
            // stays 0.
            float factor = 0f;
            switch (difficulty)
            {
                case EDifficulty.Easy:
                    {
                        factor = 0.6f;
                    }
                    break;

                case EDifficulty.Normal:
                    {
                        factor = 0.3f;
                    }
                    break;
            }

            // Example on easy with countMin 10, countMax 50, rewardMin 100 and rewardMax 300:
            // countRange 40 and rewardRange 200 give countMax round(50 - 24) = 26 and rewardMax
            // round(300 - 120) = 180.
            countMax = (int)Math.Round(countMax - (countRange * factor), 0, MidpointRounding.AwayFromZero);
            rewardMax = (int)Math.Round(rewardMax - (rewardRange * factor), 0, MidpointRounding.AwayFromZero);

            // Continuing the example, count is drawn from 10 to 26 inclusive.
            count = UnityEngine.Random.Range(countMin, (countMax + 1));

            // Get Reward
            rewardVector.x = rewardMin;
            countVector.x = rewardMax;

            // With count 13, t = 13 / 26 = 0.5 and the reward is 100 + 0.5 * 80 = 140. Because
            // count never exceeds the lowered countMax here, t stays within 0..1, and count equal
            // to countMax gives exactly the capped rewardMax.
            float temp = ((float)count / (float)countMax);
            m_TempVector = Vector2.Lerp(rewardVector, countVector, temp);
            reward = (int)Math.Round(m_TempVector.x, 0, MidpointRounding.AwayFromZero);
        }

        Mission mission = new Mission();
        mission.type = structure.type;
        mission.target = structure.target;
        mission.count = count;
        mission.reward = reward;
        mission.powerUp = powerUp;
        return mission;
    }

    /// <summary>
    /// Builds a white-text stripe object at the parent's origin. It shows the reward number with an
    /// orb icon in the second mission row and stays COMPLETED_TIME seconds. SwitchState shows it on
    /// entry to Completed.
    /// </summary>
    private TextStripe GetRewardStripe(Mission mission, GameObject parentObject)
    {
        GameObject detailObject = new GameObject("StripeMissionReward");
        detailObject.transform.parent = parentObject.transform;
        detailObject.transform.localPosition = Vector3.zero;
        TextStripe textStripe = detailObject.AddComponent<TextStripe>();
        textStripe.textColor = TextColor.White;
        textStripe.stripeColor = ETextStripeColor.Blue;
        textStripe.stripePosition = ETextStripePosition.MissionStripe2;
        textStripe.stripeSize = ETextStripeSize.Small;
        textStripe.stripeIcon = EStripeIcon.Orb;
        textStripe.stayDuration = COMPLETED_TIME;
        textStripe.isTid = false;
        string token = mission.reward.ToString();
        // Prepare receives the reward as its decimal digits, so a reward of 140 is passed as
        // "140". StripesReady later waits for this stripe to report Initialized.
        textStripe.Prepare(token);

        return textStripe;
    }

    /// <summary>
    /// Builds the golden first-row stripe that carries the localized mission description and the
    /// target icon. It is shown for DETAILS_TIME when the mission is announced.
    /// </summary>
    private TextStripe GetDetailStripe1(Mission mission, GameObject parentObject)
    {
        GameObject detailObject = new GameObject("StripeMissionDetails1");
        detailObject.transform.parent = parentObject.transform;
        detailObject.transform.localPosition = Vector3.zero;
        TextStripe textStripe = detailObject.AddComponent<TextStripe>();
        textStripe.textColor = TextColor.Golden;
        textStripe.stripeColor = ETextStripeColor.Blue;
        textStripe.stripePosition = ETextStripePosition.MissionStripe1;
        textStripe.stripeSize = ETextStripeSize.Small;
        textStripe.stayDuration = DETAILS_TIME;
        textStripe.stripeIcon = GetMissionIconType(mission);
        textStripe.isTid = false;
        string token = GetMissionDetailsText(mission);
        textStripe.Prepare(token);

        return textStripe;
    }

    /// <summary>
    /// Builds the second-row companion to the description stripe, showing the reward amount with an
    /// orb icon for DETAILS_TIME. SwitchState shows it at the same time as the first detail stripe,
    /// and Update waits for both to finish.
    /// </summary>
    private TextStripe GetDetailStripe2(Mission mission, GameObject parentObject)
    {
        GameObject detailObject = new GameObject("StripeMissionDetails2");
        detailObject.transform.parent = parentObject.transform;
        detailObject.transform.localPosition = Vector3.zero;
        TextStripe textStripe = detailObject.AddComponent<TextStripe>();
        textStripe.textColor = TextColor.White;
        textStripe.stripeColor = ETextStripeColor.Blue;
        textStripe.stripeSize = ETextStripeSize.Small;
        textStripe.stripeIcon = EStripeIcon.Orb;
        textStripe.stayDuration = DETAILS_TIME;
        textStripe.stripePosition = ETextStripePosition.MissionStripe2;
        switch(mission.type)
        {
            case EMissionType.NoUse:
            case EMissionType.NoCollect:
                {
                    textStripe.stripePosition = ETextStripePosition.MissionStripe2;
                }
                break;
        }
        textStripe.isTid = false;
        string token = mission.reward.ToString();
        textStripe.Prepare(token);

        return textStripe;
    }

    /// <summary>
    /// No-use and no-collect missions get no icon. Otherwise the icon follows the target, and
    /// power-up targets take the icon of the mission's chosen consumable. Any target or consumable
    /// not listed gives None.
    /// </summary>
    private EStripeIcon GetMissionIconType(Mission mission)
    {
        switch (mission.type)
        {
            case EMissionType.NoUse:
            case EMissionType.NoCollect:
                return EStripeIcon.None;
        }

        EStripeIcon res = EStripeIcon.None;
        switch (mission.target)
        {
            case EMissionTarget.Car:                 res = EStripeIcon.Car;          break;
            case EMissionTarget.Copter:              res = EStripeIcon.Copter;       break;
            case EMissionTarget.Chaser:              res = EStripeIcon.Chaser;       break;
            case EMissionTarget.Interceptor:         res = EStripeIcon.Interceptor;  break;
            case EMissionTarget.Train:               res = EStripeIcon.Train;        break;
            case EMissionTarget.Orb:                 res = EStripeIcon.Orb;          break;
            case EMissionTarget.Powerup:
                {
                    switch(mission.powerUp)
                    {
                        case EConsumableType.Bomb:              res = EStripeIcon.Bomb;         break;
                        case EConsumableType.Boost:             res = EStripeIcon.Boost;        break;
                        case EConsumableType.Drone:             res = EStripeIcon.Drone;        break;
                        case EConsumableType.Magnet:            res = EStripeIcon.Magnet;       break;
                        case EConsumableType.Multiplier:        res = EStripeIcon.Multiplier;   break;
                        case EConsumableType.Shield:            res = EStripeIcon.Shield;       break;
                    }
                }
                break;
        }
        return res;
    }

    /// <summary>
    /// Looks up the localized template for the mission type and fills it in. Kill, dodge, distance,
    /// collect and use templates get the count, while no-collect and no-use templates get an item
    /// name and then the count through m_Params. A type not listed returns an empty string.
    /// </summary>
    private string GetMissionDetailsText(Mission mission)
    {
        int         count = mission.count;
        EMissionType type = mission.type;
        EMissionTarget target = mission.target;
        // The power-up name is resolved up front even for types that never insert it.
        string powerUp = GetMissionPowerupName(mission);

        string res = string.Empty;

        switch (type)
        {
            case EMissionType.Kill:
                res = TextData.GetText("TID_KILL_MISSION");
                res = TextUtils.SetParameter(res, count.ToString());
                break;

            case EMissionType.Dodge:
                res = TextData.GetText("TID_DODGE_MISSION");
                res = TextUtils.SetParameter(res, count.ToString());
                break;

            case EMissionType.Distance:
                res = TextData.GetText("TID_DISTANCE_MISSION");
                res = TextUtils.SetParameter(res, count.ToString());
                break;

            case EMissionType.Collect:
                res = TextData.GetText("TID_COLLECT_MISSION");
                res = TextUtils.SetParameter(res, count.ToString());
                break;

            case EMissionType.Use:
                res = TextData.GetText("TID_USE_MISSION");
                res = TextUtils.SetParameter(res, count.ToString());
                break;

            case EMissionType.NoCollect:
                {
                    string param = string.Empty;
                    // Orb targets insert the orb name and power-up targets insert the chosen
                    // consumable's name; any other target leaves the name empty.
                    if (target == EMissionTarget.Orb)
                    {
                        param = TextData.GetText("TID_ORBS");
                    }
                    else if (target == EMissionTarget.Powerup)
                    {
                        param = powerUp;
                    }

                    // m_Params holds the item first and the count second, and SetParameters
                    // receives them in that order.
                    m_Params[0] = param;
                    m_Params[1] = count.ToString();
                    res = TextData.GetText("TID_NO_COLLECT_MISSION");
                    res = TextUtils.SetParameters(res, m_Params);
                }
                break;

            case EMissionType.NoUse:
                {
                    m_Params[0] = powerUp;
                    m_Params[1] = count.ToString();
                    res = TextData.GetText("TID_NO_USE_MISSION");
                    res = TextUtils.SetParameters(res, m_Params);
                }
                break;
        }

        return res;
    }

    /// <summary>
    /// Maps the consumable to its localized display name; a value not listed gives an empty string.
    /// </summary>
    private string GetMissionPowerupName(Mission mission)
    {
        string res = string.Empty;
        switch (mission.powerUp)
        {
            case EConsumableType.Bomb:              res = TextData.GetText("TID_PERK_NAME_BOMB");           break;
            case EConsumableType.Boost:             res = TextData.GetText("TID_PERK_NAME_BOOSTER");        break;
            case EConsumableType.Drone:             res = TextData.GetText("TID_PERK_NAME_DRONE");          break;
            case EConsumableType.Magnet:            res = TextData.GetText("TID_PERK_NAME_MAGNET");         break;
            case EConsumableType.Multiplier:        res = TextData.GetText("TID_PERK_NAME_MULTIPLIER");     break;
            case EConsumableType.Shield:            res = TextData.GetText("TID_PERK_NAME_SHIELD");         break;
        }

        return res;
    }

	/// <summary>
	/// Per-frame step of the mission loop. It runs only when active, when CanUpdate passes and when
	/// popups allow it. Each case waits on a timer, a stripe finishing or the status panel, then
	/// calls SwitchState to do the entry work of the next state.
	/// </summary>
	private void Update ()
    {
        if (m_Active == false)
        {
            return;
        }

        // When gameplay cannot update and the player has died, the mission is stopped once.
        // Afterwards the state is Stopped, so the check keeps StopActiveMission from running again
        // on later frames.
        if (CanUpdate() == false)
        {
            if (Game.PlayerManager.PlayerKilled == true)
            {
                if (m_CurrentState != EMissionState.Stopped)
                {
                    StopActiveMission();
                }
            }
            return;
        }

        // Two or more visible popups pause the loop. A single popup pauses it only while the
        // mission status panel is not visible.
        int popUpCount = Game.PopUpManager.VisibleCount();
        if (popUpCount > 0)
        {
            if (popUpCount == 1)
            {
                if (m_MissionStatus.Visible == false)
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        switch (m_CurrentState)
        {
            case EMissionState.Waiting:
                // The queue is chosen by level: below 4 uses easy, below 7 uses normal and the
                // rest use hard. This matches the EASY_MISSIONS_MAX_LEVEL and
                // NORMAL_MISSIONS_MAX_LEVEL limits that SwitchState uses when it takes the
                // mission.
                List<Mission> queue = null;
                if (Game.Level.CurrentLevel < 4)
                {
                    queue = m_EasyMissionQueue;
                }
                else if (Game.Level.CurrentLevel < 7)
                {
                    queue = m_NormalMissionQueue;
                }
                else
                {
                    queue = m_HardMissionQueue;
                }

                // With an empty queue the timer stops and the loop stays in Waiting, so no further
                // missions appear until Activate refills the queues.
                if (queue.Count > 0)
                {
                    m_Timer -= Time.deltaTime;
                    if (m_Timer <= 0f)
                    {
                        // The timer can run past zero. The announcement happens on the first frame
                        // the level is in progress.
                        if (Game.Level.LevelState == ELevelState.LevelProgress)
                        {
                            SwitchState(EMissionState.Incoming);
                        }
                    }
                }
                break;

            case EMissionState.Incoming:
                // Details starts only after the incoming banner has finished.
                if (stripeMissionIncoming.IsShowing() == false)
                {
                    SwitchState(EMissionState.Details);
                }
                break;

            case EMissionState.Details:
                // The detail stripes for the mission taken in SwitchState are still at index 0 of
                // their lists, although the mission itself has already left the queue.
                TextStripe detailsText1 = null;
                TextStripe detailsText2 = null;
                switch (m_ActiveDifficulty)
                {
                    case EDifficulty.Easy:      detailsText1 = m_EasyMissionDetailStripe1[0];       detailsText2 = m_EasyMissionDetailStripe2[0];       break;
                    case EDifficulty.Normal:    detailsText1 = m_NormalMissionDetailStripe1[0];     detailsText2 = m_NormalMissionDetailStripe2[0];     break;
                    case EDifficulty.Hard:      detailsText1 = m_HardMissionDetailStripe1[0];       detailsText2 = m_HardMissionDetailStripe2[0];       break;
                }

                // Both stripes must finish before they are dropped from the lists and the mission
                // goes live. Dropping them here moves the next mission's stripes to index 0.
                if (detailsText1.IsShowing() == false && detailsText2.IsShowing() == false)
                {
                    switch (m_ActiveDifficulty)
                    {
                        case EDifficulty.Easy:      m_EasyMissionDetailStripe1.RemoveAt(0);    m_EasyMissionDetailStripe2.RemoveAt(0);     break;
                        case EDifficulty.Normal:    m_NormalMissionDetailStripe1.RemoveAt(0);  m_NormalMissionDetailStripe2.RemoveAt(0);   break;
                        case EDifficulty.Hard:      m_HardMissionDetailStripe1.RemoveAt(0);    m_HardMissionDetailStripe2.RemoveAt(0);     break;
                    }

                    SwitchState(EMissionState.OnGoing);
                }
                break;

            case EMissionState.OnGoing:
                // Chaser and interceptor dodges come from polling enemies each frame, not from
                // EnemyDodged.
                UpdateDodgeTargets();
                // The status panel owns the remaining count and decides when the mission is
                // complete.
                if (m_MissionStatus.IsCompleted == true)
                {
                    SwitchState(EMissionState.Completed);
                }
                break;

            case EMissionState.Completed:
                // The reward stripe, shown on entry to Completed, is dropped from its list once
                // the completed banner finishes. Then Waiting restarts the timer.
                if (stripeMissionCompleted.IsShowing() == false)
                {
                    switch (m_ActiveDifficulty)
                    {
                        case EDifficulty.Easy:      m_EasyMissionRewardStripe.RemoveAt(0);     break;
                        case EDifficulty.Normal:    m_NormalMissionRewardStripe.RemoveAt(0);   break;
                        case EDifficulty.Hard:      m_HardMissionRewardStripe.RemoveAt(0);     break;
                    }
                    SwitchState(EMissionState.Waiting);
                }
                break;

            case EMissionState.Failed:
                // A failed mission also drops its unshown reward stripe, so index 0 lines up with
                // the next mission.
                if (stripeMissionFailed.IsShowing() == false)
                {
                    switch (m_ActiveDifficulty)
                    {
                        case EDifficulty.Easy:      m_EasyMissionRewardStripe.RemoveAt(0);     break;
                        case EDifficulty.Normal:    m_NormalMissionRewardStripe.RemoveAt(0);   break;
                        case EDifficulty.Hard:      m_HardMissionRewardStripe.RemoveAt(0);     break;
                    }
                    SwitchState(EMissionState.Waiting);
                }
                break;
        }
    }

    /// <summary>
    /// Does the entry work for the new state and then records it as current. A branch that makes a
    /// nested call to set another state must return before the final assignment.
    /// </summary>
    private void SwitchState(EMissionState state)
    {
        switch (state)
        {
            case EMissionState.Waiting:
                // Random.Range with float arguments gives a delay between the tuner's minimum and
                // maximum.
                m_Timer = UnityEngine.Random.Range(Tuner.MissionWaitTimeMin, Tuner.MissionWaitTimeMax);
                break;

            case EMissionState.Incoming:
                stripeMissionIncoming.ShowStripe();
                break;

            case EMissionState.Details:
                // Takes the next mission from the queue for the current level. Use and no-use
                // power-up missions whose consumable the ship holds none of are discarded along
                // with their three stripes, and the new head is tried.
                if (Game.Level.CurrentLevel <= EASY_MISSIONS_MAX_LEVEL)
                {
                    m_ActiveDifficulty = EDifficulty.Easy;
                    bool isValid = false;
                    while(isValid == false)
                    {
                        // Missions that are not power-up use or no-use pass at once through add.
                        // Power-up use and no-use missions pass only when the ship holds at least
                        // one of the chosen consumable.
                        Mission mission = m_EasyMissionQueue[0];
                        bool add = true;
                        if (mission.type == EMissionType.Use || mission.type == EMissionType.NoUse)
                        {
                            if (mission.target == EMissionTarget.Powerup)
                            {
                                ShipHull playerShip = SaveManager.PlayerShip;
                                int numP = playerShip.GetNumOfConsumable(mission.powerUp);
                                if (numP <= 0)
                                {
                                    m_EasyMissionQueue.RemoveAt(0);
                                    m_EasyMissionRewardStripe.RemoveAt(0);
                                    m_EasyMissionDetailStripe1.RemoveAt(0);
                                    m_EasyMissionDetailStripe2.RemoveAt(0);
                                }
                                else
                                {
                                    isValid = true;
                                }
                                add = false;
                            }
                        }

                        if (add)
                        {
                            isValid = true;
                        }
                    }
                    // The mission is copied into m_ActiveMission before its queue entry is
                    // removed; its stripes stay at index 0.
                    SetActiveMission(m_EasyMissionQueue[0]);
                    m_EasyMissionQueue.RemoveAt(0);
                }
                else if (Game.Level.CurrentLevel <= NORMAL_MISSIONS_MAX_LEVEL)
                {
                    m_ActiveDifficulty = EDifficulty.Normal;
                    bool isValid = false;
                    // The loop stops when a usable mission is at the head or the queue runs out.
                    while (isValid == false && m_NormalMissionQueue.Count > 0)
                    {
                        Mission mission = m_NormalMissionQueue[0];
                        bool add = true;
                        if (mission.type == EMissionType.Use || mission.type == EMissionType.NoUse)
                        {
                            if (mission.target == EMissionTarget.Powerup)
                            {
                                ShipHull playerShip = SaveManager.PlayerShip;
                                int numP = playerShip.GetNumOfConsumable(mission.powerUp);
                                if (numP <= 0)
                                {
                                    m_NormalMissionQueue.RemoveAt(0);
                                    m_NormalMissionRewardStripe.RemoveAt(0);
                                    m_NormalMissionDetailStripe1.RemoveAt(0);
                                    m_NormalMissionDetailStripe2.RemoveAt(0);
                                }
                                else
                                {
                                    isValid = true;
                                }

                                add = false;
                            }
                        }

                        if (add)
                        {
                            isValid = true;
                        }
                    }

                    // If every remaining normal mission was discarded, the loop returns to
                    // Waiting. The return keeps the final assignment from overwriting Waiting with
                    // Details.
                    if (m_NormalMissionQueue.Count == 0)
                    {
                        SwitchState(EMissionState.Waiting);
                        return;
                    }

                    SetActiveMission(m_NormalMissionQueue[0]);
                    m_NormalMissionQueue.RemoveAt(0);
                }
                else
                {
                    m_ActiveDifficulty = EDifficulty.Hard;
                    bool isValid = false;
                    while (isValid == false && m_HardMissionQueue.Count > 0)
                    {
                        Mission mission = m_HardMissionQueue[0];
                        bool add = true;
                        if (mission.type == EMissionType.Use || mission.type == EMissionType.NoUse)
                        {
                            if (mission.target == EMissionTarget.Powerup)
                            {
                                ShipHull playerShip = SaveManager.PlayerShip;
                                int numP = playerShip.GetNumOfConsumable(mission.powerUp);
                                if (numP <= 0)
                                {
                                    m_HardMissionQueue.RemoveAt(0);
                                    m_HardMissionRewardStripe.RemoveAt(0);
                                    m_HardMissionDetailStripe1.RemoveAt(0);
                                    m_HardMissionDetailStripe2.RemoveAt(0);
                                }
                                else
                                {
                                    isValid = true;
                                }

                                add = false;
                            }
                        }

                        if (add)
                        {
                            isValid = true;
                        }
                    }

                    // The same fallback as the normal branch: an emptied hard queue goes back to
                    // Waiting and returns early.
                    if (m_HardMissionQueue.Count == 0)
                    {
                        SwitchState(EMissionState.Waiting);
                        return;
                    }

                    SetActiveMission(m_HardMissionQueue[0]);
                    m_HardMissionQueue.RemoveAt(0);
                }

                // The mission just taken left its stripes at index 0, so those are the ones shown.
                // Update drops them once both have finished.
                TextStripe detailsText1 = null;
                TextStripe detailsText2 = null;
                switch (m_ActiveDifficulty)
                {
                    case EDifficulty.Easy:      detailsText1 = m_EasyMissionDetailStripe1[0];       detailsText2 = m_EasyMissionDetailStripe2[0];       break;
                    case EDifficulty.Normal:    detailsText1 = m_NormalMissionDetailStripe1[0];     detailsText2 = m_NormalMissionDetailStripe2[0];     break;
                    case EDifficulty.Hard:      detailsText1 = m_HardMissionDetailStripe1[0];       detailsText2 = m_HardMissionDetailStripe2[0];       break;
                }

                detailsText1.ShowStripe();
                detailsText2.ShowStripe();
                break;

            case EMissionState.OnGoing:
                // Opens the status panel for the active mission as a coroutine; Update then polls
                // IsCompleted.
                StartCoroutine(m_MissionStatus.Open(m_ActiveMission));
                break;

            case EMissionState.Completed:
                {
                    // The orb reward is granted on entry to Completed, before the banners finish.
                    int reward = m_ActiveMission.reward;
                    Game.PlayerManager.IncreaseOrbs(reward);
                    stripeMissionCompleted.ShowStripe();
                    switch(m_ActiveDifficulty)
                    {
                        // The reward stripe at index 0 belongs to this mission because Details
                        // dropped only the detail stripes.
                        case EDifficulty.Easy:      m_EasyMissionRewardStripe[0].ShowStripe();      break;
                        case EDifficulty.Normal:    m_NormalMissionRewardStripe[0].ShowStripe();    break;
                        case EDifficulty.Hard:      m_HardMissionRewardStripe[0].ShowStripe();      break;
                    }
                    m_MissionStatus.SetFade(false, false);

                    Game.SoundManager.PlayCrateValue(ECrateType.Cube);
                }
                break;

            case EMissionState.Failed:
                // Failure grants nothing; Update drops the reward stripe once this banner
                // finishes.
                stripeMissionFailed.ShowStripe();
                m_MissionStatus.SetFade(false, false);
                break;
        }

        m_CurrentState = state;
    }

    /// <summary>
    /// Resumes after StopActiveMission. A stop during Waiting either restarts the timer, when reset
    /// is true, or keeps the remaining time. A stop during OnGoing fades the status panel back in
    /// and resumes without reopening it. A stop from any other state leaves the loop in Stopped.
    /// </summary>
    public void ReactivateMission(bool reset)
    {
        if (m_Active == false)
        {
            return;
        }

        if (m_PreviousState == EMissionState.Waiting)
        {
            if (reset == true)
            {
                SwitchState(EMissionState.Waiting);
            }
            else
            {
                m_CurrentState = EMissionState.Waiting;
            }
        }
        else if (m_PreviousState == EMissionState.OnGoing)
        {
            m_MissionStatus.SetFade(true, false);
            m_CurrentState = EMissionState.OnGoing;
        }
    }

    /// <summary>
    /// Hiding the HUD stops an ongoing mission. Showing it does nothing here; resuming is done
    /// through ReactivateMission.
    /// </summary>
    public void ShowHud(bool enable)
    {
        if (m_Active == false)
        {
            return;
        }

        if (enable == false)
        {
            StopActiveMission();
        }
    }

    /// <summary>
    /// A dead player stops the loop from any state and hides every banner and the current stripes.
    /// Otherwise only an ongoing mission is stopped. The state before the stop is kept for
    /// ReactivateMission.
    /// </summary>
    private void StopActiveMission()
    {
        bool stopMission = false;
        if (Game.PlayerManager.PlayerKilled == true)
        {
            HideStripeText();
            stopMission = true;
        }
        else if (m_CurrentState == EMissionState.OnGoing)
        {
            stopMission = true;
        }

        if (stopMission == true)
        {
            m_MissionStatus.SetFade(false, false);
            m_PreviousState = m_CurrentState;
            // Stopped has no entry work in SwitchState, so this call only records the state.
            SwitchState(EMissionState.Stopped);
        }
    }

    /// <summary>
    /// Writes each field into m_ActiveMission so the mission stays available after its queue entry
    /// is removed.
    /// </summary>
    private void SetActiveMission(Mission mission)
    {
        m_ActiveMission.type = mission.type;
        m_ActiveMission.target = mission.target;
        m_ActiveMission.count = mission.count;
        m_ActiveMission.reward = mission.reward;
        m_ActiveMission.powerUp = mission.powerUp;
    }

    /// <summary>
    /// Every kill grants overdrive for the obstacle's type and level. A kill also counts toward a
    /// kill mission when the obstacle type matches the target and the status panel is moving in or
    /// showing.
    /// </summary>
    public void EnemyKilled(ObstacleScript obstacle)
    {
        float overdrive = EnemyData.GetOverdrive(obstacle.ObstacleType, obstacle.Level);
        Game.PlayerManager.IncreaseOverDrive(overdrive);

        if (m_CurrentState == EMissionState.OnGoing)
        {
            if (m_ActiveMission.type == EMissionType.Kill)
            {
                if (m_MissionStatus.State == ETransitionState.MovingIn || m_MissionStatus.State == ETransitionState.IsShowing)
                {
                    EObstacleType type = obstacle.ObstacleType;
                    EMissionTarget temp = m_ActiveMission.target;
                    bool decrease = false;
                    switch (temp)
                    {
                        case EMissionTarget.Car:            decrease = (type == EObstacleType.Car);             break;
                        case EMissionTarget.Copter:         decrease = (type == EObstacleType.Copter);          break;
                        case EMissionTarget.Chaser:         decrease = (type == EObstacleType.Chaser);          break;
                        case EMissionTarget.Interceptor:    decrease = (type == EObstacleType.Interceptor);     break;
                        case EMissionTarget.Train:
                            {
                                if (type == EObstacleType.Train)
                                {
                                    // The cast holds because only obstacles of type Train reach
                                    // this branch. A train counts only when the EnemyManager check
                                    // for its token returns false, using the back check for a
                                    // reversed train and the front check otherwise.
                                    Train trainObs = (Train)obstacle;
                                    uint token = trainObs.TrainToken;
                                    if(trainObs.ReverseTrain == true)
                                    {
                                        if (Game.EnemyManager.IsBackTrainTokenAlive(trainObs, token) == false)
                                        {
                                            decrease = true;
                                        }
                                    }
                                    else
                                    {
                                        if (Game.EnemyManager.IsFronTrainTokenAlive(trainObs, token) == false)
                                        {
                                            decrease = true;
                                        }
                                    }
                                }
                            }
                            break;
                    }

                    if (decrease == true)
                    {
                        m_MissionStatus.DecreaseCount();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collect missions count down by the orbs picked up, rounded half away from zero, so 2.5 orbs
    /// count as 3. No-collect orb missions fail on any orb that did not come from an enemy.
    /// </summary>
    public void OrbCollected(float orbs, bool enemySource)
    {
        if (m_CurrentState == EMissionState.OnGoing)
        {
            if (m_ActiveMission.target == EMissionTarget.Orb)
            {
                if (m_MissionStatus.State == ETransitionState.MovingIn || m_MissionStatus.State == ETransitionState.IsShowing)
                {
                    if (m_ActiveMission.type == EMissionType.Collect)
                    {
                        int orbInteger = (int)Math.Round(orbs, 0, MidpointRounding.AwayFromZero);
                        m_MissionStatus.DecreaseCount(orbInteger);
                    }
                    else if (m_ActiveMission.type == EMissionType.NoCollect)
                    {
                        // Orbs that come from enemies do not fail a no-collect mission.
                        if (enemySource == false)
                        {
                            SwitchState(EMissionState.Failed);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the mission's chosen consumable matters. Collecting it counts one for collect missions
    /// and fails no-collect missions.
    /// </summary>
    public void PowerUpCollected(EConsumableType powerUp)
    {
        if (m_CurrentState == EMissionState.OnGoing)
        {
            if (m_ActiveMission.target == EMissionTarget.Powerup)
            {
                if (m_ActiveMission.powerUp == powerUp)
                {
                    if (m_MissionStatus.State == ETransitionState.MovingIn || m_MissionStatus.State == ETransitionState.IsShowing)
                    {
                        if (m_ActiveMission.type == EMissionType.Collect)
                        {
                            m_MissionStatus.DecreaseCount();
                        }
                        else if (m_ActiveMission.type == EMissionType.NoCollect)
                        {
                            SwitchState(EMissionState.Failed);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Using the chosen consumable counts one for use missions and fails no-use missions.
    /// </summary>
    public void PowerUpUsed(EConsumableType powerUp)
    {
        if (m_CurrentState == EMissionState.OnGoing)
        {
            if (m_ActiveMission.target == EMissionTarget.Powerup)
            {
                if (m_ActiveMission.powerUp == powerUp)
                {
                    if (m_MissionStatus.State == ETransitionState.MovingIn || m_MissionStatus.State == ETransitionState.IsShowing)
                    {
                        if (m_ActiveMission.type == EMissionType.Use)
                        {
                            m_MissionStatus.DecreaseCount();
                        }
                        else if (m_ActiveMission.type == EMissionType.NoUse)
                        {
                            SwitchState(EMissionState.Failed);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reported dodges of cars and trains count for matching dodge missions. This handler checks
    /// the status panel's transition state and the active mission, not m_CurrentState.
    /// </summary>
    public void EnemyDodged(EObstacleType type)
    {
        if (m_ActiveMission.type == EMissionType.Dodge)
        {
            if (m_MissionStatus.State == ETransitionState.MovingIn || m_MissionStatus.State == ETransitionState.IsShowing)
            {
                if (m_ActiveMission.target == EMissionTarget.Car)
                {
                    if (type == EObstacleType.Car)
                    {
                        m_MissionStatus.DecreaseCount();
                    }
                }
                else if (m_ActiveMission.target == EMissionTarget.Train)
                {
                    if (type == EObstacleType.Train)
                    {
                        m_MissionStatus.DecreaseCount();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts dodged chasers and interceptors. Each enemy counts once, because DangerDodged is set
    /// as it is counted and later frames skip it.
    /// </summary>
    private void UpdateDodgeTargets()
    {
        if (m_ActiveMission.type == EMissionType.Dodge)
        {
            if (m_MissionStatus.State == ETransitionState.MovingIn || m_MissionStatus.State == ETransitionState.IsShowing)
            {
                if (m_ActiveMission.target == EMissionTarget.Chaser)
                {
                    List<Chaser> chasers = Game.EnemyManager.ActiveChasers;
                    foreach(Chaser chaser in chasers)
                    {
                        if (chaser.DangerDodged == false)
                        {
                            Chaser.EState state = chaser.State;
                            if(state == Chaser.EState.Strike)
                            {
                                // A striking chaser counts once its y position falls below 10.
                                if (chaser.MyTransform.position.y < 10.0f)
                                {
                                    chaser.DangerDodged = true;
                                    m_MissionStatus.DecreaseCount();
                                }
                            }
                        }
                    }
                }
                else if(m_ActiveMission.target == EMissionTarget.Interceptor)
                {
                    List<Interceptor> interceptors = Game.EnemyManager.ActiveInterceptors;
                    foreach (Interceptor interceptor in interceptors)
                    {
                        if (interceptor.DangerDodged == false)
                        {
                            Interceptor.EState state = interceptor.State;
                            // An interceptor counts as dodged when it reaches its Exit state.
                            if (state == Interceptor.EState.Exit)
                            {
                                interceptor.DangerDodged = true;
                                m_MissionStatus.DecreaseCount();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the shared banners and the head stripes of the active difficulty. The Count checks
    /// guard lists whose stripes have already been dropped.
    /// </summary>
    private void HideStripeText()
    {
        if (stripeMissionIncoming.IsShowing() == true)
        {
            stripeMissionIncoming.HideStripe();
        }

        if (stripeMissionCompleted.IsShowing())
        {
            stripeMissionCompleted.HideStripe();
        }

        if (stripeMissionFailed.IsShowing())
        {
            stripeMissionFailed.HideStripe();
        }

        // Only the active difficulty's lists are checked, because SwitchState shows stripes from
        // those lists alone.
        switch (m_ActiveDifficulty)
        {
            case EDifficulty.Easy:
                {
                    if (m_EasyMissionDetailStripe1.Count > 0 && m_EasyMissionDetailStripe1[0].IsShowing())
                    {
                        m_EasyMissionDetailStripe1[0].HideStripe();
                    }
                    if (m_EasyMissionDetailStripe2.Count > 0 && m_EasyMissionDetailStripe2[0].IsShowing())
                    {
                        m_EasyMissionDetailStripe2[0].HideStripe();
                    }
                    if (m_EasyMissionRewardStripe.Count > 0 && m_EasyMissionRewardStripe[0].IsShowing())
                    {
                        m_EasyMissionRewardStripe[0].HideStripe();
                    }
                }
                break;
            case EDifficulty.Normal:
                {
                    if (m_NormalMissionDetailStripe1.Count > 0 && m_NormalMissionDetailStripe1[0].IsShowing())
                    {
                        m_NormalMissionDetailStripe1[0].HideStripe();
                    }
                    if (m_NormalMissionDetailStripe2.Count > 0 && m_NormalMissionDetailStripe2[0].IsShowing())
                    {
                        m_NormalMissionDetailStripe2[0].HideStripe();
                    }
                    if (m_NormalMissionRewardStripe.Count > 0 && m_NormalMissionRewardStripe[0].IsShowing())
                    {
                        m_NormalMissionRewardStripe[0].HideStripe();
                    }
                }
                break;
            case EDifficulty.Hard:
                {
                    if (m_HardMissionDetailStripe1.Count > 0 && m_HardMissionDetailStripe1[0].IsShowing())
                    {
                        m_HardMissionDetailStripe1[0].HideStripe();
                    }
                    if (m_HardMissionDetailStripe2.Count > 0 && m_HardMissionDetailStripe2[0].IsShowing())
                    {
                        m_HardMissionDetailStripe2[0].HideStripe();
                    }
                    if (m_HardMissionRewardStripe.Count > 0 && m_HardMissionRewardStripe[0].IsShowing())
                    {
                        m_HardMissionRewardStripe[0].HideStripe();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Gates for Update. The loop is blocked by promo mode, level-time debugging, a missing game or
    /// level, a pause, any level state other than LevelProgress, and the level being close to its
    /// level mark.
    /// </summary>
    private bool CanUpdate()
    {
        if (Tuner.PromoMode == true)
        {
            return false;
        }

        if (Tuner.DebugLevelTime == true)
        {
            return false;
        }

        if (Game.Instance == null || Game.Level == null)
        {
            return false;
        }

        if (Game.Paused == true)
        {
            return false;
        }

        ELevelState state = Game.Level.LevelState;
        if (state != ELevelState.LevelProgress)
        {
            return false;
        }

        if (Game.Level.CloseToLevelMark() == true)
        {
            return false;
        }

        return true;
    }
}
