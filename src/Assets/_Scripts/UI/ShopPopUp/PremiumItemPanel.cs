/*
 * Displays one premium shop entry: an item icon and a price icon built from a sprite atlas,
 * localized buy and description texts, and a particle glow that replays after random pauses.
 * SetInfo must run first, because it stores the parent shop and the item, moves the glow object
 * under the item icon and starts the glow cycle that Update then drives. Selecting the item,
 * either through CheckForcedItem or SelectItem, runs the OpenConfirmation coroutine. That
 * coroutine opens the buy-premium popup, starts an IAP purchase, or, when the item can't be bought
 * yet, opens the shop on the matching currency and flags the item as forced. The parent shop is
 * hidden when the coroutine ends.
 */
using UnityEngine;
using System.Collections;

public class PremiumItemPanel : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteCollectionData spriteAtlas = null;

	[SerializeField]
	private GameObject iconItem = null;

	[SerializeField]
	private GameObject iconPrice = null;

	[SerializeField]
	private tk2dTextMesh textBuy = null;

	[SerializeField]
	private tk2dTextMesh textDescription = null;

	[SerializeField]
	private tk2dTextMesh textPrice = null;

	[SerializeField]
	private float scaleOrbItem;

	[SerializeField]
	private float scaleCubeItem;

	[SerializeField]
	private float scaleLifeItem;

	[SerializeField]
	private float glowDelayMin;

	[SerializeField]
	private float glowDelayMax;

	[SerializeField]
	private GlowingItem buttonGlow = null;

	private ShopPopUp m_ParentMenu = null;
	private Premium m_Item = null;

	/// <summary>
	/// Glow cycle states. Update acts only in DelayWait and Playing, so the starting Hidden state
	/// leaves the glow idle until SetInfo or ResetGlow.
	/// </summary>
	private enum EGlowState
	{
		Hidden		= 0,
		DelayWait	= 1,
		Playing		= 2
	}

	private EGlowState m_GlowState = EGlowState.Hidden;

	private ParticleSystem m_IconGlowEffect = null;
	private GameObject m_ItemIcon = null;
	private GameObject m_PriceIcon = null;

	/// <summary>
	/// Seconds left before the next glow plays. SwitchGlowState sets it and Update counts it down.
	/// </summary>
	private float m_GlowDelay = 0.0f;

	/// <summary>
	/// Lets SelectItem start only one OpenConfirmation coroutine at a time. It is cleared as the
	/// coroutine's last step.
	/// </summary>
	private bool m_OpenBuyConfirmation = false;
	/// <summary>
	/// Set by OpenConfirmation when the item can't be bought yet, so that a later CheckForcedItem
	/// call retries the selection.
	/// </summary>
	private bool m_ForcedItem = false;
	public bool ForcedItem
	{
		get
		{
			return m_ForcedItem;
		}
		set
		{
			m_ForcedItem = value;
		}
	}

	public GlowingItem ButtonGlow
	{
		get
		{
			return buttonGlow;
		}
	}

	public Premium Item
	{
		get
		{
			return m_Item;
		}
	}

	/// <summary>
	/// DelayWait counts the random pause down and starts the effect when it reaches zero. Playing
	/// waits until the particle system stops and then draws a new pause, so the glow repeats
	/// indefinitely.
	/// </summary>
	void Update()
	{
		switch (m_GlowState)
		{
			case EGlowState.DelayWait:
			{
				m_GlowDelay -= Time.deltaTime;
				if (m_GlowDelay <= 0.0f)
				{
					SwitchGlowState(EGlowState.Playing);
				}
				break;
			}
			case EGlowState.Playing:
			{
				if (!m_IconGlowEffect.isPlaying)
				{
					SwitchGlowState(EGlowState.DelayWait);
				}
				break;
			}
		}
	}

	/// <summary>
	/// The effect is shown and hidden by switching its layer rather than by deactivating it. Only
	/// Playing puts it on the HUD layer and restarts it. The new state is stored after the switch.
	/// </summary>
	private void SwitchGlowState(EGlowState state)
	{
		switch (state)
		{
			case EGlowState.Hidden:
			{
				m_IconGlowEffect.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				break;
			}
			case EGlowState.DelayWait:
			{
				m_IconGlowEffect.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				// The float overload of Random.Range is inclusive, so with min 2 and max 5 the
				// pause falls anywhere from 2 to 5 seconds.
				m_GlowDelay = Random.Range(glowDelayMin, glowDelayMax);
				break;
			}
			case EGlowState.Playing:
			{
				m_IconGlowEffect.gameObject.layer = LayerUtils.LAYER_ID_HUD;
				m_IconGlowEffect.Play();
				break;
			}
		}
		m_GlowState = state;
	}

	/// <summary>
	/// Hides the glow and starts a fresh random pause, whatever state the cycle was in.
	/// </summary>
	public void ResetGlow()
	{
		SwitchGlowState(EGlowState.DelayWait);
	}

	public void SetInfo(ShopPopUp parentMenu, Premium item, GameObject glowObject)
	{
		// The glow object is reparented under the item icon. Later icon and glow placement is
		// local to that transform.
		m_IconGlowEffect = glowObject.GetComponent<ParticleSystem>();
		glowObject.transform.parent = iconItem.transform;
		// Offsets the glow 2 units along negative z from the item icon's origin.
		glowObject.transform.localPosition = Vector3.zero + (Vector3.back * 2.0f);

		textBuy.text = TextData.GetText("TID_BUY");
		TextVault.AddText("TID_BUY", textBuy);

		textPrice.text = item.PriceString;

		m_ParentMenu = parentMenu;
		m_Item = item;

		SetItemIcon(item);
		SetPriceIcon();

		// SwitchGlowState(DelayWait) below replaces this value with a random pause straight away.
		m_GlowDelay = -1000.0f;
		m_OpenBuyConfirmation = false;

		// Entering DelayWait means the first glow plays only after a random pause, not at once.
		SwitchGlowState(EGlowState.DelayWait);
	}

	/// <summary>
	/// Needs m_Item from SetInfo. For example, a Cubes item with Value 500 fills the TID_MANY_CUBES
	/// text parameter with "500". Item types not listed here leave the description unchanged.
	/// </summary>
	public void SetDescriptionText()
	{
		switch (m_Item.ItemType)
		{
			case EPremiumType.Cubes:
			{
				textDescription.text = TextUtils.SetParameter(TextData.GetText("TID_MANY_CUBES"), m_Item.Value.ToString());
				break;
			}
			case EPremiumType.Orbs:
			{
				textDescription.text = TextUtils.SetParameter(TextData.GetText("TID_MANY_ORBS"), m_Item.Value.ToString());
				break;
			}
			case EPremiumType.ExtraLife:
			{
				textDescription.text = TextData.GetText("TID_EXTRA_LIFE");
				break;
			}
			case EPremiumType.FullLives:
			{
				textDescription.text = TextData.GetText("TID_FULL_LIVES");
				break;
			}
		}
	}

	public void SetPriceText()
	{
		textPrice.text = m_Item.PriceString;
	}

	/// <summary>
	/// Does nothing if no atlas is assigned. Otherwise it picks the sprite name and the inspector
	/// scale by item type, where ExtraLife and FullLives share the life icon. It then builds a new
	/// HUD-layer sprite child under iconItem. Each call creates another child.
	/// </summary>
	private void SetItemIcon(Premium item)
	{
		tk2dSpriteCollectionData dataCollection = spriteAtlas;
		if (dataCollection != null)
		{
			string spriteName = string.Empty;
			EPremiumType productType = item.ItemType;
			Vector3 localScale = Vector3.one;
			switch (productType)
			{
				case EPremiumType.Orbs:
				{
					spriteName = "icon_orb_blue";
					localScale *= scaleOrbItem;
					break;
				}
				case EPremiumType.Cubes:
				{
					spriteName = "icon_cube";
					localScale *= scaleCubeItem;
					break;
				}
				case EPremiumType.ExtraLife:
				case EPremiumType.FullLives:
				{
					spriteName = "icon_life";
					localScale *= scaleLifeItem;
					break;
				}
			}

			m_ItemIcon = new GameObject();
			m_ItemIcon.transform.parent = iconItem.transform;
			m_ItemIcon.transform.localPosition = Vector3.zero;
			m_ItemIcon.transform.localScale = localScale;
			m_ItemIcon.name = spriteName;
			m_ItemIcon.layer = LayerUtils.LAYER_ID_HUD;
			tk2dSprite spriteItem = m_ItemIcon.AddComponent<tk2dSprite>();
			spriteItem.SetSprite(dataCollection, dataCollection.GetSpriteIdByName(spriteName));
			spriteItem.Build();
		}
	}

	/// <summary>
	/// The scale depends on the price type, for example Cubes gives 0.66 on x and y with z kept at
	/// 1. Unlisted price types keep Vector3.one. The sprite comes from the item's PriceSprite.
	/// </summary>
	private void SetPriceIcon()
	{
		tk2dSpriteCollectionData dataCollection = spriteAtlas;
		if (dataCollection != null)
		{
			Vector3 localScale = Vector3.one;
			if (m_Item.PriceType == EPriceType.IAP)
			{
				localScale = new Vector3(0.8f, 0.8f, 1.0f);
			}
			else if (m_Item.PriceType == EPriceType.Cubes)
			{
				localScale = new Vector3(0.66f, 0.66f, 1.0f);
			}
			else if (m_Item.PriceType == EPriceType.Orbs)
			{
				localScale = new Vector3(0.7f, 0.7f, 1.0f);
			}

			m_PriceIcon = new GameObject();
			m_PriceIcon.transform.parent = iconPrice.transform;
			m_PriceIcon.transform.localPosition = Vector3.zero;
			m_PriceIcon.transform.localScale = localScale;
			m_PriceIcon.name = m_Item.PriceSprite;
			m_PriceIcon.layer = LayerUtils.LAYER_ID_HUD;
			tk2dSprite spritePrice = m_PriceIcon.AddComponent<tk2dSprite>();
			spritePrice.SetSprite(dataCollection, dataCollection.GetSpriteIdByName(m_Item.PriceSprite));
			spritePrice.Build();
		}
	}

	/// <summary>
	/// Returns true whenever the forced flag was set, even when the item still can't be purchased
	/// and nothing is opened. The flag is cleared first, so each forced request is consumed once.
	/// </summary>
	public bool CheckForcedItem()
	{
		if (m_ForcedItem)
		{
			m_ForcedItem = false;
			if (m_Item.CanPurchase())
			{
				SelectItem();
			}
			return true;
		}
		return false;
	}

	private void SelectItem()
	{
		if (!m_OpenBuyConfirmation)
		{
			m_OpenBuyConfirmation = true;
			StartCoroutine("OpenConfirmation");
		}
	}

	/// <summary>
	/// The purchasable path depends on price type. Orbs and Cubes open the buy-premium popup, and
	/// IAP starts the purchase directly. The other path opens the shop on the currency needed.
	/// </summary>
	private IEnumerator OpenConfirmation()
	{
		if (m_Item.CanPurchase())
		{
			EPriceType priceType = m_Item.PriceType;
			switch (priceType)
			{
				case EPriceType.Orbs:
				case EPriceType.Cubes:
				{
					// The popup opens as its own coroutine. This loop polls every fixed update
					// until the popup reports visible, so the shop is hidden only after its
					// replacement is showing.
					StartCoroutine(m_ParentMenu.PopUpManager.BuyPremium.Open(m_Item));
					while (!m_ParentMenu.PopUpManager.Visible(EPopupType.BuyPremium))
					{
						yield return new WaitForFixedUpdate();
					}
					break;
				}
				case EPriceType.IAP:
				{
					// If the manager reports no forced premium item to handle, the global
					// forced-purchase screen check runs instead.
					m_Item.Purchase(null);
					if (!m_ParentMenu.PopUpManager.CheckForcedPremiumItem())
					{
						PopUp.CheckForcedPurchaseScreen();
					}
					break;
				}
			}
		}
		else
		{
			// Marks the item as forced so that a later CheckForcedItem call selects it again.
			m_ForcedItem = true;
			EPriceType priceType = m_Item.PriceType;
			int itemPrice = m_Item.Price;
			switch (priceType)
			{
				case EPriceType.Cubes:
				{
					// The item's price goes to the shop along with the category. A 300-cube item,
					// for example, opens the Cubes category with 300.
					StartCoroutine(m_ParentMenu.PopUpManager.Shop.Open(ShopPopUp.ECategory.Cubes, itemPrice));
					break;
				}
				case EPriceType.Orbs:
				{
					StartCoroutine(m_ParentMenu.PopUpManager.Shop.Open(ShopPopUp.ECategory.Orbs, itemPrice));
					break;
				}
			}
			while (!m_ParentMenu.PopUpManager.Visible(EPopupType.Shop))
			{
				yield return new WaitForFixedUpdate();
			}
		}
		// Hiding the parent and clearing the guard come last, so a new selection can start only
		// after this sequence finishes.
		m_ParentMenu.Hide();
		m_OpenBuyConfirmation = false;
	}
}
