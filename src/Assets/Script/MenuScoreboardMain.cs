/*
 * Builds and shows a scrolling leaderboard of Facebook friends, or a login prompt in its place.
 * Update creates the lists once the menu is positioned and shared assets are ready, and builds the
 * list at once if already logged in. Login runs from OnLogIn through StartLoggingIn, which blocks
 * input and shows a loader, to StopLoggingIn. StopLoggingIn either waits in WaitingTopFriends
 * until the WaitForTopFriends setter clears its flag, or restores the prompt. SetFriends ranks the
 * entries and must run before SetScoreboardFriends lays out panels from them, while Appear and
 * GoAway move the companion friends menu alongside this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuScoreboardMain : MenuBase
{
    public enum EState
    {
        Invalid,
        Closing
    }

    private const float DATA_LOAD_PAUSE = 1.5f;

    private const float ITEM_MARGIN_X = 0f;

    private const float ITEM_MARGIN_Y = 26f;

    private const float ITEM_EXTRA_SPACE_Y = 2.5f;

    private const float LIST_HEIGHT_DECREASE = 110f;

    [SerializeField]
    private GameObject myScorePrefab;

    [SerializeField]
    private GameObject rankingScorePrefab;

    [SerializeField]
    private GameObject askToLogin;

    [SerializeField]
    private tk2dUIScrollableArea friendsScrollingArea;

    [SerializeField]
    private GameObject friendsListContent;

    [SerializeField]
    private GameObject buttonTopRank;

    [SerializeField]
    private GameObject buttonMyRank;

    [SerializeField]
    private tk2dTextMesh textTitle;

    [SerializeField]
    private tk2dTextMesh textLoginDescription;

    [SerializeField]
    private tk2dTextMesh textTopRank;

    [SerializeField]
    private tk2dTextMesh textMyRank;

    [SerializeField]
    private GameObject helperScrollingArea;

    [SerializeField]
    private GameObject helperScrollingPosition;

    private List<FriendWithScore> m_InstalledFriends;

    private List<SocialNetworking.FacebookUser> m_NotInstalledFriends;

    private List<RankingItemPanel> m_ScorePanels;

    private List<RankingItemInvitePanel> m_InvitePanels;

    private FriendWithScore m_MyScore;

    /// <summary>
    /// GoAway sets this to Closing; Update then hides the friends menu once the slide-out is almost
    /// done and resets it to Invalid.
    /// </summary>
    private EState m_State;

    /// <summary>
    /// Polled every frame by WaitingTopFriends; initialization sets it true when no Facebook login
    /// exists.
    /// </summary>
    private bool m_WaitForTopFriends = false;

    /// <summary>
    /// Fraction of the list length used as the scroll value by the My Rank button; it is computed
    /// in SetScoreboardFriends.
    /// </summary>
    private float m_MyListPosition = 0f;

    /// <summary>
    /// Start records the title's starting height and the My Rank button's height; SetTitlePosition
    /// switches the title between the two.
    /// </summary>
    private float m_TitleOffsetY = 0f;

    private float m_TopButtonOffsetY = 0f;

    /// <summary>
    /// Any assignment, whatever its value, clears the flag, which lets a running WaitingTopFriends
    /// coroutine go on.
    /// </summary>
    public bool WaitForTopFriends
    {
        set
        {
            m_WaitForTopFriends = false;
        }
    }

    protected override void Start()
    {
        base.Start();
        // These heights are read before anything moves the title, so SetTitlePosition can restore
        // either one later.
        m_TopButtonOffsetY = buttonMyRank.transform.localPosition.y;
        m_TitleOffsetY = textTitle.gameObject.transform.localPosition.y;
        textTitle.text = TextData.GetText("TID_FRIENDS_LEADERBOARD");
        textLoginDescription.text = TextData.GetText("TID_LEADERBOARD_LOGIN");
        textTopRank.text = TextData.GetText("TID_LEADERBOARD_TOP_RANK");
        textMyRank.text = TextData.GetText("TID_LEADERBOARD_MY_RANK");
        TextVault.AddText("TID_FRIENDS_LEADERBOARD", textTitle);
        TextVault.AddText("TID_LEADERBOARD_LOGIN", textLoginDescription);
        TextVault.AddText("TID_LEADERBOARD_TOP_RANK", textTopRank);
        TextVault.AddText("TID_LEADERBOARD_MY_RANK", textMyRank);
    }

    private void OnDestroy()
    {
        myScorePrefab = null;
        rankingScorePrefab = null;
    }

    protected override void Update()
    {
        // Runs only once, since m_Initialized blocks repeats; the lists created here must exist
        // before SetFriends or SetScoreboardFriends touch them.
        if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized)
        {
            m_ScorePanels = new List<RankingItemPanel>();
            m_InvitePanels = new List<RankingItemInvitePanel>();
            m_InstalledFriends = new List<FriendWithScore>();
            m_NotInstalledFriends = new List<SocialNetworking.FacebookUser>();
            m_WaitForTopFriends = false;
            if (FB.IsLoggedIn)
            {
                CreateList();
            }
            else
            {
                textTitle.gameObject.SetActive(false);
                buttonTopRank.SetActive(false);
                buttonMyRank.SetActive(false);
                askToLogin.SetActive(true);
                // Without a login, a later coroutine from StopLoggingIn holds until
                // WaitForTopFriends is assigned; when logged in here the flag stays false and the
                // coroutine goes on at once.
                m_WaitForTopFriends = true;
            }
            m_Initialized = true;
        }
        // Hiding waits until AlmostMovedOut returns true, and it happens once per GoAway because
        // the state is then reset to Invalid.
        if (m_Initialized && m_State == EState.Closing && AlmostMovedOut())
        {
            HideElements();
            m_State = EState.Invalid;
        }
        base.Update();
    }

    public void StartLoggingIn()
    {
        // Locks swipes and buttons and hides every element behind a loader; StopLoggingIn or
        // WaitingTopFriends must release these locks.
        menuHub.SwipeLock = true;
        menuHub.SharedAssets.BlockButtons(true, true);
        menuHub.SharedAssets.ShowLoaderScoreBoard();
        textTitle.gameObject.SetActive(false);
        buttonTopRank.SetActive(false);
        buttonMyRank.SetActive(false);
        askToLogin.SetActive(false);
    }

    public void StopLoggingIn()
    {
        // With leaderboard data available, WaitingTopFriends rebuilds the list after its flag
        // clears. Otherwise ShowElements falls back to the login prompt and input is unlocked at
        // once.
        if (IsLeaderboard())
        {
            StartCoroutine("WaitingTopFriends");
            return;
        }
        ShowElements();
        menuHub.SharedAssets.HideLoaderScoreBoard();
        menuHub.SharedAssets.BlockButtons(false);
        menuHub.SwipeLock = false;
        menuHub.MenuOptions.UpdateFacebookIcon();
    }

    private void CreateList()
    {
        SetFriends();
        SetScoreboardFriends();
    }

    public override bool Appear(EMenuDirection fromDirection, bool instant)
    {
        if (base.Appear(fromDirection, instant))
        {
            // The friends menu moves in step with this one, and ShowElements then sets its layers
            // for the current login state.
            menuHub.MenuScoreboardFriends.Appear(fromDirection, instant);
            menuHub.ShipTapArea.SetActive(false);
            ShowElements();
            return true;
        }
        return false;
    }

    public override bool GoAway(TKSwipeDirection toDirection, bool instant)
    {
        if (base.GoAway(toDirection, instant))
        {
            menuHub.MenuScoreboardFriends.GoAway(toDirection, instant);
            menuHub.ShipTapArea.SetActive(true);
            // Marks the menu so Update hides it once the slide-out is almost finished.
            m_State = EState.Closing;
            return true;
        }
        return false;
    }

    private void ShowElements()
    {
        if (IsLeaderboard())
        {
            // The whole friends subtree is first set to the HUD layer, then the root and both
            // helper objects alone are set back to the hidden layer.
            LayerUtils.SetLayerRecursively(menuHub.MenuScoreboardFriends.gameObject, LayerUtils.LAYER_NAME_HUD);
            menuHub.MenuScoreboardFriends.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
            helperScrollingArea.layer = LayerUtils.LAYER_ID_HIDDEN;
            helperScrollingPosition.layer = LayerUtils.LAYER_ID_HIDDEN;
            if (m_ScorePanels != null)
            {
                for (int i = 0; i < m_ScorePanels.Count; i++)
                {
                    m_ScorePanels[i].HideExtraSpace();
                }
            }
            if (m_InvitePanels != null)
            {
                for (int j = 0; j < m_InvitePanels.Count; j++)
                {
                    m_InvitePanels[j].HideExtraSpace();
                }
            }
            textTitle.gameObject.SetActive(true);
            askToLogin.SetActive(false);
            // Scrolling and the top and my-rank buttons turn on only with more than four panels;
            // with the player plus three friends, four panels, the list stays fixed and the
            // buttons stay hidden.
            if (m_ScorePanels != null && m_InvitePanels != null && m_ScorePanels.Count + m_InvitePanels.Count > 4)
            {
                friendsScrollingArea.allowSwipeScrolling = true;
                buttonTopRank.SetActive(true);
                buttonMyRank.SetActive(true);
            }
            else
            {
                friendsScrollingArea.allowSwipeScrolling = false;
                buttonTopRank.SetActive(false);
                buttonMyRank.SetActive(false);
            }
            SetTitlePosition();
        }
        else
        {
            LayerUtils.SetLayerRecursively(menuHub.MenuScoreboardFriends.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
            textTitle.gameObject.SetActive(false);
            buttonTopRank.SetActive(false);
            buttonMyRank.SetActive(false);
            askToLogin.SetActive(true);
        }
    }

    private void HideElements()
    {
        LayerUtils.SetLayerRecursively(menuHub.MenuScoreboardFriends.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
    }

    /// <summary>
    /// When the rank buttons are shown the title keeps its starting height; when they are hidden it
    /// moves to the My Rank button's height.
    /// </summary>
    private void SetTitlePosition()
    {
        float y = 0f;
        if (buttonTopRank.activeSelf)
        {
            y = m_TitleOffsetY;
        }
        else
        {
            y = m_TopButtonOffsetY;
        }
        m_TempVector = textTitle.gameObject.transform.localPosition;
        m_TempVector.y = y;
        textTitle.gameObject.transform.localPosition = m_TempVector;
    }

    public void SetFriends()
    {
        m_NotInstalledFriends.Clear();
        m_InstalledFriends.Clear();
        // Every Facebook friend starts in the not-installed list; a friend matched to a
        // leaderboard row with a positive score is moved to the installed list.
        foreach (SocialNetworking.FacebookUser value in MonoBehaviourSingletonPersistent<SocialNetworking>.Instance.facebookFriends.Values)
        {
            m_NotInstalledFriends.Add(value);
        }
        List<OctopusClient.LeaderboardPacket.ScoreRow> top_fbfriends = MonoBehaviourSingletonPersistent<OctopusClient>.Instance.Leaderboard.top_fbfriends;
        foreach (OctopusClient.LeaderboardPacket.ScoreRow item in top_fbfriends)
        {
            for (int i = 0; i < m_NotInstalledFriends.Count; i++)
            {
                SocialNetworking.FacebookUser current = m_NotInstalledFriends[i];
                // The first id match ends the search. A matching row with a score of 0 or less
                // leaves the friend in the not-installed list.
                if (!current.id.Equals(item.id))
                {
                    continue;
                }
                if (item.score > 0)
                {
                    FriendWithScore item2 = new FriendWithScore();
                    item2.friend = current;
                    item2.score = item.score;
                    m_InstalledFriends.Add(item2);
                    m_NotInstalledFriends.RemoveAt(i);
                }
                break;
            }
        }
        // The player is always added, scored with the locally saved best score.
        SocialNetworking.FacebookUser facebookMe = MonoBehaviourSingletonPersistent<SocialNetworking>.Instance.facebookMe;
        m_MyScore = default(FriendWithScore);
        m_MyScore.friend = facebookMe;
        m_MyScore.score = SaveManager.BestHighScore;
        m_InstalledFriends.Add(m_MyScore);
        m_InstalledFriends.Sort(SortUtils.SortByName);
        m_InstalledFriends.Sort(SortUtils.SortByScore);
        m_NotInstalledFriends.Sort(SortUtils.SortByName);
        // Positions are 1-based and consecutive, so tied scores still get distinct ranks; for
        // example three entries get 1, 2 and 3. The player's rank is copied into m_MyScore by
        // matching ids.
        int num = 1;
        for (int j = 0; j < m_InstalledFriends.Count; j++)
        {
            FriendWithScore value2 = m_InstalledFriends[j];
            value2.position = num;
            num++;
            m_InstalledFriends[j] = value2;
            if (value2.friend.id.Equals(m_MyScore.friend.id))
            {
                m_MyScore.position = value2.position;
            }
        }
    }

    public void SetScoreboardFriends()
    {
        // Old panels are destroyed first, so repeated calls rebuild the list instead of stacking
        // new panels on the old ones.
        for (int i = 0; i < m_ScorePanels.Count; i++)
        {
            m_ScorePanels[i].Clear();
            Object.Destroy(m_ScorePanels[i].gameObject);
        }
        for (int j = 0; j < m_InvitePanels.Count; j++)
        {
            m_InvitePanels[j].Clear();
            Object.Destroy(m_InvitePanels[j].gameObject);
        }
        m_ScorePanels.Clear();
        m_InvitePanels.Clear();
        // Each panel sits 26 units below the one before. The first entry gets num -2.5, and
        // Vector3.down times a negative places it 2.5 units above the content origin.
        float num = 0f;
        num -= 28.5f;
        float myListPosition = 0f;
        foreach (FriendWithScore installedFriend in m_InstalledFriends)
        {
            num += 26f;
            GameObject gameObject = null;
            if (installedFriend.friend.id.Equals(m_MyScore.friend.id))
            {
                // Example: with the player second of three entries, num is 23.5 here, so
                // myListPosition becomes 2.5. The final num is 49.5, making m_MyListPosition 2.5 /
                // 49.5, about 0.05. If the player is first, num is -2.5 and is kept unchanged.
                myListPosition = num;
                if (myListPosition > 0f)
                {
                    myListPosition -= 21f;
                }
                gameObject = (GameObject)Object.Instantiate(myScorePrefab);
            }
            else
            {
                gameObject = (GameObject)Object.Instantiate(rankingScorePrefab);
            }
            LoadingScreen.AddSceneItem(gameObject);
            gameObject.transform.parent = friendsListContent.transform;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localPosition += Vector3.back * 0.1f;
            gameObject.transform.localPosition += Vector3.left * 0f;
            gameObject.transform.localPosition += Vector3.down * num;
            RankingItemPanel component = gameObject.GetComponent<RankingItemPanel>();
            component.SetInfo(installedFriend);
            m_ScorePanels.Add(component);
        }
        // num is -28.5 plus a multiple of 26, so it is never zero, even with no entries.
        m_MyListPosition = myListPosition / num;
        friendsScrollingArea.Value = 0f;
        if (m_ScorePanels.Count > 0 || m_InvitePanels.Count > 0)
        {
            Bounds bounds = BoundsUtils.GetBounds(friendsListContent);
            // The scroll length is the content's bounding height minus 110 units.
            friendsScrollingArea.ContentLength =  bounds.size.y - 110f;
        }
    }

    /// <summary>
    /// True only when logged in to Facebook and the OctopusClient singleton exists, is connected
    /// and holds a friends leaderboard list.
    /// </summary>
    private bool IsLeaderboard()
    {
        if (!FB.IsLoggedIn)
        {
            return false;
        }
        if (MonoBehaviourSingletonPersistent<OctopusClient>.Instance == null)
        {
            return false;
        }
        if (!MonoBehaviourSingletonPersistent<OctopusClient>.Instance.Connected)
        {
            return false;
        }
        if (MonoBehaviourSingletonPersistent<OctopusClient>.Instance.Leaderboard == null)
        {
            return false;
        }
        if (MonoBehaviourSingletonPersistent<OctopusClient>.Instance.Leaderboard.top_fbfriends == null)
        {
            return false;
        }
        return true;
    }

    private void OnLogIn()
    {
        // The loading state is shown before the Facebook login starts.
        StartLoggingIn();
        MonoBehaviourSingletonPersistent<SocialNetworking>.Instance.FacebookLoginButton();
    }

    private void OnTopRank()
    {
        friendsScrollingArea.Value = 0f;
    }

    private void OnMyRank()
    {
        // Jumps the scroll to the player's row, using the fraction computed in
        // SetScoreboardFriends.
        friendsScrollingArea.Value = m_MyListPosition;
    }

    private IEnumerator WaitingTopFriends()
    {
        // Checks at each frame end until the flag clears. It then rebuilds the list and releases
        // the same locks StopLoggingIn releases.
        while (m_WaitForTopFriends)
        {
            yield return new WaitForEndOfFrame();
        }
        CreateList();
        ShowElements();
        menuHub.SharedAssets.HideLoaderScoreBoard();
        menuHub.SharedAssets.BlockButtons(false);
        menuHub.SwipeLock = false;
        menuHub.MenuOptions.UpdateFacebookIcon();
    }
}
