/*
 * Runs the player side of a run: it spawns the ship and its weapons, drives the HUD (top bar,
 * consumable slots with their charge dots, overheat bars and warning), places shield, magnet and
 * multiplier effects over the ship, and starts consumables. Activate must run first. Its one-time
 * Init builds m_ConsumableTypes and caches effect transforms, and the slot, drone and effect
 * methods depend on both. Update then does the frame work in a fixed order: a pending ship spawn
 * or resurrection countdown, position and overheat tracking while alive, the music timer,
 * screen-effect colours, a queued auto consumable, and effect placement. Slot buttons reach the
 * private OnConsumable* handlers by message name. Each handler spends one saved consumable,
 * refreshes the slots and passes activation on to BoosterActivation.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// These strings must match the names of the private OnConsumable* handlers at the end of the
	/// class, because SetEquipSlotAction hands them to each slot's tk2dUIItem as its click-message
	/// method name. Renaming either side without the other leaves that slot's button doing nothing.
	/// </summary>
	private const string FUNCTION_CONSUMABLE_SPEED = "OnConsumableBoost";
	private const string FUNCTION_CONSUMABLE_BOMB = "OnConsumableBomb";
	private const string FUNCTION_CONSUMABLE_DRONE = "OnConsumableDrone";
	private const string FUNCTION_CONSUMABLE_MAGNET = "OnConsumableMagnet";
	private const string FUNCTION_CONSUMABLE_MULTIPLIER = "OnConsumableMultiplier";
	private const string FUNCTION_CONSUMABLE_SHIELD = "OnConsumableShield";

	[SerializeField] private SliderElement hudTop;
	[SerializeField] private SliderElement hudBottom;
	[SerializeField] private SliderElement hudOverheatLeft;
	[SerializeField] private SliderElement hudOverheatRight;
	[SerializeField] private HudOverCharge hudOverCharge;
	[SerializeField] private tk2dClippedSprite overheatNormalLeft;
	[SerializeField] private tk2dClippedSprite overheatNormalRight;
	[SerializeField] private tk2dClippedSprite overheatCooldownLeft;
	[SerializeField] private tk2dClippedSprite overheatCooldownRight;
	[SerializeField] private SpriteScale boosterFlash;
	[SerializeField] private SpriteScale bombFlash;
	[SerializeField] private SpriteScale backgroundFlash;
	[SerializeField] private ParticleSystem boosterScreenEffect;
	[SerializeField] private ParticleSystem shieldScreenEffect;
	[SerializeField] private ParticleSystem riskyDodgeScreenEffect;
	[SerializeField] private GameObject resurrectionBeamParent;
	[SerializeField] private ParticleSystem[] resurrectionBeam;
	[SerializeField] private GameObject shieldPlayer;
	[SerializeField] private GameObject shieldTopDrone;
	[SerializeField] private GameObject magnetPlayer;
	#pragma warning disable 0414
	[SerializeField] private Vector3 shieldOffsetPlayer;
	[SerializeField] private Vector3 shieldOffsetTopDrone;
	[SerializeField] private Vector3 magnetOffsetPlayer;
	#pragma warning restore 0414
	[SerializeField] private GameObject buttonPause;
	[SerializeField] private GameObject[] slotsNormal;
	[SerializeField] private GameObject[] slotsGrey;
	[SerializeField] private ConsumableIconLookup[] inventoryIcons;
	[SerializeField] private DotLookup dotLookup;
	[SerializeField] private Vector3 dotLeftPos;
	[SerializeField] private Vector3 dotCenterPos;
	[SerializeField] private Vector3 dotRightPos;
	[SerializeField] private Vector3 dotLeftClosePos;
	[SerializeField] private Vector3 dotRightClosePos;
	[SerializeField] private Vector3 slotIconScale;
	[SerializeField] private tk2dTextMesh textOverheat;
	[SerializeField] private SpriteScale scalerOverHeatText;
	[SerializeField] private ParticleSystem[] autoConsumableBlink;

	/// <summary>
	/// Guards Init so the caching and slot wiring run once per component, even when Activate is
	/// called again for a new run.
	/// </summary>
	private bool m_Init = true;
	/// <summary>
	/// Consumable types the current ship has slots for, in the order they were found in the hull's
	/// slot dictionary. A type's position here, shifted by 3 when there are exactly two, picks its
	/// HUD slot.
	/// </summary>
	private EConsumableType[] m_ConsumableTypes;
	private PlayerScript m_Player;
	private Transform m_PlayerTransform;
	private Vector3 m_LastPlayerPosition;
	/// <summary>
	/// Scratch vectors reused by UpdateShipEffectPosition every frame for the camera conversions.
	/// </summary>
	private Vector3 m_TempVector1;
	private Vector3 m_TempVector2;
	private Transform m_ShieldPlayerTransform;
	private ParticleTimer m_ShieldPlayerFrequency;
	private Transform m_ShieldTopDroneTransform;
	private ParticleTimer m_ShieldTopDroneFrequency;
	private Transform m_MagnetPlayerTransform;
	private Transform m_MultiStarTransform;
	private AutoRotation m_MultiStarRotation;
	private GameObject m_MultiStar;
	/// <summary>
	/// When set, Update spawns the ship once m_GenerateTimer has run out. Activate sets it, and so
	/// does ActivateSecondChance after its 1.15 s delay.
	/// </summary>
	private bool m_GeneratePlayer;
	/// <summary>
	/// Marks that the next GenerateShip is a second-chance respawn, so it fires a bomb, restores
	/// level speed, grants a shield and shows the HUD.
	/// </summary>
	private bool m_Respawned;
	private float m_GenerateTimer;
	private float m_ResurrectionTimer;
	private float m_ResurrectionMusicTimer;
	/// <summary>
	/// Level speed saved when the resurrection effect freezes the game, restored when that effect
	/// ends.
	/// </summary>
	private float m_LevelSpeedPercentage;
	private float m_OrbsPerRun;
	private int m_CubesPerRun;
	private int m_ResurrectCount;
	private string m_KilledBy;
	private bool m_PlayerKilled;
	private WeaponTopDrone m_TopDrone;
	private EWeaponType m_SideWeaponType;
	private bool m_ReadyToActivate;
	private bool m_TotalOverheat;
	private bool m_HudVisible;
	/// <summary>
	/// EConsumableType.Max serves as "nothing queued". Any other value is a consumable waiting for
	/// UpdateAutoConsumable to fire it.
	/// </summary>
	private EConsumableType m_AutoConsumable;
	/// <summary>
	/// Index into autoConsumableBlink of the slot currently blinking for the queued auto
	/// consumable.
	/// </summary>
	private int m_SlotBlinkIndex;

	public EConsumableType[] ConsumableTypes {
		get { return m_ConsumableTypes; }
	}

	public bool GeneratePlayer {
		set { m_GeneratePlayer = value; }
	}
	
	public PlayerScript Player {
		get { return m_Player; }
	}

	public Vector3 LastPlayerPosition {
		get { return m_LastPlayerPosition; }
	}

	public int ResurrectCount {
		get { return m_ResurrectCount; }
	}

	public string KilledBy {
		get { return m_KilledBy; }
		set { m_KilledBy = value; }
	}

	/// <summary>
	/// Setting this to true also clears the overcharge HUD and overheat warning, drops any queued
	/// auto consumable and resets touch control. Setting it to false changes only the flag.
	/// </summary>
	public bool PlayerKilled {
		get { return m_PlayerKilled; }
		set {
			m_PlayerKilled = value;
			if (value)
			{
				hudOverCharge.Disable();
				scalerOverHeatText.Deactivate();
				textOverheat.gameObject.SetActive(false);
				m_TotalOverheat = false;
				m_AutoConsumable = EConsumableType.Max;
				Game.TouchControlScript.Reset(true);
			}
		}
	}

	public float OrbsPerRun {
		get { return m_OrbsPerRun; }
		set { m_OrbsPerRun = value; }
	}
	
	public int CubesPerRun {
		get { return m_CubesPerRun; }
		set { m_CubesPerRun = value; }
	}

	/// <summary>
	/// Returns the coloured slot if it is active, otherwise the grey one for the same index, even
	/// when that grey slot is inactive too.
	/// </summary>
	public GameObject InventorySlot(int index)
	{
		if (slotsNormal[index].activeSelf)
		{
			return slotsNormal[index];
		}
		else
		{
			return slotsGrey[index];
		}
	}

	public ParticleSystem ShieldScreenEffect {
		get { return shieldScreenEffect; }
	}

	public ParticleSystem RiskyDodgeScreenEffect {
		get { return riskyDodgeScreenEffect; }
	}

	public WeaponTopDrone TopDrone {
		get { return m_TopDrone; }
	}

	/// <summary>
	/// True only when none of the four HUD sliders is still moving into position.
	/// </summary>
	public bool ReadyToActivate {
		get { 
			return !(hudTop.SettingPositions ||
			        hudBottom.SettingPositions ||
			        hudOverheatLeft.SettingPositions ||
			        hudOverheatRight.SettingPositions);
		}
	}

	/// <summary>
	/// Always false when overcharge mode is off in Tuner, whatever state the overcharge HUD is in.
	/// </summary>
	public bool OverCharge {
		get {
			if (Tuner.EnableOverChargeMode) {
				return hudOverCharge.Active;
			}
			return false;
		}
	}

	public bool HudVisible {
		get { return m_HudVisible; }
	}

	/// <summary>
	/// Queues a consumable to fire automatically and lights the blinker on its slot. The slot index
	/// comes from GetSlotIndex, which returns 0 for a type the ship has no slot for.
	/// </summary>
	public EConsumableType AutoConsumable {
		set {
			m_AutoConsumable = value;
			m_SlotBlinkIndex = Game.PlayerManager.GetSlotIndex(m_AutoConsumable);
			EnableSlotBlinkerEffect(true);
		}
	}

	void Start()
	{
		m_AutoConsumable = EConsumableType.Max;
		HideBlinkerEffects();
	}

	/// <summary>
	/// In promo mode only the screen effects are switched off and nothing else is set up, and
	/// Update and ShowHud(true) do nothing in that mode either. Otherwise the HUD is hidden at
	/// once, run counters are zeroed, and the player is marked killed with a spawn pending. The
	/// next Update then creates the ship as soon as m_GenerateTimer is at or below zero.
	/// </summary>
	public void Activate()
	{
		textOverheat.text = TextData.GetText("TID_WARNING_OVERHEAT");
		TextVault.AddText("TID_WARNING_OVERHEAT", textOverheat);
		textOverheat.gameObject.SetActive(false);
		m_TotalOverheat = false;
		m_HudVisible = false;

		if (Tuner.PromoMode) {
			shieldScreenEffect.gameObject.SetActive(false);
			riskyDodgeScreenEffect.gameObject.SetActive(false);
			resurrectionBeamParent.gameObject.SetActive(false);
			boosterScreenEffect.gameObject.SetActive(false);
		} else {
			Init();

			ShowHud(false, true);
			hudOverCharge.Disable();

			m_OrbsPerRun = 0f;
			m_CubesPerRun = 0;
			m_ResurrectCount = 0;
			m_ResurrectionMusicTimer = 0f;
			m_PlayerKilled = true;
			m_GeneratePlayer = true;
			m_AutoConsumable = EConsumableType.Max;
			HideBlinkerEffects();
			dotLookup.HideAll();

			// With overcharge mode off, its HUD is kept on the hidden layer for good instead of
			// only disabled.
			if (!Tuner.EnableOverChargeMode) {
				LayerUtils.SetLayerRecursively(hudOverCharge.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
			}

			boosterFlash.gameObject.SetActive(false);
			bombFlash.gameObject.SetActive(false);
			backgroundFlash.gameObject.SetActive(false);

			// Screen effects are shown and hidden by layer (see ActivateScreenEffect) and start
			// hidden here.
			riskyDodgeScreenEffect.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			boosterScreenEffect.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			shieldScreenEffect.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
	}

	/// <summary>
	/// Caches everything that stays fixed for the ship in use: slot layout and button wiring, the
	/// top drone, shield and magnet transforms and their ParticleTimers, and the MultiStar child of
	/// the in-game ship. It runs once because of m_Init, so a later change of ship is not picked up
	/// here.
	/// </summary>
	private void Init()
	{
		if (m_Init)
		{
			dotLookup.Init();
			SetEquipSlotType();

			m_GenerateTimer = 0f;
			// The flash gets half of the configured time, for example 0.4 s total gives a
			// scaleTime of 0.2.
			backgroundFlash.scaleTime = Tuner.BackgroundFlashTime / 2f;

			ActivateScreenEffect(EScreenEffect.BoosterActivation, false);
			ActivateScreenEffect(EScreenEffect.RiskyDodge, false);
			ActivateScreenEffect(EScreenEffect.Shield, false);
			
			m_TopDrone = Game.PrefabWeapons.GetTopWeapon().GetComponent<WeaponTopDrone>();
			m_TopDrone.Hidden();
			m_ShieldPlayerTransform = shieldPlayer.transform;
			m_ShieldTopDroneTransform = shieldTopDrone.transform;
			m_MagnetPlayerTransform = magnetPlayer.transform;
			m_ShieldPlayerFrequency = shieldPlayer.GetComponent<ParticleTimer>();
			m_ShieldTopDroneFrequency = shieldTopDrone.GetComponent<ParticleTimer>();

			GameObject playerShip = Game.PrefabShips.GetInGameShip();
			m_MultiStar = ObjectUtils.GetChildObject(playerShip, "MultiStar");
			m_MultiStarTransform = m_MultiStar.transform;
			m_MultiStarRotation = m_MultiStar.GetComponent<AutoRotation>();
			m_MultiStarRotation.Init();
			
			m_Init = false;
		}
	}

	public void Clear()
	{
		if (m_Player != null)
		{
			m_Player.Clear();
		}
	}
	
	/// <summary>
	/// Returns at once in promo mode, so no ship is ever spawned there.
	/// </summary>
	void Update()
	{
		if (Tuner.PromoMode) {
			return;
		}

		if (m_GeneratePlayer)
		{
			// In the tutorial the ship is created immediately and given the tutorial speed,
			// without waiting for the generate timer.
			if (Game.TutorialSegment || SaveManager.IsTutorial())
			{
				m_GeneratePlayer = false;
				GenerateShip();
				Game.SpeedManager.SetTutorialSpeed();
			}

			// After a second chance this counts 1.15 s down alongside m_GenerateTimer. Because it
			// is checked first, the level speed is restored in the same frame, just before the
			// ship is rebuilt.
			if (m_ResurrectionTimer > 0f)
			{
				m_ResurrectionTimer -= Time.deltaTime;
				if (m_ResurrectionTimer <= 0f)
				{
					ShowResurrectionEffect(false);
				}
			}

			if (m_GenerateTimer > 0f)
			{
				m_GenerateTimer -= Time.deltaTime;
			}
			else
			{
				m_GeneratePlayer = false;
				GenerateShip();
			}
		}

		// Position tracking and the overheat warning run only while a live ship exists.
		// LastPlayerPosition therefore keeps the last living position for orbs, analytics and play
		// records after death.
		if (m_Player != null && !m_PlayerKilled)
		{
			if (m_PlayerTransform != null)
			{
				m_LastPlayerPosition = m_PlayerTransform.position;
			}
			UpdateOverheatWarning();
		}

		// Five seconds after the resurrection freeze ends, the secondary track fades out very
		// slowly unless it is already fading, and level music resumes. If the main track is fading
		// in, that fade is also slowed.
		if (m_ResurrectionMusicTimer > 0f)
		{
			m_ResurrectionMusicTimer -= Time.deltaTime;
			if (m_ResurrectionMusicTimer <= 0f)
			{
				if (!Game.SoundManager.IsFadingOutMusicSecondary())
				{
					Game.SoundManager.SetFadeOutSecondary(EMusicFadeTime.VerySlow);
				}
				Game.SoundManager.ResumeLevelMusic(true);

				if (Game.SoundManager.IsFadingInMusic())
				{
					Game.SoundManager.SetFadeInMain(EMusicFadeTime.VerySlow);
				}
			}
		}

		riskyDodgeScreenEffect.startColor = Game.ParticleManager.GetScreenEffectColor();
		shieldScreenEffect.startColor = Game.ParticleManager.GetScreenEffectColor();

		UpdateAutoConsumable();
		UpdateShipEffectPosition();
	}

	/// <summary>
	/// Converts the screen point into HUD-camera world space and rejects touches that belong to HUD
	/// buttons. For example, with the pause button at y = 100, any touch at y ≥ 88 is refused. A
	/// touch within 12 units on both axes of any coloured slot position is also refused, whether
	/// that slot is shown or not.
	/// </summary>
	public bool ValidTouchPoint(Vector3 screenPoint)
	{
		float padding = 12f;
		Vector3 point = Game.HudCamera.ScreenToWorldPoint(screenPoint);

		Vector3 pausePos = buttonPause.transform.position;
		if (pausePos.y - padding <= point.y) return false;

		for (int i=0; i<slotsNormal.Length; ++i)
		{
			Vector3 slotPos = slotsNormal[i].transform.position;
			if (
				slotPos.x - padding <= point.x &&
				slotPos.x + padding >= point.x &&
				slotPos.y - padding <= point.y &&
				slotPos.y + padding >= point.y
				) 
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Enabling plays every resurrection beam, saves the current speed percentage and drops it to a
	/// tiny positive value, and starts the launch music. Disabling restores the saved speed and
	/// arms the 5-second music timer handled in Update.
	/// </summary>
	private void ShowResurrectionEffect(bool enable)
	{
		if (enable)
		{
			for (int i=0; i<resurrectionBeam.Length; ++i)
			{
				resurrectionBeam[i].Play();
			}
			m_LevelSpeedPercentage = Game.SpeedManager.SpeedPercentage;
			Game.SpeedManager.SpeedPercentage = 0.000001f;
			Game.SoundManager.PlayMusicMenuLaunch();
		}
		else
		{
			Game.SpeedManager.SpeedPercentage = m_LevelSpeedPercentage;
			m_ResurrectionMusicTimer = 5f;
		}
	}

	/// <summary>
	/// Shows or hides the HUD, animated or immediate. The top bar always follows enable. While the
	/// tutorial is active, the bottom bar and both overheat bars are forced hidden at once. When
	/// showing outside the tutorial, the slots are rebuilt from saved amounts before they fade in.
	/// </summary>
	public void ShowHud(bool enable, bool immediate)
	{
		if (Tuner.PromoMode && enable)
		{
			return;
		}

		m_HudVisible = enable;
		Game.MissionManager.ShowHud(enable);

		hudTop.SetFade(enable, immediate);
		
		if (Game.Tutorial.Active)
		{
			hudBottom.SetFade(false, true);
			hudOverheatLeft.SetFade(false, true);
			hudOverheatRight.SetFade(false, true);
		}
		else if (enable)
		{
			UpdateEquipSlots();
			hudBottom.SetFade(true, immediate);
			hudOverheatLeft.SetFade(true, immediate);
			hudOverheatRight.SetFade(true, immediate);
		}
		else
		{
			hudBottom.SetFade(false, immediate);
			hudOverheatLeft.SetFade(false, immediate);
			hudOverheatRight.SetFade(false, immediate);
		}
	}
	
	public void OrbsCollected(float value)
	{
		OrbsCollected(value, m_LastPlayerPosition, false);
	}

	/// <summary>
	/// Zero or negative amounts are ignored. Otherwise the orbs go to the HUD orb adder and are
	/// logged to analytics and the play record. This does not add to OrbsPerRun, which only
	/// IncreaseOrbs changes.
	/// </summary>
	public void OrbsCollected(float value, Vector3 source, bool enemySource)
	{
		if (value <= 0f)
		{
			return;
		}

		Game.HudOrbAdder.CollectOrbs(value, source, enemySource);

		// GameAnalytics
		GameAnalyticsCache.AddEvent("Collect:Orb", value);

		// Octopus
		MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.AddOrb(value, source.x, Game.Level.TraveledDistance);
	}

	public void IncreaseOrbs(float value)
	{
		m_OrbsPerRun += value;
	}

	public void IncreaseCubes(int value)
	{
		m_CubesPerRun += value;
	}

	/// <summary>
	/// The same percent sets the clip height of both bars and the alpha of the cooldown bar. For
	/// example, 0.5 shows half of each bar with the cooldown overlay at half opacity. A slot other
	/// than Left or Right is ignored.
	/// </summary>
	public void UpdateOverheat(float percent, EWeaponSlot slot, EShootState shootState)
	{
		tk2dClippedSprite normalBar = null;
		tk2dClippedSprite cooldownBar = null;

		switch (slot)
		{
		case EWeaponSlot.Left:
			normalBar = overheatNormalLeft;
			cooldownBar = overheatCooldownLeft;
			break;
		case EWeaponSlot.Right:
			normalBar = overheatNormalRight;
			cooldownBar = overheatCooldownRight;
			break;
		default:
			return;
		}

		Rect clipRect = normalBar.ClipRect;
		clipRect.height = percent;
		normalBar.ClipRect = clipRect;
		clipRect = cooldownBar.ClipRect;
		clipRect.height = percent;
		cooldownBar.ClipRect = clipRect;
		Color cooldownColor = cooldownBar.color;
		cooldownColor.a = percent;
		cooldownBar.color = cooldownColor;
	}

	/// <summary>
	/// Applies only to laser ships. The warning appears once both side weapons are overheated and
	/// disappears as soon as either one recovers. m_TotalOverheat keeps it from being switched on
	/// or off every frame.
	/// </summary>
	private void UpdateOverheatWarning()
	{
		if (m_SideWeaponType == EWeaponType.Laser)
		{
			if (m_TotalOverheat)
			{
				bool leftActive = m_Player.GetWeaponScript(EWeaponSlot.Left).IsOverheat;
				bool rightActive = m_Player.GetWeaponScript(EWeaponSlot.Right).IsOverheat;
				if (!leftActive || !rightActive)
				{
					scalerOverHeatText.Deactivate();
					textOverheat.gameObject.SetActive(false);
					m_TotalOverheat = false;
				}
			}
			else
			{
				bool leftActive = m_Player.GetWeaponScript(EWeaponSlot.Left).IsOverheat;
				bool rightActive = m_Player.GetWeaponScript(EWeaponSlot.Right).IsOverheat;
				if (leftActive && rightActive)
				{
					scalerOverHeatText.Activate();
					textOverheat.gameObject.SetActive(true);
					m_TotalOverheat = true;
				}
			}
		}
	}

	public void IncreaseOverDrive(float value)
	{
		hudOverCharge.Increase(value);
	}

	/// <summary>
	/// The drone's shield is shown only while the drone is appearing or on screen. Otherwise it
	/// stays hidden even though the player has a shield.
	/// </summary>
	public void ShowShieldObject()
	{
		shieldPlayer.layer = LayerUtils.LAYER_ID_EFFECT;

		if (m_TopDrone.MovementState == WeaponScript.EMovementState.Appear ||
		    m_TopDrone.MovementState == WeaponScript.EMovementState.Normal)
		{
			shieldTopDrone.layer = LayerUtils.LAYER_ID_EFFECT;
		}
		else {
			shieldTopDrone.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
	}

	public void HideShieldObject()
	{
		shieldPlayer.layer = LayerUtils.LAYER_ID_HIDDEN;
		shieldTopDrone.layer = LayerUtils.LAYER_ID_HIDDEN;
	}

	public void UpdateShieldFrequency(float value)
	{
		m_ShieldPlayerFrequency.Frequency = value;
		m_ShieldTopDroneFrequency.Frequency = value;
	}

	public void ShowMagnetObject()
	{
		magnetPlayer.layer = LayerUtils.LAYER_ID_EFFECT;
	}

	public void HideMagnetObject()
	{
		magnetPlayer.layer = LayerUtils.LAYER_ID_HIDDEN;
	}

	public void ShowMultiplierObject()
	{
		m_MultiStarRotation.Enable();
		m_MultiStar.layer = LayerUtils.LAYER_ID_PLAYER;
	}

	public void HideMultiplierObject()
	{
		m_MultiStar.layer = LayerUtils.LAYER_ID_HIDDEN;
		m_MultiStarRotation.Disable();
	}

	/// <summary>
	/// The shield and magnet live in the effect camera's space. The ship's world position is
	/// projected to screen through the game camera, brought back through the effect camera, then z
	/// is set to 0 and the serialized offset is added. The MultiStar takes the ship's world
	/// position directly, with no camera conversion.
	/// </summary>
	private void UpdateShipEffectPosition()
	{
		if (m_Player != null && m_Player.MyTransform != null)
		{
			m_TempVector1 = Game.SceneCameraGame.WorldToScreenPoint(m_Player.MyTransform.position);
			m_TempVector1 = Game.EffectCamera.ScreenToWorldPoint(m_TempVector1);
			
			m_TempVector2 = m_TempVector1;
			m_TempVector2.z = 0f;
			m_TempVector2 += shieldOffsetPlayer;
			m_ShieldPlayerTransform.position = m_TempVector2;

			m_TempVector2 = m_TempVector1;
			m_TempVector2.z = 0f;
			m_TempVector2 += magnetOffsetPlayer;
			m_MagnetPlayerTransform.position = m_TempVector2;

			m_MultiStarTransform.position = m_Player.MyTransform.position;
		}
		
		if (m_TopDrone != null && m_TopDrone.MyTransform != null)
		{
			m_TempVector1 = Game.SceneCameraGame.WorldToScreenPoint(m_TopDrone.MyTransform.position);
			m_TempVector1 = Game.EffectCamera.ScreenToWorldPoint(m_TempVector1);
			m_TempVector1.z = 0f;
			m_TempVector1 += shieldOffsetTopDrone;
			m_ShieldTopDroneTransform.position = m_TempVector1;
		}
	}

	/// <summary>
	/// Counts the resurrection, freezes the level with the beam effect and schedules a respawn 1.15
	/// s later. When the generate timer runs out, Update calls GenerateShip, which sees m_Respawned
	/// and adds the bomb, level speed, shield and HUD.
	/// </summary>
	public void ActivateSecondChance()
	{
		(m_ResurrectCount)++;
		m_GeneratePlayer = true;
		m_Respawned = true;
		ShowResurrectionEffect(true);
		m_GenerateTimer = 1.15f;
		m_ResurrectionTimer = 1.15f;

		// GameAnalytics
		GameAnalyticsCache.AddEvent("Consume:SecondChance", null);

		// Octopus
		MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.ConsumeSecondChance(m_LastPlayerPosition.x, Game.Level.TraveledDistance);
	}
	
	/// <summary>
	/// Clears any previous ship, then sets up the in-game ship with the saved hull's side weapon.
	/// It fits the left and right weapon prefabs and registers them with touch control and the ship
	/// with the bomb manager. The ship is then marked alive and handed to collision handling.
	/// </summary>
	private void GenerateShip()
	{
		if (m_Player != null)
		{
			m_Player.Clear();
		}

		ShipHull currentShip = SaveManager.PlayerShip;
		
		GameObject playerShip = Game.PrefabShips.GetInGameShip();
		m_PlayerTransform = playerShip.transform;
		
		EWeaponType weaponType = currentShip.WeaponType;
		m_SideWeaponType = weaponType;
		int sideWeaponLevel = currentShip.GetWeaponLevel(weaponType);

		GameObject leftWeapon = Game.PrefabWeapons.GetLeftWeapon();
		GameObject rightWeapon = Game.PrefabWeapons.GetRightWeapon();
		
		m_Player = playerShip.GetComponent<PlayerScript>();
		m_Player.Init();
		m_Player.SetWeapon(EWeaponSlot.Left, leftWeapon);
		m_Player.SetWeapon(EWeaponSlot.Right, rightWeapon);

		Game.TouchControlScript.SetWeapon(m_Player.GetWeaponScript(EWeaponSlot.Left), EWeaponSlot.Left);
		Game.TouchControlScript.SetWeapon(m_Player.GetWeaponScript(EWeaponSlot.Right), EWeaponSlot.Right);

		Game.BombManager.SetPlayer(playerShip);

		ShipUpgrade shipUpgrade = ShipUpgradeData.GetUpgradeItem(weaponType, sideWeaponLevel);
		// The laser nudge scales with the upgrade's shot time, for example a ShootTime of 0.2
		// gives 0.08. Plasma uses a fixed 0.025, and other weapon types get no nudge.
		float nudgeAngle = shipUpgrade.ShootTime * 0.4f;
		switch (weaponType)
		{
		case EWeaponType.Plasma:
			m_Player.SetNudge(0.025f, 0f, 0f, -1.5f);
			break;
		case EWeaponType.Laser:
			m_Player.SetNudge(nudgeAngle, 0f, 0f, -3f);
			break;
		}

		// Respawn extras apply outside the tutorial only, and m_Respawned is cleared so a later
		// spawn is a plain one.
		if (m_Respawned && !Game.TutorialSegment && !SaveManager.IsTutorial())
		{
			ActivateBomb();
			Game.Level.SetLevelSpeed(false);
			ActivateResurrectShield();
			ShowHud(true, false);
			m_Respawned = false;
		}

		Game.CollisionManager.SetPlayer = true;
		m_PlayerKilled = false;
	}
	
	/// <summary>
	/// Does nothing while the drone is appearing or already on screen, so the top slot is only
	/// filled when the drone is absent.
	/// </summary>
	private void GenerateTopDrone()
	{
		if (m_TopDrone.MovementState == WeaponScript.EMovementState.Appear ||
		    m_TopDrone.MovementState == WeaponScript.EMovementState.Normal)
		{
			return;
		}
		m_Player.SetWeapon(EWeaponSlot.Top, m_TopDrone.gameObject);
	}

	/// <summary>
	/// Routes the slot button's click to this object by method name. A type not listed leaves the
	/// method name empty, so the click calls nothing.
	/// </summary>
	private void SetEquipSlotAction(GameObject slot, EConsumableType type)
	{
		var button = slot.GetComponent<tk2dUIItem>();
		string functionName = string.Empty;

		if (button != null)
		{
			switch (type) {
			case EConsumableType.Bomb:
				functionName = FUNCTION_CONSUMABLE_BOMB;
				break;
			case EConsumableType.Boost:
				functionName = FUNCTION_CONSUMABLE_SPEED;
				break;
			case EConsumableType.Drone:
				functionName = FUNCTION_CONSUMABLE_DRONE;
				break;
			case EConsumableType.Magnet:
				functionName = FUNCTION_CONSUMABLE_MAGNET;
				break;
			case EConsumableType.Multiplier:
				functionName = FUNCTION_CONSUMABLE_MULTIPLIER;
				break;
			case EConsumableType.Shield:
				functionName = FUNCTION_CONSUMABLE_SHIELD;
				break;
			}
		}
		button.sendMessageTarget = this.gameObject;
		button.SendMessageOnClickMethodName = functionName;
	}

	/// <summary>
	/// Uses two passes over the hull's slot dictionary, one to size the array and one to fill it.
	/// Weapon and Dodge are skipped, as are slots whose maximum level is 0. With exactly two types
	/// the buttons are wired to slots 3 and 4 instead of 0 and 1. GetSlotIndex, UpdateEquipSlots
	/// and DisableEquipSlots repeat that same shift.
	/// </summary>
	private void SetEquipSlotType()
	{
		int typeCount = 0;
		int index = 0;

		ShipHull currentShip = SaveManager.PlayerShip;
		Dictionary<EShipSlot, int> slotMaxDict = currentShip.SlotLevelMax;

		foreach (KeyValuePair<EShipSlot, int> item in slotMaxDict)
		{
			var key = item.Key;
			if (key != EShipSlot.Weapon && key != EShipSlot.Dodge && item.Value > 0)
			{
				typeCount++;
			}
		}

		m_ConsumableTypes = new EConsumableType[typeCount];
		index = 0;

		foreach (KeyValuePair<EShipSlot, int> item in slotMaxDict)
		{
			var key = item.Key;
			if (key != EShipSlot.Weapon && key != EShipSlot.Dodge && item.Value > 0)
			{
				EConsumableType type = ConsumableData.GetConsumableType(key);
				m_ConsumableTypes[index] = type;

				int slotIndex = index;
				if (m_ConsumableTypes.Length == 2)
				{
					slotIndex += 3;
				}
				SetEquipSlotAction(slotsNormal[slotIndex], type);
				index++;
			}
		}
	}

	/// <summary>
	/// Maps a type to its HUD slot with the same +3 shift used for two-type ships, for example the
	/// second of two types gives slot 4. A type not in m_ConsumableTypes gives 0.
	/// </summary>
	public int GetSlotIndex(EConsumableType type)
	{
		for (int i=0; i<m_ConsumableTypes.Length; ++i)
		{
			if (m_ConsumableTypes[i] == type)
			{
				int slotIndex = i;
				if (m_ConsumableTypes.Length == 2)
				{
					slotIndex += 3;
				}
				return slotIndex;
			}
		}

		return 0;
	}

	/// <summary>
	/// Rebuilds the slots from saved amounts. Everything is hidden first. Then each owned type
	/// shows a coloured slot when its count is above zero, or a grey one at zero. Full dots fill
	/// the first positions and empty dots the rest up to the maximum, for example 1 of 3 gives a
	/// full left dot and empty centre and right dots. In the tutorial every slot stays hidden.
	/// </summary>
	public void UpdateEquipSlots()
	{
		HideConsumableIcons();
		dotLookup.HideAll();

		for (int i=0; i<slotsNormal.Length; ++i)
		{
			slotsNormal[i].SetActive(false);
		}

		for (int i=0; i<slotsGrey.Length; ++i)
		{
			slotsGrey[i].SetActive(false);
		}

		if (!Game.Tutorial.Active)
		{
			ShipHull currentShip = SaveManager.PlayerShip;

			for (int i=0; i<m_ConsumableTypes.Length; ++i)
			{
				EConsumableType type = m_ConsumableTypes[i];
				int slotIndex = i;
				if (m_ConsumableTypes.Length == 2)
				{
					slotIndex += 3;
				}

				int currentAmount = currentShip.GetNumOfConsumable(type);
				int maxAmount = currentShip.GetConsumableMax(type);
				
				if (currentAmount > 0)
				{
					slotsNormal[slotIndex].SetActive(true);
					slotsGrey[slotIndex].SetActive(false);
					ShowColoredConsumable(type, slotsNormal[slotIndex]);
				}
				else
				{
					slotsNormal[slotIndex].SetActive(false);
					slotsGrey[slotIndex].SetActive(true);
					ShowGreyConsumable(type, slotsGrey[slotIndex]);
				}

				for (int j=0; j<currentAmount; ++j)
				{
					var dot = dotLookup.GetDotFull();
					if (currentAmount > 0)
					{
						dot.transform.parent = slotsNormal[slotIndex].transform;
					}
					else
					{
						dot.transform.parent = slotsGrey[slotIndex].transform;
					}
					dot.transform.localPosition = GetDotPos(j, maxAmount);
					LayerUtils.SetLayerRecursively(dot, LayerUtils.LAYER_NAME_HUD);
				}
				
				for (int j=currentAmount; j<maxAmount; ++j)
				{
					var dot = dotLookup.GetDotEmpty();
					if (currentAmount > 0)
					{
						dot.transform.parent = slotsNormal[slotIndex].transform;
					}
					else
					{
						dot.transform.parent = slotsGrey[slotIndex].transform;
					}
					dot.transform.localPosition = GetDotPos(j, maxAmount);
					LayerUtils.SetLayerRecursively(dot, LayerUtils.LAYER_NAME_HUD);
				}
			}
		}
	}

	/// <summary>
	/// Like UpdateEquipSlots but every slot is drawn grey, even when it still holds charges, and it
	/// does not check for the tutorial.
	/// </summary>
	public void DisableEquipSlots()
	{
		HideConsumableIcons();
		dotLookup.HideAll();

		for (int i=0; i<slotsNormal.Length; ++i)
		{
			slotsNormal[i].SetActive(false);
		}

		for (int i=0; i<slotsGrey.Length; ++i)
		{
			slotsGrey[i].SetActive(false);
		}

		ShipHull currentShip = SaveManager.PlayerShip;

		for (int i=0; i<m_ConsumableTypes.Length; ++i)
		{
			EConsumableType type = m_ConsumableTypes[i];
			int slotIndex = i;
			if (m_ConsumableTypes.Length == 2)
			{
				slotIndex += 3;
			}
			
			int currentAmount = currentShip.GetNumOfConsumable(type);
			int maxAmount = currentShip.GetConsumableMax(type);

			slotsGrey[slotIndex].SetActive(true);
			ShowGreyConsumable(type, slotsGrey[slotIndex]);
			
			for (int j=0; j<currentAmount; ++j)
			{
				var dot = dotLookup.GetDotFull();
				dot.transform.parent = slotsGrey[slotIndex].transform;
				dot.transform.localPosition = GetDotPos(j, maxAmount);
				LayerUtils.SetLayerRecursively(dot, LayerUtils.LAYER_NAME_HUD);
			}
			
			for (int j=currentAmount; j<maxAmount; ++j)
			{
				var dot = dotLookup.GetDotEmpty();
				dot.transform.parent = slotsGrey[slotIndex].transform;
				dot.transform.localPosition = GetDotPos(j, maxAmount);
				LayerUtils.SetLayerRecursively(dot, LayerUtils.LAYER_NAME_HUD);
			}
		}
	}

	private void HideConsumableIcons()
	{
		for (int i=0; i<inventoryIcons.Length; ++i)
		{
			inventoryIcons[i].GetIconNormal().layer = LayerUtils.LAYER_ID_HIDDEN;
			inventoryIcons[i].GetIconGrey().layer = LayerUtils.LAYER_ID_HIDDEN;
		}
	}

	/// <summary>
	/// Moves the first icon matching the type into the slot, one unit toward the camera along
	/// negative z, and shows it on the HUD layer. Only one icon is kept per type, so showing it in
	/// another slot moves it out of the previous one.
	/// </summary>
	private void ShowColoredConsumable(EConsumableType type, GameObject parent)
	{
		for (int i=0; i<inventoryIcons.Length; ++i)
		{
			if (inventoryIcons[i].ConsumableType == type)
			{
				GameObject icon = inventoryIcons[i].GetIconNormal();
				icon.transform.parent = parent.transform;
				icon.transform.localPosition = Vector3.zero + Vector3.back * 1f;
				icon.transform.localScale = slotIconScale;
				icon.layer = LayerUtils.LAYER_ID_HUD;
				break;
			}
		}
	}

	private void ShowGreyConsumable(EConsumableType type, GameObject parent)
	{
		for (int i=0; i<inventoryIcons.Length; ++i)
		{
			if (inventoryIcons[i].ConsumableType == type)
			{
				GameObject icon = inventoryIcons[i].GetIconGrey();
				icon.transform.parent = parent.transform;
				icon.transform.localPosition = Vector3.zero + Vector3.back * 1f;
				icon.transform.localScale = slotIconScale;
				icon.layer = LayerUtils.LAYER_ID_HUD;
				break;
			}
		}
	}

	/// <summary>
	/// Lays out up to three dots. A maximum of 2 uses the closer pair, and 1 or 3 share the centre
	/// position. Any other maximum, or an index past it, gives Vector3.zero.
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

	public void AutoDestroyHazards()
	{
		AutoDestroyHazards(false, true);
	}

	/// <summary>
	/// Clears the field of hazards: enemies are destroyed, active pickups are flagged to be
	/// destroyed once freed, and copter thieves are set to auto-destroy. The silent flag is passed
	/// to each, and the no-argument overload uses non-immediate and silent.
	/// </summary>
	public void AutoDestroyHazards(bool immediate, bool silent)
	{
		Game.EnemyManager.DestroyActiveEnemies(immediate, silent);

		// pickups
		List<Pickup> activePickups = Game.PickupManager.ActivePickups;
		for (int i=0; i<activePickups.Count; ++i)
		{
			activePickups[i].SilentExplosion = silent;
			activePickups[i].DestroyAfterFree = true;
		}

		// copter thiefs
		List<CopterThief> activeThiefs = Game.PickupManager.ActiveThiefs;
		for (int i=0; i<activeThiefs.Count; ++i)
		{
			activeThiefs[i].SilentExplosion = silent;
			activeThiefs[i].SetAutoDestroy(immediate);
		}
	}
	
	/// <summary>
	/// Skipped while the player's shield is up. Otherwise it shifts speed, shows the risky-dodge
	/// screen effect and silences the dodge alarm, orb sounds and music.
	/// </summary>
	public void ActivateRiskyDodge()
	{
		if (!Game.PlayerManager.Player.ShieldActive) {
			Game.SpeedManager.SetSpeedShift(ESpeedShift.RiskyDodge);
			ActivateScreenEffect(EScreenEffect.RiskyDodge, true);

			Game.SoundManager.SilenceDodgeAlarm();
			Game.SoundManager.SilenceOrbsIncrease();
			Game.SoundManager.SetSilentMusic(true);
		}
	}

	/// <summary>
	/// The effect object stays active and is only moved between the HUD layer (visible) and the
	/// hidden layer.
	/// </summary>
	public void ActivateScreenEffect(EScreenEffect type, bool enable)
	{
		GameObject obj = null;

		switch (type)
		{
		case EScreenEffect.BoosterActivation:
			obj = boosterScreenEffect.gameObject;
			break;
		case EScreenEffect.RiskyDodge:
			obj = riskyDodgeScreenEffect.gameObject;
			break;
		case EScreenEffect.Shield:
			obj = shieldScreenEffect.gameObject;
			break;
		}

		if (enable)
		{
			obj.layer = LayerUtils.LAYER_ID_HUD;
		}
		else
		{
			obj.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
	}

	public void ShowBoosterFlash()
	{
		boosterFlash.gameObject.SetActive(true);
		boosterFlash.Activate();
	}

	public void ShowBombFlash()
	{
		bombFlash.gameObject.SetActive(true);
		bombFlash.Activate();
	}

	public void ShowBackgroundFlash()
	{
		backgroundFlash.gameObject.SetActive(true);
		backgroundFlash.Activate();
	}

	private void HideBlinkerEffects()
	{
		for (int i=0; i<autoConsumableBlink.Length; ++i)
		{
			LayerUtils.SetLayerRecursively(autoConsumableBlink[i].gameObject, LayerUtils.LAYER_NAME_HIDDEN);
		}
	}

	private void EnableSlotBlinkerEffect(bool enable)
	{
		if (enable)
		{
			LayerUtils.SetLayerRecursively(autoConsumableBlink[m_SlotBlinkIndex].gameObject, LayerUtils.LAYER_NAME_HUD);
		}
		else
		{
			LayerUtils.SetLayerRecursively(autoConsumableBlink[m_SlotBlinkIndex].gameObject, LayerUtils.LAYER_NAME_HIDDEN);
		}
	}

	/// <summary>
	/// A death drops any queued consumable. A queued one fires only when the player is alive, the
	/// HUD is visible and the level is in progress. Until then it waits, with its slot still
	/// blinking.
	/// </summary>
	private void UpdateAutoConsumable()
	{
		if (m_PlayerKilled)
		{
			m_AutoConsumable = EConsumableType.Max;
		}

		if (m_AutoConsumable == EConsumableType.Max)
		{
			return;
		}
		
		if (!m_PlayerKilled && m_HudVisible &&
			Game.Level.LevelState == ELevelState.LevelProgress)
		{
			Game.BoosterActivation.Activate(m_AutoConsumable);
			m_AutoConsumable = EConsumableType.Max;
			EnableSlotBlinkerEffect(false);
		}
	}

	/// <summary>
	/// Starts the effect of a consumable. The handlers at the end of the class reach this only
	/// through BoosterActivation, after the saved item has been spent.
	/// </summary>
	public void ActivatePickup(EConsumableType type)
	{
		switch (type)
		{
		case EConsumableType.Bomb:
			ActivateBomb();
			break;
		case EConsumableType.Boost:
			ActivateBoost();
			break;
		case EConsumableType.Drone:
			ActivateDrone();
			break;
		case EConsumableType.Magnet:
			ActivateMagnet();
			break;
		case EConsumableType.Multiplier:
			ActivateMultiplier();
			break;
		case EConsumableType.Shield:
			ActivateShield();
			break;
		}
	}

	private void ActivateBoost()
	{
		ShipHull currentShip = SaveManager.PlayerShip;
		int boostLevel = currentShip.GetSlotLevel(EShipSlot.Boost);
		ShipUpgrade shipUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Boost, boostLevel);
		int boostValue = shipUpgrade.GetEffectValue();

		Game.Level.SetSpeedBoost(boostValue);
		ShowBoosterFlash();
		AutoDestroyHazards();
		Player.EnableInvulnerability();
		Game.MissionManager.PowerUpUsed(EConsumableType.Boost);
	}

	private void ActivateBomb()
	{
		Game.BombManager.SetBomb();
	}

	/// <summary>
	/// While the drone is still appearing nothing happens. If it is already flying, its traveled
	/// distance is reset instead of spawning another. Both the reset and a new spawn count as a use
	/// for missions.
	/// </summary>
	private void ActivateDrone()
	{
		if (m_TopDrone.MovementState == WeaponScript.EMovementState.Appear)
		{
			return;
		}
		
		if (m_TopDrone.MovementState == WeaponScript.EMovementState.Normal)
		{
			m_TopDrone.ResetTraveledDistance();
			Game.MissionManager.PowerUpUsed(EConsumableType.Drone);
		}
		else
		{
			GenerateTopDrone();
			Game.MissionManager.PowerUpUsed(EConsumableType.Drone);
		}
	}

	private void ActivateMagnet()
	{
		ShipHull currentShip = SaveManager.PlayerShip;
		int magnetLevel = currentShip.GetSlotLevel(EShipSlot.Magnet);
		ShipUpgrade shipUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Magnet, magnetLevel);
		float magnetTime = shipUpgrade.GetEffectTime();

		Player.EnableMagnet(magnetTime);
		Game.MissionManager.PowerUpUsed(EConsumableType.Magnet);
	}

	private void ActivateMultiplier()
	{
		ShipHull currentShip = SaveManager.PlayerShip;
		int multiLevel = currentShip.GetSlotLevel(EShipSlot.Multiplier);
		ShipUpgrade shipUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Multiplier, multiLevel);
		float multiTime = shipUpgrade.GetEffectTime();
		float multiValue = shipUpgrade.GetEffectValue();

		Player.EnableMultiplier(multiValue, multiTime);
		Game.MissionManager.PowerUpUsed(EConsumableType.Multiplier);
	}

	private void ActivateShield()
	{
		ShipHull currentShip = SaveManager.PlayerShip;
		int shieldLevel = currentShip.GetSlotLevel(EShipSlot.Shield);
		ShipUpgrade shipUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Shield, shieldLevel);
		int shieldValue = shipUpgrade.GetEffectValue();

		Player.EnableShield(shieldValue);
		ActivateScreenEffect(EScreenEffect.Shield, true);
		Game.SoundManager.PlayMusicShieldsUp();
		Game.MissionManager.PowerUpUsed(EConsumableType.Shield);
	}

	/// <summary>
	/// Uses the level 2 shield upgrade whatever level the ship's own shield slot has.
	/// </summary>
	private void ActivateResurrectShield()
	{
		int shieldLevel = 2; // auto activate with level two upgrade
		ShipUpgrade shipUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Shield, shieldLevel);
		int shieldValue = shipUpgrade.GetEffectValue();
		
		Player.EnableShield(shieldValue);
	}

	/// <summary>
	/// The consumable handlers share one pattern. Each is blocked while dead, in the tutorial or
	/// during a bomb. Otherwise it removes one item and saves at once, redraws the slots so the
	/// dots drop, then activates and logs the use with the last position and traveled distance.
	/// </summary>
	private void OnConsumableBoost()
	{
		if (m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active) return;

		SaveManager.RemoveShipConsumable(EConsumableType.Boost);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Boost);

		// GameAnalytics
		GameAnalyticsCache.AddEvent("Consume:" + EConsumableType.Boost.ToString(), null);

		// Octopus
		MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.ConsumeBoost(
			m_LastPlayerPosition.x, Game.Level.TraveledDistance);
	}
	
	private void OnConsumableBomb()
	{
		if (m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active) return;

		SaveManager.RemoveShipConsumable(EConsumableType.Bomb);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Bomb);

		// GameAnalytics
		GameAnalyticsCache.AddEvent("Consume:" + EConsumableType.Bomb.ToString(), null);

		// Octopus
		MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.ConsumeBomb(
			m_LastPlayerPosition.x, Game.Level.TraveledDistance);
	}
	
	private void OnConsumableDrone()
	{
		if (m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active) return;
		// A drone cannot be bought while one is appearing or flying, so an item is never spent on
		// the distance-reset case of ActivateDrone.
		if (m_TopDrone.MovementState == WeaponScript.EMovementState.Appear ||
			m_TopDrone.MovementState == WeaponScript.EMovementState.Normal) return;

		SaveManager.RemoveShipConsumable(EConsumableType.Drone);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Drone);

		// GameAnalytics
		GameAnalyticsCache.AddEvent("Consume:" + EConsumableType.Drone.ToString(), null);

		// Octopus
		MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.ConsumeDrone(
			m_LastPlayerPosition.x, Game.Level.TraveledDistance);
	}
	
	private void OnConsumableMagnet()
	{
		if (m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active) return;

		SaveManager.RemoveShipConsumable(EConsumableType.Magnet);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Magnet);

		// GameAnalytics
		GameAnalyticsCache.AddEvent("Consume:" + EConsumableType.Magnet.ToString(), null);

		// Octopus
		MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.ConsumeMagnet(
			m_LastPlayerPosition.x, Game.Level.TraveledDistance);
	}
	
	private void OnConsumableMultiplier()
	{
		if (m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active) return;

		SaveManager.RemoveShipConsumable(EConsumableType.Multiplier);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Multiplier);

		// GameAnalytics
		GameAnalyticsCache.AddEvent("Consume:" + EConsumableType.Multiplier.ToString(), null);

		// Octopus
		MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.ConsumeMultiplier(
			m_LastPlayerPosition.x, Game.Level.TraveledDistance);
	}
	
	private void OnConsumableShield()
	{
		if (m_PlayerKilled || Game.Tutorial.Active || Game.BombManager.Active) return;
		// A shield cannot be used while one is already up, so no item is spent on it.
		if (m_Player.ShieldActive) return;

		SaveManager.RemoveShipConsumable(EConsumableType.Shield);
		SaveManager.SaveShipData();
		UpdateEquipSlots();
		Game.BoosterActivation.Activate(EConsumableType.Shield);

		// GameAnalytics
		GameAnalyticsCache.AddEvent("Consume:" + EConsumableType.Shield.ToString(), null);

		// Octopus
		MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.ConsumeShield(
			m_LastPlayerPosition.x, Game.Level.TraveledDistance);
	}
}
