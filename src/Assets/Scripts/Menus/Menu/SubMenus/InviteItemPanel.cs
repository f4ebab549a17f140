/*
 * One row of the invite list. SetInfo shows the friend's name and builds a small profile sprite
 * from their image, or shows the iconEmpty placeholder when no image is loaded. Clear destroys the
 * sprite that SetProfileIcon created.
 */
using UnityEngine;

public class InviteItemPanel : MonoBehaviour 
{	
	[SerializeField] private tk2dTextMesh 	textName;
	[SerializeField] private GameObject 	iconItem;
	[SerializeField] private GameObject 	iconEmpty;

	private SocialNetworking.FacebookUser 	m_FriendData;
	private GameObject 						m_ProfileIcon;

	public void Clear()
	{
		if (m_ProfileIcon != null)
		{
			Destroy(m_ProfileIcon);
		}
	}

	public void SetInfo(MenuScoreboardMain parent, SocialNetworking.FacebookUser data)
	{
		m_FriendData = data;
		textName.text = data.name;

		SetProfileIcon();
	}

	private void SetProfileIcon()
	{
		Texture2D texture = m_FriendData.profileImage;
		// The placeholder is hidden first and shown again only when there is no texture.
		iconEmpty.SetActive(false);

		if (texture == null)
		{
			iconEmpty.SetActive(true);
			return;
		}
		
		tk2dSpriteCollectionSize size = tk2dSpriteCollectionSize.Explicit(100, 1024f);
		m_ProfileIcon = tk2dSprite.CreateFromTexture(texture, size, new Rect(0, 0, texture.width, texture.height), new Vector2(texture.width/2f, texture.height/2f));
		
		m_ProfileIcon.transform.parent = iconItem.transform;
		m_ProfileIcon.transform.localPosition = Vector3.zero;
		m_ProfileIcon.transform.localPosition += Vector3.back * 0.1f;
		// Built like the scoreboard icon, then shrunk to 30 percent and offset 0.1 along negative
		// z.
		m_ProfileIcon.transform.localScale *= 0.3f;
		m_ProfileIcon.name = "ranking_icon_small_" + m_FriendData.name;
		m_ProfileIcon.layer = LayerUtils.LAYER_ID_HUD;	
	}
}
