/*
 * Fills a menu panel for an unlocked area. SetInfo stores the GameArea and the parent menu, shows
 * the area's localized name, and darkens the background by area index in the same way as the
 * locked panel. SetAlpha fades the background and name fully. OnSelect records the area as
 * selected in AreaData and then calls the parent menu's Select, so SetInfo must have supplied the
 * parent first.
 */
using UnityEngine;

public class AreaOpenPanel : MonoBehaviour 
{
	[SerializeField] private tk2dSpriteCollectionData 	spriteAtlas;
	[SerializeField] private tk2dClippedSprite 			background;
	[SerializeField] private tk2dTextMesh 				textName;
	[SerializeField] private GameObject 				iconItem;
	[SerializeField] private GameObject 				extraSpace;

	private GameObject 		m_LockIcon;
	private GameArea 		m_Data;
	/// <summary>
	/// Needed by OnSelect to notify the menu that owns this panel.
	/// </summary>
	private MenuAreaSelection	m_ParentMenu;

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

	public void SetInfo(GameArea data, MenuAreaSelection parentMenu)
	{
		m_Data = data;
		m_ParentMenu = parentMenu;
		SetText();
		SetColor();
	}

	public void HideExtraSpace()
	{
		// Hides the spacer by moving it to the hidden layer.
		extraSpace.layer = LayerUtils.LAYER_ID_HIDDEN;
	}

	public void SetAlpha(float alpha)
	{
		Color color = background.color;
		color.a = alpha;
		background.color = color;

		color = textName.color;
		color.a = alpha;
		textName.color = color;
	}

	private void SetText()
	{
		string text = TextData.GetText(m_Data.nameTid);
		textName.text = text;
		
		// Registers the text mesh under the area's name id with TextVault.
		TextVault.AddText(m_Data.nameTid, textName);
	}

	private void SetColor()
	{
		Color color = background.color;
		// Index 2 subtracts 0.2 from each colour channel, and channels are clamped at zero.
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
			string name = "icon_lock_open";

			// Built like the locked panel's icon but with the open-lock sprite. It is destroyed in
			// OnDestroy.
			m_LockIcon =new GameObject();
			m_LockIcon.transform.parent = iconItem.transform;
			m_LockIcon.transform.localPosition = Vector3.zero;
			m_LockIcon.transform.localPosition += Vector3.back * 0.1f;
			m_LockIcon.transform.localScale = Vector3.one;
			m_LockIcon.name = name;
			m_LockIcon.layer = LayerUtils.LAYER_ID_HUD;

			tk2dSprite lockSprite = m_LockIcon.AddComponent<tk2dSprite>();
			lockSprite.SetSprite(collection, collection.GetSpriteIdByName(name));
			lockSprite.Build();
			lockSprite.scale = new Vector3(1f, 1f, 1f);
		}	
	}

	private void OnSelect()
	{
		// The selected area is stored before the parent menu's Select runs.
		AreaData.SetSelectedArea(m_Data);
		m_ParentMenu.Select();
	}
}
