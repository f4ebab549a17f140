/*
 * Holds the player's persistent progress in static fields and reads and writes it through
 * PlayerPrefs: lives and their refill timer, level and experience, high scores, currencies, best
 * stage per area, owned ships, tutorial, audio, language, build version and a random session
 * counter. Because the state is static, the first instance to run Start loads everything once per
 * process, and every other instance and caller shares that data through the static accessors. Most
 * mutators only change memory, so callers must call the matching Save method to persist. Lives are
 * the exception: they save and flush at once, and are also saved on pause and quit and reloaded on
 * resume. Ship data is packed into one string of sections split by SEPARATOR_SECTION.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Public so that other classes can use the same delimiters when packing values and rows into
    /// strings.
    /// </summary>
    public const char SEPARATOR_VALUE   = ',';
    public const char SEPARATOR_ROW     = ';';
    /// <summary>
    /// Separates the selected hull index and each hull's parameter block in the single ship-data
    /// string, so it must not appear inside any hull's serialized parameters.
    /// </summary>
    private const char SEPARATOR_SECTION = '"';

	private const string KEY_LIVES = "lives";
    private const string KEY_INSTALL_TIME = "install_time";
    private const string KEY_LAST_TIME = "last_time";
    private const string KEY_LIFE_TIMER_SECONDS = "life_timer_seconds";

    private const string KEY_PLAYER_SCORE = "player_score";
    private const string KEY_PLAYER_LEVEL = "player_level";
    private const string KEY_CURRENT_EXP = "current_exp";
    private const string KEY_MAX_EXP = "max_exp";

    /// <summary>
    /// Area 0 falls back to this key when its own per-area key still holds the default value of 1.
    /// </summary>
    private const string KEY_BEST_STAGE = "best_stage";
    private const string KEY_BEST_STAGE_1 = "best_stage_1";
    private const string KEY_BEST_STAGE_2 = "best_stage_2";
    private const string KEY_BEST_STAGE_3 = "best_stage_3";
    private const string KEY_BEST_STAGE_4 = "best_stage_4";
    private const string KEY_BEST_STAGE_5 = "best_stage_5";
    private const string KEY_BEST_STAGE_6 = "best_stage_6";

    private const string KEY_COLLECTED_ORBS = "collected_orbs";
    private const string KEY_COLLECTED_CUBES = "collected_cubes";

    private const string KEY_PLAYER_SHIPS = "player_ships";

    private const string KEY_TUTORIAL = "tutorial";

    private const string KEY_KAIKU_SWOOP_SESSIONS = "kaiku_swoop_sessions";

    private const string KEY_MUSIC_ENABLED = "music_enabled";
    private const string KEY_SOUNDS_ENABLED = "sounds_enabled";

    private const string KEY_GRAPHICS_SETTING = "graphics_setting";

    private const string KEY_BUILD_VERSION = "build_version";
    private const string KEY_LANGUAGE = "language";

    /// <summary>
    /// True until the first Start has run. Being static, it makes later scene loads skip reloading,
    /// and Initialized reports its inverse.
    /// </summary>
    private static bool s_Init = true;

	/// <summary>
	/// When true, quitting does not flush the analytics cache.
	/// </summary>
	[SerializeField] bool                           menuScene;

    static long                                     s_InstallTime;
    static long                                     s_LastPlayTime;
    static int                                      s_LifeTimerSeconds;

    static int                                      s_PlayerLives;
    static int                                      s_OldPlayerLevel;
    static int                                      s_PlayerLevel;
    static int                                      s_CurrentExp;
    static int                                      s_MaxExp;
    static int[]                                    s_BestStages;

    static int                                      s_Orbs;
    static int                                      s_Cubes;

    static int                                      s_KaikuSwoopSessions;
    
    static int                                      s_WorldHighScore;
    static int                                      s_LocalHighScore;
    static string                                   s_BuildVersion;
    static List<ShipHull>                           s_PlayerShips;
    static bool                                     s_Tutorial;
    static bool                                     s_EnableMusic;
    static bool                                     s_EnableSounds;

    /// <summary>
    /// Takes the larger of the two scores. Start sets WorldHighScore to -1, so until a world value
    /// is assigned the local score always wins.
    /// </summary>
    public static int BestHighScore
    {
        get
        {
            int best = LocalHighScore;

            if (WorldHighScore > best)
            {
                best = WorldHighScore;
            }

            return best;
        }
    }

    public static int WorldHighScore { get { return s_WorldHighScore; } set { s_WorldHighScore = value; } }
    public static int LocalHighScore 
    { 
        get { return s_LocalHighScore; } 
        // The value only ever rises: assigning 500 when 800 is stored leaves 800, so callers can
        // hand in every run's score unchecked.
        set 
        {             
            if (value > s_LocalHighScore)
            {
                s_LocalHighScore = value;
            }
        } 
    }

    public static long LastPlayTime { get { return s_LastPlayTime; } }
    public static int LifeTimerSeconds { get { return s_LifeTimerSeconds; } set { s_LifeTimerSeconds = value; } }

    public static int PlayerLives { get { return s_PlayerLives; } set { s_PlayerLives = value; } }
    /// <summary>
    /// Grows with level. At level 1 it is exactly DEFAULT_PLAYER_LIVES_MAX, and each further level
    /// adds LIVES_PER_LEVEL_UP, so level 4 adds three times that amount.
    /// </summary>
    public static int PlayerLivesMax
    {
        get
        {
            int maxLives = Tuner.DEFAULT_PLAYER_LIVES_MAX;
            int levelLives = (s_PlayerLevel - 1) * Tuner.LIVES_PER_LEVEL_UP;
            int totalLives = maxLives + levelLives;

            return totalLives;
        }
    }

    /// <summary>
    /// Adds one life only while below the level-based maximum and persists immediately; returns
    /// false and saves nothing when already full.
    /// </summary>
    public static bool GainLife()
	{
		if (s_PlayerLives < PlayerLivesMax)
		{
			s_PlayerLives++;

			SavePlayerLives();
			return true;
		}

		return false;
	}

	public static bool LoseLife()
	{
        if (s_PlayerLives > 0)
        {
            s_PlayerLives--;

            // A timer value of -1 is what this checks for before restarting it; once a timer is
            // running, losing another life does not restart it.
            if (LifeTimeUpdater.ResetTimerSeconds == -1f)
                LifeTimeUpdater.ResetTimer();

            SavePlayerLives();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Jumps straight to the current maximum; returns false when lives are already at or above it.
    /// </summary>
    public static bool RefillAllLives()
    {
        if (s_PlayerLives < PlayerLivesMax)
		{
			s_PlayerLives = PlayerLivesMax;

			SavePlayerLives();
			return true;
		}

		return false;
    }

    public static int PlayerLevel { get { return s_PlayerLevel; } }
    public static int OldPlayerLevel { get { return s_OldPlayerLevel; } }
    public static int CurrentExp { get { return s_CurrentExp; } }
    public static int MaxExp { get { return s_MaxExp; } }

    /// <summary>
    /// s_MaxExp is a cumulative threshold, not a per-level amount. For example, with current 90,
    /// threshold 100 and a gain of 30, current becomes 120, the level rises once and the threshold
    /// grows by GetExpMax of the new level. The loop keeps levelling while the total still passes
    /// the threshold, and OldPlayerLevel keeps the level from before the gain for display.
    /// </summary>
    public static bool CheckNextLevel(int expIncrease)
    {
        s_CurrentExp += expIncrease;

        s_OldPlayerLevel = s_PlayerLevel;

        if (s_CurrentExp >= s_MaxExp)
        {
            while (s_CurrentExp >= s_MaxExp)
            {
                s_PlayerLevel++;
                s_MaxExp += ExperienceData.GetExpMax(s_PlayerLevel);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the cumulative threshold for a given level. Current experience becomes the sum of
    /// GetExpMax(1..level), and the threshold becomes that sum plus GetExpMax(level + 1), so the
    /// player starts exactly at the beginning of the next level.
    /// </summary>
    private static void SetToPlayerLevel(int level)
    {
        s_MaxExp = 0;
        for (int i = 1; i <= level; i++)
        {
            s_MaxExp += ExperienceData.GetExpMax(i);
        }

        s_CurrentExp = s_MaxExp;
        s_PlayerLevel = level;
        int nextLevel = s_PlayerLevel + 1;

        s_MaxExp += ExperienceData.GetExpMax(nextLevel);
    }

    /// <summary>
    /// Indexed by the current AreaData.AreaIndex, so the value changes when the area changes.
    /// LoadBestStage must have built the array first.
    /// </summary>
    public static int BestStage { get { int index = AreaData.AreaIndex; return s_BestStages[index]; } set { int index = AreaData.AreaIndex; s_BestStages[index] = value; } } 

    public static int GetOrbs() { return s_Orbs; }
    public static int GetCubes() { return s_Cubes; }

    /// <summary>
    /// Currency changes stay in memory only; SaveCurrency must follow for them to survive a
    /// restart. Nothing here limits the amount or stops it from going below zero.
    /// </summary>
    public static void AddOrbs(int count)
    {
        s_Orbs += count;
    }

    public static void AddCubes(int count)
    {
        s_Cubes += count;
    }

    public static void RemoveOrbs(int count)
    {
        s_Orbs -= count;
    }

    public static void RemoveCubes(int count)
    {
        s_Cubes -= count;
    }

    /// <summary>
    /// Consumable helpers act on the selected ship, which is null when no owned hull matches
    /// ShipHullData.SelectedShip.
    /// </summary>
    public static void AddShipConsumable(EConsumableType type)
    {
        PlayerShip.AddConsumable(type);
    }

    public static void RemoveShipConsumable(EConsumableType type)
    {
        PlayerShip.RemoveConsumable(type);
    }

    public static List<EConsumableType> GetShipConsumables()
    {
        return PlayerShip.Consumables;
    }

    public static int GetNumOfShipConsumables(EConsumableType type)
    {
        int amount = 0;

        List<EConsumableType> list = PlayerShip.Consumables;

        for (int i = 0; i < list.Count; i++)
            if (list[i] == type)
                amount++;

        return amount;
    }

    /// <summary>
    /// Counts across every hull in the list, not just the selected one.
    /// </summary>
    public static int GetNumOfAllShipConsumables(EConsumableType type)
    {
        int amount = 0;

        foreach (ShipHull hull in PlayerShips)
        {
            List<EConsumableType> list = hull.Consumables;

            for (int i = 0; i < list.Count; i++)
                if (list[i] == type)
                    amount++;
        }
        return amount;
    }

    /// <summary>
    /// Looks up the hull whose type equals the selected ship type, scanning the list built by
    /// LoadShipData.
    /// </summary>
    public static ShipHull PlayerShip
    {
        get
        {
            EShipHull hullType = ShipHullData.SelectedShip;
            for (int i = 0; i < s_PlayerShips.Count; i++)
                if (s_PlayerShips[i].HullType == hullType)
                    return s_PlayerShips[i];

            return null;
        }
    }

    public static List<ShipHull> PlayerShips { get { return s_PlayerShips; } }


    public static ShipHull GetShip(EShipHull hullType)
    {
        for (int i = 0; i < s_PlayerShips.Count; i++)
            if (s_PlayerShips[i].HullType == hullType)
                return s_PlayerShips[i];

        return null;
    }

    public static void SetWeaponType(EShipHull hullType, EWeaponType type)
    {
        for (int i = 0; i < s_PlayerShips.Count; i++)
            if (s_PlayerShips[i].HullType == hullType)
            {
                s_PlayerShips[i].WeaponType = type;
                break;
            }
    }

    public static void SetPurchased(EShipHull hullType)
    {
        for (int i = 0; i < s_PlayerShips.Count; i++)
            if (s_PlayerShips[i].HullType == hullType)
            {
                s_PlayerShips[i].Purchased = true;
                break;
            }
    }

    public static void IncreaseSlotLevel(EShipHull hullType, EShipSlot slotType)
    {
        for (int i = 0; i < s_PlayerShips.Count; i++)
            if (s_PlayerShips[i].HullType == hullType)
            {
                s_PlayerShips[i].IncreaseSlotLevel(slotType);
                break;
            }
    }

    /// <summary>
    /// Raises the level of whichever weapon the hull currently has equipped.
    /// </summary>
    public static void IncreaseWeaponLevel(EShipHull hullType)
    {
        for (int i = 0; i < s_PlayerShips.Count; i++)
            if (s_PlayerShips[i].HullType == hullType)
            {
                s_PlayerShips[i].IncreaseWeaponLevel(s_PlayerShips[i].WeaponType);
                break;
            }
    }

    /// <summary>
    /// The Tuner switch overrides everything, and an active tutorial segment in the game forces
    /// true. Only otherwise does the saved flag decide.
    /// </summary>
    public static bool IsTutorial()
    {
        if (Tuner.DisableTutorial)
            return false;

        if (Game.TutorialSegment)
            return true;

        return s_Tutorial;
    }

    public static int KaikuSwoopSessions { get { return s_KaikuSwoopSessions; } }

    public static void ResetKaikuSwoopSessions()
    {
        // The integer form of Random.Range excludes the upper bound, so the counter starts
        // anywhere from 20 to 49 and is persisted at once.
        s_KaikuSwoopSessions = UnityEngine.Random.Range(20, 50);
        SaveKaikuQueenData();
    }

    public static void DecreseKaikuSwoopSessions()
    {
        s_KaikuSwoopSessions--;
        SaveKaikuQueenData();
    }

    public static bool Music { get { return s_EnableMusic; } set { s_EnableMusic = value; } }
    public static bool Sounds { get { return s_EnableSounds; } set { s_EnableSounds = value; } }
    public static bool Initialized { get { return !s_Init; } }

	/// <summary>
	/// The ship list is created just before LoadData because LoadShipData clears and fills it. In
	/// promo mode nothing is loaded, yet the flag still clears so no later instance attempts to
	/// load.
	/// </summary>
	void Start()
	{
		if (s_Init)
		{
            if (!Tuner.PromoMode)
		    {
		        s_WorldHighScore = -1;
                s_PlayerShips = new List<ShipHull>();

                LoadData();
		    }

            s_Init = false;
        }
	}

	void OnApplicationPause(bool pause)
	{
        if (Tuner.PromoMode)
            return;

		// Saving and reloading on pause and resume apply only on mobile devices. On resume, lives
		// and the stored timer are read back before LifeTimeUpdater re-initialises from them.
		if (GameSettings.MobileDevice)
		{
			if (pause)
			{
                GameAnalyticsCache.SendEvents();

                SavePlayerLives();

                // Returns the screen's sleep behaviour to the system default while the app is in
                // the background.
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
			}
			else
			{
                LoadPlayerLives();

                LifeTimeUpdater.Instance.Init();
			}
		}
	}

	void OnApplicationQuit()
	{
        if (Tuner.PromoMode)
            return;

        if (!menuScene)
            GameAnalyticsCache.SendEvents();

        SavePlayerLives();

        Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

    #region Load And Save

    /// <summary>
    /// LoadShipData runs before the stats and currency loaders. The version and language loaders
    /// may write or apply values, and the install time is recorded on first run.
    /// </summary>
    static void LoadData()
    {
        LoadTutorial();
        LoadAudio();
        LoadShipData();
        LoadPlayerLives();

        LoadPlayerStats();
        LoadCurrency();
        LoadBestStage();
        LoadKaikuQueenData();

        LoadVersion();
        LoadLanguage();

        LoadInstallTime();

        // Needed for PlayerStats bugfix
        if (s_PlayerLevel < 1)
        {
            // A level below 1 is rebuilt as level 5 with 20000 orbs and 100 cubes granted, and all
            // of it is flushed to disk immediately so the repair is not repeated.
            SetToPlayerLevel(5);
            AddOrbs(20000);
            AddCubes(100);
            SavePlayerStats();
            SaveCurrency();
            PlayerPrefs.Save();
        }
    }

    public static void DisableTutorial()
    {
        s_Tutorial = false;

        SaveTutorial();
        PlayerPrefs.Save();
    }

    static void LoadTutorial()
    {
        // Defaults to 1, so a fresh install starts with the tutorial on.
        int tutorial = PlayerPrefs.GetInt(KEY_TUTORIAL, 1);
        s_Tutorial = (tutorial != 0);
    }

    static void SaveTutorial()
    {
        int tutorial = (s_Tutorial) ? 1 : 0;
        PlayerPrefs.SetInt(KEY_TUTORIAL, tutorial);
    }

    static void SaveVersion()
    {
        PlayerPrefs.SetString(KEY_BUILD_VERSION, s_BuildVersion);
    }

    static void LoadVersion()
    {
        string version = VersionData.Version;
        // The default of a single space differs from a real version string, so a first run stores
        // the current version. Any later version change overwrites the stored value.
        s_BuildVersion = PlayerPrefs.GetString(KEY_BUILD_VERSION, " ");

        if (!s_BuildVersion.Equals(version))
        {
            s_BuildVersion = version;
            SaveVersion();
        }
    }

    public static void SaveLanguage()
    {
        EFontData selectedType = TextData.SelectedFont;
        int type = (int)selectedType;
        PlayerPrefs.SetInt(KEY_LANGUAGE, type);
    }

    static void LoadLanguage()
    {
        // A value of -1 means no language was ever saved, and then the current font choice is left
        // unchanged.
        int type = PlayerPrefs.GetInt(KEY_LANGUAGE, -1);
        if (type != -1)
        {
            EFontData texType = (EFontData)type;
            TextData.SelectedFont = texType;
            TextData.LoadTextures();
        }
    }

    static void LoadInstallTime()
    {
        // Stored as the string of DateTime.ToBinary because PlayerPrefs has no 64-bit integer. A
        // value of 0 marks a first run, which writes the current UTC time and reads it back.
        s_InstallTime = Convert.ToInt64(PlayerPrefs.GetString(KEY_INSTALL_TIME, "0"));
        if (s_InstallTime == 0)
        {
            PlayerPrefs.SetString(KEY_INSTALL_TIME, System.DateTime.UtcNow.ToBinary().ToString());
            s_InstallTime = Convert.ToInt64(PlayerPrefs.GetString(KEY_INSTALL_TIME));
        }
    }

    public static bool IsTimeLimit()
    {
        return false;
    }

    public static void SaveAudio()
    {
        PlayerPrefs.SetInt(KEY_MUSIC_ENABLED, s_EnableMusic ? 1 : 0);
        PlayerPrefs.SetInt(KEY_SOUNDS_ENABLED, s_EnableSounds ? 1 : 0);
    }

    static void LoadAudio()
    {
        // Only a stored 1 enables an option; any other stored number reads as off, and missing
        // keys default to on.
        s_EnableMusic = false;
        s_EnableSounds = false;

        int music = PlayerPrefs.GetInt(KEY_MUSIC_ENABLED, 1);
        int sounds = PlayerPrefs.GetInt(KEY_SOUNDS_ENABLED, 1);

        if (music == 1) s_EnableMusic = true;
        if (sounds == 1) s_EnableSounds = true;
    }

    public static void SavePlayerLives()
    {
        PlayerPrefs.SetInt(KEY_LIVES, s_PlayerLives);
        // The UTC timestamp of this save is written together with the lives, so the time away can
        // be measured against it on the next load.
        PlayerPrefs.SetString(KEY_LAST_TIME, System.DateTime.UtcNow.ToBinary().ToString());

        float delayTimer = LifeTimeUpdater.ResetTimerSeconds;
        // Rounds away from zero and clamps to 0 through LIFE_TIMER_MINUTES_MAX * 60. For example,
        // 12.5 seconds becomes 13, and a stopped timer of -1 is stored as 0.
        int delayTimerInt = (int)Math.Round(delayTimer, 0, MidpointRounding.AwayFromZero);
        int maxTimerSec = Tuner.LIFE_TIMER_MINUTES_MAX * 60;
        delayTimerInt = Math.Min(delayTimerInt, maxTimerSec);
        if (delayTimerInt < 0) delayTimerInt = 0;

        PlayerPrefs.SetInt(KEY_LIFE_TIMER_SECONDS, delayTimerInt);
        // Unlike most other save methods, this one flushes to disk immediately.
        PlayerPrefs.Save();
    }

    public static void LoadPlayerLives()
    {
        s_PlayerLives = PlayerPrefs.GetInt(KEY_LIVES, Tuner.DEFAULT_PLAYER_LIVES_MAX);
        s_LastPlayTime = Convert.ToInt64(PlayerPrefs.GetString(KEY_LAST_TIME, "0"));
        s_LifeTimerSeconds = PlayerPrefs.GetInt(KEY_LIFE_TIMER_SECONDS, 0);
    }

    public static void SavePlayerStats()
    {
        PlayerPrefs.SetInt(KEY_PLAYER_LEVEL, s_PlayerLevel);
        PlayerPrefs.SetInt(KEY_PLAYER_SCORE, s_LocalHighScore);
        PlayerPrefs.SetInt(KEY_CURRENT_EXP, s_CurrentExp);
        PlayerPrefs.SetInt(KEY_MAX_EXP, s_MaxExp);
    }

    static void LoadPlayerStats()
    {
        s_PlayerLevel = PlayerPrefs.GetInt(KEY_PLAYER_LEVEL, 1);
        s_LocalHighScore = PlayerPrefs.GetInt(KEY_PLAYER_SCORE, 0);
        s_CurrentExp = PlayerPrefs.GetInt(KEY_CURRENT_EXP, 0);

        int firstMax = ExperienceData.GetExpMax(1);
        // A missing threshold defaults to the first level's requirement, so a fresh player starts
        // at level 1 with 0 of GetExpMax(1).
        s_MaxExp = PlayerPrefs.GetInt(KEY_MAX_EXP, firstMax);        
    }

    public static void SaveCurrency()
    {
        PlayerPrefs.SetInt(KEY_COLLECTED_ORBS, s_Orbs);
        PlayerPrefs.SetInt(KEY_COLLECTED_CUBES, s_Cubes);
    }

    static void LoadCurrency()
    {
        s_Orbs  = PlayerPrefs.GetInt(KEY_COLLECTED_ORBS, 0);
        s_Cubes = PlayerPrefs.GetInt(KEY_COLLECTED_CUBES, 0);

        // Positive cheat values in Tuner replace the loaded amounts outright.
        if (Tuner.CheatOrbs > 0) s_Orbs = Tuner.CheatOrbs;
        if (Tuner.CheatCubes > 0) s_Cubes = Tuner.CheatCubes;
    }

    public static void SaveBestStage()
    {
        for (int i = 0; i < s_BestStages.Length; i++)
        {
            // Index 0, and any index beyond 5, uses the first key; indexes 1 through 5 map to keys
            // 2 through 6.
            string key = KEY_BEST_STAGE_1;

            switch (i)
            {
                case 1: key = KEY_BEST_STAGE_2; break;
                case 2: key = KEY_BEST_STAGE_3; break;
                case 3: key = KEY_BEST_STAGE_4; break;
                case 4: key = KEY_BEST_STAGE_5; break;
                case 5: key = KEY_BEST_STAGE_6; break;
            }

            PlayerPrefs.SetInt(key, s_BestStages[i]);
        }
    }

    static void LoadBestStage()
    {
        s_BestStages = new int[AreaData.AreaCount];

        // The single key holds an earlier stored best stage and is only used when area 0 still
        // reads the default of 1.
        int oldBest = PlayerPrefs.GetInt(KEY_BEST_STAGE, 1);

        for (int i = 0; i < s_BestStages.Length; i++)
        {
            string key = KEY_BEST_STAGE_1;

            switch (i)
            {
                case 1: key = KEY_BEST_STAGE_2; break;
                case 2: key = KEY_BEST_STAGE_3; break;
                case 3: key = KEY_BEST_STAGE_4; break;
                case 4: key = KEY_BEST_STAGE_5; break;
                case 5: key = KEY_BEST_STAGE_6; break;
            }

            s_BestStages[i] = PlayerPrefs.GetInt(key, 1);               
        }

        if (s_BestStages[0] == 1)
            s_BestStages[0] = oldBest;
    }

    public static void SaveShipData()
    {
        string data = string.Empty;

        // Add selected hull type
        data += ((int)ShipHullData.SelectedShip).ToString();
        
        // Player ship parameters
        foreach (ShipHull hull in s_PlayerShips)
        {
            data += SEPARATOR_SECTION;
            data += hull.ReadParameters();
        }

        PlayerPrefs.SetString(KEY_PLAYER_SHIPS, data);
    }

    static void LoadShipData()
    {        
        // Clears the list and resets the selection to Rusty first, so an empty or missing string
        // leaves only the defaults added below.
        s_PlayerShips.Clear();
        ShipHullData.SelectedShip = EShipHull.Rusty;

        // Player's ship variations
        string data = PlayerPrefs.GetString(KEY_PLAYER_SHIPS, string.Empty);

        if (!data.Equals(string.Empty))
        {
            string[] sections = data.Split(SEPARATOR_SECTION);
            // Section 0 is the selected hull index and every later section is one hull. Each hull
            // starts as a copy of the default for its type and is then overlaid with its saved
            // parameters.
            ShipHullData.SelectedShip = (EShipHull)int.Parse(sections[0]);

            for (int i = 1; i < sections.Length; i++)
            {
                EShipHull hullType = ShipHull.ReadHullType(sections[i]);

                ShipHull hull = new ShipHull();
                hull.Copy(ShipHullData.GetDefaultHull(hullType));
                hull.AddParameters(sections[i]);

                if (Tuner.CheatUnlockShips)
                {
                    hull.Purchased = true;

                    // With the unlock cheat on, weapons alternate by section index: odd sections
                    // get Plasma and even ones get Laser.
                    if (i % 2 == 1) hull.WeaponType = EWeaponType.Plasma;
                    else hull.WeaponType = EWeaponType.Laser;
                }

                s_PlayerShips.Add(hull);
            }
        }

        // Check if there are some missing hull types - add them to list
        for (int i = 0; i < 10; i++)
        {
            bool exist = false;
            EShipHull hullType = (EShipHull)i;

            for (int j = 0; j < s_PlayerShips.Count; j++)
                if (s_PlayerShips[j].HullType == hullType)
                {
                    exist = true;
                    break;
                }

            if (!exist)
            {
                ShipHull hull = new ShipHull();
                hull.Copy(ShipHullData.GetDefaultHull(hullType));

                if ((int)hullType == 0) // Rusty - give 1 weapon for free
                {
                    hull.WeaponType = EWeaponType.Plasma;
                    hull.Purchased = true;
                }

                s_PlayerShips.Add(hull);
            }
        }
    }

    static void SaveKaikuQueenData()
    {        
        PlayerPrefs.SetInt(KEY_KAIKU_SWOOP_SESSIONS, s_KaikuSwoopSessions);
    }

    static void LoadKaikuQueenData()
    {        
        // A fresh install draws a value in the same 20 to 49 range that ResetKaikuSwoopSessions
        // uses.
        int iDefaultValue = UnityEngine.Random.Range(20, 50);
        s_KaikuSwoopSessions = PlayerPrefs.GetInt(KEY_KAIKU_SWOOP_SESSIONS, iDefaultValue);
    }

    #endregion
}
