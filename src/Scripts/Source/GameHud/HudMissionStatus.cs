/*
 * Shows the current mission in a sliding HUD panel: an action word, a target icon, a forbid sign
 * for NoCollect and NoUse, the reward with an orb icon, and a counter of what is left. Open is a
 * coroutine that waits while IconUtils is busy, fills all of this from a Mission, records where
 * the player was, and fades the panel in. After that the count falls in one of two ways. For
 * Distance, NoCollect and NoUse it falls each frame with the distance traveled since Open; for
 * other types it falls through DecreaseCount calls. Reaching zero sets IsCompleted.
 */
using UnityEngine;
using System.Collections;

public class HudMissionStatus : SliderElement
{
    [SerializeField]
    private GameObject parentTargetIcon;

    [SerializeField]
    private GameObject parentForbidIcon;
    [SerializeField]
    private GameObject iconOrb;
    [SerializeField]
    private GameObject iconCar;
    [SerializeField]
    private GameObject iconCopter;
    [SerializeField]
    private GameObject iconChaser;
    [SerializeField]
    private GameObject iconInterceptor;
    [SerializeField]
    private GameObject iconTrain;
    [SerializeField]
    private GameObject iconBomb;
    [SerializeField]
    private GameObject iconBoost;
    [SerializeField]
    private GameObject iconDrone;
    [SerializeField]
    private GameObject iconMagnet;
    [SerializeField]
    private GameObject iconMultiplier;
    [SerializeField]
    private GameObject iconShield;

    [SerializeField]
    private GameObject iconRewardOrb;
    [SerializeField]
    private GameObject iconForbidSign;
    [SerializeField]
    private tk2dTextMesh textAction;
    [SerializeField]
    private HudCounter counterCenter;
    [SerializeField]
    private HudCounter counterSide;
    [SerializeField]
    private tk2dTextMesh textReward;

    private EMissionType m_MissionType;
    private int m_PlayerStartDistance;

    private GameObject[] m_ObjectDistanceCenter;
    private GameObject[] m_ObjectDistanceSide;


    /// <summary>
    /// Remaining count. For distance-counted missions it holds the original distance, and Update
    /// derives what is left.
    /// </summary>
    private int m_Count;

    /// <summary>
    /// Set when the remaining count reaches zero; only Open clears it.
    /// </summary>
    private bool m_Completed;

    public bool IsCompleted
    {
        get { return m_Completed; }
    }

    /// <summary>
    /// Every target icon is moved to the origin of parentTargetIcon, so whichever one Open
    /// activates appears in the same spot.
    /// </summary>
    protected override void Start()
    {
        iconOrb.transform.parent = parentTargetIcon.transform;
        iconOrb.transform.localPosition = Vector3.zero;
        iconCar.transform.parent = parentTargetIcon.transform;
        iconCar.transform.localPosition = Vector3.zero;
        iconCopter.transform.parent = parentTargetIcon.transform;
        iconCopter.transform.localPosition = Vector3.zero;
        iconChaser.transform.parent = parentTargetIcon.transform;
        iconChaser.transform.localPosition = Vector3.zero;
        iconInterceptor.transform.parent = parentTargetIcon.transform;
        iconInterceptor.transform.localPosition = Vector3.zero;
        iconTrain.transform.parent = parentTargetIcon.transform;
        iconTrain.transform.localPosition = Vector3.zero;
        iconBomb.transform.parent = parentTargetIcon.transform;
        iconBomb.transform.localPosition = Vector3.zero;
        iconBoost.transform.parent = parentTargetIcon.transform;
        iconBoost.transform.localPosition = Vector3.zero;
        iconDrone.transform.parent = parentTargetIcon.transform;
        iconDrone.transform.localPosition = Vector3.zero;
        iconMagnet.transform.parent = parentTargetIcon.transform;
        iconMagnet.transform.localPosition = Vector3.zero;
        iconMultiplier.transform.parent = parentTargetIcon.transform;
        iconMultiplier.transform.localPosition = Vector3.zero;
        iconShield.transform.parent = parentTargetIcon.transform;
        iconShield.transform.localPosition = Vector3.zero;

        iconForbidSign.transform.parent = parentForbidIcon.transform;
        iconForbidSign.transform.localPosition = Vector3.zero;

        base.Start();
    }

    protected override void Update()
    {
        if (Visible)
        {
            switch (m_MissionType)
            {
                // For these types the count is a distance, measured from where the player was when
                // Open ran.
                case EMissionType.NoUse:
                case EMissionType.Distance:
                case EMissionType.NoCollect:
                    // Example: a count of 500 with Open at 1200 and the player now at 1450 gives
                    // 250 left. Past 1700 it stays at 0 and the mission is completed.
                    int traveledDistance = Game.Level.TraveledDistance - m_PlayerStartDistance;
                    int center = m_Count - traveledDistance;
                    if (center < 0)
                    {
                        center = 0;
                    }
                    UpdateValue(center);

                    if (center == 0)
                    {
                        m_Completed = true;
                    }
                    break;
            }
        }

        base.Update();
    }

    /// <summary>
    /// Does nothing once the count is zero, so completion is set only once and the counter never
    /// goes negative.
    /// </summary>
    public void DecreaseCount()
    {
        if (m_Count > 0)
        {
            m_Count--;
            UpdateValue(m_Count);

            if (m_Count == 0)
            {
                m_Completed = true;
            }
        }
    }

    public void DecreaseCount(int decrease)
    {
        if (m_Count > 0)
        {
            // Example: 3 left and a decrease of 5 clamp to 0, which completes the mission.
            m_Count -= decrease;

            if (m_Count < 0)
            {
                m_Count = 0;
            }

            UpdateValue(m_Count);

            if (m_Count == 0)
            {
                m_Completed = true;
            }
        }
    }

    public IEnumerator Open(Mission mission)
    {
        // Cleared before waiting, so IsCompleted reads false during the whole setup.
        m_Completed = false;
        // Waits in fixed-update steps while IconUtils is busy, both before and after the reward
        // icon is placed.
        while (IconUtils.IsActive)
        {
            yield return new WaitForFixedUpdate();
        }

        textReward.text = mission.reward.ToString();
        IconUtils.SetTextWithIcon(textReward, iconRewardOrb, TextAlign.ScreenCenter);

        while (IconUtils.IsActive)
        {
            yield return new WaitForFixedUpdate();
        }

        EMissionType type = mission.type;
        EMissionTarget target = mission.target;
        int count = mission.count;
        
        m_MissionType = type;
        m_Count = count;

        string actionText = string.Empty;
        switch (type)
        {
            case EMissionType.Collect:
                actionText = TextData.GetText("TID_COLLECT");
                break;
            case EMissionType.Use:
                actionText = TextData.GetText("TID_USE");
                break;
            case EMissionType.Distance:
                actionText = TextData.GetText("TID_TRAVEL");
                break;
            case EMissionType.Dodge:
                actionText = TextData.GetText("TID_DODGE");
                break;
            case EMissionType.Kill:
                actionText = TextData.GetText("TID_DESTROY");
                break;
            case EMissionType.NoCollect:
                actionText = TextData.GetText("TID_NO_COLLECT");
                break;
            case EMissionType.NoUse:
                actionText = TextData.GetText("TID_NO_USE");
                break;
        }

        textAction.text = actionText;

        // Start point for the distance countdown in Update.
        m_PlayerStartDistance = Game.Level.TraveledDistance;

        // Distance missions use the center counter and all others use the side one. The counter
        // must be active before UpdateValue, which picks a counter by its active state.
        HideCounters();
        switch (type)
        {
            case EMissionType.Distance:
                counterCenter.gameObject.SetActive(true);
                break;
            default:
                counterSide.gameObject.SetActive(true);
                break;
        }
        UpdateValue(count);
        
        // All icons are hidden first, so only this mission's target and, for NoCollect and NoUse,
        // the forbid sign remain. A target with no case below shows no icon.
        HideIcons();
        if (type == EMissionType.NoCollect || type == EMissionType.NoUse)
        {
            iconForbidSign.SetActive(true);
        }

        switch (target)
        {
            case EMissionTarget.Car:
                iconCar.SetActive(true);
                break;
            case EMissionTarget.Chaser:
                iconChaser.SetActive(true);
                break;
            case EMissionTarget.Copter:
                iconCopter.SetActive(true);
                break;
            case EMissionTarget.Interceptor:
                iconInterceptor.SetActive(true);
                break;
            case EMissionTarget.Orb:
                iconOrb.SetActive(true);
                break;
            case EMissionTarget.Train:
                iconTrain.SetActive(true);
                break;
            case EMissionTarget.Powerup:
                EConsumableType consumable = mission.powerUp;
                switch(consumable)
                {
                    case EConsumableType.Bomb:
                        iconBomb.SetActive(true);
                        break;
                    case EConsumableType.Boost:
                        iconBoost.SetActive(true);
                        break;
                    case EConsumableType.Drone:
                        iconDrone.SetActive(true);
                        break;
                    case EConsumableType.Magnet:
                        iconMagnet.SetActive(true);
                        break;
                    case EConsumableType.Multiplier:
                        iconMultiplier.SetActive(true);
                        break;
                    case EConsumableType.Shield:
                        iconShield.SetActive(true);
                        break;
                }
                break;
        }

        SetFade(true, false);
    }

    private void HideIcons()
    {
        iconOrb.SetActive(false);
        iconCar.SetActive(false);
        iconCopter.SetActive(false);
        iconChaser.SetActive(false);
        iconInterceptor.SetActive(false);
        iconTrain.SetActive(false);
        iconBomb.SetActive(false);
        iconBoost.SetActive(false);
        iconDrone.SetActive(false);
        iconMagnet.SetActive(false);
        iconMultiplier.SetActive(false);
        iconShield.SetActive(false);
        iconForbidSign.SetActive(false);
    }

    private void HideCounters()
    {
        counterCenter.gameObject.SetActive(false);
        counterSide.gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes to whichever counter is active, preferring the center one. The side counter pulses
    /// with ShowScale only when its SetValue returns true, the value is above zero and the mission
    /// is not a Distance, NoCollect or NoUse mission.
    /// </summary>
    private void UpdateValue(int value)
    {
        if (counterCenter.gameObject.activeSelf)
        {
            counterCenter.SetValue(value);
        }
        else
        {
            if (counterSide.gameObject.activeSelf && counterSide.SetValue(value))
            {
                if (value > 0
                    && m_MissionType != EMissionType.Distance
                    && m_MissionType != EMissionType.NoCollect
                    && m_MissionType != EMissionType.NoUse)
                {
                    counterSide.ShowScale();
                }
            }
        }
    }
}
