/*
 * Drives one social distance marker on the game HUD. It shows either the player's own traveled
 * distance and medal, or the distance left to a friend's score, picked from the shared
 * distanceGroup as the closest or best friend. Activate builds the medal sprites, and
 * SwitchState(Active) loads the profile through SetProfile. Each frame Update advances the fade
 * and, for friend markers, watches the countdown that UpdateDistance keeps. When that countdown
 * hits zero the marker sparkles for about two seconds and updates the player's medal, then goes
 * Invalid (Best) or re-activates to pick the next friend (Closest). UpdateFade sets the alpha of
 * every part from one shared timer.
 */
using UnityEngine;
using System.Linq;
using static SocialNetworking;

public class HudDistanceSocial : HudDistanceBase
{
    [SerializeField]
    private tk2dSpriteCollectionData spriteAtlas;
    [SerializeField]
    private tk2dClippedSprite background;
    [SerializeField]
    private GameObject iconEmpty;
    [SerializeField]
    private GameObject iconItem;
    [SerializeField]
    private GameObject iconMedal;
    [SerializeField]
    private GameObject parentSparkles;

    /// <summary>
    /// Sprite object built from the friend's profile texture. It is null while the iconEmpty
    /// placeholder is shown, and UpdateFade uses that to choose which sprite to fade.
    /// </summary>
    private GameObject m_ProfileObject;
    private tk2dSprite m_ProfileSprite;
    private tk2dSprite m_ProfileEmptySprite;
    /// <summary>
    /// Three medal objects, where index i shows rank i + 1. InitMedalIcons builds them once, and
    /// Clear sets this back to null so the next Activate rebuilds them.
    /// </summary>
    private GameObject[] m_MedalObjects;
    private tk2dSprite[] m_MedalSprites;
    /// <summary>
    /// Medal sprite currently shown and faded with the rest. It keeps its last value when
    /// SetMedalIcon gets a rank outside 1 to 3.
    /// </summary>
    private tk2dSprite m_MedalSprite;

    /// <summary>
    /// Friend's distance when the profile was set; UpdateDistance subtracts the player's traveled
    /// distance from it.
    /// </summary>
    private int m_StartDistance;
    /// <summary>
    /// For Player markers this is the traveled distance; for friend markers it is the distance
    /// still left, never below zero.
    /// </summary>
    private int m_CurrentDistance;

    /// <summary>
    /// Sparkling lasts at least this long, while the marker blinks every SPARKLE_TIME seconds.
    /// </summary>
    private static float STATE_TIME_SPARKLE = 2.0f;
    private float m_StateTimer;
    private static float SPARKLE_TIME = 0.1f;
    private float m_SparkleTimer;
    /// <summary>
    /// True during the blink phase in which the marker was moved to the hidden layer.
    /// </summary>
    private bool m_Sparkle;

    private bool m_FadeIn;
    private bool m_FadeOut;
    /// <summary>
    /// Fade length taken from Tuner.HudFadeTime. m_FadeTimer runs between 0 and this value, and
    /// their ratio gives the alpha.
    /// </summary>
    private float m_FadeTime;
    private float m_FadeTimer;

    /// <summary>
    /// Only the x components are used, so the lerp yields a single alpha going from 0 to 1.
    /// </summary>
    private Vector3 m_AlphaStart;
    private Vector3 m_AlphaGoal;

    private FriendDistanceData m_Data;

    /// <summary>
    /// Id of the friend in m_Data, which Init creates and SetProfile replaces for Closest and Best
    /// markers.
    /// </summary>
    public string Id
    {
        get
        {
            return m_Data.id;
        }
    }

    public override void Activate()
    {
        // Medal sprites are built first because SetMedalIcon indexes m_MedalObjects without a null
        // check.
        InitMedalIcons();

        // Clearing both flags stops any running fade, so alphas stay as they are until SetFade
        // starts a new one.
        m_FadeIn = false;
        m_FadeOut = false;
        m_FadeTimer = 0.0f;

        base.Activate();
    }

    public override void Hide()
    {
        // Immediate fade-out: alpha drops to zero in this frame and the sparkles go to the hidden
        // layer.
        SetFade(false, true);
    }

    public override void Init()
    {
        // This setup runs only when m_Init is already true, and it runs ahead of base.Init.
        if (m_Init)
        {
            m_Data = new FriendDistanceData();

            m_AlphaStart = new Vector3();
            m_AlphaGoal = new Vector3();
            m_AlphaStart.x = 0.0f;
            m_AlphaGoal.x = 1.0f;
            m_FadeTime = Tuner.HudFadeTime;
        }

        base.Init();
    }

    public override void Clear()
    {
        if (m_ProfileObject != null)
        {
            Destroy(m_ProfileObject);
        }

        // Nulling m_MedalObjects after destroying them lets InitMedalIcons build a fresh set on
        // the next Activate.
        if (m_MedalObjects != null)
        {
            for (int i = 0; i < m_MedalObjects.Length; ++i)
            {
                Destroy(m_MedalObjects[i]);
            }

            m_MedalObjects = null;
        }

        base.Clear();
    }

    /// <summary>
    /// A fade-in starts the timer at 0 and counts up; a fade-out starts it at m_FadeTime and counts
    /// down. With immediate set, the UpdateFade call at the end jumps straight to the final value,
    /// so the change shows in the same frame.
    /// </summary>
    public void SetFade(bool fadeIn, bool immediate)
    {
        if (fadeIn)
        {
            m_FadeIn = true;
            m_FadeOut = false;
            m_FadeTimer = 0;
        }
        else
        {
            m_FadeIn = false;
            m_FadeOut = true;
            m_FadeTimer = m_FadeTime;

            // Only an immediate fade-out hides the sparkles; a gradual one leaves their layer
            // alone.
            if (immediate == true && parentSparkles != null)
            {
                LayerUtils.SetLayerRecursively(parentSparkles, LayerUtils.LAYER_NAME_HIDDEN);
            }
        }

        UpdateFade(immediate);
    }

    protected override bool Update()
    {
        // When base.Update returns false, neither the fade nor the state logic advances in this
        // frame.
        if (!base.Update())
        {
            return false;
        }

        UpdateFade(false);

        switch (distanceType)
        {
            case EDistanceType.Closest:
            case EDistanceType.Best:
            {
                switch(m_State)
                {
                    case EDistanceState.Active:
                    {
                        // Zero means the player has reached the friend's distance. UpdateDistance
                        // clamps an overshoot to zero, so this also fires when the player passes
                        // it within one frame. The traveled distance is handed to the group as the
                        // player's best before sparkling starts.
                        if (m_CurrentDistance == 0)
                        {
                            int traveledDistance = Game.Level.TraveledDistance;
                            distanceGroup.PlayerBestDistance = traveledDistance;

                            SwitchState(EDistanceState.Sparkling);
                        }

                        break;
                    }
                    case EDistanceState.Sparkling:
                    {
                        m_StateTimer -= Time.deltaTime;
                        m_SparkleTimer -= Time.deltaTime;

                        // Sparkling ends only after STATE_TIME_SPARKLE has run out, a blink step
                        // has elapsed and the marker is in its hidden phase. Until then each
                        // elapsed SPARKLE_TIME flips the phase, so at 0.1 s per step over 2 s the
                        // marker hides about ten times.
                        if (m_StateTimer <= 0 && m_SparkleTimer <= 0 && m_Sparkle)
                        {
                            if (distanceType == EDistanceType.Best)
                            {
                                SwitchState(EDistanceState.Invalid);
                            }
                            else
                            {
                                // A Closest marker re-activates to look for the next friend, and
                                // the group switches the Player marker's state.
                                Activate();
                                distanceGroup.SwitchState(EDistanceType.Player, true);
                            }

                            // In both outcomes the group resets its shown distance.
                            distanceGroup.ResetShownDistance();
                        }
                        else if (m_SparkleTimer <= 0)
                        {
                            m_SparkleTimer = SPARKLE_TIME;

                            m_Sparkle = !m_Sparkle;

                            if (m_Sparkle)
                            {
                                LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);
                                counter.Hide();
                            }
                            else
                            {
                                LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HUD);
                                counter.Show();
                            }
                        }

                        break;
                    }
                }

                break;
            }
        }

        return true;
    }

    private void UpdateFade(bool immediate)
    {
        UpdateFade(true, immediate);
    }

    private void UpdateFade(bool progress, bool immediate)
    {
        // Does nothing when no fade is running, so the alphas keep their last values.
        if (m_FadeIn || m_FadeOut)
        {
            if (m_FadeIn)
            {
                // With progress false the timer is not moved and the fade is not finished; the
                // current alpha is only reapplied, as SetMedalIcon does for a newly shown medal.
                if (progress == true)
                {
                    if (immediate == true)
                    {
                        m_FadeTimer = m_FadeTime;
                    }
                    else
                    {
                        m_FadeTimer += Time.deltaTime;
                        // Clamping to exactly m_FadeTime, and to 0 on fade-out, is what lets the
                        // equality tests below end the fade.
                        if (m_FadeTimer > m_FadeTime)
                        {
                            m_FadeTimer = m_FadeTime;
                        }
                    }
                }
            }
            else if (progress == true)
            {
                if (immediate == true)
                {
                    m_FadeTimer = 0;
                }
                else
                {
                    m_FadeTimer -= Time.deltaTime;
                    if (m_FadeTimer < 0)
                    {
                        m_FadeTimer = 0;
                    }
                }
            }

            // Example: with a fade time of 0.5 and a timer of 0.25, lerp is 0.5. Since only x goes
            // from 0 to 1, alpha.x is also 0.5.
            float lerp = m_FadeTimer / m_FadeTime;
            Vector3 alpha = Vector3.Lerp(m_AlphaStart, m_AlphaGoal, lerp);

            Color newColor = background.color;
            // The background peaks at 0.784 of full alpha, so at alpha.x 0.5 it gets about 0.39.
            newColor.a = alpha.x * 0.784f; // from 200 to 255 range
            background.color = newColor;

            if (m_ProfileObject != null)
            {
                newColor = m_ProfileSprite.color;
                newColor.a = alpha.x;
                m_ProfileSprite.color = newColor;
            }
            else
            {
                // The placeholder sprite is fetched lazily, since SetProfileIcon may not have
                // cached it yet.
                if (m_ProfileEmptySprite == null)
                {
                    m_ProfileEmptySprite = iconEmpty.GetComponent<tk2dSprite>();
                }

                newColor = m_ProfileEmptySprite.color;
                newColor.a = alpha.x;
                m_ProfileEmptySprite.color = newColor;
            }

            if (m_MedalSprite != null)
            {
                newColor = m_MedalSprite.color;
                newColor.a = alpha.x;
                m_MedalSprite.color = newColor;
            }

            newColor = textMeters.color;
            newColor.a = alpha.x;
            textMeters.color = newColor;

            counter.SetAlpha(alpha.x);

            if (progress == true)
            {
                // Exact float comparison works here because the timer was clamped to these exact
                // values above.
                if ((m_FadeIn && m_FadeTimer == m_FadeTime) ||
                    (m_FadeOut && m_FadeTimer == 0.0f))
                {
                    m_FadeIn = false;
                    m_FadeOut = false;
                }
            }
        }
    }

    protected override bool UpdateDistance()
    {
        if (!base.UpdateDistance())
        {
            return false;
        }

        switch(distanceType)
        {
            case EDistanceType.Player:
            {
                m_CurrentDistance = Game.Level.TraveledDistance;
                break;
            }
            case EDistanceType.Closest:
            case EDistanceType.Best:
            {
                // While sparkling, the friend counter is pinned to zero.
                if (m_State == EDistanceState.Sparkling)
                {
                    m_CurrentDistance = 0;
                }
                else
                {
                    int traveledDistance = Game.Level.TraveledDistance;
                    // Example: a friend at 1500 with 1200 traveled leaves 300. With 1600 traveled
                    // the result is -100, which is clamped to 0, and Update reads that as reaching
                    // the friend.
                    m_CurrentDistance = m_StartDistance - traveledDistance;
                    if (m_CurrentDistance < 0)
                    {
                        m_CurrentDistance = 0;
                    }
                }
                break;
            }
        }

        counter.SetValue(m_CurrentDistance);

        return true;
    }

    protected override void SwitchState(EDistanceState state)
    {
        // The base state change comes first. Every state change then stops the blinking and hides
        // the sparkles before the new state may show them again.
        base.SwitchState(state);

        m_Sparkle = false;

        if (parentSparkles != null)
        {
            LayerUtils.SetLayerRecursively(parentSparkles, LayerUtils.LAYER_NAME_HIDDEN);
        }

        switch(state)
        {
            case EDistanceState.Active:
            {
                // A failed profile load (no closest friend, or the same friend as the other
                // marker) turns the marker Invalid. Returning at once skips the rest of this call
                // after the nested SwitchState.
                if (!SetProfile())
                {
                    SwitchState(EDistanceState.Invalid);
                    return;
                }

                break;
            }
            case EDistanceState.Sparkling:
            {
                m_StateTimer = STATE_TIME_SPARKLE;
                m_SparkleTimer = SPARKLE_TIME;

                // IncreasePlayerRank runs before PlayerRankUp is read below.
                distanceGroup.SwitchState(distanceType);

                distanceGroup.IncreasePlayerRank();

                FacebookUser player = MonoBehaviourSingletonPersistent<SocialNetworking>.Instance.facebookMe;
                FriendDistanceData data = distanceGroup.GetData(player.id);
                HudDistanceSocial distanceView = distanceGroup.PlayerDistance;
                // The Player marker's medal uses the stored ranking minus PlayerRankUp. For
                // example, ranking 5 and PlayerRankUp 2 give 3, which is the third medal; results
                // outside 1 to 3 show no medal.
                int rank = data.ranking - distanceGroup.PlayerRankUp;
                distanceView.SetMedalIcon(rank);

                if (parentSparkles != null)
                {
                    LayerUtils.SetLayerRecursively(parentSparkles, LayerUtils.LAYER_NAME_HUD);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Loads what the marker shows and its start distance, and returns false so SwitchState marks
    /// the marker Invalid. Player markers always return true, and types other than Player, Closest
    /// and Best return false.
    /// </summary>
    private bool SetProfile()
    {
        m_StartDistance = 0;
        m_CurrentDistance = 0;

        if (distanceType == EDistanceType.Player)
        {
            // The profile image and medal need a connection, a leaderboard group and a Facebook
            // login. Otherwise the placeholder is shown, and rank -1 hides every medal.
            if (ConnectionTester.Connection == true && distanceGroup.IsLeaderboard() == true && FB.IsLoggedIn)
            {
                FacebookUser player = MonoBehaviourSingletonPersistent<SocialNetworking>.Instance.facebookMe;
                FriendDistanceData data = distanceGroup.GetData(player.id);
                SetProfileIcon(data.profileImage);
                int rank = data.ranking - distanceGroup.PlayerRankUp;
                SetMedalIcon(rank);
            }
            else
            {
                SetProfileIcon(null);
                SetMedalIcon(-1);
            }

            UpdateDistance();

            return true;
        }
        else
        {
            switch(distanceType)
            {
                case EDistanceType.Closest:
                {
                    if (distanceGroup.GetClosestData())
                    {
                        m_Data = distanceGroup.NextClosestFriend;
                    }
                    else
                    {
                        return false;
                    }

                    break;
                }
                case EDistanceType.Best:
                {
                    m_Data = distanceGroup.GetBestData();
                    break;
                }
            }

            // Closest and Best markers must show different friends. Each compares its pick with
            // the other marker's Id and fails on a match, so one friend never appears on both.
            bool differentProfiles = false;
            switch(distanceType)
            {
                case EDistanceType.Closest:
                {
                    if (m_Data.id != distanceGroup.BestDistance.Id)
                    {
                        differentProfiles = true;
                    }
                    break;
                }
                case EDistanceType.Best:
                {
                    if (m_Data.id != distanceGroup.ClosestDistance.Id)
                    {
                        differentProfiles = true;
                    }
                    break;
                }
            }

            if (differentProfiles == true)
            {
                // Start and current distance both begin at the friend's distance, and
                // UpdateDistance then subtracts what the player has already traveled.
                m_StartDistance = m_Data.distance;
                m_CurrentDistance = m_Data.distance;

                SetProfileIcon(m_Data.profileImage);
                SetMedalIcon(m_Data.ranking);
                UpdateDistance();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Replaces the profile sprite by destroying the old one. A null texture shows the iconEmpty
    /// placeholder instead and caches its sprite for fading.
    /// </summary>
    private void SetProfileIcon(Texture2D texture)
    {
        if (m_ProfileObject != null)
        {
            Destroy(m_ProfileObject);
        }

        iconEmpty.SetActive(false);

        if (texture == null)
        {
            iconEmpty.SetActive(true);

            if (m_ProfileEmptySprite == null)
            {
                m_ProfileEmptySprite = iconEmpty.GetComponent<tk2dSprite>();
            }

            return;
        }

        tk2dSpriteCollectionSize collectionSize = tk2dSpriteCollectionSize.Explicit(100, 1024);
        // The sprite covers the whole texture with its anchor at the centre. It then sits under
        // iconItem at 0.1 along negative z, scaled to 0.38, on the HUD layer.
        m_ProfileObject = tk2dSprite.CreateFromTexture(texture, collectionSize, new Rect(0, 0, texture.width, texture.height), new Vector2(texture.width / 2f, texture.height / 2f));
        m_ProfileObject.transform.parent = iconItem.transform;
        m_ProfileObject.transform.localPosition = Vector3.zero;
        m_ProfileObject.transform.localPosition += Vector3.back * 0.1f;
        m_ProfileObject.transform.localScale *= 0.38f;
        m_ProfileObject.name = "friend_distance_icon";
        m_ProfileObject.layer = LayerUtils.LAYER_ID_HUD;

        // Cached so UpdateFade can fade the profile picture.
        m_ProfileSprite = m_ProfileObject.GetComponent<tk2dSprite>();
    }

    /// <summary>
    /// Builds the three medal sprites only when m_MedalObjects is null, so repeated Activate calls
    /// reuse the existing set.
    /// </summary>
    private void InitMedalIcons()
    {
        if (m_MedalObjects == null)
        {
            tk2dSpriteCollectionData atlas = spriteAtlas;

            int numObjects = 3;
            m_MedalObjects = new GameObject[numObjects];
            m_MedalSprites = new tk2dSprite[numObjects];
            for (int i = 0; i < numObjects; ++i)
            {
                int id = i + 1;
                string spriteName = string.Empty;
                switch(id)
                {
                    case 1:
                    {
                        spriteName = "distance_position_1";
                        break;
                    }
                    case 2:
                    {
                        spriteName = "distance_position_2";
                        break;
                    }
                    case 3:
                    {
                        spriteName = "distance_position_3";
                        break;
                    }
                }

                // Each medal is placed at iconMedal's origin, so they overlap and SetMedalIcon
                // shows only one of them.
                m_MedalObjects[i] = new GameObject();
                m_MedalObjects[i].transform.parent = iconMedal.transform;
                m_MedalObjects[i].transform.localPosition = Vector3.zero;
                m_MedalObjects[i].transform.localScale = Vector3.one;
                m_MedalObjects[i].name = spriteName;
                m_MedalObjects[i].layer = LayerUtils.LAYER_ID_HUD;

                tk2dSprite sprite = m_MedalObjects[i].AddComponent<tk2dSprite>();
                sprite.SetSprite(atlas, atlas.GetSpriteIdByName(spriteName));
                sprite.Build();
                sprite.scale = new Vector3(1f, 1f, 1f);

                m_MedalSprites[i] = sprite;
            }
        }
    }

    /// <summary>
    /// Hides every medal, then shows the one for ranking 1 to 3 at index ranking - 1; for example,
    /// ranking 2 shows distance_position_2. It needs m_MedalObjects to have been built by
    /// InitMedalIcons.
    /// </summary>
    public void SetMedalIcon(int ranking)
    {
        for (int i = 0; i < m_MedalObjects.Length; ++i)
        {
            m_MedalObjects[i].SetActive(false);
        }

        if (ranking >= 1 && ranking <= 3)
        {
            int index = ranking - 1;
            m_MedalObjects[index].SetActive(true);
            m_MedalSprite = m_MedalSprites[index];
            // Reapplies the current fade alpha to the new medal without advancing the fade.
            UpdateFade(false, false);
        }
    }
}
