/*
 * Builds the booster panel for one ship: an icon, full and empty dots and an enabled buy button
 * for each consumable the ship can carry. The panel also plays a repeating glow on the consumables
 * the player could top up. Show lays out a block of slots chosen by the ship's consumable count. A
 * button press maps back to a position in that block, and Buy turns it into a consumable type and
 * either opens the purchase popup or sends the player to the shop. When funds are missing, the
 * position is kept so CheckForcedBuy can retry. A coroutine decides which glows may show, and
 * Update times each glow's random pauses and plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShipConsumables : MonoBehaviour
{
	private enum EGlowState
	{
		Hidden,
		DelayWait,
		Playing
	}

	[SerializeField]
	private PopupManager popUpManager;

	[SerializeField]
	private Vector3 iconScale;

	[SerializeField]
	private ConsumableIconLookup[] consumableLookup;

	[SerializeField]
	private DotLookup dotLookup;

	/// <summary>
	/// Slots 0 to 2 serve ships with three consumable slots, 3 and 4 serve ships with two, and 5
	/// serves ships with one. consumableButton and glowEffect use the same indexes.
	/// </summary>
	[SerializeField]
	private GameObject[] consumableIcon;

	[SerializeField]
	private tk2dUIItem[] consumableButton;

	[SerializeField]
	private Vector3 dotLeftPos;

	[SerializeField]
	private Vector3 dotCenterPos;

	[SerializeField]
	private Vector3 dotRightPos;

	[SerializeField]
	private Vector3 dotLeftClosePos;

	[SerializeField]
	private Vector3 dotRightClosePos;

	[SerializeField]
	private tk2dTextMesh textTitle;

	[SerializeField]
	private ParticleSystem[] glowEffect;

	[SerializeField]
	private float glow1PosZ;

	[SerializeField]
	private float glow2PosZ;

	private ShipHull m_Ship;
	private EGlowState[] m_GlowState;
	private float[] m_GlowDelay;

	[SerializeField]
	private float glowDelayMin;

	[SerializeField]
	private float glowDelayMax;

	private int m_ForcedBuyIndex;


	/// <summary>
	/// Call Init before Show, since UpdateGlowState and Hide use m_GlowState. Every glow starts at
	/// glow2PosZ along the forward axis.
	/// </summary>
	public void Init()
	{
		m_GlowState = new EGlowState[glowEffect.Length];
		m_GlowDelay = new float[glowEffect.Length];

		for (int i = 0; i < m_GlowState.Length; i++)
		{
			m_GlowState[i] = EGlowState.Hidden;
		}

		for (int i = 0; i < glowEffect.Length; i++)
		{
			glowEffect[i].transform.localPosition = Vector3.zero;
			glowEffect[i].transform.localPosition += glow2PosZ * Vector3.forward;
		}

		m_ForcedBuyIndex = -1;

		dotLookup.Init();
	}

	private void Update()
	{
		UpdateGlowState();
	}

	public void SetText()
	{
		textTitle.text = TextData.GetText("TID_BUY_BOOSTERS");
		TextVault.AddText("TID_BUY_BOOSTERS", textTitle);
	}

	/// <summary>
	/// The coroutine is stopped by the same string it was started with. Icons are detached from
	/// their slots so the next Show can reparent them, and all glow states return to Hidden.
	/// </summary>
	public void Hide()
	{
		StopCoroutine("UpdateActiveGlow");

		textTitle.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;

		for (int i = 0; i < consumableLookup.Length; i++)
		{
			consumableLookup[i].GetIconNormal().transform.parent = null;
			consumableLookup[i].GetIconNormal().layer = LayerUtils.LAYER_ID_HIDDEN;
		}

		for (int i = 0; i < consumableIcon.Length; i++)
		{
			consumableIcon[i].layer = LayerUtils.LAYER_ID_HIDDEN;
		}

		for (int i = 0; i < consumableButton.Length; i++)
		{
			consumableButton[i].enabled = false;
		}

		for (int i = 0; i < glowEffect.Length; i++)
		{
			glowEffect[i].Stop();
			glowEffect[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}

		for (int i = 0; i < m_GlowState.Length; i++)
		{
			m_GlowState[i] = EGlowState.Hidden;
		}

		dotLookup.HideAll();
	}

	public void Show(ShipHull ship)
	{
		Hide();

		textTitle.gameObject.layer = LayerUtils.LAYER_ID_HUD;

		m_Ship = ship;

		// Picks the first slot of the block: a count of 2 starts at 3, a count of 1 starts at 5,
		// and any other count starts at 0.
		int consumableTypes = ship.ConsumableSlots;

		int index = 0;

		if (consumableTypes == 2)
		{
			index = 3;
		}
		else if (consumableTypes == 1)
		{
			index = 5;
		}

		Dictionary<EShipSlot, int> maxLevels = ship.SlotLevelMax;

		foreach (KeyValuePair<EShipSlot, int> pair in maxLevels)
		{
			EShipSlot slotType = pair.Key;

			// A consumable is shown for each SlotLevelMax entry that is not Unknown, Weapon or
			// Dodge and has a level above zero, and it takes the next slot. Buy and
			// UpdateActiveGlow walk the dictionary with the same filter, so their positions match
			// these slots.
			if (slotType != EShipSlot.Unknown && slotType != EShipSlot.Weapon && slotType != EShipSlot.Dodge && pair.Value > 0)
			{
				EConsumableType consumableType = ConsumableData.GetConsumableType(slotType);


				GameObject icon = null;

				for (int i = 0; i < consumableLookup.Length; i++)
				{
					if (consumableLookup[i].ConsumableType == consumableType)
					{
						icon = consumableLookup[i].GetIconNormal();
						break;
					}
				}

				if (icon != null)
				{
					icon.transform.parent = consumableIcon[index].transform;
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = iconScale;

					consumableIcon[index].layer = LayerUtils.LAYER_ID_HUD;
					icon.layer = LayerUtils.LAYER_ID_HUD;
				}


				int currentCount = ship.GetNumOfConsumable(consumableType);
				int maxCount = ship.GetConsumableMax(consumableType);


				// Full dots come first, then empty dots up to the maximum. For example, a stock of
				// 1 out of 3 gives a full dot on the left and empty dots at the center and right.
				for (int i = 0; i < currentCount; i++)
				{
					GameObject dot = dotLookup.GetDotFull();
					dot.transform.parent = consumableIcon[index].transform;
					dot.transform.localPosition = GetDotPos(i, maxCount);

					LayerUtils.SetLayerRecursively(dot, LayerUtils.LAYER_NAME_HUD);
				}

				for (int i = currentCount; i < maxCount; i++)
				{
					GameObject dot = dotLookup.GetDotEmpty();
					dot.transform.parent = consumableIcon[index].transform;
					dot.transform.localPosition = GetDotPos(i, maxCount);

					LayerUtils.SetLayerRecursively(dot, LayerUtils.LAYER_NAME_HUD);
				}

				consumableButton[index].enabled = true;

				index++;
			}
		}

		StartCoroutine("UpdateActiveGlow");
	}

	/// <summary>
	/// Placement handles at most three dots, and two dots use the closer pair. Any other count or
	/// index falls through to the zero vector.
	/// </summary>
	private Vector3 GetDotPos(int index, int maxCount)
	{
		switch (maxCount)
		{
			case 1:
				switch (index)
				{
					case 0:
						return dotCenterPos;
				}
				break;

			case 2:
				switch (index)
				{
					case 0:
						return dotLeftClosePos;
					case 1:
						return dotRightClosePos;
				}
				break;

			case 3:
				switch (index)
				{
					case 0:
						return dotLeftPos;
					case 1:
						return dotCenterPos;
					case 2:
						return dotRightPos;
				}
				break;
		}

		return Vector3.zero;
	}

	/// <summary>
	/// A glow in DelayWait counts down its random delay and then plays. When its particle system
	/// stops playing, the glow returns to DelayWait with a new delay. Glows in Hidden are left
	/// alone here, and UpdateActiveGlow starts them.
	/// </summary>
	private void UpdateGlowState()
	{
		if (m_GlowState == null || m_GlowState.Length == 0)
		{
			return;
		}

		for (int i = 0; i < m_GlowState.Length; i++)
		{
			switch (m_GlowState[i])
			{
				case EGlowState.DelayWait:
					m_GlowDelay[i] -= Time.deltaTime;

					if (m_GlowDelay[i] <= 0)
					{
						SwitchGlowState(EGlowState.Playing, i);
					}

					break;

				case EGlowState.Playing:
					if (glowEffect[i].isPlaying == false)
					{
						SwitchGlowState(EGlowState.DelayWait, i);
					}
					break;
			}
		}
	}

	private void SwitchGlowState(EGlowState state, int index)
	{
		switch (state)
		{
			case EGlowState.Hidden:
				glowEffect[index].Stop();
				glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				break;

			case EGlowState.DelayWait:
				glowEffect[index].Stop();
				glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				m_GlowDelay[index] = Random.Range(glowDelayMin, glowDelayMax);
				break;

			case EGlowState.Playing:
				glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
				glowEffect[index].Play();
				break;
		}

		m_GlowState[index] = state;
	}

	/// <summary>
	/// Retries a purchase that was sent to the shop for lack of money. The stored position is
	/// cleared whether or not the retry opens a popup.
	/// </summary>
	public void CheckForcedBuy()
	{
		if (m_ForcedBuyIndex != -1)
		{
			Buy(m_ForcedBuyIndex, true);
			m_ForcedBuyIndex = -1;
		}
	}

	/// <summary>
	/// Icon2 and Icon5 give position 1, Icon3 gives 2, and Icon4, Icon6 and any other name give 0.
	/// The position counts among the ship's shown consumables, not among all slots.
	/// </summary>
	private void OnBuy(tk2dUIItem item)
	{
		int index = 0;

		if (item.name.Equals("Icon2"))
		{
			index = 1;
		}
		else if (item.name.Equals("Icon3"))
		{
			index = 2;
		}
		else if (item.name.Equals("Icon4"))
		{
			index = 0;
		}
		else if (item.name.Equals("Icon5"))
		{
			index = 1;
		}
		else if (item.name.Equals("Icon6"))
		{
			index = 0;
		}

		Buy(index, false);
	}

	/// <summary>
	/// Walks SlotLevelMax with Show's filter to find the consumable at the given position. If
	/// nothing matches, type stays EConsumableType.Max.
	/// </summary>
	private void Buy(int index, bool forcedBuy)
	{
		EConsumableType type = EConsumableType.Max;

		int currentIndex = 0;
		int maxCount = 0;

		Dictionary<EShipSlot, int> maxLevels = m_Ship.SlotLevelMax;

		foreach (KeyValuePair<EShipSlot, int> pair in maxLevels)
		{
			EShipSlot slotType = pair.Key;

			if (slotType != EShipSlot.Unknown && slotType != EShipSlot.Weapon && slotType != EShipSlot.Dodge)
			{
				maxCount = pair.Value;

				if (maxCount > 0)
				{
					if (currentIndex == index)
					{
						type = ConsumableData.GetConsumableType(slotType);
						break;
					}
					else
					{
						currentIndex++;
					}
				}
			}
		}

		int currentCount = m_Ship.GetNumOfConsumable(type);
		maxCount = m_Ship.GetConsumableMax(type);

		// A consumable that is already full still opens the purchase popup for its type.
		if (currentCount == maxCount)
		{
			popUpManager.HideAll();
			StartCoroutine(popUpManager.BuyConsumable.Open(type));
		}
		else
		{
			int price = ConsumableData.GetConsumablePriceValue(type);
			EPriceType priceType = ConsumableData.GetConsumablePriceType(type);

			bool enoughMoney = false;

			// Only the Cubes and Orbs price types are checked, and any other type leaves
			// enoughMoney false.
			if (priceType == EPriceType.Cubes)
			{
				if (SaveManager.GetCubes() >= price)
				{
					enoughMoney = true;
				}
			}
			else if (priceType == EPriceType.Orbs)
			{
				if (SaveManager.GetOrbs() >= price)
				{
					enoughMoney = true;
				}
			}


			// A retried purchase opens the popup only if the player can now pay, and otherwise
			// does nothing.
			if (forcedBuy == true)
			{
				if (enoughMoney == true)
				{
					popUpManager.HideAll();
					StartCoroutine(popUpManager.BuyConsumable.Open(type));
				}
			}
			else
			{
				popUpManager.HideAll();

				if (enoughMoney == true)
				{
					m_ForcedBuyIndex = -1;
					StartCoroutine(popUpManager.BuyConsumable.Open(type));
				}
				else
				{
					// The position is saved for CheckForcedBuy, and the shop opens on the missing
					// currency with the price passed in.
					m_ForcedBuyIndex = index;
					PopUp.ForcedPurchaseScreen = EPopupType.BuyConfirmation;

					switch (priceType)
					{
						case EPriceType.Cubes:
							StartCoroutine(popUpManager.Shop.Open(ShopPopUp.ECategory.Cubes, price));
							break;

						case EPriceType.Orbs:
							StartCoroutine(popUpManager.Shop.Open(ShopPopUp.ECategory.Orbs, price));
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// On each pass, a shown consumable that is not full and costs no more than the orb balance
	/// gets its glow on the HUD layer, while the others are stopped or hidden. After a fixed
	/// update, any glow on the HUD layer whose state is still Hidden enters DelayWait, which starts
	/// its cycle in UpdateGlowState. The loop repeats every 0.1 s until Hide stops it.
	/// </summary>
	private IEnumerator UpdateActiveGlow()
	{
		while (true)
		{
			int consumableTypes = m_Ship.ConsumableSlots;

			int index = 0;

			if (consumableTypes == 2)
			{
				index = 3;
			}
			else if (consumableTypes == 1)
			{
				index = 5;
			}

			Dictionary<EShipSlot, int> maxLevels = m_Ship.SlotLevelMax;

			foreach (KeyValuePair<EShipSlot, int> pair in maxLevels)
			{
				EShipSlot slotType = pair.Key;

				if (slotType != EShipSlot.Unknown && slotType != EShipSlot.Weapon && slotType != EShipSlot.Dodge && pair.Value > 0)
				{
					EConsumableType consumableType = ConsumableData.GetConsumableType(slotType);

					int currentCount = m_Ship.GetNumOfConsumable(consumableType);
					int maxCount = m_Ship.GetConsumableMax(consumableType);

					if (currentCount < maxCount)
					{
						int price = ConsumableData.GetConsumablePriceValue(consumableType);

						if (SaveManager.GetOrbs() >= price)
						{
							glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
						}
						else
						{
							glowEffect[index].Stop();
							glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
						}
					}
					else
					{
						glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
					}

					index++;
				}
			}

			yield return new WaitForFixedUpdate();

			for (int i = 0; i < glowEffect.Length; i++)
			{
				if (glowEffect[i].gameObject.layer == LayerUtils.LAYER_ID_HUD && m_GlowState[i] == EGlowState.Hidden)
				{
					SwitchGlowState(EGlowState.DelayWait, i);
				}
			}

			yield return new WaitForSeconds(0.1f);
		}
	}
}
