/*
 * Fills a menu panel for an area the player cannot enter yet. SetInfo stores the GameArea and then
 * writes the localized locked message with the required level, darkens the background by area
 * index, and builds a closed-lock sprite under iconItem. SetAlpha fades all three parts. It reads
 * m_LockSprite, so it relies on SetInfo having created the icon, which happens only when
 * spriteAtlas is set. OnDestroy removes the runtime icon.
 */
using UnityEngine;

public class AreaLockedPanel : MonoBehaviour 
{
	[SerializeField] private tk2dSpriteCollectionData 	spriteAtlas;
	[SerializeField] private tk2dClippedSprite 			background;
	[SerializeField] private tk2dTextMesh 				textDescription;
	[SerializeField] private GameObject 				iconItem;
	[SerializeField] private GameObject 				extraSpace;

	private GameObject 	m_LockIcon;
	private tk2dSprite	m_LockSprite;
	private GameArea 	m_Data;

	private void Start()
	{

	}

	private void OnDestroy()
	{
		if (m_LockIcon != null)
		{
			Destroy(m_LockIcon);
		}
	}

	public void SetInfo(GameArea data)
	{
		m_Data = data;
		SetText();
		SetColor();
		SetLockIcon();
	}

	public void HideExtraSpace()
	{
		// Hides the spacer by moving it to the hidden layer rather than deactivating it.
		extraSpace.layer = LayerUtils.LAYER_ID_HIDDEN;
	}

	public void SetAlpha(float alpha)
	{
		Color color = background.color;
		// The background never goes above 60 percent opacity. For example, an alpha of 0.5 gives
		// 0.3.
		color.a = 0.6f * alpha;
		background.color = color;
		
		color = textDescription.color;
		color.a = alpha;
		textDescription.color = color;

		
		color = m_LockSprite.color;
		color.a = alpha;
		m_LockSprite.color = color;
	}

	private void SetText()
	{
		string text = TextData.GetText("TID_AREA_LOCKED");
		// Inserts the required level into the localized template. TextVault gets the same id and
		// parameter.
		text = TextUtils.SetParameter(text, m_Data.requiredLevel.ToString());
		textDescription.text = text;
		TextVault.AddText("TID_AREA_LOCKED", m_Data.requiredLevel.ToString(), textDescription);
	}

	private void SetColor()
	{
		Color color = background.color;
		// Each area index darkens the panel by another 0.1 per channel. Index 3 subtracts 0.3, and
		// channels are clamped at zero.
		float colorDecrease = 0.1f * m_Data.areaIndex;
		color.r -= colorDecrease;
		color.g -= colorDecrease;
		color.b -= colorDecrease;

		if (color.r < 0)
		{
			color.r = 0;
		}
		if (color.g < 0)
		{
			color.g = 0;
		}
		if (color.b < 0)
		{
			color.b = 0;
		}

		background.color = color;
	}

	private void SetLockIcon()
	{
		tk2dSpriteCollectionData collection = spriteAtlas;

		if (collection != null)
		{
			string name = "icon_lock_closed";

			// The icon is created at runtime at the slot's origin, offset 0.1 along negative z,
			// and put on the HUD layer.
			m_LockIcon =new GameObject();
			m_LockIcon.transform.parent = iconItem.transform;
			m_LockIcon.transform.localPosition = Vector3.zero;
			m_LockIcon.transform.localPosition += Vector3.back * 0.1f;
			m_LockIcon.transform.localScale = Vector3.one;
			m_LockIcon.name = name;
			m_LockIcon.layer = LayerUtils.LAYER_ID_HUD;

			m_LockSprite = m_LockIcon.AddComponent<tk2dSprite>();
			// The sprite is looked up in the atlas by the same name given to the object.
			m_LockSprite.SetSprite(collection, collection.GetSpriteIdByName(name));
			m_LockSprite.Build();
			m_LockSprite.scale = new Vector3(1f, 1f, 1f);
		}	
	}
}
