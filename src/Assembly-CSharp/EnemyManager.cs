/*
 * Schedules and spawns every enemy and crate type while a level runs, and keeps the live instances
 * of each in lists that other code reads and trims. Each EHazardZonePhase value owns one slot in a
 * set of parallel arrays. Enable fills a slot with path, depth, level, length, count and timing.
 * Update then counts its spawn timer down by game speed and calls Generate whenever it expires,
 * and SetTimer rearms it while spawns remain. Before some spawns the next lane, height or position
 * is chosen early, so side and lane warnings can be shown for the remaining time. When a slot's
 * count is spent, it switches off after its wait time, or, with a wait time of -1, once its last
 * instance has left the active list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Six chaser slots, one per side and height; each value indexes m_FreePlaceChaser, and Max is
    /// only used as that array's length.
    /// </summary>
    private enum EFreePlace
    {
        TopLeft,
        TopRight,
        MiddleLeft,
        MiddleRight,
        BottomLeft,
        BottomRight,
        Max,
    }

    /// <summary>
    /// Remaining spawn time at or below which UpdateChasers picks the next chaser's height and
    /// side, reserves its slot and starts the side warning.
    /// </summary>
    private const float CHASER_WARNING_TIME     = 1f;

	/// <summary>
	/// Number of crate contents that Activate draws into m_CrateContent; once that queue is empty,
	/// Generate spawns no more crates.
	/// </summary>
	private const int MAX_CRATES_PER_SESSION = 20;
	/// <summary>
	/// Crates allowed per level before Generate refuses more unless m_ForceSpawnCrate is set;
	/// NextLevel compares m_CrateCounter against it.
	/// </summary>
	private const int MAX_CRATES_PER_LEVEL = 1;

    //generators
    private bool[] m_ActiveTypes;
    /// <summary>
    /// Set when a generator has spent its count with a wait time of -1; Update then keeps the type
    /// active until ActiveCount reports none left.
    /// </summary>
    private bool[] m_FullWait;
    /// <summary>
    /// Per-type countdown to the next spawn, reduced by deltaTime times the speed percentage; all
    /// these arrays are indexed by (int)EHazardZonePhase.
    /// </summary>
    private float[] m_SpawnTimer;
    /// <summary>
    /// Per-type interval that SetTimer copies into m_SpawnTimer after each spawn that leaves more
    /// to come.
    /// </summary>
    private float[] m_SpawnTime;
    /// <summary>
    /// Per-type delay after the last spawn before the type is switched off, counted with unscaled
    /// deltaTime; the value -1 selects full-wait mode instead.
    /// </summary>
    private float[] m_WaitTimer;
    /// <summary>
    /// Per-type level handed to the Game.Prefab providers to choose the variant that is spawned.
    /// </summary>
    private int[] m_Level;
    /// <summary>
    /// Per-type train length; Generate builds that many train parts and uses it to decide which
    /// part shows the trail effect.
    /// </summary>
    private int[] m_Length;
    /// <summary>
    /// Spawns still owed by each generator; Update lowers it just before each Generate call.
    /// </summary>
    private int[] m_Count;
    /// <summary>
    /// Configured lane per type; ELevelPath.Rand makes the next-path helpers choose one.
    /// </summary>
    private ELevelPath[] m_Path;
    /// <summary>
    /// Per-type depth, read by cars and crates; other types set their own depth in Generate.
    /// </summary>
    private ELevelDepth[] m_Depth;
    //cars
    private List<Car> m_ActiveCars;
    //chasers
    private List<Chaser> m_ActiveChasers;
    /// <summary>
    /// Side picked by SetNextChaserLevelPath and applied to the next chaser in Generate.
    /// </summary>
    private ELevelPath m_NextChaserPath;
    /// <summary>
    /// Height picked by SetNextChaserHeight for the next chaser.
    /// </summary>
    private EChaserHeight m_NextChaserHeight;
    /// <summary>
    /// Raised by SetTimer after each chaser is scheduled and cleared by UpdateChasers, so height
    /// and side are chosen once per spawn.
    /// </summary>
    private bool m_SetChaserLevelPath;
    /// <summary>
    /// Set by SetNextChaserHeight when no slot fits; Generate then returns without spawning,
    /// although Update has already spent that count.
    /// </summary>
    private bool m_SkipNextChaserSpawn;
    /// <summary>
    /// True where the chaser slot at that EFreePlace index is free; TakeChaserPlace clears entries
    /// and FreeChaserPlace and ResetChaserPlaces set them.
    /// </summary>
    private bool[] m_FreePlaceChaser;
    //copters
    private List<Copter> m_ActiveCopters;
    //interceptors
    private List<Interceptor> m_ActiveInterceptors;
    /// <summary>
    /// Lane slot for the next interceptor; the value Taken means no slot was free, and Generate
    /// skips that spawn.
    /// </summary>
    private EInterceptorPosition m_NextInterceptorPosition;
    /// <summary>
    /// Curve side for the next interceptor, which is also the side where its warning appears.
    /// </summary>
    private EInterceptorCurveSide m_NextInterceptorSide;
    /// <summary>
    /// Occupancy of the three interceptor lane slots, indexed by (int)EInterceptorPosition, each
    /// holding Free or Taken.
    /// </summary>
    private EInterceptorPosition[] m_OccupiedInterceptorPosition;
    /// <summary>
    /// Scratch list that each GetFreeInterceptorPosition call clears and refills.
    /// </summary>
    private List<EInterceptorPosition> m_TempInterceptorPositions;
    //front trains
    private List<Train> m_ActiveFrontTrains;
    /// <summary>
    /// Scratch list of candidate lanes, rebuilt by each SetNextFrontTrainPath call.
    /// </summary>
    private List<ELevelPath> m_AvailableFrontTrainPaths;
    /// <summary>
    /// Lane of the next front train; ELevelPath.Count means none has been chosen yet.
    /// </summary>
    private ELevelPath m_NextFrontTrainPath;
    /// <summary>
    /// Shared by every part of one front train and incremented after each train is built, so the
    /// next train gets a new value.
    /// </summary>
    private uint m_FrontTrainToken;
    //back trains
    private List<Train> m_ActiveBackTrains;
    /// <summary>
    /// Scratch list of candidate lanes, rebuilt by each SetNextBackTrainPath call.
    /// </summary>
    private List<ELevelPath> m_AvailableBackTrainPaths;
    /// <summary>
    /// Set when a back train is scheduled and cleared once UpdateTimer has shown its warnings, so
    /// each back train is announced once.
    /// </summary>
    private bool m_ShowBackTrainWarning;
    /// <summary>
    /// Lane of the next back train; ELevelPath.Count means none has been chosen yet.
    /// </summary>
    private ELevelPath m_NextBackTrainPath;
    /// <summary>
    /// Shared by every part of one back train and decremented after each train is built.
    /// </summary>
    private uint m_BackTrainToken;
    /// <summary>
    /// Remaining spawn time at or below which UpdateTimer shows the back train's lane warning and
    /// back-train warning.
    /// </summary>
    private static float BACK_TRAIN_WARNING_TIME_MAX = 2f;
    //pillars
    private List<Pillar> m_ActivePillars;
    /// <summary>
    /// Pillars handed over through AddSlicedPillar; they are kept apart from m_ActivePillars, and
    /// ReturnAll returns them too.
    /// </summary>
    private List<Pillar> m_SlicedPillars;
    //roadblocks
    private List<Roadblock> m_ActiveRoadBlocks;
    /// <summary>
    /// Scratch list of candidate roadblock lanes, rebuilt by each SetNextRoadBlockPath call.
    /// </summary>
    private List<ELevelPath> m_TempRoadBlockPaths;
    /// <summary>
    /// Lane of the previous roadblock, which limits where the next may go; Count means none yet.
    /// </summary>
    private ELevelPath m_NextRoadBlockPath;
    //crates
	private List<CrateContent> m_CrateContent;
	/// <summary>
	/// Live crates; stays null in promo mode because Start does not allocate it then.
	/// </summary>
	private List<Crate> m_ActiveCrates;
	/// <summary>
	/// Crates spawned since NextLevel last reset it.
	/// </summary>
	private int m_CrateCounter;
	/// <summary>
	/// Lets one crate spawn past the per-level limit and past an empty CrateData; cleared whenever
	/// a crate spawns.
	/// </summary>
	private bool m_ForceSpawnCrate;

    
    /// <summary>
    /// These properties return the manager's own lists rather than copies, so callers see, and can
    /// change, the same live sets that Generate and the RemoveActive methods work on.
    /// </summary>
    public List<Car> ActiveCars
    {
        get { return m_ActiveCars; }
    }

    public List<Chaser> ActiveChasers
    {
        get { return m_ActiveChasers; }
    }

    public List<Copter> ActiveCopters
    {
        get { return m_ActiveCopters; }
    }

    public List<Interceptor> ActiveInterceptors
    {
        get { return m_ActiveInterceptors; }
    }

    public List<Train> ActiveFrontTrains
    {
        get { return m_ActiveFrontTrains; }
    }

    public List<Train> ActiveBackTrains
    {
        get { return m_ActiveBackTrains; }
    }

    public List<Pillar> ActivePillars
    {
        get { return m_ActivePillars; }
    }

    public List<Roadblock> ActiveRoadBlocks
    {
        get { return m_ActiveRoadBlocks; }
    }

    /// <summary>
    /// Null in promo mode, since Start skips allocating it.
    /// </summary>
    public List<Crate> ActiveCrates
    {
    	get { return m_ActiveCrates; }
    }

    /// <summary>
    /// Allocates every table before the first Update; Activate, Enable, Update and the RemoveActive
    /// methods all index these arrays and lists, so they depend on Start having run.
    /// </summary>
    void Start()
    {
        // One slot per generator, indexed by (int)EHazardZonePhase; Update walks all 11 slots and
        // casts each index back to the enum.
        int max = 11;

        m_ActiveTypes = new bool[max];
        m_FullWait = new bool[max];
        m_SpawnTimer = new float[max];
        m_SpawnTime = new float[max];
        m_WaitTimer = new float[max];
        m_Level = new int[max];
        m_Length = new int[max];
        m_Count = new int[max];
        m_Path = new ELevelPath[max];
        m_Depth = new ELevelDepth[max];
        m_ActiveCars = new List<Car>();
        m_ActiveChasers = new List<Chaser>();
        m_ActiveCopters = new List<Copter>();
        m_ActiveInterceptors = new List<Interceptor>();
        m_ActiveFrontTrains = new List<Train>();
        m_ActiveBackTrains = new List<Train>();
        m_ActivePillars = new List<Pillar>();
        m_SlicedPillars = new List<Pillar>();
        m_ActiveRoadBlocks = new List<Roadblock>();
		// In promo mode the crate list stays null; ActiveCount and ReturnAll test for that, and
		// Generate returns from the crate branch before it touches the list.
		if (!Tuner.PromoMode)
		{
			m_ActiveCrates = new List<Crate>();
		}

        m_FreePlaceChaser = new bool[(int)EFreePlace.Max];

        m_TempInterceptorPositions = new List<EInterceptorPosition>();
        // Three interceptor lane slots, all marked Free until positions are picked.
        m_OccupiedInterceptorPosition = new EInterceptorPosition[3];
        for (int i = 0; i < m_OccupiedInterceptorPosition.Length; i++)
        {
            m_OccupiedInterceptorPosition[i] = EInterceptorPosition.Free;
        }

        m_AvailableFrontTrainPaths = new List<ELevelPath>();
        // Count is the marker for no previous lane, so the first train on a random path may use
        // any lane.
        m_NextFrontTrainPath = ELevelPath.Count;
        m_FrontTrainToken = 0;

        m_AvailableBackTrainPaths = new List<ELevelPath>();
        m_NextBackTrainPath = ELevelPath.Count;
        m_ShowBackTrainWarning = false;
        // Back-train tokens count down from this start value, while front-train tokens count up
        // from 0.
        m_BackTrainToken = 0xFFFFFFFE;

        m_TempRoadBlockPaths = new List<ELevelPath>();
        // Count lets the first roadblock on a random path take any of the three lanes.
        m_NextRoadBlockPath = ELevelPath.Count;

		m_CrateContent = new List<CrateContent>();
    }

	/// <summary>
	/// Refills the crate content queue with MAX_CRATES_PER_SESSION entries from CrateData and
	/// discards anything left over; Generate takes entries from the front, one per crate spawned.
	/// </summary>
	public void Activate()
	{
		m_CrateContent.Clear();
		for (int i = 0; i < MAX_CRATES_PER_SESSION; i++)
		{
			CrateContent content = CrateData.GetCrate();
			m_CrateContent.Add(content);
		}
	}

    /// <summary>
    /// Drives every active generator once per frame. While a slot still owes spawns, its timer
    /// runs, and each expiry spawns one instance. After the last spawn the slot waits, then
    /// switches itself off through SetActive, which clears its counters via Disable.
    /// </summary>
    void Update()
    {
        if (!CanUpdate()) return;

        for (int i = 0; i < m_ActiveTypes.Length; i++)
        {
            if (m_ActiveTypes[i])
            {
                // The loop index doubles as the phase value, so the slot order is the
                // EHazardZonePhase order.
                EHazardZonePhase type = (EHazardZonePhase)i;
                if (IsEnabled(type))
                {
                    if (m_Count[i] > 0)
                    {
                        // Example: with a spawn time of 3 and a speed percentage of 0.5, the timer
                        // loses 0.5 per real second, so each spawn takes six seconds.
                        UpdateTimer(type);

                        if (m_SpawnTimer[i] <= 0f)
                        {
                            // The count is spent before Generate runs, so a Generate that returns
                            // early, with no object or no free slot, still uses up one spawn; the
                            // back-train branch reads this lowered count to decide whether another
                            // warning is due.
                            m_Count[i]--;

                            Generate(type, m_Level[i]);

                            // Rearming after Generate lets SetTimer choose the next lane or slot
                            // from the one just used.
                            if (m_Count[i] > 0)
                            {
                                SetTimer(type);
                            }
                            else
                            {
                                // Enable passes a wait time of -1 through unchanged, so here it
                                // turns on full-wait mode instead of a timed wait.
                                if (m_WaitTimer[i] == -1f)
                                {
                                    m_FullWait[i] = true;
                                }
                            }
                        }

                        // Runs only while the count was positive at the top of the frame;
                        // UpdateChasers checks the count again, so no chaser slot is reserved
                        // after the last chaser.
                        UpdateEnemies(type);
                    }
                    else
                    {
                        if (m_FullWait[i])
                        {
                            // Full wait ends only when this type's active list is empty.
                            if (ActiveCount(type) == 0)
                            {
                                SetActive(type, false);
                            }
                        }
                        else
                        {
                            // The wait uses plain deltaTime, unlike the spawn timer, so game speed
                            // does not change it.
                            m_WaitTimer[i] -= Time.deltaTime;
                            if (m_WaitTimer[i] <= 0f)
                            {
                                SetActive(type, false);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lowers the spawn timer by frame time scaled by the current speed percentage. For back trains
    /// it then shows the lane and back-train warnings once the remaining time reaches
    /// BACK_TRAIN_WARNING_TIME_MAX.
    /// </summary>
    private void UpdateTimer(EHazardZonePhase type)
    {
        int index = (int)type;
        float percentage = Game.SpeedManager.SpeedPercentage;
        m_SpawnTimer[index] -= Time.deltaTime * percentage;

        switch (type)
        {
            case EHazardZonePhase.TrainBack:
                if (m_ShowBackTrainWarning)
                {
                    // Example: with a 5 second interval, the warnings appear on the first frame
                    // the timer drops to 2 or below, and they get that remaining time as their
                    // duration.
                    if (m_SpawnTimer[index] <= BACK_TRAIN_WARNING_TIME_MAX)
                    {
                        float time = m_SpawnTimer[index];
                        Game.LaneWarningManager.ShowLaneWarning(m_NextBackTrainPath, time, 0.3f);
                        // The back-train warning runs 0.05 seconds longer than the lane warning.
                        time += 0.05f;
                        Game.LaneWarningManager.ShowBackTrainWarning(m_NextBackTrainPath, time);

                        // Clearing the flag shows the warnings once per train; Enable or the next
                        // back-train spawn sets it again.
                        m_ShowBackTrainWarning = false;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Per-frame work on live enemies of a type; only chasers have any.
    /// </summary>
    private void UpdateEnemies(EHazardZonePhase type)
    {
        switch (type)
        {
            case EHazardZonePhase.Chaser:
                UpdateChasers();
                break;
        }
    }

    //chasers
    private void UpdateChasers()
    {
        // Once per scheduled chaser, when its timer falls to CHASER_WARNING_TIME, picks a free
        // height and side, warns on that side and reserves the slot that Generate later spawns
        // into. If no height is free, only the skip flag is set, and Generate returns without
        // spawning.
        int index = (int)EHazardZonePhase.Chaser;

        // m_SetChaserLevelPath makes this fire once per timer cycle; SetTimer raises it again for
        // the next chaser.
        if (m_Count[index] > 0 && m_SetChaserLevelPath && m_SpawnTimer[index] <= CHASER_WARNING_TIME)
        {
            m_SetChaserLevelPath = false;
            SetNextChaserHeight();
            if (!m_SkipNextChaserSpawn)
            {
                SetNextChaserLevelPath();
                ShowChaserWarning();
                TakeChaserPlace(m_NextChaserPath, m_NextChaserHeight);
            }
        }
    }

    /// <summary>
    /// Reads only the active flag; a type can stay enabled with a zero count while it waits to
    /// switch off.
    /// </summary>
    public bool IsEnabled(EHazardZonePhase type)
    {
        int index = (int)type;
        return m_ActiveTypes[index];
    }

    /// <summary>
    /// Switching off also runs Disable, which clears the slot's count, timers and full-wait flag so
    /// a later Enable starts fresh; switching on changes only the flag.
    /// </summary>
    public void SetActive(EHazardZonePhase type, bool active)
    {
        int index = (int)type;
        m_ActiveTypes[index] = active;

        if (!active)
        {
            Disable(type);
        }
    }

    /// <summary>
    /// Switches off the eight enemy generators listed; the crate generator and any other phase
    /// values keep running.
    /// </summary>
    public void DisableEnemies()
    {
        for (int i = 0; i < m_ActiveTypes.Length; i++)
        {
            EHazardZonePhase type = (EHazardZonePhase)i;
            switch (type)
            {
                case EHazardZonePhase.Car:
                case EHazardZonePhase.Copter:
                case EHazardZonePhase.Pillar:
                case EHazardZonePhase.RoadBlock:
                case EHazardZonePhase.TrainFront:
                case EHazardZonePhase.TrainBack:
                case EHazardZonePhase.Interceptor:
                case EHazardZonePhase.Chaser:
                    SetActive(type, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Starts a generator. It raises length and count to at least 1 and turns a wait time of 0 into
    /// 0.02. Then it stores the settings in the type's slot and arms its timer.
    /// </summary>
    public void Enable(bool firstEncounter, EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int level, int length, int count, float spawnTime, float waitTime)
    {
        if (length <= 0)
        {
            length = 1;
        }

        if (count <= 0)
        {
            count = 1;
        }

        // Only exactly 0 is replaced; -1 passes through and later selects full-wait mode in
        // Update.
        if (waitTime == 0f)
        {
            waitTime = 0.02f;
        }

        int index = (int)type;
        // SetActive with true does not call Disable, so the values written next fully define the
        // slot.
        SetActive(type, true);

        m_Path[index] = path;
        m_Depth[index] = depth;
        m_SpawnTime[index] = spawnTime;
        m_WaitTimer[index] = waitTime;
        m_Level[index] = level;
        m_Length[index] = length;
        m_Count[index] = count;

        // SetTimer runs before the per-type resets below; for chasers it only raises the flag, and
        // for interceptors it has already chosen a position.
        SetTimer(type);
        // On a first encounter most types spawn on the next frame. Back trains, chasers and
        // interceptors keep the full interval, because their warnings and slot choices happen
        // while that timer counts down.
        if (firstEncounter && type != EHazardZonePhase.TrainBack && type != EHazardZonePhase.Chaser && type != EHazardZonePhase.Interceptor)
        {
            m_SpawnTimer[index] = 0.02f;//spawn immediately
        }

        switch (type)
        {
            case EHazardZonePhase.Chaser:
                // Marks every chaser slot free before this phase starts choosing slots.
                ResetChaserPlaces();
                break;
            case EHazardZonePhase.Interceptor:
                // The reset also drops the Taken mark that GetFreeInterceptorPosition set during
                // SetTimer, so on a random path the chosen slot is marked Taken again below.
                ResetOccupiedInterceptorPositions();
                // Taken is not one of the three lane slots, so nothing is written when no slot was
                // free.
                if (m_Path[index] == ELevelPath.Rand && m_NextInterceptorPosition != EInterceptorPosition.Taken)
                {
                    m_OccupiedInterceptorPosition[(int)m_NextInterceptorPosition] = EInterceptorPosition.Taken;
                }
                break;
            case EHazardZonePhase.TrainBack:
                // The first back train's warnings wait for UpdateTimer to reach the threshold.
                m_ShowBackTrainWarning = true;
                break;
        }
    }

    /// <summary>
    /// Zeroes the slot's count and timers and clears full wait; the active flag and the stored
    /// path, depth, level and length stay as they are.
    /// </summary>
    public void Disable(EHazardZonePhase type)
    {
        int index = (int)type;
        m_Count[index] = 0;
        m_SpawnTimer[index] = 0f;
        m_WaitTimer[index] = 0f;
        m_FullWait[index] = false;
    }

    /// <summary>
    /// Rearms the spawn timer from m_SpawnTime and prepares what the next spawn needs. Chasers only
    /// raise the flag that lets UpdateChasers choose later. Interceptors choose position and side
    /// now and warn for the whole interval. Trains and roadblocks choose their lane.
    /// </summary>
    private void SetTimer(EHazardZonePhase type)
    {
        int index = (int)type;
        m_SpawnTimer[index] = m_SpawnTime[index];

        switch (type)
        {
            case EHazardZonePhase.Chaser:
                m_SetChaserLevelPath = true;
                break;
            case EHazardZonePhase.Interceptor:
                SetNextInterceptorValues(type);
                ShowInterceptorWarning(type);
                break;
            case EHazardZonePhase.TrainFront:
                SetNextFrontTrainPath();
                break;
            case EHazardZonePhase.TrainBack:
                SetNextBackTrainPath();
                break;
            case EHazardZonePhase.RoadBlock:
                SetNextRoadBlockPath();
                break;
        }
    }

    /// <summary>
    /// Counts the live instances of a type; types without a list return 0, and crates return 0
    /// while their list is null in promo mode.
    /// </summary>
    public int ActiveCount(EHazardZonePhase type)
    {
        switch (type)
        {
            case EHazardZonePhase.Car:
                return m_ActiveCars.Count;
            case EHazardZonePhase.Chaser:
                return m_ActiveChasers.Count;
            case EHazardZonePhase.Copter:
                return m_ActiveCopters.Count;
            case EHazardZonePhase.Interceptor:
                return m_ActiveInterceptors.Count;
            case EHazardZonePhase.TrainFront:
                return m_ActiveFrontTrains.Count;
            case EHazardZonePhase.TrainBack:
                return m_ActiveBackTrains.Count;
            case EHazardZonePhase.Pillar:
                return m_ActivePillars.Count;
            case EHazardZonePhase.RoadBlock:
                return m_ActiveRoadBlocks.Count;
			case EHazardZonePhase.Crate:
				return m_ActiveCrates == null ? 0 : m_ActiveCrates.Count;
        }

        return 0;
    }

    /// <summary>
    /// Removes only the first matching entry, and an object not in the list is ignored; the other
    /// RemoveActive methods work the same way.
    /// </summary>
    public void RemoveActiveCar(Car car)
    {
        for (int i = 0; i < m_ActiveCars.Count; i++)
        {
            if (m_ActiveCars[i] == car)
            {
                m_ActiveCars.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveActiveChaser(Chaser chaser)
    {
        for (int i = 0; i < m_ActiveChasers.Count; i++)
        {
            if (m_ActiveChasers[i] == chaser)
            {
                m_ActiveChasers.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// After a copter is removed, each remaining copter's sound is raised through its SoundIndex.
    /// </summary>
    public void RemoveActiveCopter(Copter copter)
    {
        for (int i = 0; i < m_ActiveCopters.Count; i++)
        {
            if (m_ActiveCopters[i] == copter)
            {
                m_ActiveCopters.RemoveAt(i);
                foreach (Copter mCopter in m_ActiveCopters)
                {
                    int soundIndex = mCopter.SoundIndex;
                    Game.SoundManager.RaiseVolumeCopterPassing(soundIndex);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Frees the interceptor's lane slot before the list search, so the slot is released even when
    /// the object is not listed.
    /// </summary>
    public void RemoveActiveInterceptor(Interceptor interceptor)
    {
        SetFreeInterceptorPosition(interceptor.Position);

        for (int i = 0; i < m_ActiveInterceptors.Count; i++)
        {
            if (m_ActiveInterceptors[i] == interceptor)
            {
                m_ActiveInterceptors.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveActiveFrontTrain(Train train)
    {
        for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
        {
            if (m_ActiveFrontTrains[i] == train)
            {
                m_ActiveFrontTrains.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveActiveBackTrain(Train train)
    {
        for (int i = 0; i < m_ActiveBackTrains.Count; i++)
        {
            if (m_ActiveBackTrains[i] == train)
            {
                m_ActiveBackTrains.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveActivePillar(Pillar pillar)
    {
        for (int i = 0; i < m_ActivePillars.Count; i++)
        {
            if (m_ActivePillars[i] == pillar)
            {
                m_ActivePillars.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Removes the pillar from the sliced list, not from the active one.
    /// </summary>
    public void RemoveSlicedPillar(Pillar pillar)
    {
        for (int i = 0; i < m_SlicedPillars.Count; i++)
        {
            if (m_SlicedPillars[i] == pillar)
            {
                m_SlicedPillars.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveActiveRoadBlock(Roadblock block)
    {
        for (int i = 0; i < m_ActiveRoadBlocks.Count; i++)
        {
            if (m_ActiveRoadBlocks[i] == block)
            {
                m_ActiveRoadBlocks.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Works on m_ActiveCrates, which Start allocates only outside promo mode.
    /// </summary>
    public void RemoveActiveCrate(Crate crate)
    {
        for (int i = 0; i < m_ActiveCrates.Count; i++)
        {
            if (m_ActiveCrates[i] == crate)
            {
                m_ActiveCrates.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Sends every live enemy, sliced pillar and crate back through ReturnObject. Each loop takes
    /// element 0 until its list is empty, so a loop ends only if ReturnObject takes that object out
    /// of this manager's list.
    /// </summary>
    public void ReturnAll()
    {
        // The null checks let this run before Start has allocated the lists, and while the crate
        // list is null in promo mode.
        if (m_ActiveCars != null)
        {
            while (m_ActiveCars.Count > 0)
            {
                m_ActiveCars[0].ReturnObject();
            }
        }

        if (m_ActiveChasers != null)
        {
            while (m_ActiveChasers.Count > 0)
            {
                m_ActiveChasers[0].ReturnObject();
            }
        }

        if (m_ActiveCopters != null)
        {
            while (m_ActiveCopters.Count > 0)
            {
                m_ActiveCopters[0].ReturnObject();
            }
        }

        if (m_ActiveInterceptors != null)
        {
            while (m_ActiveInterceptors.Count > 0)
            {
                m_ActiveInterceptors[0].ReturnObject();
            }
        }

        if (m_ActiveFrontTrains != null)
        {
            while (m_ActiveFrontTrains.Count > 0)
            {
                m_ActiveFrontTrains[0].ReturnObject();
            }
        }

        if (m_ActiveBackTrains != null)
        {
            while (m_ActiveBackTrains.Count > 0)
            {
                m_ActiveBackTrains[0].ReturnObject();
            }
        }

        if (m_ActivePillars != null)
        {
            while (m_ActivePillars.Count > 0)
            {
                m_ActivePillars[0].ReturnObject();
            }
        }

        if (m_SlicedPillars != null)
        {
            while (m_SlicedPillars.Count > 0)
            {
                m_SlicedPillars[0].ReturnObject();
            }
        }

        if (m_ActiveRoadBlocks != null)
        {
            while (m_ActiveRoadBlocks.Count > 0)
            {
                m_ActiveRoadBlocks[0].ReturnObject();
            }
        }

		if (m_ActiveCrates != null)
		{
			while (m_ActiveCrates.Count > 0)
			{
				m_ActiveCrates[0].ReturnObject();
			}
		}
    }

    /// <summary>
    /// True when at least two listed parts carry the token. Example: parts A, B and C with token 7
    /// still listed count 3 and return true; a single remaining part returns false.
    /// </summary>
    public bool IsFrontTrainAliveAfterExplosion(uint token)
    {
        int count = 0;
        for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
        {
            if (m_ActiveFrontTrains[i].TrainToken == token)
            {
                count++;
            }
        }

        if (count > 1) return true;

        return false;
    }

    /// <summary>
    /// Same count as IsFrontTrainAliveAfterExplosion, over the back-train list.
    /// </summary>
    public bool IsBackTrainAliveAfterExplosion(uint token)
    {
        int count = 0;
        for (int i = 0; i < m_ActiveBackTrains.Count; i++)
        {
            if (m_ActiveBackTrains[i].TrainToken == token)
            {
                count++;
            }
        }

        if (count > 1) return true;

        return false;
    }

    /// <summary>
    /// Clears every generator's flag without running Disable, frees all chaser and interceptor
    /// slots, and drops any pending back-train warning; counts, timers and live enemies are left as
    /// they are.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < m_ActiveTypes.Length; i++)
        {
            m_ActiveTypes[i] = false;
        }

        ResetChaserPlaces();
        ResetOccupiedInterceptorPositions();

        m_ShowBackTrainWarning = false;
    }

    /// <summary>
    /// Decides whether the coming level must force a crate, judged by the crates counted so far.
    /// Example: if CurrentLevel is 3 and the counter is 0, force is set; with a counter of 1, it is
    /// cleared; if CurrentLevel is 1, it is always cleared. The counter then restarts at 0.
    /// </summary>
    public void NextLevel()
    {
        if( Game.Level.CurrentLevel > 1 )
        {
		    if( m_CrateCounter < MAX_CRATES_PER_LEVEL )
		    {
			    m_ForceSpawnCrate = true;
		    }
		    else
		    {
			    m_ForceSpawnCrate = false;
		    }
        }
        else
        {
            m_ForceSpawnCrate = false;
        }
        m_CrateCounter = 0;
    }

    /// <summary>
    /// Passes the player's previous lane to cars, trains, chasers and interceptors; copters,
    /// pillars, roadblocks and crates are not told.
    /// </summary>
    public void PlayerLaneChange(ELevelPath oldPath)
    {
        for (int i = 0; i < m_ActiveCars.Count; i++)
        {
            m_ActiveCars[i].PlayerLaneChange(oldPath);
        }

        for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
        {
            m_ActiveFrontTrains[i].PlayerLaneChange(oldPath);
        }

        for (int i = 0; i < m_ActiveBackTrains.Count; i++)
        {
            m_ActiveBackTrains[i].PlayerLaneChange(oldPath);
        }

        for (int i = 0; i < m_ActiveChasers.Count; i++)
        {
            m_ActiveChasers[i].PlayerLaneChange(oldPath);
        }

        for (int i = 0; i < m_ActiveInterceptors.Count; i++)
        {
            m_ActiveInterceptors[i].PlayerLaneChange(oldPath);
        }
    }

    public void FreezeBullets()
    {
    }

    public void UnfreezeBullets()
    {
    }

    /// <summary>
    /// Sets the bomb flag on every live enemy except crates; this method only sets the flag.
    /// </summary>
    public void SetAsBombExplode()
    {
        for (int i = 0; i < m_ActiveCars.Count; i++)
        {
            m_ActiveCars[i].BombExplode = true;
        }

        for (int i = 0; i < m_ActiveCopters.Count; i++)
        {
            m_ActiveCopters[i].BombExplode = true;
        }

        for (int i = 0; i < m_ActiveChasers.Count; i++)
        {
            m_ActiveChasers[i].BombExplode = true;
        }

        for (int i = 0; i < m_ActiveInterceptors.Count; i++)
        {
            m_ActiveInterceptors[i].BombExplode = true;
        }

        for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
        {
            m_ActiveFrontTrains[i].BombExplode = true;
        }

        for (int i = 0; i < m_ActiveBackTrains.Count; i++)
        {
            m_ActiveBackTrains[i].BombExplode = true;
        }

        for (int i = 0; i < m_ActiveRoadBlocks.Count; i++)
        {
            m_ActiveRoadBlocks[i].BombExplode = true;
        }

        for (int i = 0; i < m_ActivePillars.Count; i++)
        {
            m_ActivePillars[i].BombExplode = true;
        }
    }

    /// <summary>
    /// Short form that keeps rewards on.
    /// </summary>
    public void DestroyActiveEnemies(bool immediate, bool silent)
    {
        DestroyActiveEnemies(immediate, silent, true);
    }

    /// <summary>
    /// Marks every live enemy except crates for destruction and passes immediate on to
    /// SetAutoDestroy. Roadblocks and pillars get the silent flag but no reward setting.
    /// </summary>
    public void DestroyActiveEnemies(bool immediate, bool silent, bool reward)
    {
        for (int i = 0; i < m_ActiveCars.Count; i++)
        {
            m_ActiveCars[i].SilentExplosion = silent;
            m_ActiveCars[i].GiveReward = reward;
            m_ActiveCars[i].SetAutoDestroy(immediate);
        }

        for (int i = 0; i < m_ActiveCopters.Count; i++)
        {
            m_ActiveCopters[i].SilentExplosion = silent;
            m_ActiveCopters[i].GiveReward = reward;
            m_ActiveCopters[i].SetAutoDestroy(immediate);
        }

        for (int i = 0; i < m_ActiveChasers.Count; i++)
        {
            m_ActiveChasers[i].SilentExplosion = silent;
            m_ActiveChasers[i].GiveReward = reward;
            m_ActiveChasers[i].SetAutoDestroy(immediate);
        }

        for (int i = 0; i < m_ActiveInterceptors.Count; i++)
        {
            m_ActiveInterceptors[i].SilentExplosion = silent;
            m_ActiveInterceptors[i].GiveReward = reward;
            m_ActiveInterceptors[i].SetAutoDestroy(immediate);
        }

        for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
        {
            m_ActiveFrontTrains[i].SilentExplosion = silent;
            m_ActiveFrontTrains[i].GiveReward = reward;
            m_ActiveFrontTrains[i].SetAutoDestroy(immediate);
        }

        for (int i = 0; i < m_ActiveBackTrains.Count; i++)
        {
            m_ActiveBackTrains[i].SilentExplosion = silent;
            m_ActiveBackTrains[i].GiveReward = reward;
            m_ActiveBackTrains[i].SetAutoDestroy(immediate);
        }

        for (int i = 0; i < m_ActiveRoadBlocks.Count; i++)
        {
            m_ActiveRoadBlocks[i].SilentExplosion = silent;
            m_ActiveRoadBlocks[i].SetAutoDestroy(immediate);
        }

        for (int i = 0; i < m_ActivePillars.Count; i++)
        {
            m_ActivePillars[i].SilentExplosion = silent;
            m_ActivePillars[i].SetAutoDestroy(immediate);
        }
    }

    /// <summary>
    /// Spawns one instance of a type at the given level. Each branch takes an object from its
    /// Game.Prefab provider and returns quietly if none comes back. It then sets lane and depth,
    /// places the object at x and y zero at the scene camera's z, activates it and adds it to the
    /// matching list.
    /// </summary>
    private void Generate(EHazardZonePhase type, int level)
    {
        int index = (int)type;
        switch (type)
        {
            case EHazardZonePhase.Car:
                Car car = Game.PrefabCars.GetCar(level);
                if (car == null) return;

                ELevelPath carPath = ELevelPath.Count;
                ELevelDepth depth = m_Depth[index];

                // Rand picks one of the first three ELevelPath values evenly, because Unity's
                // integer Random.Range excludes its upper bound.
                if (m_Path[index] == ELevelPath.Rand)
                {
                    carPath = (ELevelPath)Random.Range(0, 3);
                }
                else
                {
                    carPath = m_Path[index];
                }

                car.SetPathAndDepth(carPath, depth);
                car.SetAsTarget(false);
                // The position is reset first, so only the camera's z carries over into the new
                // position.
                car.transform.position = Vector3.zero;
                car.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                car.Activate();

                m_ActiveCars.Add(car);
                break;

            case EHazardZonePhase.Copter:
                Copter copter = Game.PrefabCopters.GetCopter(level);
                if (copter == null) return;

                ELevelPath copterPath = ELevelPath.Count;
                if (m_Path[index] == ELevelPath.Rand)
                {
                    copterPath = (ELevelPath)Random.Range(0, 3);
                }
                else
                {
                    copterPath = m_Path[index];
                }

                // Copters always use the top layer, whatever depth the generator holds.
                copter.SetPathAndDepth(copterPath, ELevelDepth.TopLayer);
                copter.SetAsTarget(false);
                copter.transform.position = Vector3.zero;
                copter.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                copter.Activate();

                m_ActiveCopters.Add(copter);
                break;

            case EHazardZonePhase.Chaser:
                // Set by UpdateChasers when no chaser slot was free; the count is already spent,
                // so this spawn is dropped.
                if (m_SkipNextChaserSpawn) return;

                Chaser chaser = Game.PrefabChasers.GetChaser(level);
                if (chaser == null) return;

                // Lane and height come from UpdateChasers, which reserved this slot before the
                // spawn.
                chaser.SetPath(m_NextChaserPath);
                chaser.SetHeight(m_NextChaserHeight);
                chaser.SetAsTarget(false);
                chaser.transform.position = Vector3.zero;
                chaser.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                chaser.Activate();

                m_ActiveChasers.Add(chaser);
                break;

            case EHazardZonePhase.Interceptor:
                // Taken means GetFreeInterceptorPosition found no free lane slot.
                if (m_NextInterceptorPosition == EInterceptorPosition.Taken) return;

                Interceptor interceptor = Game.PrefabInterceptors.Getinterceptor(level);
                if (interceptor == null) return;

                interceptor.Position = m_NextInterceptorPosition;
                interceptor.CurveSide = m_NextInterceptorSide;
                interceptor.SetAsTarget(false);
                interceptor.transform.position = Vector3.zero;
                interceptor.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                interceptor.Activate();

                m_ActiveInterceptors.Add(interceptor);
                break;

            case EHazardZonePhase.TrainFront:
                // A front train is built as a chain in m_ActiveFrontTrains: an engine, then
                // m_Length - 1 cargo parts, each linked both ways to the part before it and all
                // sharing m_FrontTrainToken. Example for length 4: the engine is PartIndex 0, then
                // FirstCargo 1, OtherCargo 2 and LastCargo 3. Every part gets TrainLength 5, and
                // only the last one shows the trail effect.
                Train frontTrain = Game.PrefabTrains.GetEngine(level, false);
                if (frontTrain == null) return;

                frontTrain.ReverseTrain = false;
                frontTrain.TrainLength = m_Length[index] + 1;
                frontTrain.PartIndex = 0;
                frontTrain.SetPath(m_NextFrontTrainPath);
                frontTrain.SetAsTarget(false);
                frontTrain.transform.position = Vector3.zero;
                frontTrain.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                frontTrain.ShowTrailEffect = false;
                // With length 1 the engine is the only part, so it carries the trail.
                if (m_Length[index] == 1)
                {
                    frontTrain.ShowTrailEffect = true;
                }
                frontTrain.Activate();
                // The token is set after Activate; every part of this train gets the same value.
                frontTrain.TrainToken = m_FrontTrainToken;
                m_ActiveFrontTrains.Add(frontTrain);

                if (m_Length[index] >= 2)
                {
                    Train frontTrainCargo = Game.PrefabTrains.GetCargo(level, false);
                    // If a cargo part is unavailable, the train stays shorter, and the token still
                    // advances so the next train does not share it.
                    if (frontTrainCargo == null)
                    {
                        m_FrontTrainToken++;
                        return;
                    }

                    frontTrain.NextTrainPart = frontTrainCargo;

                    frontTrainCargo.ReverseTrain = false;
                    frontTrainCargo.TrainLength = m_Length[index] + 1;
                    frontTrainCargo.PartIndex = 1;
                    frontTrainCargo.TrainPart = ETrainPart.FirstCargo;
                    frontTrainCargo.SetPath(m_NextFrontTrainPath);
                    frontTrainCargo.SetAsTarget(false);
                    frontTrainCargo.transform.position = Vector3.zero;
                    frontTrainCargo.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                    m_ActiveFrontTrains.Add(frontTrainCargo);
                    frontTrainCargo.ShowTrailEffect = false;
                    if (m_Length[index] == 2)
                    {
                        frontTrainCargo.ShowTrailEffect = true;
                    }
                    frontTrainCargo.Activate();
                    frontTrainCargo.TrainToken = m_FrontTrainToken;

                    // The cargo was just appended, so the last two list entries are the previous
                    // part and this one; these two lines link them both ways.
                    m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 2].NextTrainPart = m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 1];
                    m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 1].PreviousTrainPart = m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 2];
                }

                if (m_Length[index] >= 3)
                {
                    // Cargo after FirstCargo: length 5 gives three more parts with PartIndex 2, 3
                    // and 4, and the last of them is LastCargo.
                    int count = m_Length[index] - 2;
                    int lineIndex = 1;
                    for (int i = 0; i < count; i++)
                    {
                        Train frontTrainCargo = Game.PrefabTrains.GetCargo(level, false);
                        if (frontTrainCargo == null)
                        {
                            m_FrontTrainToken++;
                            return;
                        }

                        frontTrainCargo.ReverseTrain = false;
                        frontTrainCargo.TrainLength = m_Length[index] + 1;
                        frontTrainCargo.PartIndex = 2 + i;
                        if (i == (count - 1))
                        {
                            frontTrainCargo.TrainPart = ETrainPart.LastCargo;
                        }
                        else
                        {
                            frontTrainCargo.TrainPart = ETrainPart.OtherCargo;
                        }
                        frontTrainCargo.SetPath(m_NextFrontTrainPath);
                        frontTrainCargo.SetLineIndex(lineIndex);
                        frontTrainCargo.SetAsTarget(false);
                        frontTrainCargo.transform.position = Vector3.zero;
                        frontTrainCargo.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                        m_ActiveFrontTrains.Add(frontTrainCargo);
                        frontTrainCargo.ShowTrailEffect = false;
                        if (i == (count - 1))
                        {
                            frontTrainCargo.ShowTrailEffect = true;
                        }
                        frontTrainCargo.Activate();
                        frontTrainCargo.TrainToken = m_FrontTrainToken;

                        m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 2].NextTrainPart = m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 1];
                        m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 1].PreviousTrainPart = m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 2];

                        lineIndex++;
                    }
                }

                // Advances the token after a complete build, as the early exits above also do.
                m_FrontTrainToken++;

                break;

            case EHazardZonePhase.TrainBack:
                // The count was lowered before this call, so a positive value means another back
                // train is still to come and its warnings must be armed.
                if (m_Count[index] > 0)
                {
                    m_ShowBackTrainWarning = true;
                }

                // Back trains repeat the front-train build with ReverseTrain set and reversed
                // parts from the provider, and their token is decremented instead of incremented.
                Train backTrain = Game.PrefabTrains.GetEngine(level, true);
                if (backTrain == null) return;

                backTrain.ReverseTrain = true;
                backTrain.TrainLength = m_Length[index] + 1;
                backTrain.PartIndex = 0;
                backTrain.SetPath(m_NextBackTrainPath);
                backTrain.SetAsTarget(false);
                backTrain.transform.position = Vector3.zero;
                backTrain.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                backTrain.ShowTrailEffect = false;
                if (m_Length[index] == 1)
                {
                    backTrain.ShowTrailEffect = true;
                }
                backTrain.Activate();
                backTrain.TrainToken = m_BackTrainToken;
                m_ActiveBackTrains.Add(backTrain);

                if (m_Length[index] >= 2)
                {
                    Train backTrainCargo = Game.PrefabTrains.GetCargo(level, true);
                    if (backTrainCargo == null)
                    {
                        // Even a shortened back train moves the token on, so the next train gets a
                        // new value.
                        m_BackTrainToken--;
                        return;
                    }

                    backTrainCargo.ReverseTrain = true;
                    backTrainCargo.TrainLength = m_Length[index] + 1;
                    backTrainCargo.PartIndex = 1;
                    backTrainCargo.TrainPart = ETrainPart.FirstCargo;
                    backTrainCargo.SetPath(m_NextBackTrainPath);
                    backTrainCargo.SetAsTarget(false);
                    backTrainCargo.transform.position = Vector3.zero;
                    backTrainCargo.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                    m_ActiveBackTrains.Add(backTrainCargo);
                    backTrainCargo.ShowTrailEffect = false;
                    if (m_Length[index] == 2)
                    {
                        backTrainCargo.ShowTrailEffect = true;
                    }
                    backTrainCargo.Activate();
                    backTrainCargo.TrainToken = m_BackTrainToken;

                    m_ActiveBackTrains[m_ActiveBackTrains.Count - 2].NextTrainPart = m_ActiveBackTrains[m_ActiveBackTrains.Count - 1];
                    m_ActiveBackTrains[m_ActiveBackTrains.Count - 1].PreviousTrainPart = m_ActiveBackTrains[m_ActiveBackTrains.Count - 2];
                }

                if (m_Length[index] >= 3)
                {
                    int count = m_Length[index] - 2;
                    int lineIndex = 1;
                    for (int i = 0; i < count; i++)
                    {
                        Train backTrainCargo = Game.PrefabTrains.GetCargo(level, true);
                        if (backTrainCargo == null)
                        {
                            m_BackTrainToken--;
                            return;
                        }

                        backTrainCargo.ReverseTrain = true;
                        backTrainCargo.TrainLength = m_Length[index] + 1;
                        backTrainCargo.PartIndex = 2 + i;
                        if (i == (count - 1))
                        {
                            backTrainCargo.TrainPart = ETrainPart.LastCargo;
                        }
                        else
                        {
                            backTrainCargo.TrainPart = ETrainPart.OtherCargo;
                        }
                        backTrainCargo.SetPath(m_NextBackTrainPath);
                        backTrainCargo.SetLineIndex(lineIndex);
                        backTrainCargo.SetAsTarget(false);
                        backTrainCargo.transform.position = Vector3.zero;
                        backTrainCargo.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                        m_ActiveBackTrains.Add(backTrainCargo);
                        backTrainCargo.ShowTrailEffect = false;
                        if (i == (count - 1))
                        {
                            backTrainCargo.ShowTrailEffect = true;
                        }
                        backTrainCargo.Activate();
                        backTrainCargo.TrainToken = m_BackTrainToken;

                        m_ActiveBackTrains[m_ActiveBackTrains.Count - 2].NextTrainPart = m_ActiveBackTrains[m_ActiveBackTrains.Count - 1];
                        m_ActiveBackTrains[m_ActiveBackTrains.Count - 1].PreviousTrainPart = m_ActiveBackTrains[m_ActiveBackTrains.Count - 2];

                        lineIndex++;
                    }
                }

                m_BackTrainToken--;

                break;

            case EHazardZonePhase.Pillar:
                // Pillars are fetched by the generator's configured path, not by level.
                Generate(EHazardZonePhase.Pillar, m_Path[index]);
                break;

            case EHazardZonePhase.RoadBlock:
                // The roadblock is fetched for the lane chosen by SetNextRoadBlockPath and placed
                // on that lane at the middle depth.
                Roadblock roadblock = Game.PrefabPillars.GetRoadBlock(m_NextRoadBlockPath);
                if (roadblock == null) return;

                ELevelDepth roadblockDepth = ELevelDepth.MiddleLayer;
                roadblock.SetPathAndDepth(m_NextRoadBlockPath, roadblockDepth);
                roadblock.SetAsTarget(false);
                roadblock.transform.position = Vector3.zero;
                roadblock.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                roadblock.Activate();

                m_ActiveRoadBlocks.Add(roadblock);
                break;

			// Crate spawns are gated. Nothing spawns in promo mode. Otherwise the per-level limit
			// and an empty CrateData stop a crate unless one is forced, and an empty content queue
			// always stops it.
			case EHazardZonePhase.Crate:
				if (Tuner.PromoMode)
				{
					return;
				}
				// Example: a level's first crate raises the counter to 1 and clears the force
				// flag, so a second crate in that level is refused.
				if (!m_ForceSpawnCrate && m_CrateCounter >= MAX_CRATES_PER_LEVEL)
				{
					return;
				}
				if (!m_ForceSpawnCrate && CrateData.IsEmpty())
				{
					return;
				}
                // An exhausted queue stops crates even when one is forced; Activate refills it.
                if (m_CrateContent.Count == 0)
                {
                    return;
                }
                // The content at the head of the queue decides which crate prefab is used; it is
                // removed only after the crate is placed.
                CrateContent crateContent = m_CrateContent[0];
                ECrateType crateType = crateContent.type;
				Crate crate = Game.PrefabPickups.GetCrate(crateType);
				// The counter rises as soon as the crate is requested, before it is placed.
				m_CrateCounter++;

				ELevelPath cratePath = ELevelPath.Count;
				ELevelDepth crateDepth = m_Depth[index];
				// Same lane rule as cars: Rand draws one of the first three lanes evenly.
				if (m_Path[index] == ELevelPath.Rand)
				{
					cratePath = (ELevelPath)Random.Range(0, 3);
				}
				else
				{
					cratePath = m_Path[index];
				}
				crate.SetPathAndDepth(cratePath, crateDepth);
				crate.SetAsTarget(false);
				crate.Content = crateContent;
				crate.transform.position = Vector3.zero;
				crate.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
				crate.Activate();
				m_ActiveCrates.Add(crate);
                m_CrateContent.RemoveAt(0);
				// Any crate spawn uses up the force flag.
				m_ForceSpawnCrate = false;
				break;
        }
    }

    /// <summary>
    /// Places a pillar fetched for the given path, but always on the middle lane at middle depth.
    /// GenerateTutorialPillar also calls it directly, outside any generator timing.
    /// </summary>
    private void Generate(EHazardZonePhase type, ELevelPath levelPath)
    {
        switch (type)
        {
            case EHazardZonePhase.Pillar:
                Pillar pillar = Game.PrefabPillars.GetPillar(levelPath);
                if (pillar == null) return;

                ELevelPath pillarPath = ELevelPath.Middle;
                ELevelDepth depth = ELevelDepth.MiddleLayer;
                pillar.SetPathAndDepth(pillarPath, depth);
                pillar.SetAsTarget(false);
                pillar.transform.position = Vector3.zero;
                pillar.transform.position += (Vector3.forward * Game.SceneCameraTransform.position.z);
                pillar.Activate();

                m_ActivePillars.Add(pillar);
                break;
        }
    }

    /// <summary>
    /// Generators pause while the level-time debug option is on, while the game is paused, while
    /// the level is not in progress outside the tutorial, and near the level mark; timers do not
    /// run meanwhile.
    /// </summary>
    private bool CanUpdate()
    {
        if (Tuner.DebugLevelTime) return false;
        if (Game.Paused) return false;
        if (Game.Level.LevelState != ELevelState.LevelProgress && !Game.Tutorial.Active) return false;
        if (Game.Level.CloseToLevelMark()) return false;

        return true;
    }

    //chasers
    private void SetNextChaserHeight()
    {
        // Picks the next chaser's height evenly among heights with a usable free slot, using the
        // Is*ChaserPlaceFree checks. With all three heights free, each has a one-in-three chance;
        // with two, each has half; with one, that one is used. With none, the spawn is marked to
        // be skipped. The flag is cleared first, so each call decides afresh.
        m_SkipNextChaserSpawn = false;

        if (IsTopChaserPlaceFree() && IsMiddleChaserPlaceFree() && IsBottomChaserPlaceFree())
        {
            // Random.Range(1, 4) yields 1, 2 or 3.
            switch (Random.Range(1, 4))
            {
                case 1:
                    m_NextChaserHeight = EChaserHeight.Top;
                    break;
                case 2:
                    m_NextChaserHeight = EChaserHeight.Middle;
                    break;
                case 3:
                    m_NextChaserHeight = EChaserHeight.Bottom;
                    break;
            }
        }
        else if (IsTopChaserPlaceFree() && IsMiddleChaserPlaceFree())
        {
            switch (Random.Range(1, 3))
            {
                case 1:
                    m_NextChaserHeight = EChaserHeight.Top;
                    break;
                case 2:
                    m_NextChaserHeight = EChaserHeight.Middle;
                    break;
            }
        }
        else if (IsTopChaserPlaceFree() && IsBottomChaserPlaceFree())
        {
            switch (Random.Range(1, 3))
            {
                case 1:
                    m_NextChaserHeight = EChaserHeight.Top;
                    break;
                case 2:
                    m_NextChaserHeight = EChaserHeight.Bottom;
                    break;
            }
        }
        else if (IsMiddleChaserPlaceFree() && IsBottomChaserPlaceFree())
        {
            switch (Random.Range(1, 3))
            {
                case 1:
                    m_NextChaserHeight = EChaserHeight.Middle;
                    break;
                case 2:
                    m_NextChaserHeight = EChaserHeight.Bottom;
                    break;
            }
        }
        else if (IsTopChaserPlaceFree())
        {
            m_NextChaserHeight = EChaserHeight.Top;
        }
        else if (IsMiddleChaserPlaceFree())
        {
            m_NextChaserHeight = EChaserHeight.Middle;
        }
        else if (IsBottomChaserPlaceFree())
        {
            m_NextChaserHeight = EChaserHeight.Bottom;
        }
        else
        {
            m_SkipNextChaserSpawn = true;
        }
    }

    /// <summary>
    /// For the chosen height, keeps a fixed Left or Right path when both sides are free and
    /// otherwise flips a coin; if only one side is free, that side is used. Because
    /// SetNextChaserHeight only picks a height with a usable free slot, the side chosen here is
    /// always free and matches any fixed Left or Right path.
    /// </summary>
    private void SetNextChaserLevelPath()
    {
        int index = (int)EHazardZonePhase.Chaser;

        if (m_NextChaserHeight == EChaserHeight.Top)
        {
            if (m_FreePlaceChaser[(int)EFreePlace.TopLeft] && m_FreePlaceChaser[(int)EFreePlace.TopRight])
            {
                if (m_Path[index] == ELevelPath.Left || m_Path[index] == ELevelPath.Right)
                {
                    m_NextChaserPath = m_Path[index];
                }
                else
                {
                    if (Random.Range(1, 3) == 1)
                    {
                        m_NextChaserPath = ELevelPath.Left;
                    }
                    else
                    {
                        m_NextChaserPath = ELevelPath.Right;
                    }
                }
            }
            else if (m_FreePlaceChaser[(int)EFreePlace.TopLeft])
            {
                m_NextChaserPath = ELevelPath.Left;
            }
            else
            {
                m_NextChaserPath = ELevelPath.Right;
            }
        }
        else if (m_NextChaserHeight == EChaserHeight.Middle)
        {
            if (m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] && m_FreePlaceChaser[(int)EFreePlace.MiddleRight])
            {
                if (m_Path[index] == ELevelPath.Left || m_Path[index] == ELevelPath.Right)
                {
                    m_NextChaserPath = m_Path[index];
                }
                else
                {
                    if (Random.Range(1, 3) == 1)
                    {
                        m_NextChaserPath = ELevelPath.Left;
                    }
                    else
                    {
                        m_NextChaserPath = ELevelPath.Right;
                    }
                }
            }
            else if (m_FreePlaceChaser[(int)EFreePlace.MiddleLeft])
            {
                m_NextChaserPath = ELevelPath.Left;
            }
            else
            {
                m_NextChaserPath = ELevelPath.Right;
            }
        }
        else if (m_NextChaserHeight == EChaserHeight.Bottom)
        {
            if (m_FreePlaceChaser[(int)EFreePlace.BottomLeft] && m_FreePlaceChaser[(int)EFreePlace.BottomRight])
            {
                if (m_Path[index] == ELevelPath.Left || m_Path[index] == ELevelPath.Right)
                {
                    m_NextChaserPath = m_Path[index];
                }
                else
                {
                    if (Random.Range(1, 3) == 1)
                    {
                        m_NextChaserPath = ELevelPath.Left;
                    }
                    else
                    {
                        m_NextChaserPath = ELevelPath.Right;
                    }
                }
            }
            else if (m_FreePlaceChaser[(int)EFreePlace.BottomLeft])
            {
                m_NextChaserPath = ELevelPath.Left;
            }
            else
            {
                m_NextChaserPath = ELevelPath.Right;
            }
        }
    }

    /// <summary>
    /// Shows a side warning for the chosen chaser side that lasts the time left on the spawn timer,
    /// at most CHASER_WARNING_TIME. Nothing is shown in promo mode or after the player has been
    /// killed, but the slot is still reserved.
    /// </summary>
    private void ShowChaserWarning()
    {
		if (Tuner.PromoMode)
		{
			return;
		}
        if (Game.PlayerManager.PlayerKilled) return;

        int index = (int)EHazardZonePhase.Chaser;
        switch (m_NextChaserPath)
        {
            case ELevelPath.Left:
                Game.SideWarningManager.ShowWarning(ESideWarningPosition.Left, m_SpawnTimer[index]);
                break;

            case ELevelPath.Right:
                Game.SideWarningManager.ShowWarning(ESideWarningPosition.Right, m_SpawnTimer[index]);
                break;
        }
    }

    /// <summary>
    /// Marks all six chaser slots free.
    /// </summary>
    private void ResetChaserPlaces()
    {
        for (int i = 0; i < m_FreePlaceChaser.Length; i++)
        {
            m_FreePlaceChaser[i] = true;
        }
    }

    /// <summary>
    /// Releases a slot so later chasers may use it; only the Left and Right paths map to slots, and
    /// any other path is ignored.
    /// </summary>
    public void FreeChaserPlace(ELevelPath path, EChaserHeight height)
    {
        if (path == ELevelPath.Left)
        {
            switch (height)
            {
                case EChaserHeight.Bottom:
                    m_FreePlaceChaser[(int)EFreePlace.BottomLeft] = true;
                    break;
                case EChaserHeight.Middle:
                    m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] = true;
                    break;
                case EChaserHeight.Top:
                    m_FreePlaceChaser[(int)EFreePlace.TopLeft] = true;
                    break;
            }
        }
        else if (path == ELevelPath.Right)
        {
            switch (height)
            {
                case EChaserHeight.Bottom:
                    m_FreePlaceChaser[(int)EFreePlace.BottomRight] = true;
                    break;
                case EChaserHeight.Middle:
                    m_FreePlaceChaser[(int)EFreePlace.MiddleRight] = true;
                    break;
                case EChaserHeight.Top:
                    m_FreePlaceChaser[(int)EFreePlace.TopRight] = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Reserves the slot chosen for the next chaser, with the same mapping as FreeChaserPlace.
    /// </summary>
    private void TakeChaserPlace(ELevelPath path, EChaserHeight height)
    {
        if (path == ELevelPath.Left)
        {
            switch (height)
            {
                case EChaserHeight.Bottom:
                    m_FreePlaceChaser[(int)EFreePlace.BottomLeft] = false;
                    break;
                case EChaserHeight.Middle:
                    m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] = false;
                    break;
                case EChaserHeight.Top:
                    m_FreePlaceChaser[(int)EFreePlace.TopLeft] = false;
                    break;
            }
        }
        else if (path == ELevelPath.Right)
        {
            switch (height)
            {
                case EChaserHeight.Bottom:
                    m_FreePlaceChaser[(int)EFreePlace.BottomRight] = false;
                    break;
                case EChaserHeight.Middle:
                    m_FreePlaceChaser[(int)EFreePlace.MiddleRight] = false;
                    break;
                case EChaserHeight.Top:
                    m_FreePlaceChaser[(int)EFreePlace.TopRight] = false;
                    break;
            }
        }
    }

    private bool IsLeftChaserSideFree()
    {
        return (m_FreePlaceChaser[(int)EFreePlace.TopLeft] || m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] || m_FreePlaceChaser[(int)EFreePlace.BottomLeft]);
    }

    private bool IsRightChaserSideFree()
    {
        return (m_FreePlaceChaser[(int)EFreePlace.TopRight] || m_FreePlaceChaser[(int)EFreePlace.MiddleRight] || m_FreePlaceChaser[(int)EFreePlace.BottomRight]);
    }

    /// <summary>
    /// A top slot counts as free on either side for a random path, but only on the configured side
    /// for a fixed Left or Right path; any other path returns false. Example: a fixed Left path
    /// with TopLeft taken and TopRight free returns false. The middle and bottom checks below
    /// follow the same rule.
    /// </summary>
    private bool IsTopChaserPlaceFree()
    {
        int index = (int)EHazardZonePhase.Chaser;

        if (m_Path[index] == ELevelPath.Rand)
        {
            if (m_FreePlaceChaser[(int)EFreePlace.TopLeft] || m_FreePlaceChaser[(int)EFreePlace.TopRight])
            {
                return true;
            }
        }
        else if ((m_FreePlaceChaser[(int)EFreePlace.TopLeft] && m_Path[index] == ELevelPath.Left) || (m_FreePlaceChaser[(int)EFreePlace.TopRight] && m_Path[index] == ELevelPath.Right))
        {
            return true;
        }

        return false;
    }

    private bool IsMiddleChaserPlaceFree()
    {
        int index = (int)EHazardZonePhase.Chaser;

        if (m_Path[index] == ELevelPath.Rand)
        {
            if (m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] || m_FreePlaceChaser[(int)EFreePlace.MiddleRight])
            {
                return true;
            }
        }
        else if ((m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] && m_Path[index] == ELevelPath.Left) || (m_FreePlaceChaser[(int)EFreePlace.MiddleRight] && m_Path[index] == ELevelPath.Right))
        {
            return true;
        }

        return false;
    }

    private bool IsBottomChaserPlaceFree()
    {
        int index = (int)EHazardZonePhase.Chaser;

        if (m_Path[index] == ELevelPath.Rand)
        {
            if (m_FreePlaceChaser[(int)EFreePlace.BottomLeft] || m_FreePlaceChaser[(int)EFreePlace.BottomRight])
            {
                return true;
            }
        }
        else if ((m_FreePlaceChaser[(int)EFreePlace.BottomLeft] && m_Path[index] == ELevelPath.Left) || (m_FreePlaceChaser[(int)EFreePlace.BottomRight] && m_Path[index] == ELevelPath.Right))
        {
            return true;
        }

        return false;
    }

    //interceptors
    private void ShowInterceptorWarning(EHazardZonePhase type)
    {
		// Warns on the interceptor's curve side for the full interval that SetTimer just set; it
		// is skipped in promo mode and once the player has been killed.
		if (Tuner.PromoMode)
		{
			return;
		}
        if (Game.PlayerManager.PlayerKilled) return;
        
        int index = (int)type;
        switch (m_NextInterceptorSide)
        {
            case EInterceptorCurveSide.Left:
                Game.SideWarningManager.ShowWarning(ESideWarningPosition.Left, m_SpawnTimer[index]);
                break;

            case EInterceptorCurveSide.Right:
                Game.SideWarningManager.ShowWarning(ESideWarningPosition.Right, m_SpawnTimer[index]);
                break;
        }
    }

    /// <summary>
    /// Chooses the next interceptor's lane slot and curve side. A random path takes a free slot
    /// through GetFreeInterceptorPosition, which also marks it Taken. A fixed path maps straight to
    /// its slot without touching the occupancy table. The curve side is an even coin flip.
    /// </summary>
    private void SetNextInterceptorValues(EHazardZonePhase type)
    {
        int index = (int)type;
        if (m_Path[index] == ELevelPath.Rand)
        {
            m_NextInterceptorPosition = GetFreeInterceptorPosition(type);
        }
        else
        {
            switch (m_Path[index])
            {
                case ELevelPath.Left:
                    m_NextInterceptorPosition = EInterceptorPosition.Left;
                    break;
                case ELevelPath.Middle:
                    m_NextInterceptorPosition = EInterceptorPosition.Middle;
                    break;
                case ELevelPath.Right:
                    m_NextInterceptorPosition = EInterceptorPosition.Right;
                    break;
            }
        }
        if (Random.Range(1, 3) == 1)
        {
            m_NextInterceptorSide = EInterceptorCurveSide.Left;
        }
        else
        {
            m_NextInterceptorSide = EInterceptorCurveSide.Right;
        }
    }

    /// <summary>
    /// Marks the slot for the given position Free again.
    /// </summary>
    private void SetFreeInterceptorPosition(EInterceptorPosition position)
    {
        int index = (int)position;
        m_OccupiedInterceptorPosition[index] = EInterceptorPosition.Free;
    }

    /// <summary>
    /// Returns a slot for the next interceptor and marks it Taken. A free slot that matches a fixed
    /// Left, Middle or Right path is taken at once. Otherwise every free slot goes into the scratch
    /// list and one is picked evenly. With no free slot it returns Taken, which makes Generate skip
    /// the spawn.
    /// </summary>
    private EInterceptorPosition GetFreeInterceptorPosition(EHazardZonePhase type)
    {
        int index = (int)type;
        m_TempInterceptorPositions.Clear();

        for (int i = 0; i < m_OccupiedInterceptorPosition.Length; i++)
        {
            EInterceptorPosition occupation = m_OccupiedInterceptorPosition[i];
            if (occupation == EInterceptorPosition.Free)
            {
                // Slot index and position value coincide, so index i stands for position
                // (EInterceptorPosition)i.
                EInterceptorPosition position = (EInterceptorPosition)i;
                if ((m_Path[index] == ELevelPath.Left && position == EInterceptorPosition.Left)
                    || (m_Path[index] == ELevelPath.Middle && position == EInterceptorPosition.Middle)
                    || (m_Path[index] == ELevelPath.Right && position == EInterceptorPosition.Right))
                {
                    m_OccupiedInterceptorPosition[i] = EInterceptorPosition.Taken;
                    return position;
                }

                m_TempInterceptorPositions.Add(position);
            }
        }

        if (m_TempInterceptorPositions.Count > 0)
        {
            int randomIndex = Random.Range(0, m_TempInterceptorPositions.Count);
            EInterceptorPosition position = m_TempInterceptorPositions[randomIndex];
            m_OccupiedInterceptorPosition[(int)position] = EInterceptorPosition.Taken;
            return position;
        }

        return EInterceptorPosition.Taken;
    }

    private void ResetOccupiedInterceptorPositions()
    {
        for (int i = 0; i < m_OccupiedInterceptorPosition.Length; i++)
        {
            m_OccupiedInterceptorPosition[i] = EInterceptorPosition.Free;
        }
    }

    //front train
    public bool IsFronTrainTokenAlive(Train ignoredTrain, uint token)
    {
        // True while any listed front-train part other than ignoredTrain still carries the token;
        // a null ignoredTrain checks every part.
        for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
        {
            if (ignoredTrain == null || (ignoredTrain != null && m_ActiveFrontTrains[i] != ignoredTrain))
            {
                if (m_ActiveFrontTrains[i].TrainToken == token) return true;
            }
        }

        return false;
    }

    private void SetNextFrontTrainPath()
    {
        // On a random path the first train may use any of the three lanes. After that, the next
        // lane is drawn evenly from the two lanes other than the previous one; for example, after
        // Middle it is Left or Right. A fixed path is used as is.
        int index = (int)EHazardZonePhase.TrainFront;
        if (m_Path[index] == ELevelPath.Rand)
        {
            if (m_NextFrontTrainPath == ELevelPath.Count)
            {
                m_NextFrontTrainPath = (ELevelPath)Random.Range(0, 3);
            }
            else
            {
                m_AvailableFrontTrainPaths.Clear();

                switch (m_NextFrontTrainPath)
                {
                    case ELevelPath.Middle:
                        m_AvailableFrontTrainPaths.Add(ELevelPath.Left);
                        m_AvailableFrontTrainPaths.Add(ELevelPath.Right);
                        break;
                    case ELevelPath.Left:
                        m_AvailableFrontTrainPaths.Add(ELevelPath.Right);
                        m_AvailableFrontTrainPaths.Add(ELevelPath.Middle);
                        break;
                    case ELevelPath.Right:
                        m_AvailableFrontTrainPaths.Add(ELevelPath.Left);
                        m_AvailableFrontTrainPaths.Add(ELevelPath.Middle);
                        break;
                }

                int randomIndex = Random.Range(0, m_AvailableFrontTrainPaths.Count);
                m_NextFrontTrainPath = m_AvailableFrontTrainPaths[randomIndex];
            }
        }
        else
        {
            m_NextFrontTrainPath = m_Path[index];
        }
    }

    //back train
    public bool IsBackTrainTokenAlive(Train ignoredTrain, uint token)
    {
        // Same check as IsFronTrainTokenAlive, over the back-train list.
        for (int i = 0; i < m_ActiveBackTrains.Count; i++)
        {
            if (ignoredTrain == null || (ignoredTrain != null && m_ActiveBackTrains[i] != ignoredTrain))
            {
                if (m_ActiveBackTrains[i].TrainToken == token) return true;
            }
        }

        return false;
    }

    private void SetNextBackTrainPath()
    {
        // Same lane rule as SetNextFrontTrainPath: on a random path, after Left, Middle or Right
        // the next back train takes one of the other two lanes.
        int index = (int)EHazardZonePhase.TrainBack;
        if (m_Path[index] == ELevelPath.Rand)
        {
            if (m_NextBackTrainPath == ELevelPath.Count)
            {
                m_NextBackTrainPath = (ELevelPath)Random.Range(0, 3);
            }
            else
            {
                m_AvailableBackTrainPaths.Clear();

                switch (m_NextBackTrainPath)
                {
                    case ELevelPath.Middle:
                        m_AvailableBackTrainPaths.Add(ELevelPath.Left);
                        m_AvailableBackTrainPaths.Add(ELevelPath.Right);
                        break;
                    case ELevelPath.Left:
                        m_AvailableBackTrainPaths.Add(ELevelPath.Right);
                        m_AvailableBackTrainPaths.Add(ELevelPath.Middle);
                        break;
                    case ELevelPath.Right:
                        m_AvailableBackTrainPaths.Add(ELevelPath.Left);
                        m_AvailableBackTrainPaths.Add(ELevelPath.Middle);
                        break;
                }

                int randomIndex = Random.Range(0, m_AvailableBackTrainPaths.Count);
                m_NextBackTrainPath = m_AvailableBackTrainPaths[randomIndex];
            }
        }
        else
        {
            m_NextBackTrainPath = m_Path[index];
        }
    }

    //pillars
    public bool IsValidPillarToSlice(ObstacleScript script)
    {
        // Only the oldest active pillar, the first in the list, may be sliced, and only while it
        // is not already set to auto-destroy. A script that is not a Pillar fails the Unity object
        // test, as does a destroyed one.
        Pillar pillar = script as Pillar;
        if (pillar && m_ActivePillars.Count > 0 && m_ActivePillars[0] == pillar && !pillar.AutoDestroy)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// ReturnAll returns these along with the active pillars.
    /// </summary>
    public void AddSlicedPillar(Pillar pillar)
    {
        m_SlicedPillars.Add(pillar);
    }

    //tutorial
    public void GenerateTutorialPillar()
    {
        // Fetches a pillar for the player's current path and spawns it at once, outside any
        // generator timing.
        ELevelPath path = Game.PlayerManager.Player.CurrentPath;
        Generate(EHazardZonePhase.Pillar, path);
    }

    //roadblocks
    private void SetNextRoadBlockPath()
    {
        // On a random path the next roadblock moves at most one lane from the last. After Left it
        // is Left or Middle, after Right it is Right or Middle, and after Middle, or at the start,
        // it may be any lane. A fixed path is used as is.
        int index = (int)EHazardZonePhase.RoadBlock;

        m_TempRoadBlockPaths.Clear();

        if (m_Path[index] == ELevelPath.Rand)
        {
            switch (m_NextRoadBlockPath)
            {
                case ELevelPath.Middle:
                case ELevelPath.Count:
                    m_TempRoadBlockPaths.Add(ELevelPath.Left);
                    m_TempRoadBlockPaths.Add(ELevelPath.Middle);
                    m_TempRoadBlockPaths.Add(ELevelPath.Right);
                    break;
                case ELevelPath.Left:
                    m_TempRoadBlockPaths.Add(ELevelPath.Left);
                    m_TempRoadBlockPaths.Add(ELevelPath.Middle);
                    break;
                case ELevelPath.Right:
                    m_TempRoadBlockPaths.Add(ELevelPath.Right);
                    m_TempRoadBlockPaths.Add(ELevelPath.Middle);
                    break;
            }

            int randomIndex = Random.Range(0, m_TempRoadBlockPaths.Count);
            m_NextRoadBlockPath = m_TempRoadBlockPaths[randomIndex];
        }
        else
        {
            m_NextRoadBlockPath = m_Path[index];
        }
    }
}
