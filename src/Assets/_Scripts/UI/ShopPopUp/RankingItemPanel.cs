/*
 * Displays one leaderboard row: the rank text, a score that shrinks with its digit count, the
 * friend's profile picture and, for ranks 1 to 3, a medal sprite in place of the rank text.
 * SetInfo stores the entry and builds everything. A picture that hasn't loaded yet is shown as a
 * placeholder, and Update retries it every frame until the image exists. Clear destroys the
 * picture and medal objects that were created.
 */
using UnityEngine;
using static SocialNetworking;

public class RankingItemPanel : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteCollectionData spriteAtlas = null;

	[SerializeField]
	private tk2dTextMesh textRanking = null;

	[SerializeField]
	private tk2dTextMesh textScore = null;

	[SerializeField]
	private GameObject iconItem = null;

	[SerializeField]
	private GameObject iconEmpty = null;

	[SerializeField]
	private GameObject iconMedal = null;

	[SerializeField]
	private GameObject extraSpace = null;

	private FriendWithScore m_FriendWithScore = null;
	private GameObject m_ProfileIcon = null;
	private GameObject m_MedalIcon = null;

	private bool m_UpdateIcon = false;

	void Start () 
	{
	}

	void Update () 
	{
		if (m_UpdateIcon)
		{
			if (m_FriendWithScore.friend.profileImage != null)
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
		if (m_MedalIcon != null)
		{
			Destroy(m_MedalIcon);
		}
	}

	public void SetInfo(FriendWithScore data)
	{
		m_FriendWithScore = data;

		// Each character of the score takes 0.01 off the x and y scale. A score of 12345 has five
		// characters, which gives 0.95 on x and y with z left at 1.
		string textDefScore		= data.score.ToString();
		Vector3 scaleTextPerLen = Vector3.one;
		for (int i = 0; i < textDefScore.Length; i++)
		{
			scaleTextPerLen.x -= 0.01f;
			scaleTextPerLen.y -= 0.01f;
		}

		textRanking.text = TextUtils.GetRankingText(data.position);
		textScore.text = textDefScore;
		textScore.gameObject.transform.localScale = scaleTextPerLen;

		SetProfileIcon();
		SetMedalIcon();
	}

	public void HideExtraSpace()
	{
		extraSpace.layer = LayerUtils.LAYER_ID_HIDDEN;
	}

	private void SetProfileIcon()
	{
		m_UpdateIcon = false;

		Texture2D icon		= m_FriendWithScore.friend.profileImage;
		string iconName		= m_FriendWithScore.friend.name;

		iconEmpty.SetActive(false);
		// A missing image shows the placeholder and sets m_UpdateIcon, so Update calls this method
		// again once the image is present.
		if (icon == null)
		{
			m_UpdateIcon = true;
			iconEmpty.SetActive(true);
			return;
		}

		tk2dSpriteCollectionSize collectionSize = tk2dSpriteCollectionSize.Explicit(100.0f, 1024.0f);
		// Same construction as in the invite row: the full-texture sprite with a centred pivot,
		// later scaled to 0.48 and moved 0.1 units along negative z.
		m_ProfileIcon = tk2dSprite.CreateFromTexture(icon, collectionSize, new Rect(0.0f, 0.0f, icon.width, icon.height), new Vector2(icon.width / 2.0f, icon.height / 2.0f));

		m_ProfileIcon.transform.parent = iconItem.transform;
		m_ProfileIcon.transform.localPosition = Vector3.zero;
		m_ProfileIcon.transform.localPosition += (Vector3.back * 0.1f);
		
		m_ProfileIcon.transform.localScale *= 0.48f;

		m_ProfileIcon.name = "ranking_icon_small_" + iconName;
		m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;
	}

	/// <summary>
	/// Positions 1, 2 and 3 map to gold, silver and bronze. Other positions keep the rank text. The
	/// rank text is hidden only when an atlas is assigned, because the medal is built in the same
	/// branch.
	/// </summary>
	private void SetMedalIcon()
	{
		int position = m_FriendWithScore.position;
		if (position >= 1 && position <= 3)
		{
			tk2dSpriteCollectionData dataCollection = spriteAtlas;
			if (dataCollection != null)
			{
				textRanking.gameObject.SetActive(false);

				string spriteName = string.Empty;
				switch (position)
				{
					case 1:
					{
						spriteName = "icon_medal_gold";
						break;
					}
					case 2:
					{
						spriteName = "icon_medal_silver";
						break;
					}
					case 3:
					{
						spriteName = "icon_medal_bronze";
						break;
					}
				}

				m_MedalIcon = new GameObject();
				m_MedalIcon.transform.parent = iconMedal.transform;
				m_MedalIcon.transform.localPosition = Vector3.zero;
				m_MedalIcon.transform.localPosition += (Vector3.back * 0.1f);
				m_MedalIcon.transform.localScale = Vector3.one;
				m_MedalIcon.name = spriteName;
				m_MedalIcon.layer = LayerUtils.LAYER_ID_HUD;
				tk2dSprite spriteItem = m_MedalIcon.AddComponent<tk2dSprite>();
				spriteItem.SetSprite(dataCollection, dataCollection.GetSpriteIdByName(spriteName));
				spriteItem.Build();
				// The sprite's own scale is set to 0.45 on x and y after Build, while the
				// GameObject transform stays at one.
				spriteItem.scale = new Vector3(0.45f, 0.45f, 1.0f);
			}
		}
	}
}
