/*
 * Runs the main menu scene from one controller. It waits until its managers and every menu report
 * ready, lays out buttons and text, fades in from loading, and then turns swipes, button presses
 * and the back key into menu transitions. The current menu, the ship equip mode and a set of
 * transition flags are shared state: input handlers check the flags and then call SwitchMenu,
 * which places the four arrow buttons from MenuFlowData's neighbours of the new menu. Playing goes
 * from OnButtonPlay to area selection, then through HideAreaSelection(false) to the launch
 * coroutines, and FadeToGame ends by loading the "InGame" scene. Ship taps are delayed by a short
 * timer and then switch between the consumables and perks views in ExecuteShipTapped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic; //List<>

/// <summary>
/// The single instance is stored in m_Instance by Start, so the static accessors only work after
/// Start has run. Update only waits for dependencies until m_Initialized is set.
/// </summary>
public class MenuHub : MonoBehaviour
{
	[SerializeField] private SceneLoader			sceneLoader;
	[SerializeField] private Camera					cameraSolidColor;
	[SerializeField] private Camera					cameraOrtho;
	[SerializeField] private Camera					cameraLaunchDust;
	/// <summary>
	/// These four masks are swapped onto the ortho and launch-dust cameras. orthoLayers and
	/// launchDustLayers are applied once the menu fades in. fadeLayers and emptyLayers are applied
	/// when leaving for credits or the game.
	/// </summary>
	[SerializeField] private LayerMask				emptyLayers;
	[SerializeField] private LayerMask				fadeLayers;
	[SerializeField] private LayerMask				orthoLayers;
	[SerializeField] private LayerMask				launchDustLayers;
	[SerializeField] private SoundManager			soundManager;
	[SerializeField] private PopupManager			popUpManager;
	[SerializeField] private CharacterManager		characterManager;
	[SerializeField] private DialogManager			dialogManager;
	[SerializeField] private MenuTouchScript		touchScript;
	[SerializeField] private GameObject				shipTapArea;
	[SerializeField] private SharedAssets			sharedAssets;
	[SerializeField] private PlayerShips			menuShips;
	/// <summary>
	/// Every menu panel. Lookups scan this array by MenuType and act on the first or every match.
	/// Properties that cast with "as" return null if the matching entry is not of the requested
	/// class.
	/// </summary>
	[SerializeField] private MenuBase[] 			menus;
	/// <summary>
	/// The parentButton objects are the anchors that actually move. Start snaps each child button
	/// onto its anchor, and from then on only the anchor is moved, off-screen to hide it and back
	/// to a saved position to show it.
	/// </summary>
	[SerializeField] private GameObject				parentButtonUp;
	[SerializeField] private GameObject				parentButtonDown;
	[SerializeField] private GameObject				parentButtonLeft;
	[SerializeField] private GameObject				parentButtonRight;
	[SerializeField] private GameObject				buttonUp;
	[SerializeField] private GameObject				buttonDown;
	[SerializeField] private GameObject				buttonLeft;
	[SerializeField] private GameObject				buttonRight;
	/// <summary>
	/// World positions of the four anchors, captured once all menus are ready. SwitchMenu,
	/// ExecuteShipTapped and the biography coroutines restore the anchors from these values.
	/// </summary>
	private Vector3									m_ButtonUpPos;
	private Vector3									m_ButtonDownPos;
	private Vector3									m_ButtonLeftPos;
	private Vector3									m_ButtonRightPos;
	[SerializeField] private ShipPerks			shipPerks;
	[SerializeField] private LockedShipPerks	lockedShipPerks;
	[SerializeField] private ShipConsumables	shipConsumables;
	[SerializeField] private ShipBiography		shipBiography;
	[SerializeField] private GameObject				buttonPlay;
	[SerializeField] private GameObject				buttonBuyShip;
	[SerializeField] private GameObject				iconOrbBuyShip;
	[SerializeField] private GameObject				iconCubeBuyShip;
	[SerializeField] private GlowingItem 			glowPlayButton;
	[SerializeField] private GlowingItem 			glowBuyShipButton;
	[SerializeField] private GameObject				orbCounter;
	[SerializeField] private GameObject				cubeCounter;
	[SerializeField] private GameObject				lifeCounter;
	[SerializeField] private GameObject				hudCounterTextPrefab;
	[SerializeField] private GameObject				stripeCounterTextPrefab;
	[SerializeField] private tk2dTextMesh			textMenuPlay;
	[SerializeField] private tk2dTextMesh			textBuyShipTitle;
	[SerializeField] private tk2dTextMesh			textBoosters;
	[SerializeField] private tk2dTextMesh			textLockedPerks;
	/// <summary>
	/// SetText clones this prefab once per entry in ShipHullData.DefaultShips. The resulting array
	/// is indexed in the same order as that list.
	/// </summary>
	[SerializeField] private GameObject				textBuyShipPricePrefab;
	private tk2dTextMesh[]							textBuyShipPrice;
	/// <summary>
	/// Cloned per default hull like the price prefab. ShowShipName finds the index by hull Name.
	/// </summary>
	[SerializeField] private GameObject				textShipNamePrefab;
	private tk2dTextMesh[]							textShipName;
	/// <summary>
	/// Local positions of the play and buy buttons, recorded before the first UpdateMenuElements,
	/// which moves the buttons off-screen and puts one of them back here.
	/// </summary>
	private Vector3									m_PosButtonPlay;
	private Vector3									m_PosButtonBuyShip;
	private EMenuType								m_CurrentMenu;
	/// <summary>
	/// Consumables is the normal hangar view and Perks is the zoomed perk view. Only
	/// ExecuteShipTapped toggles it after initialization.
	/// </summary>
	private EShipEquipMode							m_ShipEquipMode;
	/// <summary>
	/// Set by every currency change and by AddLives. UpdateFloatingText clears it only while the
	/// Main menu is current, so floaters wait until the player is back on Main.
	/// </summary>
	private bool									m_ShowFloaters;
	private bool									m_AddLives;
	private int										m_LifeChangeValue;
	/// <summary>
	/// Hull recorded when the ship was tapped, the remaining delay before the tap is acted on, and
	/// whether to play a click when it is.
	/// </summary>
	private EShipHull								m_ShipTappedHull;
	private float									m_ShipTappedTimer;
	private bool									m_ShipTappedSound;
	/// <summary>
	/// Set from outside through SwipeLock and cleared on every ScreenRelease. While set, Swipe
	/// ignores input.
	/// </summary>
	private bool									m_SwipeLock;
	/// <summary>
	/// Transition flags. If any of them is set, CanUpdate is false and Swipe does nothing.
	/// </summary>
	private bool 									m_WaitingToGame;
	private bool									m_LaunchingShip;
	private bool									m_EnteringGame;
	private bool									m_EnteringCredits;
	private bool									m_EnteringTutorial;
	private bool									m_GameFadeOut;
	private bool									m_Initialized;
	/// <summary>
	/// Background colours kept as RGB vectors in the 0 to 1 range for the lerp in
	/// FadeOutMenuBackground.
	/// </summary>
	private Vector3									m_BackgroundColorStart;
	private Vector3									m_BackgroundColorEnd;
	private Vector3									m_BackgroundColorCurrent;
	private string 									m_DebugInGameLoading;
	/// <summary>
	/// These flags are static, so they are kept from one menu instance to the next. Each is
	/// consumed once: the life shop in FadeToMenu, and the perk upgrades in Update once Main is
	/// current with no popup showing.
	/// </summary>
	private static bool 							s_OpenLifeShop;
	private static bool 							s_OpenPerkUpgrades;
	
	//singleton
	private static MenuHub							m_Instance;
	/// <summary>
	/// Only assigned in Start, and the shown code never clears it.
	/// </summary>
	public static MenuHub							Instance { get { return m_Instance; } set { m_Instance = value; } }
	
	//const
	private static float							SHIP_TAP_WAIT_TIME = 0.05f;
	
	
// properties //

	public bool CanUpdate
	{
		get
		{
			// Leaves out m_SwipeLock, so a swipe lock alone does not make this false.
			return !m_WaitingToGame && !m_LaunchingShip && !m_EnteringGame && !m_EnteringCredits && !m_EnteringTutorial && !m_GameFadeOut;
		}
	}

	public static GameObject HudCounterTextPrefab
	{
		// Reads through the static instance. FadeToMenu sets the field to null, so after the menu
		// fade-in starts this returns null.
		get { return m_Instance.hudCounterTextPrefab; }
	}

	public static GameObject StripeCounterTextPrefab
	{
		get { return m_Instance.stripeCounterTextPrefab; }
	}

	public bool LaunchingShip
	{
		get { return m_LaunchingShip; }
	}

	public bool EnteringGame
	{
		get { return m_EnteringGame; }
	}

	public bool GameFadeOut
	{
		get { return m_GameFadeOut; }
	}

	/// <summary>
	/// Write-only. FadeToMenu reads and clears it when no daily reward is pending.
	/// </summary>
	public static bool NextOpenLifeShop
	{
		set { s_OpenLifeShop = value; }
	}

	public static bool NextOpenPerkUpgrades
	{
		set { s_OpenPerkUpgrades = value; }
	}

	public SoundManager SoundManager
	{
		get { return soundManager; }
	}

	public PopupManager PopUpManager
	{
		get { return popUpManager; }
	}

	public SharedAssets SharedAssets
	{
		get { return sharedAssets; }
	}

	public GameObject ShipTapArea
	{
		get { return shipTapArea; }
	}

	public PlayerShips MenuShips
	{
		get { return menuShips; }
	}

	public EMenuType CurrentMenu
	{
		get { return m_CurrentMenu; }
	}

	public EShipEquipMode ShipEquipMode
	{
		get { return m_ShipEquipMode; }
	}

	public bool SwipeLock
	{
		set { m_SwipeLock = value; }
		get { return m_SwipeLock; }
	}

	public float ShipTappedTimer
	{
		get { return m_ShipTappedTimer;	}
	}

	public MenuMain MenuMain
	{
		get
		{
			// Linear scan. Returns null if no menu has MenuType Main or if the first Main entry is
			// not a MenuMain.
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == EMenuType.Main)
					return menus[i] as MenuMain;
			}
			return null;
		}
	}

	/// <summary>
	/// Returns the match as MenuBase with no cast. Unlike its neighbours it cannot return null
	/// because of a type mismatch.
	/// </summary>
	public MenuBase MenuScoreboardFriends
	{
		get
		{
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == EMenuType.ScoreBoardFriends)
					return menus[i];
			}
			return null;
		}
	}

	public MenuScoreboardMain MenuScoreboardMain
	{
		get
		{
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == EMenuType.ScoreBoardMain)
					return menus[i] as MenuScoreboardMain;
			}
			return null;
		}
	}

	public MenuAreaSelection MenuAreaSelection
	{
		get
		{
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == EMenuType.AreaSelection)
					return menus[i] as MenuAreaSelection;
			}
			return null;
		}
	}

	public MenuOptions MenuOptions
	{
		get
		{
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == EMenuType.Options)
					return menus[i] as MenuOptions;
			}
			return null;
		}
	}

	public ShipPerks ShipPerks
	{
		get { return shipPerks; }
	}

	public ShipConsumables ShipConsumables
	{
		get { return shipConsumables; }
	}

	public ShipBiography ShipBiography
	{
		get { return shipBiography; }
	}

// unity methods //

	// Use this for initialization
	void Start ()
	{
		// Set here in Start, not in Awake, so other scripts must not call the static accessors
		// before this Start has run.
		m_Instance = this;
		
		// Buttons stay blocked through the whole initialization. FadeToMenu unblocks them with
		// BlockButtons(false) just before the fade-in.
		sharedAssets.BlockButtons(true, true);

		m_BackgroundColorStart = new Vector3();
		m_BackgroundColorEnd = new Vector3();
		m_BackgroundColorCurrent = new Vector3();

		// Floating texts are drawn through the ortho camera. The first camera slot is passed as
		// null.
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.SetCameras(null, cameraOrtho);

		// Cleared on every menu load. BuyShip sets it again when the player cannot afford the
		// selected ship.
		PopUp.ForcedPurchaseScreen = EPopupType.Invalid;

		//needed so prefab GUI elements are in correct place
		buttonUp.transform.parent = parentButtonUp.transform;
		// After reparenting, zeroing local position and rotation puts each button exactly on its
		// anchor. Later code only moves the anchor.
		buttonUp.transform.localPosition = Vector3.zero;
		buttonUp.transform.localRotation = Quaternion.identity;
		buttonDown.transform.parent = parentButtonDown.transform;
		buttonDown.transform.localPosition = Vector3.zero;
		buttonDown.transform.localRotation = Quaternion.identity;
		buttonLeft.transform.parent = parentButtonLeft.transform;
		buttonLeft.transform.localPosition = Vector3.zero;
		buttonLeft.transform.localRotation = Quaternion.identity;
		buttonRight.transform.parent = parentButtonRight.transform;
		buttonRight.transform.localPosition = Vector3.zero;
		buttonRight.transform.localRotation = Quaternion.identity;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//First, wait until everything is ready
		if (!m_Initialized)
		{
			// Polled every frame. Nothing else happens in this branch until all three managers
			// report Initialized.
			if (characterManager.Initialized &&
				soundManager.Initialized &&
				menuShips.Initialized)
			{
				if (!sharedAssets.Initialized)
				{
					// Init is called on each frame where sharedAssets is still not Initialized.
					// Menus are only checked on a later frame, once it is.
					sharedAssets.Init();
				}
				else
				{
					// The scan stops at the first menu that isn't ready and retries on the next
					// frame.
					bool menusAreReady = true;
					for (int i=0; i<menus.Length; ++i)
					{
						if (!menus[i].Initialized)
						{
							menusAreReady = false;
							break;
						}
					}
					
					//Then, initial setup of elements
					if (menusAreReady)
					{
						// Order matters here. RecordPositions must come before UpdateMenuElements,
						// which restores those positions. SetText creates the name and price
						// arrays that UpdateMenuText reads.
						RecordPositions();
						SetText();
						shipBiography.Init();
						shipConsumables.Init();
						lockedShipPerks.Init();
						
						// Captured before SwitchMenu, because SwitchMenu first moves every anchor
						// 20000 units down and then restores from these saved positions.
						m_ButtonUpPos = parentButtonUp.transform.position;
						m_ButtonDownPos = parentButtonDown.transform.position;
						m_ButtonLeftPos = parentButtonLeft.transform.position;
						m_ButtonRightPos = parentButtonRight.transform.position;
						
						SwitchMenu(EMenuType.Main);
						m_ShipEquipMode = EShipEquipMode.Consumables;
						
						UpdateMenuElements();
						UpdateMenuText();

						m_DebugInGameLoading = String.Empty;
						if ( Tuner.DebugInGameLoading )
							m_DebugInGameLoading = MonoBehaviourSingletonPersistent<InGameLoadingWriter>.Instance.Data;

						// m_Initialized is set in the same frame the fade starts, so from the next
						// frame Update runs the input branch while the fade is still going.
						StartCoroutine(FadeToMenu());
						
						m_Initialized = true;
					}
				}
			}
		}
		//Once everything is initialized, it is safe to: use all elements via static functions
		//													- EMenu.AreaSelection, PlayShip.InGame, InfoPopUp.AddLives
		else
		{
			// While a popup is visible, floaters stay queued and the tap delay stops counting
			// down.
			if (!popUpManager.Visible())
			{
				UpdateFloatingText();

				// ShipTapped sets the timer to 0.05 seconds. At about 0.0167 seconds per frame it
				// drops to 0.033, then 0.017, then to zero or just above it, so the tap fires
				// after about three or four frames. The timer is clamped to 0 so
				// OpenShipBiography's check passes again.
				if ( m_ShipTappedTimer > 0 )
				{
					m_ShipTappedTimer -= Time.deltaTime;

					if ( m_ShipTappedTimer <= 0 )
					{
						m_ShipTappedTimer = 0;
						ExecuteShipTapped(false);
					}
				}
			}

			// Perk upgrades requested from elsewhere. Copying the current hull into
			// m_ShipTappedHull makes the hull check in ExecuteShipTapped pass. The zoom is instant
			// and no click is played.
			if (s_OpenPerkUpgrades && m_CurrentMenu == EMenuType.Main && !popUpManager.Visible())
			{
				s_OpenPerkUpgrades = false;
				m_ShipTappedSound = false;
				m_ShipTappedHull = GetCurrentShip().HullType;
				ExecuteShipTapped(true);
			}

		}
	}

	void OnDestroy()
	{
		// Forces a full collection when the menu scene is torn down, but only if Tuner enables it.
		if (Tuner.EnableGarbageCollection)
			System.GC.Collect();
	}

// functions //

	void RecordPositions()
	{
		m_PosButtonPlay = buttonPlay.gameObject.transform.localPosition;
		m_PosButtonBuyShip = buttonBuyShip.gameObject.transform.localPosition;
	}

	void SetText()
	{
		// Each text is set now and registered with TextVault under the same text ID.
		textMenuPlay.text = TextData.GetText("TID_PLAY");
		textBuyShipTitle.text = TextData.GetText("TID_BUY");
		textBoosters.text = TextData.GetText("TID_BUY_BOOSTERS");
		textLockedPerks.text = TextData.GetText("TID_MAX_ABILITIES");
		TextVault.AddText("TID_PLAY", textMenuPlay);
		TextVault.AddText("TID_BUY", textBuyShipTitle);
		TextVault.AddText("TID_BUY_BOOSTERS", textBoosters);
		TextVault.AddText("TID_MAX_ABILITIES", textLockedPerks);
		shipConsumables.SetText();
		lockedShipPerks.SetText();
		//hullnames are there so that we have names in the inspector
		List<ShipHull> hullList = ShipHullData.DefaultShips;
		// Both arrays are sized to DefaultShips, and index i always refers to hullList[i].
		// ShowShipName and ShowBuyShipPrice rely on this.
		textShipName = new tk2dTextMesh[hullList.Count];
		textBuyShipPrice = new tk2dTextMesh[hullList.Count];
		for (int i=0; i<hullList.Count; ++i)
		{
			// Every clone is made at the prefab's world position under the prefab's parent, so all
			// names overlap. Only the current ship's name is later moved onto the HUD layer.
			GameObject clone = (GameObject)Instantiate(textShipNamePrefab, textShipNamePrefab.transform.position, Quaternion.identity);
			// Clones are registered with LoadingScreen. FadeToGame and FadeToCredits call
			// DestroySceneItems before starting the next scene.
			LoadingScreen.AddSceneItem(clone);
			clone.transform.parent = textShipNamePrefab.transform.parent;
			textShipName[i] = clone.GetComponent<tk2dTextMesh>();
			// The hull Name doubles as the text ID for the ship's display name.
			textShipName[i].text = TextData.GetText(hullList[i].Name);
			TextVault.AddText(hullList[i].Name, textShipName[i]);

			GameObject clone2 = (GameObject)Instantiate(textBuyShipPricePrefab, textBuyShipPricePrefab.transform.position, Quaternion.identity);
			LoadingScreen.AddSceneItem(clone2);
			clone2.transform.parent = textBuyShipPricePrefab.transform.parent;
			textBuyShipPrice[i] = clone2.GetComponent<tk2dTextMesh>();
			// The price is shown as a plain number. The currency icon is chosen separately in
			// UpdateMenuElements.
			textBuyShipPrice[i].text = hullList[i].Price.ToString();
		}
		// The prefabs are gone after this, so SetText can run only once per scene.
		DestroyImmediate(textShipNamePrefab);
		DestroyImmediate(textBuyShipPricePrefab);
	}

	public void AddOrbs(int value)
	{
		// The floater is queued at the orb counter and shown on a later Update. The instant
		// UpdateMenuElements call re-evaluates the buy-button glow, since affordability may have
		// changed.
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.AddOrb, value, orbCounter);
		m_ShowFloaters = true;
		this.MenuMain.UpdateStats();
		UpdateMenuElements(true);
	}

	public void RemoveOrbs(int value)
	{
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.RemoveOrb, value, orbCounter);
		m_ShowFloaters = true;
		this.MenuMain.UpdateStats();
		UpdateMenuElements(true);
	}

	public void AddCubes(int value)
	{
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.AddCube, value, cubeCounter);
		m_ShowFloaters = true;
		this.MenuMain.UpdateStats();
		UpdateMenuElements(true);
	}
	
	public void RemoveCubes(int value)
	{
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.RemoveCube, value, cubeCounter);
		m_ShowFloaters = true;
		this.MenuMain.UpdateStats();
		UpdateMenuElements(true);
	}

	public void AddLives(int value)
	{
		// Unlike the currency methods, this does not call UpdateMenuElements.
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.AddLife, value, lifeCounter);
		m_ShowFloaters = true;
		this.MenuMain.UpdateStats();
	}

	public void RemoveLives(int value)
	{
		this.MenuMain.UpdateStats();
	}

	//NOTE: Belongs to MenuScoreboardMain
	public bool IsLeaderboard()
	{
		// Three checks in order: the client exists, it is connected, and it has leaderboard data.
		// The first failure logs when Tuner.OutputGame is on and returns false.
		if (MonoBehaviourSingletonPersistent<OctopusClient>.Instance == null)
		{
			if (Tuner.OutputGame) Debug.Log("Main menu: OctopusClient not started!");
			return false;
		}
		
		if (!MonoBehaviourSingletonPersistent<OctopusClient>.Instance.Connected)
		{
			if (Tuner.OutputGame) Debug.Log("Main menu: Not connected to server!");
			return false;
		}
		
		if (MonoBehaviourSingletonPersistent<OctopusClient>.Instance.Leaderboard == null)
		{
			if (Tuner.OutputGame) Debug.Log("Main menu: No Leaderboard data!");
			return false;
		}
		
		return true;
	}
	
	public void Swipe(TKSwipeDirection swipeDirection)
	{
		//NOTE: we're returning when swiping inside certain UI elements like credits, tutorial, area selection
		if (sharedAssets.IsShowingMenuLoader || sharedAssets.IsShowingScoreBoardLoader)
			return;
		// Guard order: loaders showing, swipe lock, any transition flag, a visible popup, blocked
		// buttons, then perk mode. Any of these drops the swipe.
		if (m_SwipeLock)
			return;
		if (m_WaitingToGame || m_LaunchingShip || m_EnteringGame || m_EnteringCredits || m_EnteringTutorial || m_GameFadeOut)
			return;
		if (popUpManager.Visible())
			return;
		if (this.SharedAssets.IsBlockingButtons)
			return;
		// In perk mode swipes are ignored entirely. Leaving that view goes through a ship tap or
		// the back key.
		if (m_ShipEquipMode == EShipEquipMode.Perks)
			return;
	
		//special case where we are swiping the ships so it is not like a normal menu
		if (m_CurrentMenu == EMenuType.Main &&
			(swipeDirection == TKSwipeDirection.Left || swipeDirection == TKSwipeDirection.Right) )
		{
			// On Main, a horizontal swipe scrolls the ship carousel instead of changing menus.
			menuShips.SwipeShip(swipeDirection);
			return;
		}
		else if (m_CurrentMenu == EMenuType.Main &&
			swipeDirection == TKSwipeDirection.Up)
		{
			// Swiping up on Main plays only for a purchased ship. For a locked ship the swipe is
			// swallowed.
			ShipHull ship = GetCurrentShip();
			if (ship.Purchased)
				OnButtonPlay();
			return;
		}
		
		
		//first convert the tapGesture into a Direction
		EMenuDirection direction = EMenuDirection.Count;
		// The menu direction is the opposite of the swipe, because swiping up pushes content up
		// and reveals what lies below. For example, a Left swipe asks MenuFlowData for the Right
		// neighbour. Any other swipe direction leaves Count.
		switch (swipeDirection)
		{
		case TKSwipeDirection.Up: direction = EMenuDirection.Down; break;
		case TKSwipeDirection.Down: direction = EMenuDirection.Up; break;
		case TKSwipeDirection.Left: direction = EMenuDirection.Right; break;
		case TKSwipeDirection.Right: direction = EMenuDirection.Left; break;
		}

		
		EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, direction);
		if (target != EMenuType.Invalid)
		{
			// The target must also be present in the menus array. MenuFlowData may name menus that
			// this scene does not have.
			bool targetFound = false;
			for (int i=0; i<menus.Length; ++i)
			{
				if (menus[i].MenuType == target)
				{
					targetFound = true;
					break;
				}
			}
			
			//if the target was found in our pool of available menus then do something
			if (targetFound)
			{
				//if we are swiping OUT OF MAIN MENU and going to play, press a button
				if (target == EMenuType.Play && !menuShips.IsPurchasedSelected())
					return;

				// Going from area selection back to Main is delegated to HideAreaSelection(true).
				// It returns before SwitchMenu, so m_CurrentMenu stays AreaSelection here.
				if (m_CurrentMenu == EMenuType.AreaSelection && target == EMenuType.Main)
				{
					menuShips.SetZooming(EShipZoomState.Normal);
					HideAreaSelection(true);
					return;
				}
				else
				{
					for (int i = 0; i < menus.Length; ++i)
					{
						if (menus[i].MenuType == m_CurrentMenu)
						{
							// The current menu leaves in the swipe's direction and the target
							// enters from the mapped menu direction. Menus of any other type are
							// not touched.
							menus[i].GoAway(swipeDirection);
						}
						else if (menus[i].MenuType == target)
						{
							menus[i].Appear(direction);
						}
					}
				
					//ship should be affected if the swipe MOVES OUT or IN to the main menu
					if (target != EMenuType.AreaSelection)
					{
						// The ship row only moves when Main is entered or left, and only if the
						// other end is neither Play nor AreaSelection.
						if (m_CurrentMenu == EMenuType.Main && target != EMenuType.Play)
						{
							menuShips.GoAway(swipeDirection, false);
						}
						else if (target == EMenuType.Main && m_CurrentMenu != EMenuType.Play)
						{
							menuShips.Appear(swipeDirection, false);
						}
					}
				}

				SwitchMenu(target);
			}
		}
	}

	void ScrollShips(TKSwipeDirection swipeDirection)
	{
		
	}
	
	private void UpdateFloatingText()
	{
		// Floaters are released only on the Main menu. Changes made on other menus stay queued
		// until the player returns.
		if (m_ShowFloaters && m_CurrentMenu == EMenuType.Main)
		{
			MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ShowActive();
			m_ShowFloaters = false;
		}
		
	}
	
	/// <summary>
	/// Default overload: not instant, consumables included.
	/// </summary>
	public void UpdateMenuElements()
	{
		UpdateMenuElements(false);
	}
	
	public void UpdateMenuElements(bool instant)
	{
		UpdateMenuElements(instant, true);
	}
	
	/// <summary>
	/// instant is passed through by callers. includeConsumables is false only when entering perk
	/// mode, so the consumables panel is left alone there.
	/// </summary>
	void UpdateMenuElements(bool instant, bool includeConsumables)
	{
		// Both buttons are pushed 2000 units right to hide them, and at most one is put back. The
		// shift adds up, so two calls on a non-Main menu leave each button 4000 units out.
		buttonPlay.transform.localPosition += Vector3.right * 2000;
		buttonBuyShip.transform.localPosition += Vector3.right * 2000;

		lockedShipPerks.Hide();

		if (includeConsumables)
			shipConsumables.Hide();

		UpdateMenuText();
		ShipHull ship = GetCurrentShip();
		EPriceType priceType;
		// Only Main shows anything. On every other menu both buttons stay hidden and neither panel
		// is shown.
		switch (m_CurrentMenu)
		{
			case EMenuType.Main:
				if (ship.Purchased)
				{
					buttonPlay.transform.localPosition = m_PosButtonPlay;
					glowPlayButton.Reset();
					// The play glow is on only while the player has at least one life.
					glowPlayButton.Active = (SaveManager.PlayerLives > 0);

					if (includeConsumables)
						shipConsumables.Show(ship);
				}
				else
				{
					buttonBuyShip.transform.localPosition = m_PosButtonBuyShip;
					glowBuyShipButton.Reset();
					glowBuyShipButton.Active = false;

					lockedShipPerks.Show(ship);

					// Both currency icons are hidden, then only the one matching the price type is
					// shown. The glow turns on when the balance covers the price: a 500-orb ship
					// with exactly 500 orbs glows, since the test is <=.
					iconOrbBuyShip.layer = LayerUtils.LAYER_ID_HIDDEN;
					iconCubeBuyShip.layer = LayerUtils.LAYER_ID_HIDDEN;
					priceType = ship.PriceType;
					switch (priceType)
					{
						case EPriceType.Orbs:
		        			iconOrbBuyShip.layer = LayerUtils.LAYER_ID_HUD;
							if (ship.Price <= SaveManager.GetOrbs()) glowBuyShipButton.Active = true;
							break;
						case EPriceType.Cubes:
		        			iconCubeBuyShip.layer = LayerUtils.LAYER_ID_HUD;
		        			if (ship.Price <= SaveManager.GetCubes()) glowBuyShipButton.Active = true;
							break;
					}
		        }
				break;
		}
	}

	void HideShipName()
	{
		// Hides every name by layer. ShowShipName reveals just one.
		for (int i=0; i<textShipName.Length; ++i)
		{
			textShipName[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
	}

	void HideBuyShipPrice()
	{
		for (int i=0; i<textBuyShipPrice.Length; ++i)
		{
			textBuyShipPrice[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
	}

	void ShowShipName()
	{
		ShipHull ship = GetCurrentShip();
		List<ShipHull> hullList = ShipHullData.DefaultShips;
		for (int i=0; i<hullList.Count; ++i)
		{
			// Matches by Name against DefaultShips because the text array follows that list's
			// order. Only the first match is shown.
			if (hullList[i].Name.Equals(ship.Name))
			{
				textShipName[i].gameObject.layer = LayerUtils.LAYER_ID_HUD;
				break;
			}
		}
	}

	void ShowBuyShipPrice()
	{
		ShipHull ship = GetCurrentShip();
		List<ShipHull> hullList = ShipHullData.DefaultShips;
		for (int i=0; i<hullList.Count; ++i)
		{
			if (hullList[i].Name.Equals(ship.Name))
			{
				textBuyShipPrice[i].gameObject.layer = LayerUtils.LAYER_ID_HUD;
				break;
			}
		}
	}

	//Setup the text prefabs specifically for this menu
	public void UpdateMenuText()
	{
		// Hides all names and prices first, then shows them only on Main in consumables mode: the
		// name always, and the price only for an unpurchased ship.
		HideShipName();
		HideBuyShipPrice();
		ShipHull ship = GetCurrentShip();
		switch (m_CurrentMenu)
		{
		case EMenuType.Main:
			if (m_ShipEquipMode == EShipEquipMode.Consumables)
			{
				ShowShipName();
				if (!ship.Purchased)
				{
					ShowBuyShipPrice();
				}
			}
			break;
		}
	}

	//should be called when finger is up
	public void ScreenRelease() 
	{
		// Called on finger up. It always clears the swipe lock.
		m_SwipeLock = false;
		
		// On the Play menu, lifting the finger marks the menu as waiting for the game, unless a
		// launch or fade is already running.
		if (m_CurrentMenu == EMenuType.Play && !m_WaitingToGame && !m_LaunchingShip && !m_EnteringGame && !m_GameFadeOut)
		{
			m_WaitingToGame = true;
		}

	}

	public void ShipTapped(bool clickSound)
	{
		ShipHull hull = GetCurrentShip();
		// The tap is not acted on yet. Update runs ExecuteShipTapped after this short delay, and
		// tapping again restarts the delay.
		m_ShipTappedTimer = SHIP_TAP_WAIT_TIME;
		m_ShipTappedHull = hull.HullType;
		m_ShipTappedSound = clickSound;
	}

	//NOTE: Wrappers for any bugs that might happen in the press->swipe sequence
	//		Eg: During only 1 frame, a finger might be down over the ship and a second finger might press buttonUp;
	//		the IsTapped() is still true, but the purchase button has moved up to that location;
	//		it should be prevented from passing through this function
	void ExecuteShipTapped(bool instantZoom)
	{
		ShipHull hull = GetCurrentShip();
		// If the carousel moved to another hull during the delay, the tap is dropped.
		if (hull.HullType != m_ShipTappedHull)
			return;

		// Only a purchased, tappable ship reacts, and only on the Main menu.
		if (menuShips.CanBeTapped(hull.HullType) && hull.Purchased)
		{
			switch (m_CurrentMenu)
			{
			case EMenuType.Main:
				switch (m_ShipEquipMode)
				{
				case EShipEquipMode.Consumables:
					m_ShipEquipMode = EShipEquipMode.Perks;
					menuShips.SetZooming(EShipZoomState.PerkScreen, instantZoom);
					// Entering perks hides all four arrow anchors.
					parentButtonUp.transform.position = Vector3.zero + Vector3.down * 20000;
					parentButtonDown.transform.position = Vector3.zero + Vector3.down * 20000;
					parentButtonLeft.transform.position = Vector3.zero + Vector3.down * 20000;
					parentButtonRight.transform.position = Vector3.zero + Vector3.down * 20000;
					break;
				case EShipEquipMode.Perks:
					m_ShipEquipMode = EShipEquipMode.Consumables;
					menuShips.SetZooming(EShipZoomState.Normal, instantZoom);
					parentButtonUp.transform.position = m_ButtonUpPos;
					// Leaving perks restores Up, Left and Right. Down stays hidden, as SwitchMenu
					// never shows Down on Main.
					parentButtonDown.transform.position = Vector3.zero + Vector3.down * 20000;
					parentButtonLeft.transform.position = m_ButtonLeftPos;
					parentButtonRight.transform.position = m_ButtonRightPos;
					break;
				}
				// The Main panel slides away when entering perks and reappears when leaving, with
				// the same instant setting as the zoom.
				for (int i=0; i<menus.Length; ++i)
				{
					if (menus[i].MenuType == EMenuType.Main)
					{
						if (m_ShipEquipMode == EShipEquipMode.Consumables)
							menus[i].Appear(EMenuDirection.Down, instantZoom);
						else if (m_ShipEquipMode == EShipEquipMode.Perks)
							menus[i].GoAway(TKSwipeDirection.Down, instantZoom);
					}
				}
				if (m_ShipEquipMode == EShipEquipMode.Perks)
				{
					// When entering perks, consumables are excluded so the panel is not reopened
					// under the perk screen.
					UpdateMenuElements(instantZoom, false);
					this.MenuMain.SetMovingToPerks(instantZoom);
					shipPerks.Show(hull, instantZoom);
				}
				else if (m_ShipEquipMode == EShipEquipMode.Consumables)
				{
					// When returning, the full refresh shows the consumables panel again for a
					// purchased ship.
					UpdateMenuElements(instantZoom, true);
					this.MenuMain.SetMovingFromPerks(instantZoom);
					shipPerks.Hide(instantZoom);
				}
			
				if (m_ShipTappedSound)
					SoundManager.PlayClick();
				break;
			}
		}
	}

	public ShipHull GetCurrentShip()
	{
		// Finds the saved ShipHull whose HullType matches the carousel's current hull. Returns
		// null when the saved list has no match.
		EShipHull type = menuShips.CurrentHullType;
		List<ShipHull> playerShips = SaveManager.PlayerShips;
		for (int i=0; i<playerShips.Count; ++i)
		{
			if (playerShips[i].HullType == type)
				return playerShips[i];
		}
		return null;
	}

	public EShipHull GetCurrentHullType()
	{
		return menuShips.CurrentHullType;
	}

	public void SkipToGameFade()
	{
		if (!m_GameFadeOut)
		{
			// The string form of StopCoroutine only stops coroutines started by name.
			// LaunchSequence is started that way in HideAreaSelection.
			StopCoroutine("LaunchSequence");
			
			// m_GameFadeOut is still false here, so FadeToGame runs its own fade-out.
			StartCoroutine("FadeToGame");

			soundManager.SetFadeOutSecondary(EMusicFadeTime.VeryFast);
		}
	}

	public void LaunchShake()
	{
		//ship launch move time is a coefficient by which we multiply dust move to get all the time the dust needs to move away
		float shakeTime = Tuner.MenuShipLaunchMoveTime * 0.85f;

		//Screen shake
		float shakeForce = 2.5f;
		// The shake lasts 85% of the ship's launch move time: a 2 second move gives 1.7 seconds.
		// Both cameras shake with the same vector so the dust stays aligned with the menu.
		Vector3 shakeVector;
		shakeVector = new Vector3();
		shakeVector.x = shakeForce;
		shakeVector.y = shakeForce;
		shakeVector.z = shakeForce;
		iTween.ShakePosition(cameraOrtho.gameObject, shakeVector, shakeTime);
		iTween.ShakePosition(cameraLaunchDust.gameObject, shakeVector, shakeTime);
	}
	
	public void OnButtonUp()
	{
		// EXCEPTION for Area Selection
		if (m_CurrentMenu == EMenuType.AreaSelection)
		{
			// From area selection, Up returns to the hangar instead of following MenuFlowData.
			HideAreaSelection(true);
			menuShips.SetZooming(EShipZoomState.Normal);
		}
		else
		{
			// The Up button behaves like a Down swipe: the current menu leaves downward and the Up
			// neighbour appears.
			EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, EMenuDirection.Up);
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == m_CurrentMenu)
					menus[i].GoAway(TKSwipeDirection.Down);
				else if (menus[i].MenuType == target)
					menus[i].Appear(EMenuDirection.Up);
			}
			
			// The ship row leaves with Main or comes back when the target is Main.
			if (m_CurrentMenu == EMenuType.Main)
				menuShips.GoAway(TKSwipeDirection.Down, false);
			else if ( target == EMenuType.Main )
				menuShips.Appear(TKSwipeDirection.Down, false);

			SwitchMenu(target);
		}
	}
	
	public void OnButtonDown()
	{
		// Mirror of OnButtonUp with the directions flipped. It has no area-selection exception.
		EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, EMenuDirection.Down);
		for (int i = 0; i < menus.Length; ++i)
		{
			if (menus[i].MenuType == m_CurrentMenu)
				menus[i].GoAway(TKSwipeDirection.Up);
			else if (menus[i].MenuType == target)
				menus[i].Appear(EMenuDirection.Down);
		}
		
		if (m_CurrentMenu == EMenuType.Main)
			menuShips.GoAway(TKSwipeDirection.Up, false);
		else if ( target == EMenuType.Main )
			menuShips.Appear(TKSwipeDirection.Up, false);

		SwitchMenu(target);
	}
	
	public void OnButtonLeft()
	{
		//ISSUE: cannot have a single menu in both left and right, so in main there are more ships
		if (m_CurrentMenu == EMenuType.Main)
		{
			// On Main, the Left button scrolls ships the way a Right swipe does.
			menuShips.SwipeShip(TKSwipeDirection.Right);
		}
		else
		{
			// Off Main, only the menus move. The ship row is not touched here.
			EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, EMenuDirection.Left);
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == m_CurrentMenu)
					menus[i].GoAway(TKSwipeDirection.Right);
				else if (menus[i].MenuType == target)
					menus[i].Appear(EMenuDirection.Left);
			}

			SwitchMenu(target);
		}
	}
	
	public void OnButtonRight()
	{	//ISSUE: cannot have a single menu in both left and right, so in main there are more ships
		if (m_CurrentMenu == EMenuType.Main)
		{
			menuShips.SwipeShip(TKSwipeDirection.Left);
		}
		else
		{
			EMenuType target = MenuFlowData.GetTarget(m_CurrentMenu, EMenuDirection.Right);
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == m_CurrentMenu)
					menus[i].GoAway(TKSwipeDirection.Left);
				else if (menus[i].MenuType == target)
					menus[i].Appear(EMenuDirection.Right);
			}

			SwitchMenu(target);
		}
	}
	

	public void OnBackKey()
	{
		switch (m_CurrentMenu)
		{
		// Options and both scoreboards are left downward. Area selection goes back to the hangar.
		case EMenuType.Options:
		case EMenuType.ScoreBoardMain:
		case EMenuType.ScoreBoardFriends:
			OnButtonDown();
			break;
		case EMenuType.AreaSelection:
			OnButtonUp();
			break;
		case EMenuType.Main:
			// On Main: close the biography if it is open. Otherwise, in perk mode, make a silent
			// tap that switches back after the tap delay. Otherwise quit the application.
			if (shipBiography.Active)
				StartCoroutine("HideShipBiography");
			else if (m_ShipEquipMode == EShipEquipMode.Perks)
 				ShipTapped(false);
			else if (m_ShipEquipMode == EShipEquipMode.Consumables)
				Application.Quit();
			break;
		}
	}
	
// BUTTONS //
	
	public void OnButtonPlay()
	{
		// Ignored while area selection is still opening.
		if ( this.MenuAreaSelection.State == MenuAreaSelection.EState.Opening )
			return;

		// With no lives left, the NoLives popup is shown instead.
		if ( SaveManager.PlayerLives > 0 )
		{
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == EMenuType.Main)
				{
					menus[i].GoAway(TKSwipeDirection.Up);
					break;
				}
			}
			sharedAssets.BlockButtons(true);

			// SwitchMenu(AreaSelection) keeps the Up arrow hidden. Disabling the tap area keeps
			// ship taps from firing during area selection.
			SwitchMenu(EMenuType.AreaSelection);
			ShowAreaSelection();
			menuShips.SetZooming(EShipZoomState.CloseUp);
			shipTapArea.SetActive(false);
		}
		else
		{
			StartCoroutine(popUpManager.Show(EPopupType.NoLives));
		}
	}

	public void ShowHangarAfterAreaSelection()
	{
		// Counterpart of OnButtonPlay. Main reappears and ship taps are enabled again.
		for (int i = 0; i < menus.Length; ++i)
		{
			if (menus[i].MenuType == EMenuType.Main)
			{
				menus[i].Appear(EMenuDirection.Up);
				break;
			}
		}
		SwitchMenu (EMenuType.Main);
		shipTapArea.SetActive(true);
	}

	void ShowAreaSelection()
	{
		for (int i = 0; i < menus.Length; ++i)
		{
			if (menus[i].MenuType == EMenuType.AreaSelection)
			{
				menus[i].Appear(EMenuDirection.Down);
				break;
			}
		}
	}

	public void HideAreaSelection(bool backToHangar)
	{
		//NOTE: back to menus is a bit different becase we must go away, then we swipe the menu away
		if (backToHangar)
		{
			// Going back only flags BackToHangar and sends the panel away. SwitchMenu back to Main
			// is left to ShowHangarAfterAreaSelection.
			this.MenuAreaSelection.BackToHangar = backToHangar;
			for (int i = 0; i < menus.Length; ++i)
			{
				if (menus[i].MenuType == EMenuType.AreaSelection)
				{
					menus[i].GoAway(TKSwipeDirection.Down);
					break;
				}
			}
		}
		else
		{
			// Going forward launches: the menu switches to Play and m_LaunchingShip is set.
			SwitchMenu(EMenuType.Play);
			EnterPlayMenu();
			m_LaunchingShip = true;
			// Both coroutines are started by name, so SkipToGameFade can stop LaunchSequence by
			// name.
			StartCoroutine("LaunchSequence");
			StartCoroutine("FadeOutMenuBackground");
		}
	}

	/// <summary>
	/// First parks all four anchors 20000 units below the origin, then restores only the arrows
	/// that have a valid neighbour for the target. For Play, all four stay hidden.
	/// </summary>
	void SwitchMenu(EMenuType target)
	{
		//NOTE: we disable everything and then go on to re-enabling only the right menu elements
		parentButtonUp.transform.position = Vector3.zero + Vector3.down * 20000;
		parentButtonDown.transform.position = Vector3.zero + Vector3.down * 20000;
		parentButtonLeft.transform.position = Vector3.zero + Vector3.down * 20000;
		parentButtonRight.transform.position = Vector3.zero + Vector3.down * 20000;

		// An arrow is shown only if MenuFlowData gives a neighbour that is neither Invalid nor
		// Play. Up is also never shown on AreaSelection, and Down is never shown on Main.
		if (target != EMenuType.Play)
		{
			//World Up
			if (MenuFlowData.GetTarget(target, EMenuDirection.Up) != EMenuType.Invalid && MenuFlowData.GetTarget(target, EMenuDirection.Up) != EMenuType.Play && target != EMenuType.AreaSelection )
				parentButtonUp.transform.position = m_ButtonUpPos;

			//World Down
			if (target != EMenuType.Main && MenuFlowData.GetTarget(target, EMenuDirection.Down) != EMenuType.Invalid && MenuFlowData.GetTarget(target, EMenuDirection.Down) != EMenuType.Play)
				parentButtonDown.transform.position = m_ButtonDownPos;

			//World Left
			if (MenuFlowData.GetTarget(target, EMenuDirection.Left) != EMenuType.Invalid && MenuFlowData.GetTarget(target, EMenuDirection.Left) != EMenuType.Play)
				parentButtonLeft.transform.position = m_ButtonLeftPos;
			
			//World Right
			if (MenuFlowData.GetTarget(target, EMenuDirection.Right) != EMenuType.Invalid && MenuFlowData.GetTarget(target, EMenuDirection.Right) != EMenuType.Play)
				parentButtonRight.transform.position = m_ButtonRightPos;

			//dirty
			if ( target == EMenuType.Main )
			{
				// Main always shows Left and Right, because there they scroll ships even without
				// neighbouring menus.
				parentButtonLeft.transform.position = m_ButtonLeftPos;
				parentButtonRight.transform.position = m_ButtonRightPos;
			}
		}
		
		// m_CurrentMenu is updated last, so the checks above are based on the target, not on the
		// menu being left.
		m_CurrentMenu = target;
	}

	void EnterPlayMenu()
	{
		// Blocks input and marks the menu as waiting for the game.
		sharedAssets.BlockButtons(true);
		
		SwitchMenu(EMenuType.Play);
		m_WaitingToGame = true;
	}

	//button methods
	public void BuyShip()
	{
		ShipHull ship = GetCurrentShip();

		// If affordable, the SelectWeapon popup opens at once. Otherwise the matching currency
		// shop opens with the ship's price, and ForcedPurchaseScreen records SelectWeapon.
		if (CanAffordShip())
		{
			StartCoroutine(popUpManager.Show(EPopupType.SelectWeapon));
		}
		else
		{
			PopUp.ForcedPurchaseScreen = EPopupType.SelectWeapon;
			switch (ship.PriceType)
			{
			case EPriceType.Orbs:
				StartCoroutine(popUpManager.Shop.Open(ShopPopUp.ECategory.Orbs, ship.Price));
				break;
			case EPriceType.Cubes:
				StartCoroutine(popUpManager.Shop.Open(ShopPopUp.ECategory.Cubes, ship.Price));
				break;
			}
		}
	}

	public bool CanAffordShip()
	{
		ShipHull ship = GetCurrentShip();
		// The balance must be at least the price: 300 cubes against a 300-cube price succeeds, 299
		// fails. Any other price type returns false.
		switch (ship.PriceType)
		{
		case EPriceType.Orbs:
			if (SaveManager.GetOrbs() >= ship.Price)
				return true;
			else
				return false;
		case EPriceType.Cubes:
			if (SaveManager.GetCubes() >= ship.Price)
				return true;
			else
				return false;
		}
		return false;
	}
	
	private void OpenShipBiography()
	{
		// Opens only in consumables mode with no pending ship tap.
		if (m_ShipEquipMode == EShipEquipMode.Consumables && m_ShipTappedTimer <= 0)
		{
			StartCoroutine("ShowShipBiography");
		}
	}
	
	public void CloseShipBiography()
	{
		soundManager.PlayClick();
		StartCoroutine("HideShipBiography");
	}

	void OpenLifeShop()
	{
		
		// When lives are already at the maximum, the FullLives popup is shown instead of the life
		// shop.
		if (SaveManager.PlayerLives >= SaveManager.PlayerLivesMax)
		{
			StartCoroutine(popUpManager.Show(EPopupType.FullLives));
		}
		else
		{
			popUpManager.Shop.Open(ShopPopUp.ECategory.Lives);
		}
	}

	void OpenCubeShop()
	{
		popUpManager.Shop.Open(ShopPopUp.ECategory.Cubes);
	}

	void OpenOrbShop()
	{
		popUpManager.Shop.Open(ShopPopUp.ECategory.Orbs);
	}

	void OpenCredits()
	{
		// The flag is only set here. It makes repeated calls start a single FadeToCredits and
		// turns CanUpdate false.
		if (!m_EnteringCredits)
		{
			m_EnteringCredits = true;
			StartCoroutine("FadeToCredits");
		}
	}
	
	void OpenTutorial()
	{
		if (!m_EnteringTutorial)
		{
			m_EnteringTutorial = true;
			// TutorialSegment is set before FadeToGame runs, so FadeToGame leaves Game.Intro
			// unset.
			Game.TutorialSegment = true;
			soundManager.SetFadeOutMain(EMusicFadeTime.Fast);
			StartCoroutine("FadeToGame");
		}
	}
	
	// COROUTINES //

	IEnumerator FadeToMenu()
	{
		// If it was in-game shut off progress bar after loadding complete.
		if (LoadingScreen.IsProgressShown())
		{
			// Coming from a scene with the progress bar, wait for the load to finish plus one more
			// fixed step before tearing things down.
			while (!LoadingScreen.SceneLoaded)
				yield return new WaitForFixedUpdate();

			yield return new WaitForFixedUpdate();
		}

		// Clears the skybox and the counter prefab references and resets the static Game state
		// left over from the previous scene.
		RenderSettings.skybox = null;
		hudCounterTextPrefab = null;
		stripeCounterTextPrefab = null;
		
		// Shut down the game object
		Game.Instance = null;
		Game.Intro = false;
		Game.TutorialSegment = false;

		// A forced collection and an unused-asset unload, each followed by a wait, run before the
		// first fade.
		System.GC.Collect();
		yield return new WaitForFixedUpdate();

		Resources.UnloadUnusedAssets();
		yield return new WaitForSeconds(0.3f);

		// The first fade runs before the loading screen is disabled and the menu camera masks are
		// applied. The second fade, further down, runs after.
		BlackScreenFader1.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFader1.Fade(EFade.Out, true));
		
		yield return new WaitForFixedUpdate();

		// when the initializations are complete, remove the loading screen
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Disable();
		//turn on cameras appropriately
		cameraOrtho.cullingMask = orthoLayers.value;
		cameraLaunchDust.cullingMask = launchDustLayers.value;

		// InGameLoadingWriter display easiness
		if ( m_DebugInGameLoading != null && !m_DebugInGameLoading.Equals(String.Empty) )
		{
			popUpManager.Info.SetAlignment(InfoPopUp.Alignment.Center);
			popUpManager.Info.SetText(m_DebugInGameLoading);
			StartCoroutine(popUpManager.Show(EPopupType.Info));
		}


		//choose the DAILY REWARD popup
		MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.Activate();
		// A daily reward takes priority over a requested life shop. s_OpenLifeShop is cleared only
		// in the else branch, so with a reward pending it stays set.
		DailyRewardPopUp popUp = popUpManager.DailyReward;
		if (MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.IsReward)
		{
			StartCoroutine(popUp.SetText());
			while (!popUp.IsTextReady)
				yield return new WaitForFixedUpdate();
		}
		else if (s_OpenLifeShop)
		{
			popUpManager.Shop.Open(ShopPopUp.ECategory.Lives);
			s_OpenLifeShop = false;
		}

		// Buttons are unblocked, then blocked again if a reward is pending, so input stays off
		// until the reward popup opens after the fade-in.
		sharedAssets.BlockButtons(false);
		soundManager.PlayMusicMenus(0);
		soundManager.SetFadeInMain(EMusicFadeTime.Normal);

		if (MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.IsReward)
		{
			sharedAssets.BlockButtons(true);
		}

		BlackScreenFader1.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFader1.Fade(EFade.In, true));

		if (MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.IsReward)
		{
			popUp.OpenPopUp();
		}
	}
	
	IEnumerator FadeToCredits()
	{
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.HideAll();
		
		// Stops floaters and input, fades the music, then runs the same fade and loading-screen
		// sequence as FadeToGame, ending with the "Credits" scene.
		sharedAssets.BlockButtons(true, true);

		yield return new WaitForFixedUpdate();

		soundManager.SetFadeOutMain(EMusicFadeTime.Fast);
		
		
		BlackScreenFader1.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFader1.Fade(EFade.Out, true));
		
		yield return new WaitForFixedUpdate();

		// Only fadeLayers stay visible, the dust camera renders nothing, and the solid-colour
		// camera is turned off.
		cameraOrtho.cullingMask = fadeLayers.value;
		cameraLaunchDust.cullingMask = emptyLayers.value;
		cameraSolidColor.gameObject.SetActive(false);
		
		yield return new WaitForFixedUpdate();

		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Enable();
		while (!MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.IsReady())
			yield return new WaitForFixedUpdate();
		
		LoadingScreen.SceneLoader = sceneLoader;
		LoadingScreen.ShowProgress(true);
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Show();

		yield return new WaitForFixedUpdate();

		BlackScreenFader1.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFader1.Fade(EFade.In, true));

		yield return new WaitForFixedUpdate();

		// The text clones registered in SetText are destroyed before the next scene starts
		// loading.
		LoadingScreen.DestroySceneItems();
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("Credits");
	}
	
	IEnumerator FadeToGame()
	{
		// Setting this first turns CanUpdate false for the rest of the transition.
		m_EnteringGame = true;
		
		// Intro mode is set only for a normal game, not for the tutorial.
		if (!Game.TutorialSegment)
		{
			Game.Intro = true;
		}

		sharedAssets.BlockButtons(true, true);
		
		yield return new WaitForFixedUpdate();

		//we need to do the fadeout if the ship launch sequence was the thing that started us
		if (!m_GameFadeOut)
		{
			// Runs only when LaunchSequence did not already start the fade-out, as with
			// SkipToGameFade or OpenTutorial.
			m_GameFadeOut = true;
			BlackScreenFader1.SceneLoadFadeDuration();
			yield return StartCoroutine(BlackScreenFader1.Fade(EFade.Out, true));
		
			yield return new WaitForFixedUpdate();
		}
		
		//wait for the fade to finish
		while (BlackScreenFader1.IsFading)
			yield return new WaitForFixedUpdate();
		
		//NOTE we leave the sleep timeout disabled because this is an edge case: we could un-disable and
		//initiate loading at the same time and make precious frames longer
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Same camera switch as for credits, applied once any running fade has finished.
		cameraOrtho.cullingMask = fadeLayers.value;
		cameraLaunchDust.cullingMask = emptyLayers.value;
		cameraSolidColor.gameObject.SetActive(false);
		
		yield return new WaitForFixedUpdate();

		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Enable();
		while (!MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.IsReady())
			yield return new WaitForFixedUpdate();
		
		LoadingScreen.SceneLoader = sceneLoader;
		LoadingScreen.ShowProgress(true);
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Show();

		yield return new WaitForFixedUpdate();

		BlackScreenFader1.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFader1.Fade(EFade.In, true));
		
		yield return new WaitForFixedUpdate();

		LoadingScreen.DestroySceneItems();

		// Records the load start time for the in-game loading debug writer.
		if ( Tuner.DebugInGameLoading )
			MonoBehaviourSingletonPersistent<InGameLoadingWriter>.Instance.StartTime = System.DateTime.UtcNow;

		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("InGame");
	}
	
	IEnumerator LaunchSequence()
	{
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.HideAll();
		
		// The fade-out starts this long into the launch: with a rotation time of 1 and a move time
		// of 2, that is 1 + 2 × 0.5 = 2 seconds.
		float fadeOutTimer = Tuner.MenuShipLaunchRotationTime + Tuner.MenuShipLaunchMoveTime * 0.5f;
		
		yield return new WaitForFixedUpdate();

		// Each step below is separated by a fixed-update wait, spreading the work over several
		// frames.
		soundManager.StopFadeMain();
		

		yield return new WaitForFixedUpdate();

		//buy with lives
		SaveManager.LoseLife();


		// The life is spent when the launch starts. RemoveLives only refreshes the stats display.
		yield return new WaitForFixedUpdate();

		//For kaiku unlock promo! 
		SaveManager.DecreseKaikuSwoopSessions();
		RemoveLives(1);

		
		yield return new WaitForFixedUpdate();
		
		// Starts the ship animation. The loop below waits for IsShipLaunched before loading the
		// game.
		menuShips.StartShipLaunch();

		yield return new WaitForFixedUpdate();

		soundManager.SetFadeOutMain(EMusicFadeTime.Fast);
		soundManager.PlayMusicMenuLaunch();

		yield return new WaitForFixedUpdate();

		//we have to wait for the ship to finish its animation to launch the actual game
		while (!menuShips.IsShipLaunched())
		{
			//fade to black
			if (!m_GameFadeOut)
			{
				// Counts the delay down while the ship animates. The fade is started without
				// waiting for it, so the loop keeps polling the ship.
				fadeOutTimer -= Time.deltaTime;
				if (fadeOutTimer <= 0)
				{
					BlackScreenFader1.MenuLaunchFadeDuration();
					StartCoroutine(BlackScreenFader1.Fade(EFade.Out, true));
				
					yield return new WaitForFixedUpdate();

					// Once set, the fade is not started again, and FadeToGame skips its own
					// fade-out.
					m_GameFadeOut = true;
				}
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		// Started by name like the other transitions.
		StartCoroutine("FadeToGame");
	}
	
	IEnumerator FadeOutMenuBackground()
	{
		float timer = 0;
		// The background blends over the whole launch, rotation plus move time. The alpha of the
		// original colour is kept.
		float maxTime = Tuner.MenuShipLaunchRotationTime + Tuner.MenuShipLaunchMoveTime;
		Color color = cameraSolidColor.backgroundColor;
		
		yield return new WaitForFixedUpdate();

		m_BackgroundColorStart.x = color.r;
		m_BackgroundColorStart.y = color.g;
		m_BackgroundColorStart.z = color.b;

		yield return new WaitForFixedUpdate();
		
		m_BackgroundColorEnd = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetColorGameBackground(1);
		// ColorData gives 0 to 255 channels, scaled to 0 to 1 for Color: a value of 128 becomes
		// about 0.502.
		m_BackgroundColorEnd.x /= 255;
		m_BackgroundColorEnd.y /= 255;
		m_BackgroundColorEnd.z /= 255;
		
		yield return new WaitForFixedUpdate();

		// The timer is clamped to exactly maxTime so the inequality ends the loop with the lerp at
		// 1. If maxTime is 0, the loop never runs and the colour is left as it was.
		while (timer != maxTime)
		{
			timer += Time.deltaTime;
			if (timer >= maxTime)
				timer = maxTime;
			
			m_BackgroundColorCurrent = Vector3.Lerp(m_BackgroundColorStart, m_BackgroundColorEnd, timer / maxTime);
			color.r = m_BackgroundColorCurrent.x;
			color.g = m_BackgroundColorCurrent.y;
			color.b = m_BackgroundColorCurrent.z;
			cameraSolidColor.backgroundColor = color;
			
			yield return new WaitForFixedUpdate();
		}
	}

	IEnumerator ShowShipBiography()
	{
		ShipHull ship = GetCurrentShip();
		
		// Main leaves and three anchors are hidden. Down is already hidden on Main.
		for (int i=0; i<menus.Length; ++i)
		{
			if (menus[i].MenuType == EMenuType.Main)
			{
				menus[i].GoAway(TKSwipeDirection.Down);
				parentButtonUp.transform.position = Vector3.zero + Vector3.down * 20000;
				parentButtonLeft.transform.position = Vector3.zero + Vector3.down * 20000;
				parentButtonRight.transform.position = Vector3.zero + Vector3.down * 20000;
				break;
			}
		}
		
		
		menuShips.SetZooming(EShipZoomState.CloseUp);
		
		shipBiography.Open(ship);
		
		// Input is blocked while the biography is open.
		sharedAssets.BlockButtons(true);
		
		yield return null;
	}
	
	IEnumerator HideShipBiography()
	{
		menuShips.SetZooming(EShipZoomState.Normal);
		shipBiography.Close();
		
		// Waits half the menu transition time, for example 0.3 seconds for 0.6, so Main and the
		// arrows return only after the biography has started closing.
		float timer = Tuner.MenuTransitionTime * 0.5f;
		while (timer > 0)
		{
			timer -= Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		
		for (int i=0; i<menus.Length; ++i)
		{
			if (menus[i].MenuType == EMenuType.Main)
			{
				menus[i].Appear(EMenuDirection.Up);
				parentButtonUp.transform.position = m_ButtonUpPos;
				parentButtonLeft.transform.position = m_ButtonLeftPos;
				parentButtonRight.transform.position = m_ButtonRightPos;
				break;
			}
		}
		
		// Active is cleared only at the end, so OnBackKey during the wait still sees the biography
		// as active.
		shipBiography.Active = false;
	}
	
}
