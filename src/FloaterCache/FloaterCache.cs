/*
 * Keeps pools of pre-built floating-text objects that show gained or spent amounts of orbs, cubes,
 * lives, crate rewards and a big score bonus. Init creates one floater for each amount the data
 * tables can produce, and the per-frame update counts ready floaters until every one is ready,
 * which sets Initialized. Callers queue a floater with ActivateFloater, which marks a free floater
 * whose amount matches exactly. ShowActive then places and shows every marked floater and clears
 * its mark. SetCameras must be called before any crate or big-score floater is shown, because
 * those are projected from the scene camera onto the menu camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloaterCache : MonoBehaviourSingletonPersistent<FloaterCache>
{
    /// <summary>
    /// Prefabs for the three floater looks: Add and Remove for wallet changes, Crate for crate
    /// rewards, and BigScore for the score bonus.
    /// </summary>
    [SerializeField]
    private GameObject prefabFloaterAdd = null;
    [SerializeField]
    private GameObject prefabFloaterRemove = null;
    [SerializeField]
    private GameObject prefabFloaterCrate = null;
    [SerializeField]
    private GameObject prefabFloaterBigScore = null;

    /// <summary>
    /// These icon prefabs are only exposed through the static Icon properties and are not used by
    /// the pooling code.
    /// </summary>
    [SerializeField]
    private GameObject iconOrbPrefab;
    [SerializeField] 
	private GameObject iconCubePrefab;
    [SerializeField]
    private GameObject iconLifePrefab;
    [SerializeField] 
	private GameObject iconScorePrefab;

    /// <summary>
    /// One pooled floater with its fixed amount and pending-show state. This is a value type, so
    /// every change is made on a copy that is then written back into its list.
    /// </summary>
    private struct FloaterStruct
    {
        public int id;
        public EFloaterType type;
        public GameObject parent;

        public FloatingText floater;
        public int value;
        public bool show;

        public FloaterStruct(EFloaterType type, FloatingText floater, int value)
        {
            // The id comes from the static counter and is unique across all pools.
            // GetExtraOffsetSteps uses it to skip the floater being placed.
            this.id = ID++;

            this.type = type;
            this.parent = null;

            this.floater = floater;
            this.value = value;
            this.show = false;
        }
    }

    /// <summary>
    /// There is one pool per EFloaterType, and GetFloaters maps each type to its list. An amount
    /// can appear more than once in a pool so that several equal floaters can be shown at the same
    /// time.
    /// </summary>
    private List<FloaterStruct> textAddOrb;
    private List<FloaterStruct> textAddCube;
    private List<FloaterStruct> textAddLife;
    private List<FloaterStruct> textRemoveOrb;
    private List<FloaterStruct> textRemoveCube;
    private List<FloaterStruct> textCrateOrb;
    private List<FloaterStruct> textCrateCube;
    private List<FloaterStruct> textBigScore;

    /// <summary>
    /// This scratch vector is reused by SetPosition so that no new vector is made each time.
    /// </summary>
    private Vector3 m_TempVector;
    private static int ID = 0;

    private Camera m_SceneCamera;
    private Camera m_MenuCamera;

    /// <summary>
    /// LoadPercentage is m_ReadyFloaters / m_TotalFloaters. With no floaters created it evaluates
    /// 0/0, which gives NaN.
    /// </summary>
    private int m_ReadyFloaters;
    private int m_TotalFloaters;
    private bool m_Loading;
    private bool m_Initialized;

    //-------------------------------------------------------------------------------
    public static bool Initialized { get { return Instance.m_Initialized; } }

    //-------------------------------------------------------------------------------
    public static bool IsLoading { get { return Instance.m_Loading; } }

    //-------------------------------------------------------------------------------
    public static float LoadPercentage { get { return (float)Instance.m_ReadyFloaters / (float)Instance.m_TotalFloaters; } }
    

    //-------------------------------------------------------------------------------
    public static GameObject IconCube
    {
        get { return Instance.iconCubePrefab; }
    }

    //-------------------------------------------------------------------------------
    public static GameObject IconOrb
    {
        get { return Instance.iconOrbPrefab; }
    }

    //-------------------------------------------------------------------------------
    public static GameObject IconLife
    {
        get { return Instance.iconLifePrefab; }
    }

    //-------------------------------------------------------------------------------
    public static GameObject IconScore
    {
        get { return Instance.iconScorePrefab; }
    }

    //-------------------------------------------------------------------------------
    public void Init()
    {
        m_TempVector = new Vector3();

        // Ready and total are rebuilt from zero, and each floater created below adds one to the
        // total.
        m_ReadyFloaters = 0;
        m_TotalFloaters = 0;
        // This single list is refilled for each pool and cleared between pools.
        List<int> values = new List<int>();

        int i = 0;
        textAddOrb = new List<FloaterStruct>();
        // Orb premium amounts are also reused below for the cube prices of those same premiums.
        List<Premium> premiums = PremiumData.OrbPremiums;
        if (premiums != null)
        {
            for (i = 0; i < premiums.Count; i++)
            {
                values.Add(premiums[i].Value);
            }
        }

        for (i = 0; i < values.Count; i++)
        {
            GameObject floaterGo = (GameObject)GameObject.Instantiate(prefabFloaterAdd);
            floaterGo.name = "FloaterAddOrb_" + i;
            FloatingText floater = floaterGo.GetComponent<FloatingText>();

            string value = "+ " + values[i].ToString();
            floater.Init(value, EFloatingIcon.Orb);

            FloaterStruct structure = new FloaterStruct(EFloaterType.AddOrb, floater, values[i]);
            textAddOrb.Add(structure);
            m_TotalFloaters++;
        }

        values.Clear();

        textAddCube = new List<FloaterStruct>();
        List<Premium> cubePremiums = PremiumData.CubePremiums;
        if (cubePremiums != null)
        {
            for (i = 0; i < cubePremiums.Count; i++)
            {
                values.Add(cubePremiums[i].Value);
            }
        }

        // Cube pickups of 1 to 7 are added unless a premium already gives that amount. For
        // example, premiums 5 and 10 give the amounts 5, 10, 1, 2, 3, 4, 6, 7.
        for (int j = 1; j <= 7; j++)
        {
            bool add = true;
            for (int k = 0; k < values.Count; k++)
            {
                if (values[k] == j)
                {
                    add = false;
                    break;
                }
            }

            if (add)
            {
                values.Add(j);
            }
        }

        for (i = 0; i < values.Count; i++)
        {
            GameObject floaterGo = (GameObject)GameObject.Instantiate(prefabFloaterAdd);
            floaterGo.name = "FloaterAddCube_" + i;
            FloatingText floater = floaterGo.GetComponent<FloatingText>();

            string value = "+ " + values[i].ToString();
            floater.Init(value, EFloatingIcon.Cube);

            FloaterStruct structure = new FloaterStruct(EFloaterType.AddCube, floater, values[i]);
            textAddCube.Add(structure);
            m_TotalFloaters++;
        }

        values.Clear();

        textAddLife = new List<FloaterStruct>();
        List<Premium> lifePremiums = PremiumData.ExtraLifePremiums;
        List<Premium> fullLifePremiums = PremiumData.FullLifePremiums;
        // Each extra-life amount is added three times, so up to three equal life floaters can be
        // shown at once. Full-life premiums add no Add floaters and only matter for cube prices.
        if (lifePremiums != null)
        {
            for (i = 0; i < lifePremiums.Count; i++)
            {
                values.Add(lifePremiums[i].Value);
                values.Add(lifePremiums[i].Value);
                values.Add(lifePremiums[i].Value);
            }
        }

        for (i = 0; i < values.Count; i++)
        {
            GameObject floaterGo = (GameObject)GameObject.Instantiate(prefabFloaterAdd);
            floaterGo.name = "FloaterAddLife_" + i;
            FloatingText floater = floaterGo.GetComponent<FloatingText>();

            string value = "+ " + values[i].ToString();
            floater.Init(value, EFloatingIcon.Life);

            FloaterStruct structure = new FloaterStruct(EFloaterType.AddLife, floater, values[i]);
            textAddLife.Add(structure);
            m_TotalFloaters++;
        }

        values.Clear();

        // Remove-orb floaters cover every price paid in orbs: upgrades with Level above 0,
        // orb-priced ships and orb-priced consumables.
        textRemoveOrb = new List<FloaterStruct>();

        List<ShipUpgrade> upgrades = ShipUpgradeData.Upgrades;
        for (i = 0; i < upgrades.Count; i++)
        {
            if (upgrades[i].Level > 0)
            {
                values.Add(upgrades[i].Price);
            }
        }

        List<ShipHull> ships = ShipHullData.DefaultShips;
        for (i = 0; i < ships.Count; i++)
        {
            if (ships[i].PriceType == EPriceType.Orbs)
            {
                values.Add(ships[i].Price);
            }
        }

        List<Consumable> consumables = ConsumableData.Consumables;
        for (i = 0; i < consumables.Count; i++)
        {
            if (consumables[i].PriceType == EPriceType.Orbs)
            {
                values.Add(consumables[i].Price);
            }
        }
		
        for (i = 0; i < values.Count; i++)
        {
            GameObject floaterGo = (GameObject)GameObject.Instantiate(prefabFloaterRemove);
            floaterGo.name = "FloaterRemoveOrb_" + i;
            FloatingText floater = floaterGo.GetComponent<FloatingText>();

            string value = "- " + values[i].ToString();
            floater.Init(value, EFloatingIcon.Orb);

            FloaterStruct structure = new FloaterStruct(EFloaterType.RemoveOrb, floater, values[i]);
            textRemoveOrb.Add(structure);
            m_TotalFloaters++;
        }

        values.Clear();

        // Remove-cube floaters cover every cube price across orb, extra-life and full-life
        // premiums, ships and consumables.
        textRemoveCube = new List<FloaterStruct>();

        if (premiums != null)
        {
            for (i = 0; i < premiums.Count; i++)
            {
                if (premiums[i].PriceType == EPriceType.Cubes)
                {
                    values.Add(premiums[i].Price);
                }
            }
        }

        if (lifePremiums != null)
        {
            for (i = 0; i < lifePremiums.Count; i++)
            {
                if (lifePremiums[i].PriceType == EPriceType.Cubes)
                {
                    values.Add(lifePremiums[i].Price);
                }
            }
        }

        if (fullLifePremiums != null)
        {
            for (i = 0; i < fullLifePremiums.Count; i++)
            {
                if (fullLifePremiums[i].PriceType == EPriceType.Cubes)
                {
                    values.Add(fullLifePremiums[i].Price);
                }
            }
        }

        for (i = 0; i < ships.Count; i++)
        {
            if (ships[i].PriceType == EPriceType.Cubes)
            {
                values.Add(ships[i].Price);
            }
        }

        for (i = 0; i < consumables.Count; i++)
        {
            if (consumables[i].PriceType == EPriceType.Cubes)
            {
                values.Add(consumables[i].Price);
            }
        }

        for (i = 0; i < values.Count; i++)
        {
            GameObject floaterGo = (GameObject)GameObject.Instantiate(prefabFloaterRemove);
            floaterGo.name = "FloaterRemoveCube_" + i;
            FloatingText floater = floaterGo.GetComponent<FloatingText>();

            string value = "- " + values[i].ToString();
            floater.Init(value, EFloatingIcon.Cube);

            FloaterStruct structure = new FloaterStruct(EFloaterType.RemoveCube, floater, values[i]);
            textRemoveCube.Add(structure);
            m_TotalFloaters++;
        }

        values.Clear();

        // Crate pools take the reward value of each crate type, split by orb or cube content, and
        // use the Crate prefab.
        textCrateOrb = new List<FloaterStruct>();
        List<CrateContent> crateTypes = CrateData.CrateTypes;
        for (i = 0; i < crateTypes.Count; i++)
        {
            if (crateTypes[i].type == ECrateType.Orb)
            {
                values.Add(crateTypes[i].value);
            }
        }

        for (i = 0; i < values.Count; i++)
        {
            GameObject floaterGo = (GameObject)GameObject.Instantiate(prefabFloaterCrate);
            floaterGo.name = "FloaterCrateOrb_" + i;
            FloatingText floater = floaterGo.GetComponent<FloatingText>();

            string value = "+ " + values[i].ToString();
            floater.Init(value, EFloatingIcon.Orb);

            FloaterStruct structure = new FloaterStruct(EFloaterType.CrateOrb, floater, values[i]);
            textCrateOrb.Add(structure);
            m_TotalFloaters++;
        }

        values.Clear();

        textCrateCube = new List<FloaterStruct>();
        for (i = 0; i < crateTypes.Count; i++)
        {
            if (crateTypes[i].type == ECrateType.Cube)
            {
                values.Add(crateTypes[i].value);
            }
        }

        for (i = 0; i < values.Count; i++)
        {
            GameObject floaterGo = (GameObject)GameObject.Instantiate(prefabFloaterCrate);
            floaterGo.name = "FloaterCrateCube_" + i;
            FloatingText floater = floaterGo.GetComponent<FloatingText>();

            string value = "+ " + values[i].ToString();
            floater.Init(value, EFloatingIcon.Cube);

            FloaterStruct structure = new FloaterStruct(EFloaterType.CrateCube, floater, values[i]);
            textCrateCube.Add(structure);
            m_TotalFloaters++;
        }

        values.Clear();

        textBigScore = new List<FloaterStruct>();

        // Five copies of the same full-train score let up to five big-score floaters show at once.
        values.Add(Tuner.ScoreDestroyFullTrain);
        values.Add(Tuner.ScoreDestroyFullTrain);
        values.Add(Tuner.ScoreDestroyFullTrain);
        values.Add(Tuner.ScoreDestroyFullTrain);
        values.Add(Tuner.ScoreDestroyFullTrain);

        for (i = 0; i < values.Count; i++)
        {
            GameObject floaterGo = (GameObject)GameObject.Instantiate(prefabFloaterBigScore);
            floaterGo.name = "FloaterBigScore_" + i;
            FloatingText floater = floaterGo.GetComponent<FloatingText>();

            string value = "+ " + values[i].ToString();
            floater.Init(value, EFloatingIcon.Score);

            FloaterStruct structure = new FloaterStruct(EFloaterType.BigScore, floater, values[i]);
            textBigScore.Add(structure);
            m_TotalFloaters++;
        }

        // Loading starts only after every pool is filled, so Update never sees a partly built set.
        m_Loading = true;
    }

    //-------------------------------------------------------------------------------
    private void Update()
    {
        if (m_Loading)
        {
            // Readiness is counted again from zero each frame over all eight pools rather than
            // added up over time.
            m_ReadyFloaters = 0;

            int i = 0;
            for (i = 0; i < textAddOrb.Count; i++)
            {
                if (textAddOrb[i].floater.IsReady)
                {
                    m_ReadyFloaters++;
                }
            }
            for (i = 0; i < textAddCube.Count; i++)
            {
                if (textAddCube[i].floater.IsReady)
                {
                    m_ReadyFloaters++;
                }
            }
            for (i = 0; i < textAddLife.Count; i++)
            {
                if (textAddLife[i].floater.IsReady)
                {
                    m_ReadyFloaters++;
                }
            }
            for (i = 0; i < textRemoveOrb.Count; i++)
            {
                if (textRemoveOrb[i].floater.IsReady)
                {
                    m_ReadyFloaters++;
                }
            }
            for (i = 0; i < textRemoveCube.Count; i++)
            {
                if (textRemoveCube[i].floater.IsReady)
                {
                    m_ReadyFloaters++;
                }
            }
            for (i = 0; i < textCrateOrb.Count; i++)
            {
                if (textCrateOrb[i].floater.IsReady)
                {
                    m_ReadyFloaters++;
                }
            }
            for (i = 0; i < textCrateCube.Count; i++)
            {
                if (textCrateCube[i].floater.IsReady)
                {
                    m_ReadyFloaters++;
                }
            }
            for (i = 0; i < textBigScore.Count; i++)
            {
                if (textBigScore[i].floater.IsReady)
                {
                    m_ReadyFloaters++;
                }
            }

            // Loading ends only when every created floater reports IsReady, and that is the only
            // place Initialized becomes true.
            if (m_ReadyFloaters == m_TotalFloaters)
            {
                m_Loading = false;
                m_Initialized = true;
            }
        }
    }

    //-------------------------------------------------------------------------------
    public void SetCameras(Camera sceneCamera, Camera menuCamera)
    {
        // The scene camera maps a parent's world position to the screen, and the menu camera maps
        // that point back into world space for non-world floaters.
        m_SceneCamera = sceneCamera;
        m_MenuCamera = menuCamera;
    }

    //-------------------------------------------------------------------------------
    public void ShowActive()
    {
        int i = 0;
        // Each pool is walked in the same way: a marked entry is shown and then has its show flag
        // and parent cleared.
        for (i = 0; i < textAddOrb.Count; i++)
        {
            if (textAddOrb[i].show)
            {
                // The entry is shown before its parent is cleared, so the offset count still sees
                // this parent on entries that come later and are still pending.
                ShowFloater(textAddOrb[i]);

                // The read-modify-write is needed because the list holds struct copies, and
                // changing textAddOrb[i] in place would not be kept.
                FloaterStruct element = textAddOrb[i];
                element.show = false;
                element.parent = null;
                textAddOrb[i] = element;
            }
        }

        for (i = 0; i < textAddCube.Count; i++)
        {
            if (textAddCube[i].show)
            {
                ShowFloater(textAddCube[i]);

                FloaterStruct element = textAddCube[i];
                element.show = false;
                element.parent = null;
                textAddCube[i] = element;
            }
        }

        for (i = 0; i < textAddLife.Count; i++)
        {
            if (textAddLife[i].show)
            {
                ShowFloater(textAddLife[i]);

                FloaterStruct element = textAddLife[i];
                element.show = false;
                element.parent = null;
                textAddLife[i] = element;
            }
        }

        for (i = 0; i < textRemoveOrb.Count; i++)
        {
            if (textRemoveOrb[i].show)
            {
                ShowFloater(textRemoveOrb[i]);

                FloaterStruct element = textRemoveOrb[i];
                element.show = false;
                element.parent = null;
                textRemoveOrb[i] = element;
            }
        }

        for (i = 0; i < textRemoveCube.Count; i++)
        {
            if (textRemoveCube[i].show)
            {
                ShowFloater(textRemoveCube[i]);

                FloaterStruct element = textRemoveCube[i];
                element.show = false;
                element.parent = null;
                textRemoveCube[i] = element;
            }
        }

        for (i = 0; i < textCrateOrb.Count; i++)
        {
            if (textCrateOrb[i].show)
            {
                ShowFloater(textCrateOrb[i]);

                FloaterStruct element = textCrateOrb[i];
                element.show = false;
                element.parent = null;
                textCrateOrb[i] = element;
            }
        }

        for (i = 0; i < textCrateCube.Count; i++)
        {
            if (textCrateCube[i].show)
            {
                ShowFloater(textCrateCube[i]);

                FloaterStruct element = textCrateCube[i];
                element.show = false;
                element.parent = null;
                textCrateCube[i] = element;
            }
        }
		
        for (i = 0; i < textBigScore.Count; i++)
        {
            if (textBigScore[i].show)
            {
                ShowFloater(textBigScore[i]);

                FloaterStruct element = textBigScore[i];
                element.show = false;
                element.parent = null;
                textBigScore[i] = element;
            }
        }
    }

    //-------------------------------------------------------------------------------
    public void HideAll()
    {
        // With no argument, every pool is hidden, including the crate and big-score ones.
        HideAll(true);
    }

    //-------------------------------------------------------------------------------
    public void HideAll(bool includeInGame)
    {
        int i = 0;
        for (i = 0; i < textAddOrb.Count; i++)
        {
            textAddOrb[i].floater.Hide();
        }
        for (i = 0; i < textAddCube.Count; i++)
        {
            textAddCube[i].floater.Hide();
        }
        for (i = 0; i < textAddLife.Count; i++)
        {
            textAddLife[i].floater.Hide();
        }
        for (i = 0; i < textRemoveOrb.Count; i++)
        {
            textRemoveOrb[i].floater.Hide();
        }
        for (i = 0; i < textRemoveCube.Count; i++)
        {
            textRemoveCube[i].floater.Hide();
        }
        // When false, crate and big-score floaters stay visible and only the Add and Remove pools
        // are hidden.
        if (includeInGame)
        {
            for (i = 0; i < textCrateOrb.Count; i++)
            {
                textCrateOrb[i].floater.Hide();
            }
            for (i = 0; i < textCrateCube.Count; i++)
            {
                textCrateCube[i].floater.Hide();
            }
            for (i = 0; i < textBigScore.Count; i++)
            {
                textBigScore[i].floater.Hide();
            }
        }
    }

    //-------------------------------------------------------------------------------
    private void ShowFloater(FloaterStruct structure)
    {
        // SetPosition sets direction and position through Activate before Show makes the floater
        // visible.
        SetPosition(structure);
        structure.floater.Show();
    }

    //-------------------------------------------------------------------------------
    public void ActivateFloater(EFloaterType type, int value, GameObject parentObject)
    {
        // The type picks the pool. GetFloaters returns null for a type it does not map.
        List<FloaterStruct> floaters = GetFloaters(type);

        for (int i = 0; i < floaters.Count; i++)
        {
            // The amount must match exactly. If no free floater has that amount, the call does
            // nothing.
            if (floaters[i].value == value)
            {
                // A floater that is already Active on screen is skipped, and the first free one
                // found is marked.
                if (!floaters[i].floater.Active)
                {
                    FloaterStruct structure = floaters[i];
                    structure.parent = parentObject;
                    structure.show = true;
                    floaters[i] = structure;

                    // Only one floater is marked per call. It appears on the next ShowActive.
                    return;
                }
            }
        }
    }

    //-------------------------------------------------------------------------------
    private void SetPosition(FloaterStruct structure)
    {
        EFloaterType type = structure.type;
        GameObject parent = structure.parent;

        // Add and Remove floaters are placed directly at the parent's world position, while crate
        // and big-score floaters are moved through the two cameras.
        bool referenceWorld = false;

        switch(type)
        {
            case EFloaterType.AddOrb:
            case EFloaterType.AddCube:
            case EFloaterType.AddLife:
            case EFloaterType.RemoveOrb:
            case EFloaterType.RemoveCube:
            {
                referenceWorld = true;
                break;
            }
        }

        EFloatDirection direction = EFloatDirection.Up;
        switch (type)
        {
            case EFloaterType.AddOrb:
            case EFloaterType.AddCube:
            case EFloaterType.AddLife:
            case EFloaterType.RemoveOrb:
            case EFloaterType.RemoveCube:
            {
                // Add and Remove floaters drift down while a Game instance exists and drift up
                // otherwise.
                if (Game.Instance != null)
                {
                    direction = EFloatDirection.Down;
                }
                else
                {
                    direction = EFloatDirection.Up;
                }
                break;
            }
            case EFloaterType.CrateOrb:
            case EFloaterType.CrateCube:
            case EFloaterType.BigScore:
            {
                direction = EFloatDirection.Up;
                break;
            }
        }

        // Every type except BigScore starts 5 units away in its drift direction: +5 going up, -5
        // going down, and BigScore starts at 0.
        float offset = 0;
        switch(type)
        {
            case EFloaterType.AddOrb:
            case EFloaterType.AddCube:
            case EFloaterType.AddLife:
            case EFloaterType.RemoveOrb:
            case EFloaterType.RemoveCube:
            case EFloaterType.CrateOrb:
            case EFloaterType.CrateCube:
            {
                if (direction == EFloatDirection.Up)
                {
                    offset = 5.0f;
                }
                else if (direction == EFloatDirection.Down)
                {
                    offset = -5.0f;
                }
                break;
            }
        }

        float extraOffset = 10.0f;
        // Each other pending floater with the same parent pushes this one a further 10 units along
        // its direction. For example, three pending Up floaters on one parent get 2, 1 and 0 steps
        // during ShowActive, so their offsets are 25, 15 and 5.
        int extraOffsetSteps = GetExtraOffsetSteps(structure, parent);

        if (direction == EFloatDirection.Up)
        {
            offset += ((float)extraOffsetSteps * extraOffset);
        }
        else if (direction == EFloatDirection.Down)
        {
            offset -= ((float)extraOffsetSteps * extraOffset);
        }

        if (referenceWorld)
        {
            m_TempVector = parent.transform.position;
            m_TempVector +=  Vector3.up * offset;
        }
        else
        {
            // The parent is projected to screen space by the scene camera, then back into world
            // space through the menu camera.
            m_TempVector = m_SceneCamera.WorldToScreenPoint(parent.transform.position);
            m_TempVector = m_MenuCamera.ScreenToWorldPoint(m_TempVector);
            m_TempVector += Vector3.up * offset;
        }

        // Crate and big-score floaters get a depth of PopUp.POSITION_Z + 2, and all others get
        // PopUp.POSITION_Z - 10.
        switch(type)
        {
            case EFloaterType.CrateOrb:
            case EFloaterType.CrateCube:
            case EFloaterType.BigScore:
            {
                m_TempVector.z = PopUp.POSITION_Z + 2;
                break;
            }
            default:
            {
                m_TempVector.z = PopUp.POSITION_Z - 10;
                break;
            }
        }
   
        

        // Direction must be set before Activate, which receives the final position.
        structure.floater.Direction = direction;
        structure.floater.Activate(m_TempVector);
    }

    //-------------------------------------------------------------------------------
    private List<FloaterStruct> GetFloaters(EFloaterType type)
    {
        // This maps each type to its pool list so that callers can write back struct copies into
        // the right list.
        switch (type)
        {
            case EFloaterType.AddCube:
            {
                return textAddCube;
            }
            case EFloaterType.AddOrb:
            {
                return textAddOrb;
            }
            case EFloaterType.AddLife:
            {
                return textAddLife;
            }
            case EFloaterType.RemoveCube:
            {
                return textRemoveCube;
            }
            case EFloaterType.RemoveOrb:
            {
                return textRemoveOrb;
            }
            case EFloaterType.CrateCube:
            {
                return textCrateCube;
            }
            case EFloaterType.CrateOrb:
            {
                return textCrateOrb;
            }
            case EFloaterType.BigScore:
            {
                return textBigScore;
            }
            default:
            {
                return null;
            }
        }
    }

    //-------------------------------------------------------------------------------
    private int GetExtraOffsetSteps(FloaterStruct structure, GameObject parent)
    {
        // This counts entries in all eight pools, other than this one by id, whose parent equals
        // this parent. Entries already shown in the current pass have a null parent, so they are
        // not counted against a non-null parent.
        int steps = 0;
        int i = 0;

        for (i = 0; i < textAddOrb.Count; i++)
        {
            if (textAddOrb[i].id != structure.id)
            {
                if (textAddOrb[i].parent == parent)
                {
                    steps++;
                }
            }
        }
        for (i = 0; i < textAddCube.Count; i++)
        {
            if (textAddCube[i].id != structure.id)
            {
                if (textAddCube[i].parent == parent)
                {
                    steps++;
                }
            }
        }
        for (i = 0; i < textAddLife.Count; i++)
        {
            if (textAddLife[i].id != structure.id)
            {
                if (textAddLife[i].parent == parent)
                {
                    steps++;
                }
            }
        }
        for (i = 0; i < textRemoveOrb.Count; i++)
        {
            if (textRemoveOrb[i].id != structure.id)
            {
                if (textRemoveOrb[i].parent == parent)
                {
                    steps++;
                }
            }
        }
        for (i = 0; i < textRemoveCube.Count; i++)
        {
            if (textRemoveCube[i].id != structure.id)
            {
                if (textRemoveCube[i].parent == parent)
                {
                    steps++;
                }
            }
        }
        for (i = 0; i < textCrateOrb.Count; i++)
        {
            if (textCrateOrb[i].id != structure.id)
            {
                if (textCrateOrb[i].parent == parent)
                {
                    steps++;
                }
            }
        }
        for (i = 0; i < textCrateCube.Count; i++)
        {
            if (textCrateCube[i].id != structure.id)
            {
                if (textCrateCube[i].parent == parent)
                {
                    steps++;
                }
            }
        }
        for (i = 0; i < textBigScore.Count; i++)
        {
            if (textBigScore[i].id != structure.id)
            {
                if (textBigScore[i].parent == parent)
                {
                    steps++;
                }
            }
        }

        return steps;
    }
}
