/*
 * Popup that shows one friend's leaderboard entry: ordinal rank, name, score and, when the friend
 * has a profile texture, a sprite built from it. ShowPopUp stores the entry, fills the texts,
 * builds the icon and hides the action buttons before calling Show. Back hides the popup and
 * destroys the built icon.
 */
using UnityEngine;

public class RankingPopUp : PopUp
{
    [SerializeField]
    private GameObject iconItem = null;
    [SerializeField]
    private GameObject iconEmpty = null;
    [SerializeField]
    private GameObject buttonHeartActive = null;
    [SerializeField]
    private GameObject buttonHeartDisabled = null;
    [SerializeField]
    private GameObject buttonChallenge = null;
    [SerializeField]
    private tk2dTextMesh textRanking = null;
    [SerializeField]
    private tk2dTextMesh textName   = null;
    [SerializeField]
    private tk2dTextMesh textScore  = null;
    [SerializeField]
    private tk2dTextMesh textChallenge = null;

    private FriendWithScore m_FriendData = null;
    
    private GameObject m_ProfileIcon = null;
    
    ////////////////////////
    // MonoBehaviour
    ////////////////////////
    public override void Init()
    {
        // The mesh is filled and registered with TextVault under its text key before base.Init
        // runs.
        textChallenge.text = TextData.GetText("TID_CHALLENGE");
        TextVault.AddText("TID_CHALLENGE", textChallenge);
        
        base.Init();
    }
    
    ////////////////////////
    // Members
    ////////////////////////
    public void ShowPopUp(FriendWithScore friendWithScore)
    {
        m_FriendData = friendWithScore;
        SetDetails();
        SetProfileIcon();
        SetButtons();
        
        Show();
    }
    
    public override void Show()
    {
        // Move the popup to the HUD layer
        LayerUtils.SetLayerRecursively(base.gameObject, LayerUtils.LAYER_NAME_HUD);
        
        base.Show();
    }
    
    /// <summary>
    /// Destroys the icon built by SetProfileIcon, so a later entry does not show the old friend's
    /// sprite.
    /// </summary>
    private void Clear()
    {
        if(m_ProfileIcon != null)
        {
            Destroy(m_ProfileIcon);
        }
    }
    
    private void SetDetails()
    {
        int pos = m_FriendData.position;
        
        string ret = pos.ToString();
        
        // Numbers whose last two digits are 11 to 13 take "th"; otherwise the last digit picks the
        // suffix. E.g. 112 gives 112th, 21 gives 21st and 3 gives 3rd.
        int lastTwoDigits = pos % 100;
        int suffixDigit = (lastTwoDigits >= 11 && lastTwoDigits <= 13) ? 0 : pos % 10;
        
        switch(suffixDigit)
        {
            case 1: { ret += "st"; break; }
            case 2: { ret += "nd"; break; }
            case 3: { ret += "rd"; break; }
            default: { ret += "th"; break; }
        }
        
        textRanking.text = ret;
        textName.text = m_FriendData.friend.name;
        textScore.text = m_FriendData.score.ToString();
    }
    
    private void SetProfileIcon()
    {
        Texture2D texture = m_FriendData.friend.profileImage;
        
        // The placeholder is hidden first and shown again only when there is no texture.
        iconEmpty.SetActive(false);
        
        // Do not load if not available
        if(texture == null)
        {
            iconEmpty.SetActive(true);
            return;
        }
        
        tk2dSpriteCollectionSize size = tk2dSpriteCollectionSize.Explicit(100.0f, 1024.0f);
        
        // Create profile icon
        m_ProfileIcon = tk2dSprite.CreateFromTexture(texture, size, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(texture.width / 2.0f, texture.height / 2.0f));

        // The sprite is pivoted at its texture's centre and placed at iconItem's origin. It is
        // then moved 0.1 toward negative z, scaled by 1.3 and put on the HUD layer.
        m_ProfileIcon.transform.parent = iconItem.transform;
        m_ProfileIcon.transform.localPosition = Vector3.zero;
        m_ProfileIcon.transform.localPosition += Vector3.back * 0.1f;

        m_ProfileIcon.transform.localScale *= 1.3f;
        m_ProfileIcon.name = "ranking_icon_big_" + m_FriendData.friend.name;
        m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;
    }
    
    /// <summary>
    /// All three buttons start hidden, and nothing in this class shows them again.
    /// </summary>
    private void SetButtons()
    {
        // Have to be able to like first
        buttonHeartActive.SetActive(false);
        buttonHeartDisabled.SetActive(false);
        buttonChallenge.SetActive(false);
    }
    
    // Make a challenge for this friend
    private void OnChallenge() { }
    
    private void OnHeart() { }
        
    /// <summary>
    /// Hide runs before Clear, so the built icon is destroyed as the slide out begins.
    /// </summary>
    private void OnBack()
    {
        Hide();
        Clear();
    }
    
    public override void Back()
    {
        OnBack();
    }
}
