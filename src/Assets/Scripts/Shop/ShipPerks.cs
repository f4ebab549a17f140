using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Ship perks.
/// </summary>
public class ShipPerks : MonoBehaviour
{
	/// <summary>
	/// Appear and Hide are the animating states. Visible and Hidden are rest states in which
	/// UpdateScale does nothing.
	/// </summary>
	private enum EState
	{
		Appear,
		Hide,
		Visible,
		Hidden
	};

	/// <summary>
	/// A glow cycles DelayWait -&gt; Playing -&gt; DelayWait. It leaves Hidden only through
	/// UpdateActiveGlow, and Hide puts every glow back to Hidden.
	/// </summary>
	private enum EGlowState
	{
		Hidden,
		DelayWait,
		Playing
	};
	
	// Popup manager component to use the perk upgrade window from.
	[SerializeField] private PopupManager popUpManager = null;
	[SerializeField] private Vector3 iconScale = Vector3.zero;
	[SerializeField] private PerkIconLookup[] perkLookup = null;
	// Array of perk pack interface display objects.
	// Order within the array is:
	// 0 - Dodge
	// 1 - Weapon
	// 2, 3, 4 - Layout for three consumable perks
	// 3 - Layout for a single consumable perk
	// 5, 6 - Layout for two consumable perks
	// Dodge and Weapon are always active and sorted to the top.
	[SerializeField] private GameObject[] perkPack = null;
	// Perk icon attach points for objects in perkLookup.
	// The scheme of this array follows the same order as the 'perkPack' array above.
	[SerializeField] private GameObject[] perkIcon = null;
	// The name text mesh objects for each perk item. They serve as templates
	// for the position of the displayed perk names.
	// The scheme of this array follows the same order as the 'perkPack' array above.
	[SerializeField] private tk2dTextMesh[] perkName = null;
	// Current perk level HUD values for the displayed consumable perks.
	[SerializeField] private HudCounter[] perkLevelCurrent = null;
	// Max perk level HUD values for the displayed consumable perks.
	[SerializeField] private HudCounter[] perkLevelMax = null;
	// Level dividers for consumable perk levels.
	[SerializeField] private tk2dTextMesh[] perkLevelDivider = null;
	[SerializeField] private GameObject[] whiteStripes = null;
	
	// Buy perk glow effects.
	[SerializeField] private ParticleSystem[] glowEffect = null;
	// z position of close spheres.
	// Determines the ordering of which effect is rendered on top/underneath.
	[SerializeField] private float glow1PosZ = 0.0f;
	// z position of spheres further away from camera than the close ones.
	// Determines the ordering of which effect is rendered on top/underneath.
	[SerializeField] private float glow2PosZ = 0.0f;
	// Minimum delay between two consecutive glow effect cycles.
	[SerializeField] private float glowDelayMin = 0.0f;
	// Maximum delay between two consecutive glow effect cycles.
	[SerializeField] private float glowDelayMax = 0.0f;
	
	// Animation scale values.
	private Vector3 m_ScaleStart = Vector3.zero;
	private Vector3 m_ScaleGoal = Vector3.zero;
	// Current scale value during appear/hide animation.
	private Vector3 m_ScaleCurrent = Vector3.zero;
	// Timers for scaling animation.
	private float m_ScaleTimer1 = 0.0f;
	/// <summary>
	/// Timer 2 drives the scale lerp. Timer 1 only decides when timer 2 starts to ease out.
	/// </summary>
	private float m_ScaleTimer2 = 0.0f;
	// List containing the indexes for all active perk items. This is needed because
	// active perks are not always located in consecutive array slots. So this list
	// gives us an easy way to look up active perks only. Index ranges refer to the
	// perk pack, perk icon and perk name arrays.
	private List<int> m_ActiveIndexes = null;
	// List containing all active perk types. Active perks are listed top left to bottom right.
	private List<EShipSlot> m_ActivePerks = null;
	// Ship object to work with. Set by Show(ShipHull ship) method.
	private ShipHull m_Ship = null;
	// Perk display states.
	private EState m_State = EState.Appear;
	private EGlowState[] m_GlowState = null;
	private float[] m_GlowDelay = null;
	// Array mirroring all perk names as 2D assets. Useful for easy lookup to find
	// localized perk strings. The slot perk names come first, followed by the
	// weapon specific perk names.
	private tk2dTextMesh[] m_PerkNames = null;
	// The slot types for each display perk. Dodge and weapon are always first in the
	// array, followed by the active slots for normal perks. Weapon is of type EShipSlot.Weapon.
	private EShipSlot[] m_ActiveSlotTypes = null;
	// Number of active consumable perks.
	private int m_ConsumablePerks = 0;
	// The index number of the perk to forcefully purchase, e.g. after selecting SKIP button on the main menu.
	private int m_ForcedBuyIndex = 0;
	// Flag indicating whether the 'Hide' method was called for the first time, during the first actual frame.
	// Needs to be tracked, because the LayerUtils call below needs to happen before the first ever rendered
	// frame, which is not the case when calling it inside Start().
	private bool m_FirstHide = true;

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Start()
	{
		// Initialize perk state.
		m_ScaleCurrent = Vector3.zero;
		m_ActiveIndexes = new List<int>();
		m_ActivePerks = new List<EShipSlot>();
		m_GlowState = new EGlowState[glowEffect.Length];
		m_GlowDelay = new float[glowEffect.Length];
		for (int i = 0; i < m_GlowState.Length; i++)
		{
			m_GlowState[i] = EGlowState.Hidden;
		}
		// Move glow effects into position.
		for (int i = 0; i < glowEffect.Length; i++)
		{
			// Every glow starts at the local origin, pushed back by glow2PosZ along z.
			glowEffect[i].transform.localPosition = Vector3.zero;
			glowEffect[i].transform.localPosition += glow2PosZ * Vector3.forward;
		}
		// Build mirror array for perk name 2D text assets.
		int mirrorSize = 8 + 2;
		m_PerkNames = new tk2dTextMesh[mirrorSize];
		// Note: Skip the weapon slot at index position 0. Weapons get their own names below.
		for (int i = 0; i < 8; i++)
		{
			EShipSlot slotType = (EShipSlot)i;
			if (slotType != EShipSlot.Weapon)
			{
    			// Each name is a clone of the perkName[0] template, registered with the loading
    			// screen, and starts at scale zero so it is not seen.
    			GameObject nameObject = (GameObject)Instantiate(perkName[0].gameObject);
    			LoadingScreen.AddSceneItem(nameObject);
    			tk2dTextMesh mesh = nameObject.GetComponent<tk2dTextMesh>();
    			m_PerkNames[i] = mesh;
    			m_PerkNames[i].gameObject.transform.localScale = Vector3.zero;
    		}
		}
		// Take care of weapon specific perk names.
		int weaponIndex = 8;
		for (int i = 0; i < 2; i++)
		{
			EWeaponType weaponType = (EWeaponType)i;
			GameObject nameObject = (GameObject)Instantiate(perkName[0].gameObject);
			LoadingScreen.AddSceneItem(nameObject);
			tk2dTextMesh mesh = nameObject.GetComponent<tk2dTextMesh>();
			int arrayIndex = i + weaponIndex;
			m_PerkNames[arrayIndex] = mesh;
			m_PerkNames[arrayIndex].gameObject.transform.localScale = Vector3.zero;
		}
    	SetNames();
		// Prepare dynamic shop item display arrays.
		m_ActiveSlotTypes = new EShipSlot[perkPack.Length];
		// Make everything invisible in the beginning.
		m_State = EState.Hidden;
		// -1 means no forced purchase is pending. CheckForcedBuy tests for it.
		m_ForcedBuyIndex = -1;
		for (int i = 0; i < perkLookup.Length; i++)
		{
			perkLookup[i].Icon.SetActive(false);
		}
		m_State = EState.Hidden;
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	private void Update()
	{
		UpdateScale();
		UpdateGlowState();
		// Make sure we set the correct perk item layer in the first rendered frame.
		// Needs to be called before Hide() can do its job.
		if (m_FirstHide)
		{
			// Forcing Hidden before Hide makes it shrink everything and deactivate the icons
			// directly, instead of starting a hide animation.
			m_State = EState.Hidden;
			Hide();
			m_FirstHide = false;
		}
		// Outside Hidden all names are scaled to one. Only the names that ShowName moved to the
		// HUD layer are actually seen.
		if (m_State != EState.Hidden)
		{
			for (int i = 0; i < m_PerkNames.Length; i++)
			{
				if (m_PerkNames[i] != null)
				{
					m_PerkNames[i].gameObject.transform.localScale = Vector3.one;
				}
			}
		}
	}

	/// <summary>
	/// Hide the perk items.
	/// </summary>
	public void Hide()
	{
		Hide(false);
	}

    /// <summary>
    /// Hide the perk items - optionally without animation.
    /// </summary>
    /// <param name='instant'>Flag indicating whether to make the transition animation instant.</param>
	public void Hide(bool instant)
	{
		// Stop the updating glow effects.
		StopCoroutine("UpdateActiveGlow");
		// Ensure the perk items are truly hidden.
		if (m_State == EState.Hidden)
		{
			// Shrink all items directly.
			for (int i = 0; i < perkPack.Length; i++)
			{
				perkPack[i].transform.localScale = Vector3.zero;
			}
			// Deactivate all perk icons directly.
			for (int i = 0; i < perkLookup.Length; i++)
			{
				perkLookup[i].Icon.SetActive(false);
			}
		}
		// If the state is already Hidden, no animation is started. The direct shrink above has
		// done the work.
		if (m_State != EState.Hidden)
		{
	    	// Determine animation parameters.
    		m_ScaleStart = m_ScaleCurrent;
    		m_ScaleGoal = Vector3.zero;
    		m_ScaleTimer1 = 0.0f;
    		m_ScaleTimer2 = 0.0f;
			// Filled timers make the next UpdateScale reach the goal in one frame. Timer 1 is past
			// 15%, so the ease factor is 0 and timer 2 stays at the full time.
			if (instant)
			{
				m_ScaleTimer1 = Tuner.MenuTransitionTime;
				m_ScaleTimer2 = Tuner.MenuTransitionTime;
			}
			m_State = EState.Hide;
		}
		for (int i = 0; i < whiteStripes.Length; i++)
		{
			LayerUtils.SetLayerRecursively(whiteStripes[i], LayerUtils.LAYER_NAME_HIDDEN);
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
	}

	/// <summary>
	/// Show the perk items and start the animation.
	/// </summary>
	/// <param name="ship">Ship type.</param>
	public void Show(ShipHull ship)
	{
		Show(ship, false);
	}

    /// <summary>
    /// Show the perk items and start the animation - optionally without animation.
    /// </summary>
    /// <param name="ship">Ship type.</param>
    /// <param name='instant'>Flag indicating whether to make the transition animation instant.</param>
	public void Show(ShipHull ship, bool instant)
	{
		// Hide stops the glow coroutine and resets every glow to Hidden. The state it sets is
		// replaced by Appear further down.
		Hide(instant);
		// Position everything to an initial state.
		for (int i = 0; i < perkLevelCurrent.Length; i++)
		{
			perkLevelCurrent[i].Hide();
			perkLevelMax[i].Hide();
			perkLevelDivider[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
		// Make all perk names invisible.
		for (int i = 0; i < m_PerkNames.Length; i++)
		{
			if (m_PerkNames[i] != null)
			{
				m_PerkNames[i].gameObject.transform.localScale = Vector3.zero;
				m_PerkNames[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			}
		}
		for (int i = 0; i < perkName.Length; i++)
		{
			perkName[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
		// Make all perk icons invisible and detach them from their parent objects. They will be
		// added to whichever object they currently belong to later.
		// The icons need to live outside the perk pack hierarchy to guarantee not getting put into a rendering
		// layer 'behind' the background image.
		for (int i = 0; i < perkLookup.Length; i++)
		{
			perkLookup[i].Icon.transform.parent = null;
			perkLookup[i].Icon.transform.localScale = Vector3.zero;
			perkLookup[i].Icon.SetActive(false);
		}
		// Sort perks and put them in display order.
		m_Ship = ship;
		// Packs from the previous Show are shrunk here, because once the list is cleared
		// UpdateScale no longer scales them.
		for (int i = 0; i < m_ActiveIndexes.Count; i++)
		{
			perkPack[m_ActiveIndexes[i]].transform.localScale = Vector3.zero;
		}
		m_ActiveIndexes.Clear();
		m_ActivePerks.Clear();
		Dictionary<EShipSlot, int> slotLevelMax = ship.SlotLevelMax;
		// Note: The order, as list below is important!
		// Find Dodge perk and put it into the first array slot.
		for (int i = 0; i < perkLookup.Length; i++)
		{
			if (perkLookup[i].SlotType == EShipSlot.Dodge)
			{
				GameObject dodgeIcon = perkLookup[i].Icon;
				dodgeIcon.transform.parent = perkIcon[0].transform;
				dodgeIcon.transform.localPosition = Vector3.zero;
				dodgeIcon.transform.localScale = iconScale;
				dodgeIcon.SetActive(true);
				perkPack[0].transform.localScale = Vector3.zero;
				perkPack[0].SetActive(true);
				// Register perk slot indexes and associated types.
				m_ActiveIndexes.Add(0);
				m_ActivePerks.Add(EShipSlot.Dodge);
				break;
			}
		}
		// Show dodge level.
		int dodgeLevel = ship.GetSlotLevel(EShipSlot.Dodge);
		int dodgeMax = ship.GetSlotLevelMax(EShipSlot.Dodge);
		ShowName(EShipSlot.Dodge, perkName[0].gameObject);
		ShowLevel(0, dodgeLevel, dodgeMax);
		m_ActiveSlotTypes[0] = EShipSlot.Dodge;
		// Find weapon perk and put it into the second array slot.
		EWeaponType weaponType = ship.WeaponType;
		for (int i = 0; i < perkLookup.Length; i++)
		{
			if (perkLookup[i].SlotType == EShipSlot.Weapon &&
				 perkLookup[i].WeaponType == weaponType)
			{
				GameObject weaponIcon = perkLookup[i].Icon;
				weaponIcon.transform.parent = perkIcon[1].transform;
				weaponIcon.transform.localPosition = Vector3.zero;
				weaponIcon.transform.localScale = iconScale;
				weaponIcon.SetActive(true);
				perkPack[1].transform.localScale = Vector3.zero;
				perkPack[1].SetActive(true);
				// Register perk slot indexes and associated types.
				m_ActiveIndexes.Add(1);
				m_ActivePerks.Add(EShipSlot.Weapon);
				break;
			}
		}
		// Show weapon level.
		int weaponLevel = ship.GetWeaponLevel(weaponType);
		int maxWeaponLevel = ship.GetSlotLevelMax(EShipSlot.Weapon);
		ShowName(weaponType, perkName[1].gameObject);
		ShowLevel(1, weaponLevel, maxWeaponLevel);
		m_ActiveSlotTypes[1] = EShipSlot.Weapon;
		// Find number of active consumable perks.
		m_ConsumablePerks = 0;
		// Consumables are slots other than Bomb, Weapon and Dodge whose max level is above zero.
		foreach (KeyValuePair<EShipSlot, int> slot in slotLevelMax)
		{
			EShipSlot slotType = slot.Key;
			// Ignore weapon, dodge and bomb.
			if (slotType != EShipSlot.Bomb &&
				 slotType != EShipSlot.Weapon &&
				 slotType != EShipSlot.Dodge)
			{
				int maxLevel = slot.Value;
				if (maxLevel > 0)
				{
					m_ConsumablePerks ++;
				}
			}
		}
		// Get the base layout index from the number of active perks.
		int layoutIndex = 0;
		if (m_ConsumablePerks == 1)
		{
			layoutIndex = 3;
		}
		else if (m_ConsumablePerks == 2)
		{
			layoutIndex = 5;
		}
		else if (m_ConsumablePerks == 3)
		{
			layoutIndex = 2;
		}
		// Find consumable perks and register them.
		foreach (KeyValuePair<EShipSlot, int> slot in slotLevelMax)
		{
			EShipSlot slotType = slot.Key;
			// Ignore weapon, dodge and bomb.
			if (slotType != EShipSlot.Bomb &&
				 slotType != EShipSlot.Weapon &&
				 slotType != EShipSlot.Dodge)
			{
				int maxLevel = slot.Value;
				if (maxLevel > 0)
				{
					int level = ship.GetSlotLevel(slotType);
					// Get perk icon for the consumable perk.
					GameObject slotIcon = null;
					for (int i = 0; i < perkLookup.Length; i++)
					{
						if (perkLookup[i].SlotType == slotType)
						{
							slotIcon = perkLookup[i].Icon;
							break;
						}
					}
					// A consumable with no perkLookup entry gets no icon, but its name, level and
					// pack are still shown.
					if (slotIcon != null)
					{
						slotIcon.transform.parent = perkIcon[layoutIndex].transform;
						slotIcon.transform.localPosition = Vector3.zero;
						slotIcon.transform.localScale = iconScale;
						slotIcon.SetActive(true);
					}
					// Activate perk item.
					ShowName(slotType, perkName[layoutIndex].gameObject);
					ShowLevel(layoutIndex, level, maxLevel);
					m_ActiveSlotTypes[layoutIndex] = slotType;
					perkPack[layoutIndex].transform.localScale = Vector3.zero;
					perkPack[layoutIndex].SetActive(true);
					// Register perk slot indexes and associated types.
					m_ActiveIndexes.Add(layoutIndex);
					m_ActivePerks.Add(slotType);
					layoutIndex ++;
				}
			}
		}
		for (int i = 0; i < whiteStripes.Length; i++)
		{
			LayerUtils.SetLayerRecursively(whiteStripes[i], LayerUtils.LAYER_NAME_HUD);
		}
		// Set animation parameters.
		m_ScaleStart = m_ScaleCurrent;
		m_ScaleGoal = Vector3.one;
		m_ScaleTimer1 = 0.0f;
		m_ScaleTimer2 = 0.0f;
		if (instant)
		{
			m_ScaleTimer1 = Tuner.MenuTransitionTime;
			m_ScaleTimer2 = Tuner.MenuTransitionTime;
		}
		m_State = EState.Appear;
		// Started by name so that StopCoroutine("UpdateActiveGlow") in Hide can stop it.
		StartCoroutine("UpdateActiveGlow");
	}
	
	/// <summary>
	/// Sets the perk names to ensure the right language is displayed.
	/// </summary>
	public void SetNames()
	{
		// Must be called again after a language change. It writes into the same index layout that
		// Start builds.
		for (int i = 0; i < 8; i++)
		{
			EShipSlot slotType = (EShipSlot)i;
			if (slotType != EShipSlot.Weapon)
			{
				m_PerkNames[i].text = TextData.GetPerkName(slotType);
			}
		}
		// Take care of weapon specific perk names.
		int weaponIndex = 8;
		for (int i = 0; i < 2; i++)
		{
			EWeaponType weaponType = (EWeaponType)i;
			int arrayIndex = i + weaponIndex;
			m_PerkNames[arrayIndex].text = TextData.GetPerkName(weaponType);
		}
	}

    /// <summary>
    /// Will be displayed just above the perk level numbers.
    /// </summary>
	private void ShowName(EShipSlot slotType, GameObject templateObject)
	{
		int arrayIndex = (int)slotType;
		m_PerkNames[arrayIndex].gameObject.transform.parent = templateObject.transform.parent;
		m_PerkNames[arrayIndex].gameObject.transform.localPosition = templateObject.transform.localPosition;
		m_PerkNames[arrayIndex].gameObject.layer = LayerUtils.LAYER_ID_HUD;
	}

    /// <summary>
    /// Will be displayed just above the perk level numbers.
    /// </summary>
	private void ShowName(EWeaponType weaponType, GameObject templateObject)
	{
		int index = (int)weaponType;
		// Weapon names sit after the eight slot names. For example, weapon type 1 maps to index 9.
		int offset = 8;
		int arrayIndex = index + offset;
		m_PerkNames[arrayIndex].gameObject.transform.parent = templateObject.transform.parent;
		m_PerkNames[arrayIndex].gameObject.transform.localPosition = templateObject.transform.localPosition;
		m_PerkNames[arrayIndex].gameObject.layer = LayerUtils.LAYER_ID_HUD;
	}

    /// <summary>
    /// Shows the level of the current perk at the given layout index.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="currentLevel">Current.</param>
    /// <param name="maxLevel">Max.</param>
	private void ShowLevel(int index, int currentLevel, int maxLevel)
	{
		perkLevelCurrent[index].SetValue(currentLevel);
		perkLevelCurrent[index].Show();
		perkLevelMax[index].SetValue(maxLevel);
		perkLevelMax[index].Show();
		perkLevelDivider[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
	}

	/// <summary>
	/// Updates the scale of the displayed perk pack items (appear/hide animation).
	/// Uses the state machine to stop keeping track of its internal values and
	/// automatically deactivate itself as soon as the visibility state is reached.
	/// </summary>
	private void UpdateScale()
	{
		if (m_State == EState.Visible || m_State == EState.Hidden)
		{
			return;
		}
		// Timer 1 makes sure that there is some more time added before transitioning.
		m_ScaleTimer1 += Time.deltaTime;
		if (m_ScaleTimer1 > Tuner.MenuTransitionTime)
		{
			m_ScaleTimer1 = Tuner.MenuTransitionTime;
		}
		// Slow down timer 2 as soon as timer 1 has passed 15% of the menu transition time.
		if (m_ScaleTimer1 >= (Tuner.MenuTransitionTime * 0.15f))
		{
			// Make timer parameter steadily increase.
			float factor = 1.0f - m_ScaleTimer2 / Tuner.MenuTransitionTime;
			// The ease-out lowers timer 2's speed as it nears the end. For example, with a
			// transition time of 1 and timer 2 at 0.5, it advances at half of deltaTime.
			m_ScaleTimer2 += Time.deltaTime * factor;
		}
		// Before that keep on adding deltaTime.
		else
		{
			m_ScaleTimer2 += Time.deltaTime;
		}
		// But only up to the margin of the menu transition time defined in the Tuner.
		if (m_ScaleTimer2 >= (Tuner.MenuTransitionTime - Tuner.MENU_TRANSITION_TIMER_MARGIN))
		{
			// The ease-out slows forever and would never reach the full time alone. Snapping
			// within the margin ends the animation.
			m_ScaleTimer2 = Tuner.MenuTransitionTime;
		}
		if (m_ScaleTimer2 > Tuner.MenuTransitionTime)
		{
			m_ScaleTimer2 = Tuner.MenuTransitionTime;
		}
		m_ScaleCurrent = Vector3.Lerp(m_ScaleStart, m_ScaleGoal, m_ScaleTimer2 / Tuner.MenuTransitionTime);
		for (int i = 0; i < m_ActiveIndexes.Count; i++)
		{
			int index = m_ActiveIndexes[i];
			perkPack[index].transform.localScale = m_ScaleCurrent;
		}
		// Switch state once m_ScaleTimer2 has reached the menu transition time.
		if (m_ScaleTimer2 == Tuner.MenuTransitionTime)
		{
			switch (m_State)
			{
				case EState.Appear:
					m_State = EState.Visible;
					break;
				case EState.Hide:
					m_State = EState.Hidden;
					// Now that the state is Hidden, Hide shrinks all packs and deactivates the
					// icons directly.
					Hide();
					break;
			}
		}
	}

	/// <summary>
	/// Updates perk upgrade glow effects.
	/// </summary>
	private void UpdateGlowState()
	{
		// The glow arrays are only created in Start, so they are null before it runs.
		if (m_GlowState == null ||
			 m_GlowState.Length == 0)
		{
			return;
		}
		// Go through all glow spheres to determine their current state.
		for (int i = 0; i < m_GlowState.Length; i++)
		{
			switch (m_GlowState[i])
			{
				// Wait until a random delay has passed between a time limited interval.
				case EGlowState.DelayWait:
					m_GlowDelay[i] -= Time.deltaTime;
					if (m_GlowDelay[i] <= 0.0f)
					{
						SwitchGlowState(EGlowState.Playing, i);
					}
					break;
				// Keep on playing until the particle system tells us to stop.
				case EGlowState.Playing:
					// Playing lasts until the particle system stops by itself. A new random delay
					// then follows.
					if (!glowEffect[i].isPlaying)
					{
						SwitchGlowState(EGlowState.DelayWait, i);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Switches the state of a glow effect.
	/// Can be called at any time, especially inside a state process itself.
	/// </summary>
	/// <param name="state">New state of the glow effect.</param>
	/// <param name="index">Index of perk item for which to update the glow effect.</param>
	private void SwitchGlowState(EGlowState state, int index)
	{
		switch (state)
		{
			case EGlowState.Hidden:
				glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				break;
			// Reset delay amount.
			case EGlowState.DelayWait:
				glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				// Each wait gets a new random delay between glowDelayMin and glowDelayMax.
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
	/// Check whether to forcefully upgrade something.
	/// Used in conjunction with ForcedPurchaseScreen flow.
	/// </summary>
	public void CheckForcedBuy()
	{
		// Make sure to initiate the forced buy prompt now, but only if any perk was
		// actually selected that we can upgrade.
		if (m_ForcedBuyIndex != -1)
		{
			// A forced buy goes straight to the buy confirmation. The index is reset so it runs
			// only once.
			Upgrade(m_ForcedBuyIndex, true);
			m_ForcedBuyIndex = -1;
		}
	}

	/// <summary>
	/// Raises the upgrade event.
	/// </summary>
	/// <param name="item">Sender of the event.</param>
	private void OnUpgrade(tk2dUIItem item)
	{
		// Any item name not listed maps to 0. Icon2 to Icon7 map to 1 to 6. These are display slot
		// indexes into m_ActiveSlotTypes, not EShipSlot values.
		int itemIndex = 0;
		// Handle the weird custom names.
		if (item.name.Equals("Icon2"))
		{
			itemIndex = 1;
		}
		else if (item.name.Equals("Icon3"))
		{
			itemIndex = 2;
		}
		else if (item.name.Equals("Icon4"))
		{
			itemIndex = 3;
		}
		else if (item.name.Equals("Icon5"))
		{
			itemIndex = 4;
		}
		else if (item.name.Equals("Icon6"))
		{
			itemIndex = 5;
		}
		else if (item.name.Equals("Icon7"))
		{
			itemIndex = 6;
		}
		Upgrade(itemIndex, false);
	}

	/// <summary>
	/// Upgrades the perk at the given index.
	/// </summary>
	/// <param name="index">Index of perk item to upgrade.</param>
	/// <param name="forcedBuy">Flag indicating whether this upgrade comes from the forced buy flow.</param>
	private void Upgrade(int index, bool forcedBuy)
	{
		EShipSlot slotType = m_ActiveSlotTypes[index];
		if (forcedBuy)
		{
			popUpManager.PerkUpgrade.SkipToBuyConfirmation(m_Ship, slotType);
		}
		// Remember the perk for a forced purchase if we cannot afford it
		// with our current balance.
		else
		{
			// The perk window opens either way. Only when the perk can't be afforded is the index
			// kept for a later forced purchase.
			if (popUpManager.PerkUpgrade.CanAfford(m_Ship, slotType))
			{
				m_ForcedBuyIndex = -1;
			}
			else
			{
				m_ForcedBuyIndex = index;
				PopUp.ForcedPurchaseScreen = EPopupType.BuyConfirmation;
			}
			// Open the perk upgrade interface.
			StartCoroutine(popUpManager.PerkUpgrade.Open(m_Ship, slotType));
		}
	}

	/// <summary>
	/// Updates active glow effects for all displayed perk categories.
	/// Runs as a coroutine so that the rest of the display can be
	/// rendered without a frame skip.
	/// </summary>
	private IEnumerator UpdateActiveGlow()
	{
		while (true)
		{
			// Index follows the display slots Show used: 0 is dodge and 1 is weapon, then the
			// consumables. This keeps glowEffect[index] lined up with perkPack[index].
			int index = 0;
			foreach (EShipSlot slot in m_ActivePerks)
			{
				// Determine next perk level.
				int currentLevel = m_Ship.GetSlotLevel(slot);
				int maxLevel = m_Ship.GetSlotLevelMax(slot);
				// Weapon is a special case. In the ship hull, the weapon level is handled
				// by weapon type instead of the corresponding EShipSlot enum.
				if (slot == EShipSlot.Weapon)
				{
					EWeaponType weaponType = m_Ship.WeaponType;
					// For the weapon, GetSlotLevel's result is replaced by the level of the
					// current weapon type.
					currentLevel = m_Ship.GetWeaponLevel(weaponType);
				}
				if (currentLevel < maxLevel)
				{
					int nextLevel = currentLevel + 1;
					ShipUpgrade upgrade = null;
					// Weapon is a special case, again. Look it up by weapon type, not by EShipSlot.
					if (slot == EShipSlot.Weapon)
					{
						EWeaponType weaponType = m_Ship.WeaponType;
						upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, nextLevel);
					}
					else
					{
						upgrade = ShipUpgradeData.GetUpgradeItem(slot, nextLevel);
					}
					int price = upgrade.Price;
					// A glow is on the HUD layer only when the orbs cover the next level's price.
					// A maxed perk never glows.
					if (SaveManager.GetOrbs() >= price)
					{
						glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
					}
					else
					{
						glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
					}
				}
				else
				{
					glowEffect[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				}
				// Increase index into the display slots.
				index ++;
				// After the weapon, jump to the first display slot of the consumable perk layout.
				if (slot == EShipSlot.Weapon)
				{
					// The same count-to-slot mapping as in Show.
					if (m_ConsumablePerks == 1)
					{
						index = 3;
					}
					else if (m_ConsumablePerks == 2)
					{
						index = 5;
					}
					else if (m_ConsumablePerks == 3)
					{
						index = 2;
					}
				}
			}
			yield return new WaitForFixedUpdate();
			// Handle glow animation state machine.
			for (int i = 0; i < glowEffect.Length; i++)
			{
				if (glowEffect[i].gameObject.layer == LayerUtils.LAYER_ID_HUD)
				{
					// A cycle starts only from Hidden, so running cycles are not restarted. It
					// waits until timer 2 reaches 85% of the transition, near the end of the
					// appear scaling.
					if ((m_GlowState[i] == EGlowState.Hidden) &&
						 (m_ScaleTimer2 >= (Tuner.MenuTransitionTime * 0.85f)))
					{
						SwitchGlowState(EGlowState.DelayWait, i);
					}
				}
			}
			// Update glow effect active state 10 times per second.
			yield return new WaitForSeconds(0.1f);
		}
	}
}
