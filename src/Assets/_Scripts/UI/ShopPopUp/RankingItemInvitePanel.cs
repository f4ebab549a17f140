/*
 * Displays a friend-invite row: the localized invite text and the friend's profile picture.
 * SetInfo stores the user and tries to build the picture. If the image hasn't arrived yet, a
 * placeholder shows and Update retries every frame until it has. Clear destroys the built picture
 * object.
 */
using UnityEngine;
using static SocialNetworking;

public class RankingItemInvitePanel : MonoBehaviour
{
	[SerializeField]
	private GameObject iconItem = null;

	[SerializeField]
	private GameObject iconEmpty = null;

	[SerializeField]
	private tk2dTextMesh textInvite = null;

	[SerializeField]
	private GameObject extraSpace = null;

	private FacebookUser m_FriendToInvite = null;
	private GameObject m_ProfileIcon = null;

	private bool m_UpdateIcon = false;

	void Start () 
	{
	}

	void Update () 
	{
		if (m_UpdateIcon)
		{
			// m_UpdateIcon is set only after SetInfo has stored the user, so m_FriendToInvite is
			// assigned here.
			if (m_FriendToInvite.profileImage != null)
			{
				SetProfileIcon();
			}
		}
	}

	public void Clear()
	{
		if (m_ProfileIcon != null)
		{
			Destroy(m_ProfileIcon);
		}
	}

	public void SetInfo(FacebookUser data)
	{
		textInvite.text = TextData.GetText("TID_LEADERBOARD_INVITE");
		TextVault.AddText("TID_LEADERBOARD_INVITE", textInvite);

		m_FriendToInvite = data;

		SetProfileIcon();
	}

	public void HideExtraSpace()
	{
		extraSpace.layer = LayerUtils.LAYER_ID_HIDDEN;
	}

	/// <summary>
	/// Builds a sprite from the whole texture with its pivot at the centre, so a 128x128 image gets
	/// pivot (64, 64). The sprite is scaled to 0.48 and placed 0.1 units toward negative z under
	/// iconItem.
	/// </summary>
	private void SetProfileIcon()
	{
		m_UpdateIcon = false;

		Texture2D icon		= m_FriendToInvite.profileImage;
		string iconName		= m_FriendToInvite.name;

		iconEmpty.SetActive(false);
		if (icon == null)
		{
			m_UpdateIcon = true;
			iconEmpty.SetActive(true);
			return;
		}

		tk2dSpriteCollectionSize collectionSize = tk2dSpriteCollectionSize.Explicit(100.0f, 1024.0f);
		m_ProfileIcon = tk2dSprite.CreateFromTexture(icon, collectionSize, new Rect(0.0f, 0.0f, icon.width, icon.height), new Vector2(icon.width / 2.0f, icon.height / 2.0f));

		m_ProfileIcon.transform.parent = iconItem.transform;
		m_ProfileIcon.transform.localPosition = Vector3.zero;
		m_ProfileIcon.transform.localPosition += (Vector3.back * 0.1f);

		m_ProfileIcon.transform.localScale *= 0.48f;

		m_ProfileIcon.name = "ranking_icon_small_" + iconName;
		m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;
	}

	private void OnInvite()
	{
	}
}
