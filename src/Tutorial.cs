/*
 * Runs the tutorial as a state machine over ETutorialStep. Activate starts it at WelcomeText when
 * SaveManager reports tutorial mode. Each Update outside game entering and exiting calls
 * UpdateTutorialState, which watches text stripes, countdowns and the z positions of orbs, cars,
 * trains and pillars to decide when to advance. Every change of step goes through SwitchStep,
 * which runs the new step's entry actions (spawning obstacles, slowing or speeding the game,
 * showing hint stripes or cheering with fireworks) before recording the step. Gameplay code moves
 * player-driven steps on through LaneChange, ShootCar, DestroyCar and SwipeGate, and asks
 * IsAllowedLane and IsAllowedDodgeSound what the current step permits. On failure, GameOver stores
 * a spawn step to retry, and the GameOver step returns there after a short wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour {

	/// <summary>
	/// Seconds waited in the GameOver, CarDestroyed and GateExplosion steps before moving on.
	/// </summary>
	private const float GAME_OVER_WAIT  = 1.0f;

    /// <summary>
    /// A spawned object whose z position is at or below its distance here triggers the matching
    /// hint step and the tutorial slow-down.
    /// </summary>
    private const float ORBS_SLOWDOWN_DISTANCE      = 150.0f;
    private const float CAR_SLOWDOWN_DISTANCE       = 260.0f;
    private const float TRAIN_SLOWDOWN_DISTANCE     = 160.0f;
    private const float PILLAR_SLOWDOWN_DISTANCE    = 400.0f;

    [SerializeField]
    private TextStripe      stripeTitle;
    [SerializeField]
    private TextStripe		stripeEnding;
    [SerializeField]
    private TextStripe      stripeOrbs;
    [SerializeField]
    private TextStripe      stripeCar;
    [SerializeField]
    private TextStripe      stripeTrain;
    [SerializeField]
    private TextStripe      stripeGate;
    [SerializeField]
    private TextStripe[]    stripeCheering;

    [SerializeField]
    private Camera          orthoCamera;

    private ETutorialStep   m_TutorialStep;
    /// <summary>
    /// Holds the step to restart from after the GameOver wait. It is set either by GameOver or by a
    /// hint step that let its obstacle pass.
    /// </summary>
    private ETutorialStep   m_PreviousStep;
    /// <summary>
    /// A countdown in seconds shared by every timed step: SwitchStep loads it on entry and
    /// UpdateTutorialState decrements it each frame.
    /// </summary>
    private float           m_PauseTimer;
    private bool            m_Active;
	private bool			m_Init = true;

    public bool Active { get { return m_Active; } set { m_Active = value; } }
    public ETutorialStep TutorialStep { get { return m_TutorialStep; } }

	public void Init() 
	{
		// m_Init starts true, so the stripes are prepared only once and later calls to Init do
		// nothing.
		if (m_Init) 
		{
			stripeTitle.Prepare ();
            stripeEnding.Prepare();
            stripeOrbs.Prepare ();
			stripeCar.Prepare ();
			stripeTrain.Prepare ();
			stripeGate.Prepare();
			for( int i = 0; i < stripeCheering.Length; ++i) 
			{
				stripeCheering [i].Prepare ();
			}

			m_Init = false;
		}
	}
		
    /// <summary>
    /// Outside tutorial mode the component stays inactive, so Update never advances any step.
    /// </summary>
    public void Activate()
    {
        if (SaveManager.IsTutorial())
        {
            m_Active = true;
			SwitchStep (ETutorialStep.WelcomeText);
        }
        else
        {
            m_Active = false;
        }
    }

    private void Update()
    {
        // The state machine is frozen while the game is entering or exiting, so countdowns and
        // position checks only run during play.
        if (m_Active && !Game.Entering && !Game.Exiting)
        {
            UpdateTutorialState();
        }
    }

    /// <summary>
    /// Only TrainDodge allows the dodge sound, the step whose entry already plays the dodge whoosh.
    /// </summary>
    public bool IsAllowedDodgeSound()
    {
        switch (m_TutorialStep)
        {
            case ETutorialStep.TrainDodge:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Each hint step allows only the lanes that resolve it. Left works for the first orb line and
    /// Middle for the second, where OrbRightSpawn placed its orbs. Middle or Right works for
    /// dodging the train. Every other step allows no lane.
    /// </summary>
    public bool IsAllowedLane(ELevelPath path)
    {
        switch (m_TutorialStep)
        {
            case ETutorialStep.OrbLeftHint:
                return (path == ELevelPath.Left);
            case ETutorialStep.OrbRightHint:
                return (path == ELevelPath.Middle);
            case ETutorialStep.TrainHint:
                return (path == ELevelPath.Middle || path == ELevelPath.Right);
        }

        return false;
    }

    /// <summary>
    /// Advances a hint step to its follow-up when the player changes lane; in any other step a lane
    /// change does nothing.
    /// </summary>
    public void LaneChange()
    {
        switch (m_TutorialStep)
        {
            case ETutorialStep.OrbLeftHint:
                SwitchStep(ETutorialStep.OrbLeftCollect);
                break;
            case ETutorialStep.OrbRightHint:
                SwitchStep(ETutorialStep.OrbRightCollect);
                break;
            case ETutorialStep.TrainHint:
                SwitchStep(ETutorialStep.TrainDodge);
                break;
        }
    }

    /// <summary>
    /// ShootCar, DestroyCar and SwipeGate switch step without checking which step is current.
    /// </summary>
    public void ShootCar()
    {
        SwitchStep(ETutorialStep.CarShoot);
    }

    public void DestroyCar()
    {
        SwitchStep(ETutorialStep.CarDestroyed);
    }

    public void SwipeGate()
    {
        SwitchStep(ETutorialStep.GateExplosion);
    }

    public void GameOver()
    {
        // Maps the step the player failed in to the spawn step to replay. Steps not listed,
        // including Invalid after a missed hint, keep the m_PreviousStep stored earlier.
        switch (m_TutorialStep)
        {
            case ETutorialStep.CarHint:
            case ETutorialStep.CarShoot:
                m_PreviousStep = ETutorialStep.CarSpawn;
                break;
            case ETutorialStep.TrainHint:
            case ETutorialStep.TrainDodge:
                m_PreviousStep = ETutorialStep.TrainSpawn;
                break;
            case ETutorialStep.GateHint:
            case ETutorialStep.GateExplosion:
                m_PreviousStep = ETutorialStep.GateSpawn;
                break;
        }

        if (Game.SoundManager.IsPlayingMusicMain)
        {
            Game.SoundManager.SetFadeOutMain(EMusicFadeTime.Fast);
        }

        // Entering GameOver hides all stripes and loads GAME_OVER_WAIT, which the GameOver case in
        // UpdateTutorialState counts down.
        SwitchStep(ETutorialStep.GameOver);
    }

    private void UpdateTutorialState()
    {
        switch (m_TutorialStep)
        {
            case ETutorialStep.WelcomeText:
                if (!stripeTitle.IsShowing())
                {
                    SwitchStep(ETutorialStep.OrbLeftSpawn);
                }
                break;
            // Once the ending stripe is gone, the tutorial either returns to the main menu when
            // Game.TutorialSegment is set, or hands over to the Kaiku swoop before regular play
            // resumes.
            case ETutorialStep.EndingText:
                if (!IsStripeShown())
                {
                    if (Game.TutorialSegment)
                    {
                        // Setting the step directly rather than through SwitchStep skips its
                        // guides, stripe and speed actions. Invalid has no case in this switch, so
                        // the machine stops here.
                        m_TutorialStep = ETutorialStep.Invalid;
                        Game.TutorialSegment = false;

                        Game.SoundManager.SetFadeOutMain(EMusicFadeTime.Normal);
                        Game.Instance.GoToMainMenu();
                    }
                    else
                    {
                        SwitchStep(ETutorialStep.KaikuSwoop);
                    }
                }
                break;
            case ETutorialStep.KaikuSwoop:
                m_PauseTimer -= Time.deltaTime;
                if (m_PauseTimer <= 0.0f)
                {
                    // After the swoop wait the tutorial ends for good: the save flag is cleared,
                    // the component deactivates, and level music and speed are restored.
                    m_TutorialStep = ETutorialStep.Invalid;

                    m_Active = false;
                    SaveManager.DisableTutorial();
                    Game.TutorialSegment = false;

                    Game.SoundManager.ResumeLevelMusic(true);
                    Game.Level.SetTutorialBreakSpeed();
                }
                break;
            case ETutorialStep.OrbLeftSpawn:
                {
                    // The first active orb to reach the slow-down distance starts the hint. The
                    // inner break leaves the loop so SwitchStep runs only once.
                    List<Orb> orbs = Game.OrbManager.ActiveOrbs;
                    foreach (Orb orb in orbs)
                    {
                        if (orb.MyTransform.position.z <= ORBS_SLOWDOWN_DISTANCE)
                        {
                            SwitchStep(ETutorialStep.OrbLeftHint);
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.OrbLeftHint:
                {
                    List<Orb> orbs = Game.OrbManager.ActiveOrbs;
                    foreach (Orb orb in orbs)
                    {
                        // An orb at z 20 or below means the player did not change lane in time.
                        // The fail step then waits for the orbs to clear and respawns the line.
                        if (orb.MyTransform.position.z <= 20.0f)
                        {
                            SwitchStep(ETutorialStep.OrbLeftFail);
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.OrbLeftFail:
                {
                    List<Orb> orbs = Game.OrbManager.ActiveOrbs;
                    // An empty list means the missed orbs have left, so the same orb line is
                    // generated again.
                    if (orbs.Count == 0)
                    {
                        SwitchStep(ETutorialStep.OrbLeftSpawn);
                    }
                }
                break;
            case ETutorialStep.OrbLeftCollect:
                {
                    List<Orb> orbs = Game.OrbManager.ActiveOrbs;
                    // With the lane changed, the step completes once ActiveOrbs is empty.
                    if (orbs.Count == 0)
                    {
                        SwitchStep(ETutorialStep.OrbLeftComplete);
                    }
                }
                break;
            case ETutorialStep.OrbLeftComplete:
                // Each Complete step waits for the cheering stripe and the fireworks started by
                // SwitchStep to finish before moving to the next lesson.
                if (!IsStripeShown() && !Game.Fireworks.Active)
                {
                    SwitchStep(ETutorialStep.OrbRightSpawn);
                }
                break;
            case ETutorialStep.OrbRightSpawn:
                {
                    List<Orb> orbs = Game.OrbManager.ActiveOrbs;
                    foreach (Orb orb in orbs)
                    {
                        if (orb.MyTransform.position.z <= ORBS_SLOWDOWN_DISTANCE)
                        {
                            SwitchStep(ETutorialStep.OrbRightHint);
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.OrbRightHint:
                {
                    List<Orb> orbs = Game.OrbManager.ActiveOrbs;
                    foreach (Orb orb in orbs)
                    {
                        if (orb.MyTransform.position.z <= 20.0f)
                        {
                            SwitchStep(ETutorialStep.OrbRightFail);
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.OrbRightFail:
                {
                    List<Orb> orbs = Game.OrbManager.ActiveOrbs;
                    if (orbs.Count == 0)
                    {
                        SwitchStep(ETutorialStep.OrbRightSpawn);
                    }
                }
                break;
            case ETutorialStep.OrbRightCollect:
                {
                    List<Orb> orbs = Game.OrbManager.ActiveOrbs;
                    if (orbs.Count == 0)
                    {
                        SwitchStep(ETutorialStep.OrbRightComplete);
                    }
                }
                break;
            case ETutorialStep.OrbRightComplete:
                if (!IsStripeShown() && !Game.Fireworks.Active)
                {
                    SwitchStep(ETutorialStep.CarSpawn);
                }
                break;
            case ETutorialStep.CarSpawn:
                {
                    List<Car> cars = Game.EnemyManager.ActiveCars;
                    foreach (Car car in cars)
                    {
                        if (car.MyTransform.position.z <= CAR_SLOWDOWN_DISTANCE)
                        {
                            SwitchStep(ETutorialStep.CarHint);
                            // This call runs after SwitchStep, so it follows the generic guide
                            // call that SwitchStep makes for CarHint.
                            MotionGuides.ShowTapWithTargetGuide(car.MyTransform);
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.CarHint:
                {
                    List<Car> cars = Game.EnemyManager.ActiveCars;
                    foreach (Car car in cars)
                    {
                        // The car reached z 60 while still in CarHint, so ShootCar was not called.
                        // Invalid restores speed and hides the stripes. m_PreviousStep is set here
                        // because GameOver has no mapping for Invalid.
                        if (car.MyTransform.position.z <= 60.0f)
                        {
                            SwitchStep(ETutorialStep.Invalid);
                            m_PreviousStep = ETutorialStep.CarSpawn;
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.CarDestroyed:
                // A short pause after the car is destroyed, before cheering; m_PauseTimer was
                // loaded with GAME_OVER_WAIT on entry.
                m_PauseTimer -= Time.deltaTime;
                if (m_PauseTimer <= 0.0f)
                {
                    SwitchStep(ETutorialStep.CarComplete);
                }
                break;
            case ETutorialStep.CarComplete:
                if (!IsStripeShown() && !Game.Fireworks.Active)
                {
                    SwitchStep(ETutorialStep.TrainSpawn);
                }
                break;
            case ETutorialStep.TrainSpawn:
                {
                    // Only front trains count for the train lesson; one at or below
                    // TRAIN_SLOWDOWN_DISTANCE starts the hint.
                    List<Train> trains = Game.EnemyManager.ActiveFrontTrains;
                    foreach (Train train in trains)
                    {
                        if (train.MyTransform.position.z <= TRAIN_SLOWDOWN_DISTANCE)
                        {
                            SwitchStep(ETutorialStep.TrainHint);
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.TrainHint:
                {
                    List<Train> trains = Game.EnemyManager.ActiveFrontTrains;
                    foreach (Train train in trains)
                    {
                        if (train.MyTransform.position.z <= 30.0f)
                        {
                            SwitchStep(ETutorialStep.Invalid);
                            m_PreviousStep = ETutorialStep.TrainSpawn;
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.TrainDodge:
                {
                    List<Train> trains = Game.EnemyManager.ActiveFrontTrains;
                    // The dodge finishes once no front train remains active.
                    if (trains.Count == 0)
                    {
                        SwitchStep(ETutorialStep.TrainComplete);
                    }
                }
                break;
            case ETutorialStep.TrainComplete:
                if (!IsStripeShown() && !Game.Fireworks.Active)
                {
                    SwitchStep(ETutorialStep.GateSpawn);
                }
                break;
            case ETutorialStep.GateSpawn:
                {
                    // The gate lesson keys on pillars, which GenerateTutorialPillar creates on
                    // GateSpawn entry.
                    List<Pillar> pillars = Game.EnemyManager.ActivePillars;
                    foreach (Pillar pillar in pillars)
                    {
                        if (pillar.MyTransform.position.z <= PILLAR_SLOWDOWN_DISTANCE)
                        {
                            SwitchStep(ETutorialStep.GateHint);
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.GateHint:
                {
                    List<Pillar> pillars = Game.EnemyManager.ActivePillars;
                    foreach (Pillar pillar in pillars)
                    {
                        // A pillar reaching z 100 without a swipe fails the gate hint the same way
                        // as the car and train hints.
                        if (pillar.MyTransform.position.z <= 100.0f)
                        {
                            SwitchStep(ETutorialStep.Invalid);
                            m_PreviousStep = ETutorialStep.GateSpawn;
                            break;
                        }
                    }
                }
                break;
            case ETutorialStep.GateExplosion:
                m_PauseTimer -= Time.deltaTime;
                if (m_PauseTimer <= 0.0f)
                {
                    SwitchStep(ETutorialStep.GateComplete);
                }
                break;
            case ETutorialStep.GateComplete:
                if (!IsStripeShown() && !Game.Fireworks.Active)
                {
                    SwitchStep(ETutorialStep.EndingText);
                }
                break;
            case ETutorialStep.GameOver:
                // After the wait, the player and HUD come back, music and tutorial level settings
                // are restored, and the stored spawn step replays its lesson.
                m_PauseTimer -= Time.deltaTime;
                if (m_PauseTimer <= 0.0f)
                {
                    Game.PlayerManager.GeneratePlayer = true;
                    Game.PlayerManager.ShowHud(true, false);

                    Game.SoundManager.ResumeLevelMusic(true);
                    Game.Level.SetTutorial();
                    SwitchStep(m_PreviousStep);
                }
                break;
        }
    }

    private void SwitchStep(ETutorialStep nextStep)
    {
        // Guides are updated for every target step, including Invalid and GameOver, before the
        // step's own entry actions run.
        MotionGuides.ShowTutorialGuides(nextStep);

        switch (nextStep)
        {
            case ETutorialStep.Invalid:
                HideStripes();
                // This only undoes a tutorial slow-down; any other active speed shift is left in
                // place.
                if (Game.SpeedManager.SpeedShiftType == ESpeedShift.TutorialSlowDown)
                {
                    Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSpeedUp);
                }
                break;
            case ETutorialStep.GameOver:
                HideStripes();
                m_PauseTimer = GAME_OVER_WAIT;
                break;

            case ETutorialStep.WelcomeText:
                    stripeTitle.ShowStripe();
                break;
            case ETutorialStep.EndingText:
                    stripeEnding.ShowStripe();
                break;

            case ETutorialStep.KaikuSwoop:
                // The wait length comes from Tuner and is counted down in the KaikuSwoop case of
                // UpdateTutorialState.
                Game.KaikuManager.KaikuQueen.SetTutorialSwoop();
                m_PauseTimer = Tuner.TutorialEndWaitTime;
                break;

            case ETutorialStep.OrbLeftSpawn:
                // This step is entered first from WelcomeText and again from OrbLeftFail, so each
                // retry spawns a fresh line of five orbs.
                Game.OrbManager.GenerateOrbLine(ELevelPath.Left, 5);
                stripeOrbs.HideStripe();
                break;
            case ETutorialStep.OrbLeftHint:
                Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSlowDown);
                stripeOrbs.ShowStripe();
                break;
            case ETutorialStep.OrbLeftFail:
            case ETutorialStep.OrbLeftCollect:
            case ETutorialStep.OrbRightFail:
            case ETutorialStep.OrbRightCollect:
                // Failing and succeeding both drop the slow-down and the hint stripe; only the
                // recorded step differs.
                Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSpeedUp);
                stripeOrbs.HideStripe();
                break;
            case ETutorialStep.OrbRightSpawn:
                Game.OrbManager.GenerateOrbLine(ELevelPath.Middle, 5);
                stripeOrbs.HideStripe();
                break;
            case ETutorialStep.OrbRightHint:
                Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSlowDown);
                stripeOrbs.ShowStripe();
                break;
            case ETutorialStep.CarSpawn:
                // Enables the car hazard phase in the middle lane at the middle depth layer.
                Game.EnemyManager.Enable(false, EHazardZonePhase.Car, ELevelPath.Middle, ELevelDepth.MiddleLayer, 1, 1, 1, 0, -1);
                break;
            case ETutorialStep.CarHint:
                Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSlowDown);
                stripeCar.ShowStripe();
                break;
            case ETutorialStep.CarShoot:
                Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSpeedUp);
                stripeCar.HideStripe();
                break;
            case ETutorialStep.CarDestroyed:
                m_PauseTimer = GAME_OVER_WAIT;
                break;
            case ETutorialStep.TrainSpawn:
                // Uses the same call pattern as CarSpawn, but enables the front-train phase
                // instead.
                Game.EnemyManager.Enable(false, EHazardZonePhase.TrainFront, ELevelPath.Middle, ELevelDepth.MiddleLayer, 1, 6, 1, 0, -1);
                break;
            case ETutorialStep.TrainHint:
                Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSlowDown);
                stripeTrain.ShowStripe();
                break;
            case ETutorialStep.TrainDodge:
                Game.SoundManager.PlayDodgeWhoosh();
                Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSpeedUp);
                stripeTrain.HideStripe();
                break;
            case ETutorialStep.GateSpawn:
                Game.EnemyManager.GenerateTutorialPillar();
                break;
            case ETutorialStep.GateHint:
                Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSlowDown);
                stripeGate.ShowStripe();
                break;
            case ETutorialStep.GateExplosion:
                Game.SpeedManager.SetSpeedShift(ESpeedShift.TutorialSpeedUp);
                stripeGate.HideStripe();
                m_PauseTimer = GAME_OVER_WAIT;
                break;
            case ETutorialStep.OrbLeftComplete:
            case ETutorialStep.OrbRightComplete:
            case ETutorialStep.CarComplete:
            case ETutorialStep.TrainComplete:
            case ETutorialStep.GateComplete:
                // Random.Range with integers excludes its maximum. The index therefore covers
                // every cheering stripe, and the firework count is 5 to 8.
                int index = UnityEngine.Random.Range(0, stripeCheering.Length);
                stripeCheering[index].ShowStripe();
                int fireworks = UnityEngine.Random.Range(5, 9);
                Game.Fireworks.Activate(fireworks, 0.05f, 0.4f, true);
                // Only after the train lesson is the player moved back to the center lane before
                // the gate lesson.
                if (nextStep == ETutorialStep.TrainComplete)
                {
                    Game.PlayerManager.Player.MoveToCenterLane(true);
                }
                break;
        }

        // The step is recorded last, so callers and the next UpdateTutorialState see it only after
        // its entry actions have run.
        m_TutorialStep = nextStep;
    }

    /// <summary>
    /// Returns true while any stripe is visible, including the cheering ones; the Complete and
    /// EndingText steps wait on it.
    /// </summary>
    private bool IsStripeShown()
    {
        if (stripeTitle.IsShowing())
            return true;
        if (stripeEnding.IsShowing())
            return true;
        if (stripeOrbs.IsShowing())
            return true;
        if (stripeCar.IsShowing())
            return true;
        if (stripeTrain.IsShowing())
            return true;
        if (stripeGate.IsShowing())
            return true;
        for( int x = 0; x < stripeCheering.Length; ++x) 
		{
			if (stripeCheering [x].IsShowing()) 
				return true;
		}

        return false;
    }

    /// <summary>
    /// Checks IsShowing first, so HideStripe is called only on stripes that are currently visible.
    /// </summary>
    private void HideStripes()
    {
        if (stripeTitle.IsShowing())
            stripeTitle.HideStripe();
        if (stripeEnding.IsShowing())
            stripeEnding.HideStripe();
        if (stripeOrbs.IsShowing())
            stripeOrbs.HideStripe();
        if (stripeCar.IsShowing())
            stripeCar.HideStripe();
        if (stripeTrain.IsShowing())
            stripeTrain.HideStripe();
        if (stripeGate.IsShowing())
            stripeGate.HideStripe();

        for (int i = 0; i < stripeCheering.Length; ++i)
        {
            if (stripeCheering[i].IsShowing())
                stripeCheering[i].HideStripe();
        }
    }
}
