/*
 * Shows one player ship at a time in the menu hangar and lets the player swipe through all owned
 * and unowned hulls. Start splits the hulls into gold-priced ships and all others, sorts each
 * group with SortUtils, and joins them into one swipe order. Each position in that order gets a
 * colored, a grey and a mini prefab path. Start then runs Init, which builds the first ship
 * through CreateShip and only afterwards sets Initialized; Update does nothing until that flag is
 * set and a MenuShip exists. SwipeShip moves m_CurrentType around the order with wraparound, and
 * ChangeToNextShip hides the old ship, rebuilds the model with CreateShip, saves, and shows the
 * new ship. Objects are shown or hidden by moving them between named layers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerShips : MonoBehaviour
{
    // Resource locations
    private const string RESOURCE_PATH_HANGAR_SHIP_COLORED = "Prefabs/menu_ships/normal_size/colored/";
    /// <summary>
    /// These folder prefixes get the per-ship file name appended in Start to form Resources paths.
    /// The colored model is used for purchased hulls, and the grey model plus the small-size model
    /// are used for hulls not yet purchased.
    /// </summary>
    private const string RESOURCE_PATH_HANGAR_SHIP_GREY = "Prefabs/menu_ships/normal_size/grey/";
    private const string RESOURCE_PATH_MINI_SHIP = "Prefabs/menu_ships/small_size/";
    private const string RESOURCE_PATH_PERK_PLUS_GLOW = "Prefabs/perk_plus/PerkPlusGlow";

    [SerializeField]
    private MenuHub menuHub = null;
    [SerializeField]
    private MenuLaunchPoses launchPoses = null;
    /// <summary>
    /// CreateShip searches this array for the entry whose ShipType equals m_CurrentType and takes
    /// the offsets and scale from it. If no entry matches, m_MenuShip stays null after CreateShip,
    /// so CanUpdate makes Update skip every frame.
    /// </summary>
    [SerializeField]
    private MenuShipLookup[] hangarShipLookups = null;
    /// <summary>
    /// This array is consulted only for hulls that are not purchased, and it supplies the mini
    /// ship's scale and offset.
    /// </summary>
    [SerializeField]
    private MiniShipLookup[] miniShipLookups = null;

    // Default
    [SerializeField]
    private Vector3 defaultRotation;
    [SerializeField]
    private Vector3 zoomRotation;
    [SerializeField]
    private Vector3 launchRotation;
    [SerializeField]
    private AnimationCurve hoverCurve;
    [SerializeField]
    private AnimationCurve launchMoveCurve;
    [SerializeField]
    private AnimationCurve launchDustCurve;
    [SerializeField]
    private AnimationCurve launchDustEmissionCurve;
    [SerializeField]
    private ParticleSystem launchRotationEffect = null;
    [SerializeField]
    private ParticleSystem[] launchDustSystem = null;
    [SerializeField]
    private GameObject plusIcon = null;
    [SerializeField]
    private GameObject plusGlow = null;
    /// <summary>
    /// This value becomes the z component of the third vector passed to the MenuIcon constructor in
    /// Start.
    /// </summary>
    [SerializeField]
    private float plusIconMarginZ;

    // References
    private MenuShip m_MenuShip = null;
    private MenuIcon m_PlusIcon = null;
    private Transform m_MiniShipTransform = null;
    private Vector3 m_MiniShipScale;
    private Vector3 m_MiniShipOffset;
    /// <summary>
    /// This holds the list reference taken from SaveManager.PlayerShips. The lookups by hull type
    /// in SetCurrentShip and IsPurchased, and the path building in Start, all search it linearly.
    /// </summary>
    private List<ShipHull> m_PlayerShips = null;
    /// <summary>
    /// This is the swipe order of hull types. Its index is the index used by every path, request
    /// and object array below.
    /// </summary>
    private List<EShipHull> m_ShipOrder = null;
    /// <summary>
    /// This list holds only objects instantiated on the synchronous path. CreateShip destroys them
    /// before building the next ship, and OnDestroy destroys them as well.
    /// </summary>
    private List<GameObject> m_ShipItems = null;
    /// <summary>
    /// A request slot is non-null while an async load for that order index is pending or finished
    /// but not yet consumed. FinalizeAsyncLoading turns finished requests into the matching object
    /// slot.
    /// </summary>
    private ResourceRequest[] m_ColoredShipRequests = null;
    private ResourceRequest[] m_GreyShipRequests = null;
    private ResourceRequest[] m_MiniShipRequests = null;
    /// <summary>
    /// These are cached instances per order index on the async path. They are not tracked in
    /// m_ShipItems, so they outlive a CreateShip call and are destroyed only when AsyncLoadShips
    /// evicts them or when OnDestroy runs.
    /// </summary>
    private GameObject[] m_ColoredShipObjects = null;
    private GameObject[] m_GreyShipObjects = null;
    private GameObject[] m_MiniShipObjects = null;
    /// <summary>
    /// This is a scratch list that AsyncLoadShips clears and refills on every call.
    /// </summary>
    private List<int> m_AsyncShipsRemoved = null;
    private GameObject m_PlusIconObject = null;
    private GameObject m_PlusGlowObject = null;
    /// <summary>
    /// This is the ShipHull matching m_CurrentType. It is resolved by SetCurrentShip, and
    /// CreateShip reads its Purchased flag to pick which models to load.
    /// </summary>
    private ShipHull m_CurrentShip = null;
    /// <summary>
    /// This is the swipe target. SwipeShip changes it before the old ship has finished leaving, so
    /// it can run ahead of m_MenuShip.HullType during a transition.
    /// </summary>
    private EShipHull m_CurrentType;
    private Vector3 m_TempVector;
    private string[] m_PathShipColored;
    private string[] m_PathShipGrey;
    private string[] m_PathShipMini;
    /// <summary>
    /// This is true for the whole run of CreateShip, including the frames spent waiting for async
    /// loads.
    /// </summary>
    private bool m_LoadingShip = false;
    private bool m_PlayLaunchSound = false;
    private bool m_Initialized = false;
    /// <summary>
    /// Start decides this once. When it is false, CreateShip loads prefabs synchronously with
    /// Resources.Load.
    /// </summary>
    private bool m_AsyncLoading = false;
    /// <summary>
    /// Start allocates this 3000-slot buffer once. It is exposed through LaunchDustParticles for
    /// reading particles from the dust systems.
    /// </summary>
    private ParticleSystem.Particle[] m_LaunchDustParticles;

    public MenuHub MenuHub
    {
        get { return menuHub; }
    }

    public bool Initialized
    {
        get { return m_Initialized; }
    }
    
    public bool LoadingShip
    {
        get { return m_LoadingShip; }
    }

    /// <summary>
    /// This is valid only while IsAlive is true. m_MenuShip is null before the first CreateShip
    /// completes and again while CreateShip rebuilds the ship.
    /// </summary>
    public EShipHull CurrentHullType
    {
        get { return m_MenuShip.HullType; }
    }

    public Vector3 DefaultRotation
    {
        get { return defaultRotation; }
    }

    public Vector3 ZoomRotation
    {
        get { return zoomRotation; }
    }

    public Vector3 LaunchRotation
    {
        get { return launchRotation; }
    }

    public AnimationCurve HoverCurve
    {
        get { return hoverCurve; }
    }

    public AnimationCurve LaunchMoveCurve
    {
        get { return launchMoveCurve; }
    }

    public AnimationCurve LaunchDustCurve
    {
        get { return launchDustCurve; }
    }

    public AnimationCurve LaunchDustEmissionCurve
    {
        get { return launchDustEmissionCurve; }
    }

    public ParticleSystem[] LaunchDustEffect
    {
        get { return launchDustSystem; }
    }

    public ParticleSystem.Particle[] LaunchDustParticles
    {
        get { return m_LaunchDustParticles; }
    }

    /// <summary>
    /// Start sets this to true. Other code reads and clears it through this property.
    /// </summary>
    public bool PlayLaunchSound
    {
        get { return m_PlayLaunchSound; }
        set { m_PlayLaunchSound = value; }
    }

    /// <summary>
    /// This is null for purchased hulls. CreateShip clears it and assigns it only in the branch for
    /// ships that are not purchased.
    /// </summary>
    public Transform MiniShipTransform
    {
        get { return m_MiniShipTransform; }
    }

    public Vector3 MiniShipScale
    {
        get { return m_MiniShipScale; }
    }

    public Vector3 MiniShipOffset
    {
        get { return m_MiniShipOffset; }
    }

    public bool IsAlive
    {
        get { return (m_MenuShip != null); }
    }

    void Start ()
    {
        // Async loading is used on Android and iPhone devices or when Application.HasProLicense
        // returns true. Otherwise every ship change blocks on Resources.Load.
        m_AsyncLoading = (GameSettings.AndroidDevice || GameSettings.IPhoneDevice || Application.HasProLicense());

        m_ShipItems = new List<GameObject>();
        m_PlayerShips = SaveManager.PlayerShips;
        m_TempVector = new Vector3();

        m_PlusIcon = new MenuIcon(new Vector3(0.0f, -180.0f, 0.0f), new Vector3(15.0f, 15.0f, 15.0f), new Vector3(0.0f, 0.0f, plusIconMarginZ));
        m_PlusIconObject = plusIcon;
        m_PlusGlowObject = plusGlow;
        // The glow becomes a child of the plus icon at local z -0.05. Because of this, every later
        // recursive layer change on the icon also moves the glow.
        m_PlusGlowObject.transform.parent = m_PlusIconObject.transform;
        m_PlusGlowObject.transform.localPosition = Vector3.zero + (Vector3.forward * -0.05f);
        m_PlusIcon.IconObject = m_PlusIconObject;
        m_PlusIcon.HoverCurve = hoverCurve;
        LayerUtils.SetLayerRecursively(m_PlusIconObject, LayerUtils.LAYER_NAME_HIDDEN);
        LayerUtils.SetLayerRecursively(m_PlusGlowObject, LayerUtils.LAYER_NAME_HIDDEN);

        // Ships priced in gold form the first group and every other price type forms the second
        // group. Each group is sorted separately, so with two gold hulls and one other hull, the
        // other hull lands at index 2 whatever its price.
        List<ShipHull> mainShips = new List<ShipHull>();
        List<ShipHull> consumableShips = new List<ShipHull>();

        for (int i = 0; i < m_PlayerShips.Count; ++i)
        {
            if (m_PlayerShips[i].PriceType == EPriceType.Gold)
            {
                mainShips.Add(m_PlayerShips[i]);
            }
            else
            {
                consumableShips.Add(m_PlayerShips[i]);
            }
        }
        mainShips.Sort(SortUtils.SortByShipHullPriceValue);
        consumableShips.Sort(SortUtils.SortByShipHullPriceValue);

        m_ShipOrder = new List<EShipHull>();
        for (int i = 0; i < mainShips.Count; ++i)
        {
            m_ShipOrder.Add(mainShips[i].HullType);
        }

        for (int i = 0; i < consumableShips.Count; ++i)
        {
            m_ShipOrder.Add(consumableShips[i].HullType);
        }

        // The path, request and object arrays are fixed at 10 slots, independent of
        // m_ShipOrder.Count. Slots at or past Count stay null.
        int shipCount = 10;
        m_PathShipColored = new string[shipCount];
        m_PathShipGrey = new string[shipCount];
        m_PathShipMini = new string[shipCount];

        // For each ordered type, the first ShipHull with the same HullType supplies the file name.
        // This keeps path index i aligned with m_ShipOrder[i].
        for (int i = 0; i < m_ShipOrder.Count; ++i)
        {
            for (int j = 0; j < m_PlayerShips.Count; ++j)
            {
                if (m_PlayerShips[j].HullType == m_ShipOrder[i])
                {
                    string shipFileName = TextData.GetShipFileName(m_PlayerShips[j].Name);
                    m_PathShipColored[i] = RESOURCE_PATH_HANGAR_SHIP_COLORED + shipFileName;
                    m_PathShipGrey[i] = RESOURCE_PATH_HANGAR_SHIP_GREY + shipFileName;
                    m_PathShipMini[i] = RESOURCE_PATH_MINI_SHIP + shipFileName;
                    break;
                }
            }
        }

        m_ColoredShipRequests = new ResourceRequest[shipCount];
        m_GreyShipRequests = new ResourceRequest[shipCount];
        m_MiniShipRequests = new ResourceRequest[shipCount];
        m_ColoredShipObjects = new GameObject[shipCount];
        m_GreyShipObjects = new GameObject[shipCount];
        m_MiniShipObjects = new GameObject[shipCount];
        m_AsyncShipsRemoved = new List<int>();

        // The dust systems start on the hidden layer. Nothing in this class moves them back.
        for (int i = 0; i < launchDustSystem.Length; ++i)
        {
            LayerUtils.SetLayerRecursively(launchDustSystem[i].gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        }
        m_LaunchDustParticles = new ParticleSystem.Particle[3000];
        // The rotation effect starts hidden. StartShipLaunch moves it to the HUD layer.
        ShowShipLaunchRotationEffect(false);
        m_PlayLaunchSound = true;

        // Init is started by its string name, so it can also be stopped by that name.
        StartCoroutine("Init");
    }

    /// <summary>
    /// CreateShip(true) calls SetCurrentShip itself, so setting m_CurrentType from the saved player
    /// ship is enough to choose the first model. The extra fixed-update wait means Initialized
    /// becomes true one step after the ship exists.
    /// </summary>
    IEnumerator Init()
    {
        // Prepare the most possible values
        m_CurrentType = SaveManager.PlayerShip.HullType;

        yield return StartCoroutine(CreateShip(true));

        yield return new WaitForFixedUpdate();

        m_Initialized = true;
    }

    /// <summary>
    /// Every instance, whether from the synchronous list, the plus icon and glow, or the async
    /// caches, is destroyed through LoadingScreen.Instance.DestroySceneItem. Request slots are only
    /// nulled.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < m_ShipItems.Count; ++i)
        {
            LoadingScreen.Instance.DestroySceneItem(m_ShipItems[i]);
        }
        m_ShipItems.Clear();
        m_ShipItems = null;

        LoadingScreen.Instance.DestroySceneItem(m_PlusIconObject);
        LoadingScreen.Instance.DestroySceneItem(m_PlusGlowObject);

        m_PathShipColored = null;
        m_PathShipGrey = null;
        m_PathShipMini = null;

        // Remove all requests and objects
        if (m_ColoredShipRequests != null)
        {
            for (int i = 0; i < m_ColoredShipRequests.Length; ++i)
            {
                m_ColoredShipRequests[i] = null;
            }
        }

        if (m_GreyShipRequests != null)
        {
            for (int i = 0; i < m_GreyShipRequests.Length; ++i)
            {
                m_GreyShipRequests[i] = null;
            }
        }

        if (m_MiniShipRequests != null)
        {
            for (int i = 0; i < m_MiniShipRequests.Length; ++i)
            {
                m_MiniShipRequests[i] = null;
            }
        }

        if (m_ColoredShipObjects != null)
        {
            for (int i = 0; i < m_ColoredShipObjects.Length; ++i)
            {
                if (m_ColoredShipObjects[i] != null)
                {
                    LoadingScreen.Instance.DestroySceneItem(m_ColoredShipObjects[i]);
                }
            }
        }

        if (m_GreyShipObjects != null)
        {
            for (int i = 0; i < m_GreyShipObjects.Length; ++i)
            {
                if (m_GreyShipObjects[i] != null)
                {
                    LoadingScreen.Instance.DestroySceneItem(m_GreyShipObjects[i]);
                }
            }
        }

        if (m_MiniShipObjects != null)
        {
            for (int i = 0; i < m_MiniShipObjects.Length; ++i)
            {
                if (m_MiniShipObjects[i] != null)
                {
                    LoadingScreen.Instance.DestroySceneItem(m_MiniShipObjects[i]);
                }
            }
        }

        m_ColoredShipRequests = null;
        m_GreyShipRequests = null;
        m_MiniShipRequests = null;
        m_ColoredShipObjects = null;
        m_GreyShipObjects = null;
        m_MiniShipObjects = null;

        // Assets

        hangarShipLookups = null;
        miniShipLookups = null;
    }

    /// <summary>
    /// The ship's z is forced every frame, to 500 in AreaSelection and to 0 otherwise, which
    /// overrides any z that MenuShip.Update set. The plus icon is refreshed only while
    /// menuHub.CanUpdate is true.
    /// </summary>
    void Update()
    {
        if (!CanUpdate())
        {
            return;
        }

        m_MenuShip.Update();

        if (menuHub.CurrentMenu == EMenuType.AreaSelection)
        {
            SetShipDepth(500.0f);
        }
        else
        {
            SetShipDepth(0.0f);
        }

        if (menuHub.CanUpdate && m_PlusIcon != null)
        {
            UpdatePlusVisibility();
            m_PlusIcon.Update();
        }
    }

    /// <summary>
    /// This is polled by CreateShip once per fixed update. Each finished request is instantiated at
    /// the origin with defaultRotation on the hidden layer, unless its slot already holds an
    /// object. The request is cleared in either case, so each finished load is consumed once. It
    /// does nothing when loading is synchronous.
    /// </summary>
    void FinalizeAsyncLoading()
    {
        if (!m_AsyncLoading)
        {
            return;
        }

        // Colored Ship
        for (int i = 0; i < m_ColoredShipRequests.Length; ++i)
        {
            if (m_ColoredShipRequests[i] != null && m_ColoredShipRequests[i].isDone)
            {
                if (m_ColoredShipObjects[i] == null)
                {
                    m_ColoredShipObjects[i] = (GameObject)Instantiate(m_ColoredShipRequests[i].asset, Vector3.zero, Quaternion.Euler(defaultRotation));
                    LayerUtils.SetLayerRecursively(m_ColoredShipObjects[i], LayerUtils.LAYER_NAME_HIDDEN);
                }
                m_ColoredShipRequests[i] = null;
            }
        }

        // Grey Ship
        for (int i = 0; i < m_GreyShipRequests.Length; ++i)
        {
            if (m_GreyShipRequests[i] != null && m_GreyShipRequests[i].isDone)
            {
                if (m_GreyShipObjects[i] == null)
                {
                    m_GreyShipObjects[i] = (GameObject)Instantiate(m_GreyShipRequests[i].asset, Vector3.zero, Quaternion.Euler(defaultRotation));
                    LayerUtils.SetLayerRecursively(m_GreyShipObjects[i], LayerUtils.LAYER_NAME_HIDDEN);
                }
                m_GreyShipRequests[i] = null;
            }
        }

        // Mini ship
        for (int i = 0; i < m_MiniShipRequests.Length; ++i)
        {
            if (m_MiniShipRequests[i] != null && m_MiniShipRequests[i].isDone)
            {
                if (m_MiniShipObjects[i] == null)
                {
                    m_MiniShipObjects[i] = (GameObject)Instantiate(m_MiniShipRequests[i].asset, Vector3.zero, Quaternion.Euler(defaultRotation));
                    LayerUtils.SetLayerRecursively(m_MiniShipObjects[i], LayerUtils.LAYER_NAME_HIDDEN);
                }
                m_MiniShipRequests[i] = null;
            }
        }
    }

    /// <summary>
    /// This hides every cached object, including the one CreateShip just chose. CreateShip must
    /// therefore set the chosen hangar ship's layer after this call, which it does right below.
    /// </summary>
    void HideAsyncLoadedShips()
    {
        for (int i = 0; i < m_ColoredShipObjects.Length; ++i)
        {
            if (m_ColoredShipObjects[i] != null)
            {
                LayerUtils.SetLayerRecursively(m_ColoredShipObjects[i], LayerUtils.LAYER_NAME_HIDDEN);
            }
        }

        for (int i = 0; i < m_GreyShipObjects.Length; ++i)
        {
            if (m_GreyShipObjects[i] != null)
            {
                LayerUtils.SetLayerRecursively(m_GreyShipObjects[i], LayerUtils.LAYER_NAME_HIDDEN);
            }
        }

        for (int i = 0; i < m_MiniShipObjects.Length; ++i)
        {
            if (m_MiniShipObjects[i] != null)
            {
                LayerUtils.SetLayerRecursively(m_MiniShipObjects[i], LayerUtils.LAYER_NAME_HIDDEN);
            }
        }
    }

    /// <summary>
    /// Only the z coordinate is replaced; x and y are kept.
    /// </summary>
    void SetShipDepth(float depth)
    {
        m_TempVector = m_MenuShip.MyTransform.position;
        m_TempVector.z = depth;
        m_MenuShip.MyTransform.position = m_TempVector;
    }

    /// <summary>
    /// This returns true only for the hull currently shown, and only when it is Visible, zooming in
    /// or out, or moving in with its transition already finished. Hidden, MovingOut and any other
    /// state return false.
    /// </summary>
    public bool CanBeTapped(EShipHull type)
    {
        if (m_MenuShip.HullType == type)
        {
            if (m_MenuShip.State == ETransitionState.Hidden ||
                m_MenuShip.State == ETransitionState.MovingOut)
            {
                return false;
            }
            else if (m_MenuShip.State == ETransitionState.MovingIn)
            {
                if (!m_MenuShip.IsTransitionGoing())
                {
                    return true;
                }
            }
            else if (m_MenuShip.State == ETransitionState.Visible ||
                m_MenuShip.State == ETransitionState.ZoomIn ||
                m_MenuShip.State == ETransitionState.ZoomOut)
            {
                return true;
            }
        }

        return false;
    }

    public void ShowShipLaunchRotationEffect(bool enable)
    {
        if (enable)
        {
            LayerUtils.SetLayerRecursively(launchRotationEffect.gameObject, LayerUtils.LAYER_NAME_HUD);
        }
        else
        {
            LayerUtils.SetLayerRecursively(launchRotationEffect.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        }
    }

    /// <summary>
    /// The icon is hidden in Options, AreaSelection and Play, in Main while perks are being
    /// equipped, and while the biography is open. Otherwise it is shown only for a purchased hull
    /// whose cheapest next upgrade the player's orbs can cover. Because the glow is a child of the
    /// icon, the recursive layer change covers it too.
    /// </summary>
    void UpdatePlusVisibility()
    {
        if (m_PlusIcon == null)
        {
            return;
        }
        if (menuHub.CurrentMenu == EMenuType.Options ||
            menuHub.CurrentMenu == EMenuType.AreaSelection ||
            menuHub.CurrentMenu == EMenuType.Play ||
            (menuHub.CurrentMenu == EMenuType.Main && 
            menuHub.ShipEquipMode == EShipEquipMode.Perks) ||
            menuHub.ShipBiography.Active)
        {
            LayerUtils.SetLayerRecursively(m_PlusIcon.IconObject, LayerUtils.LAYER_NAME_HIDDEN);
        }
        else
        {
            EShipHull shipType = m_MenuShip.HullType;
            ShipHull ship = SaveManager.GetShip(shipType);
            if (ship.Purchased)
            {
                bool hasUpgradesLeft = false;
                // This starting value is replaced by the first next-level price below it.
                int lowestPrice = 10000000;

                // Slot indices 0 to 7 are checked and Bomb is skipped. The Weapon slot reads the
                // level of the ship's current weapon type, and other slots read their own level.
                // Example: weapon at 2/5 with a next level costing 300, and another slot at 1/3
                // with a next level costing 200, gives lowestPrice 200. With 250 orbs, the icon
                // goes to the player layer.
                for (int i = 0; i < 8; ++i)
                {
                    EShipSlot slot = (EShipSlot)i;

                    if (slot == EShipSlot.Bomb)
                    {
                        continue;
                    }

                    EWeaponType weapon = ship.WeaponType;

                    int maxLevel = ship.GetSlotLevelMax(slot);
                    int currentLevel = 0;
                    if (slot == EShipSlot.Weapon)
                    {
                        currentLevel = ship.GetWeaponLevel(weapon);
                    }
                    else
                    {
                        currentLevel = ship.GetSlotLevel(slot);
                    }

                    // A slot whose maximum level is 0 never counts as upgradeable.
                    if (maxLevel > 0 && currentLevel < maxLevel)
                    {
                        hasUpgradesLeft = true;
                        int nextLevel = currentLevel + 1;
                        ShipUpgrade upgradeItem = null;
                        if (slot == EShipSlot.Weapon)
                        {
                            upgradeItem = ShipUpgradeData.GetUpgradeItem(weapon, nextLevel);
                        }
                        else
                        {
                            upgradeItem = ShipUpgradeData.GetUpgradeItem(slot, nextLevel);
                        }
                        if (upgradeItem.Price < lowestPrice)
                        {
                            lowestPrice = upgradeItem.Price;
                        }
                    }
                }

                if (hasUpgradesLeft)
                {
                    int orbs = SaveManager.GetOrbs();

                    if (orbs >= lowestPrice)
                    {
                        LayerUtils.SetLayerRecursively(m_PlusIcon.IconObject, LayerUtils.LAYER_NAME_PLAYER);
                    }
                    else {
                        LayerUtils.SetLayerRecursively(m_PlusIcon.IconObject, LayerUtils.LAYER_NAME_HIDDEN);
                    }
                }
                else
                {
                    LayerUtils.SetLayerRecursively(m_PlusIcon.IconObject, LayerUtils.LAYER_NAME_HIDDEN);
                }
            }
            else
            {
                LayerUtils.SetLayerRecursively(m_PlusIcon.IconObject, LayerUtils.LAYER_NAME_HIDDEN);
            }
        }
    }

    public void SetZooming(EShipZoomState state, bool instant = false)
    {
        m_MenuShip.SetZoom(state, instant);
    }

    /// <summary>
    /// Launch poses are captured from the ship's current transform, rotation and scales before
    /// StartLaunch changes its state. After that, the rotation effect is made visible.
    /// </summary>
    public void StartShipLaunch()
    {
        launchPoses.Activate(m_MenuShip.ShipTransform, m_MenuShip.CurrentRotation, launchRotation, m_MenuShip.CurrentScale, m_MenuShip.AfterLaunchPrepScale, 
            m_MenuShip.DefaultScale);
        m_MenuShip.StartLaunch();
        ShowShipLaunchRotationEffect(true);
    }

    public bool IsShipLaunching()
    {
        return (m_MenuShip.LaunchState == EShipLaunchState.Preparation || m_MenuShip.LaunchState == EShipLaunchState.Launch);
    }

    public bool IsShipLaunched()
    {
        return (m_MenuShip.LaunchState == EShipLaunchState.Finished);
    }

    /// <summary>
    /// This asks SaveManager about the displayed hull, not m_CurrentShip. During a swipe, the
    /// displayed hull and m_CurrentShip can differ.
    /// </summary>
    public bool IsPurchasedSelected()
    {
        EShipHull shipType = m_MenuShip.HullType;
        ShipHull ship = SaveManager.GetShip(shipType);
        return ship.Purchased;
    }

    public void Hide()
    {
        m_MenuShip.Hide();

        if (m_PlusIcon != null)
        {
            m_PlusIcon.Hide();
        }
    }

    public bool IsTransitionGoing()
    {
        return m_MenuShip.IsTransitionGoing();
    }

    /// <summary>
    /// A full appearance, meaning one that is not a nudge, of a purchased hull also makes it
    /// ShipHullData.SelectedShip.
    /// </summary>
    public void Appear(TKSwipeDirection swipeDirection, bool nudge)
    {
        m_MenuShip.Appear(swipeDirection, nudge);

        if (m_PlusIcon != null)
        {
            m_PlusIcon.Appear(swipeDirection, nudge);
        }

        if (!nudge)
        {
            EShipHull shipType = m_MenuShip.HullType;
            ShipHull ship = SaveManager.GetShip(shipType);
            if (ship.Purchased)
            {
                ShipHullData.SelectedShip = shipType;
            }
        }
    }

    public void GoAway(TKSwipeDirection swipeDirection, bool nudge)
    {
        m_MenuShip.GoAway(swipeDirection, nudge);

        if (m_PlusIcon != null)
        {
            m_PlusIcon.GoAway(swipeDirection, nudge);
        }
    }

    /// <summary>
    /// Left moves to the next index and Right to the previous one, wrapping at both ends. Example:
    /// with 4 ships and the current ship at index 3, swiping Left gives 4, which wraps to 0. If
    /// m_CurrentType is not in the order, index stays 0 and the first ship is chosen.
    /// </summary>
    public void SwipeShip(TKSwipeDirection swipeDirection)
    {
        int index = 0;
        for (int i = 0; i < m_ShipOrder.Count; ++i)
        {
            if (m_ShipOrder[i] == m_CurrentType)
            {
                index = i;
                switch (swipeDirection)
                {
                    case TKSwipeDirection.Left: index++; break;
                    case TKSwipeDirection.Right: index--; break;
                }
            }
        }
        if (index < 0)
        {
            index = m_ShipOrder.Count - 1;
        }
        else if (index >= m_ShipOrder.Count)
        {
            index = 0;
        }
            
        m_CurrentType = m_ShipOrder[index];

        StartCoroutine(ChangeToNextShip(swipeDirection));
    }

    /// <summary>
    /// This starts the current ship's load first and then its neighbours' loads. For every other
    /// position, finished requests are dropped and cached objects are destroyed, while requests
    /// still in progress are left alone.
    /// </summary>
    void AsyncLoadShips(int shipIndex)
    {
        StartAsyncLoad(shipIndex);

        m_AsyncShipsRemoved.Clear();
        for (int i = 0; i < m_ShipOrder.Count; ++i)
        {
            if (i != shipIndex)
            {
                // The wrap tests use the array length (10), not m_ShipOrder.Count. For shipIndex
                // 0, the wrapped neighbour is index 9, and it is reached only if the order has 10
                // ships, because the loop stops at Count.
                if (
                    (shipIndex > 0 && i == (shipIndex - 1)) ||
                    (shipIndex == 0 && i == (m_PathShipColored.Length - 1)) ||
                    (shipIndex < (m_PathShipColored.Length - 1) && i == (shipIndex + 1)) ||
                    (shipIndex == (m_PathShipColored.Length - 1) && i == 0)
                )
                {
                    StartAsyncLoad(i);
                }
                else
                {
                    m_AsyncShipsRemoved.Add(i);
                }
            }
        }
            
        for (int i = 0; i < m_AsyncShipsRemoved.Count; ++i)
        {
            int index = m_AsyncShipsRemoved[i];

            // Remove requests
            if (m_ColoredShipRequests[index] != null && m_ColoredShipRequests[index].isDone)
            {
                m_ColoredShipRequests[index] = null;
            }
            if (m_GreyShipRequests[index] != null && m_GreyShipRequests[index].isDone)
            {
                m_GreyShipRequests[index] = null;
            }
            if (m_MiniShipRequests[index] != null && m_MiniShipRequests[index].isDone)
            {
                m_MiniShipRequests[index] = null;
            }

            // Remove objects
            if (m_ColoredShipObjects[index] != null)
            {
                LoadingScreen.Instance.DestroySceneItem(m_ColoredShipObjects[index]);
            }
            if (m_GreyShipObjects[index] != null)
            {
                LoadingScreen.Instance.DestroySceneItem(m_GreyShipObjects[index]);
            }
            if (m_MiniShipObjects[index] != null)
            {
                LoadingScreen.Instance.DestroySceneItem(m_MiniShipObjects[index]);
            }
        }
    }

    /// <summary>
    /// A purchased hull needs only its colored model, while a hull that is not purchased needs the
    /// grey model and the mini model. A slot that already has an object or a pending request is
    /// skipped, so repeated calls never queue duplicate loads.
    /// </summary>
    void StartAsyncLoad(int shipIndex)
    {
        if (IsPurchased(m_ShipOrder[shipIndex]))
        {
            if (m_ColoredShipObjects[shipIndex] == null && m_ColoredShipRequests[shipIndex] == null)
            {
                m_ColoredShipRequests[shipIndex] = Resources.LoadAsync(m_PathShipColored[shipIndex]);
            }
        }
        else
        {
            if (m_GreyShipObjects[shipIndex] == null && m_GreyShipRequests[shipIndex] == null)
            {
                m_GreyShipRequests[shipIndex] = Resources.LoadAsync(m_PathShipGrey[shipIndex]);
            }
            if (m_MiniShipObjects[shipIndex] == null && m_MiniShipRequests[shipIndex] == null)
            {
                m_MiniShipRequests[shipIndex] = Resources.LoadAsync(m_PathShipMini[shipIndex]);
            }
        }
    }

    /// <summary>
    /// If no ship matches m_CurrentType, m_CurrentShip keeps its previous value.
    /// </summary>
    void SetCurrentShip()
    {
        for (int i = 0; i < m_PlayerShips.Count; ++i)
        {
            if (m_PlayerShips[i].HullType == m_CurrentType)
            {
                m_CurrentShip = m_PlayerShips[i];
                break;
            }
        }
    }

    /// <summary>
    /// An unknown hull type counts as not purchased.
    /// </summary>
    bool IsPurchased(EShipHull type)
    {
        for (int i = 0; i < m_PlayerShips.Count; ++i)
        {
            if (m_PlayerShips[i].HullType == type)
            {
                return m_PlayerShips[i].Purchased;
            }
        }
        return false;
    }

    bool CanUpdate()
    {
        if (!m_Initialized)
        {
            return false;
        }

        if (m_MenuShip == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// This rebuilds the displayed ship for m_CurrentType. Callers that pass false must have run
    /// SetCurrentShip first, as ChangeToNextShip does.
    /// </summary>
    public IEnumerator CreateShip(bool showImmediate)
    {
        m_LoadingShip = true;

        // Destroy previous ships if any
        for (int i = 0; i < m_ShipItems.Count; ++i)
        {
            LoadingScreen.Instance.DestroySceneItem(m_ShipItems[i]);
        }
        m_ShipItems.Clear();

        // Clearing m_MenuShip makes CanUpdate fail, so Update skips the ship during the frames
        // this coroutine waits.
        m_MenuShip = null;
        m_MiniShipTransform = null;

        // Save it for async loading and for the most possible values for the spawned ship
        if (showImmediate)
        {
            SetCurrentShip();
        }

        GameObject hangarShipObject = null;
        GameObject miniShipObject = null;

        // If the type is not in the order, shipIndex stays 0.
        int shipIndex = 0;
        for (int i = 0; i < m_ShipOrder.Count; ++i)
        {
            if (m_ShipOrder[i] == m_CurrentType)
            {
                shipIndex = i;
                break;
            }
        }

        // On the async path, the coroutine waits one fixed update at a time, calling
        // FinalizeAsyncLoading each time, until the needed cached objects exist. Those objects are
        // reused rather than tracked in m_ShipItems.
        if (m_AsyncLoading)
        {
            AsyncLoadShips(shipIndex);

            if (m_CurrentShip.Purchased)
            {
                while (m_ColoredShipObjects[shipIndex] == null)
                {
                    FinalizeAsyncLoading();
                    yield return new WaitForFixedUpdate();
                }

                hangarShipObject = m_ColoredShipObjects[shipIndex];
            }
            else
            {
                while (m_GreyShipObjects[shipIndex] == null || m_MiniShipObjects[shipIndex] == null)
                {
                    FinalizeAsyncLoading();
                    yield return new WaitForFixedUpdate();
                }

                hangarShipObject = m_GreyShipObjects[shipIndex];
                miniShipObject = m_MiniShipObjects[shipIndex];
            }

            HideAsyncLoadedShips();
        }
        else
        {
            // On the synchronous path, the prefabs are loaded, instantiated and recorded in
            // m_ShipItems, so the next CreateShip or OnDestroy destroys them.
            GameObject hangarShipPrefab = null;
            GameObject miniShipPrefab = null;

            if (m_CurrentShip.Purchased)
            {
                hangarShipPrefab = (GameObject)Resources.Load(m_PathShipColored[shipIndex]);
            }
            else
            {
                hangarShipPrefab = (GameObject)Resources.Load(m_PathShipGrey[shipIndex]);
                miniShipPrefab = (GameObject)Resources.Load(m_PathShipMini[shipIndex]);
            }

            hangarShipObject = (GameObject)Instantiate(hangarShipPrefab, Vector3.zero, Quaternion.Euler(defaultRotation));
            hangarShipPrefab = null;
            m_ShipItems.Add(hangarShipObject);

            if (!m_CurrentShip.Purchased)
            {
                miniShipObject = (GameObject)Instantiate(miniShipPrefab);
                miniShipPrefab = null;
                m_ShipItems.Add(miniShipObject);
            }
        }

        // This runs after HideAsyncLoadedShips, so on the async path it is what makes the chosen
        // model visible.
        LayerUtils.SetLayerRecursively(hangarShipObject, LayerUtils.LAYER_NAME_PLAYER);

        for (int i = 0; i < hangarShipLookups.Length; ++i)
        {
            if (hangarShipLookups[i].ShipType == m_CurrentType)
            {
                // The MenuShip starts hidden. Appear, either here when showImmediate is true or
                // later in ChangeToNextShip, brings it in.
                m_MenuShip = null;
                m_MenuShip = new MenuShip(this, hangarShipLookups[i].OffsetPosition, hangarShipLookups[i].OffsetZoomIn, hangarShipLookups[i].DefaultScale);
                m_MenuShip.HullType = m_CurrentType;
                m_MenuShip.ShipObject = hangarShipObject;
                m_MenuShip.SoundManager = menuHub.SoundManager;
                m_MenuShip.Hide();

                break;
            }
        }

        // For purchased hulls, the icon and glow are put on the player layer and the hover timer
        // is reset before the icon is hidden. UpdatePlusVisibility then decides the icon's final
        // layer.
        if (m_CurrentShip.Purchased)
        {
            LayerUtils.SetLayerRecursively(m_PlusIconObject, LayerUtils.LAYER_NAME_PLAYER);
            LayerUtils.SetLayerRecursively(m_PlusGlowObject, LayerUtils.LAYER_NAME_PLAYER);
            m_PlusIcon.HoverTimer = 0.0f;
            m_PlusIcon.Hide();
        }
        else
        {
            LayerUtils.SetLayerRecursively(m_PlusIconObject, LayerUtils.LAYER_NAME_HIDDEN);
            LayerUtils.SetLayerRecursively(m_PlusGlowObject, LayerUtils.LAYER_NAME_HIDDEN);
            // The whole mini ship is set to the player layer first, and then only its root object
            // is moved to the hidden layer. Its children stay on the player layer.
            LayerUtils.SetLayerRecursively(miniShipObject, LayerUtils.LAYER_NAME_PLAYER);
            miniShipObject.layer = LayerUtils.LAYER_ID_HIDDEN;
            m_MiniShipTransform = miniShipObject.transform;

            // If no mini lookup matches, the scale and offset from the previous ship are kept.
            for (int i = 0; i < miniShipLookups.Length; ++i)
            {
                if (miniShipLookups[i].ShipType == m_CurrentType)
                {
                    m_MiniShipScale = miniShipLookups[i].DefaultScale;
                    m_MiniShipOffset = miniShipLookups[i].OffsetPosition;
                    break;
                }
            }
        }

        if (showImmediate)
        {
            // This three-argument Appear is used only here, for a ship built with showImmediate.
            m_MenuShip.Appear(TKSwipeDirection.Left, false, true);

            if (m_PlusIcon != null)
            {
                m_PlusIcon.Appear(TKSwipeDirection.Left, false, true);
            }
        }

        UpdatePlusVisibility();

        m_LoadingShip = false;

        yield return null;
    }

    /// <summary>
    /// Buttons stay blocked from the start until the new ship has been asked to appear. The old
    /// ship and icon leave, and the coroutine polls until the ship is Hidden before resolving and
    /// rebuilding. The new ship enters with the same swipe direction the old one left with.
    /// </summary>
    IEnumerator ChangeToNextShip(TKSwipeDirection swipeDirection)
    {
        // Prevent tapping while changing ship
        menuHub.SharedAssets.BlockButtons(true, true);

        yield return new WaitForFixedUpdate();

        m_MenuShip.GoAway(swipeDirection, false);

        if (m_PlusIcon != null)
        {
            m_PlusIcon.GoAway(swipeDirection, false);    
        }

        while (m_MenuShip.State != ETransitionState.Hidden)
        {
            if (!menuHub.SharedAssets.IsShowingMenuLoader && m_MenuShip.HalfPastTransition)
            {
            }
            yield return new WaitForFixedUpdate();
        }

        SetCurrentShip();

        // A purchased hull becomes the selected ship here, before its model exists.
        if (m_CurrentShip.Purchased)
        {
            ShipHullData.SelectedShip = m_CurrentShip.HullType;
        }

        yield return StartCoroutine(CreateShip(false));

        yield return new WaitForFixedUpdate();

        // Garbage collection and the unloading of unused assets run after CreateShip has destroyed
        // or evicted the previous models, so those models' assets can be released.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

		// The ship data is saved, and PlayerPrefs is flushed, on every completed ship change.
		SaveManager.SaveShipData();
		PlayerPrefs.Save();

        menuHub.UpdateMenuElements();
        menuHub.UpdateMenuText();

        yield return new WaitForFixedUpdate();

        m_MenuShip.Appear(swipeDirection, false);

        if (m_PlusIcon != null)
        {
            m_PlusIcon.Appear(swipeDirection, false);
        }

        menuHub.SharedAssets.BlockButtons(false);
    }
}
