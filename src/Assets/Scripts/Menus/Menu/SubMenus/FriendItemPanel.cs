/*
 * One row of a friends scoreboard. SetInfo keeps the Facebook user and score and shows the name.
 * It then shows either the score with its points label or a not-installed label, and finally
 * builds a profile sprite from the user's image when one is loaded. Score, ID and Name read the
 * stored data, so SetInfo must run before them.
 */
using UnityEngine;

public class FriendItemPanel : MonoBehaviour 
{
	[SerializeField] private GameObject 	iconItem;
	[SerializeField] private tk2dTextMesh	textName;
	[SerializeField] private tk2dTextMesh	textLevel;
	[SerializeField] private tk2dTextMesh	textScore;
	[SerializeField] private tk2dTextMesh	textPoints;
	[SerializeField] private tk2dTextMesh	textNotInstalled;

	private SocialNetworking.FacebookUser 	m_UserInfo;
	private int 							m_Score;
	private GameObject 						m_ProfileIcon;

	public int Score
	{
		get { return m_Score; }
	}

	public string ID
	{
		// ID and Name read the stored user, so they depend on SetInfo having been called.
		get { return m_UserInfo.id; }
	}

	public string Name
	{
		get { return m_UserInfo.name; }
	}

	public void Clear()
	{
		m_ProfileIcon = null;
	}

	public void SetInfo(SocialNetworking.FacebookUser userInfo, int score, bool forcePoints)
	{
		m_UserInfo = userInfo;
		m_Score = score;

		textName.text = userInfo.name;
		// The level text is always left blank.
		textLevel.text = string.Empty;

		textScore.gameObject.SetActive(false);
		textPoints.gameObject.SetActive(false);
		textNotInstalled.gameObject.SetActive(true);

		// A score of zero shows the not-installed label unless forcePoints is set. With
		// forcePoints, the row shows 0 points.
		if (score > 0 || forcePoints)
		{
			textScore.text = score.ToString();

			textScore.gameObject.SetActive(true);
			textPoints.gameObject.SetActive(true);
			textNotInstalled.gameObject.SetActive(false);
		}

		SetProfileIcon();
	}

	private void SetProfileIcon()
	{
		Texture2D texture = m_UserInfo.profileImage;
		// Without a downloaded image, no icon is created.
		if (texture == null)
		{
			return;
		}

		tk2dSpriteCollectionSize size = tk2dSpriteCollectionSize.Explicit(100, 1024f);
		// The sprite uses the whole texture and is anchored at its centre.
		m_ProfileIcon = tk2dSprite.CreateFromTexture(texture, size, new Rect(0, 0, texture.width, texture.height), new Vector2(texture.width/2f, texture.height/2f));

		m_ProfileIcon.transform.parent = iconItem.transform;
		m_ProfileIcon.transform.localPosition = Vector3.zero;
		m_ProfileIcon.name = "friend_icon_" + m_UserInfo.name;
		m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;
	}
}
