using UnityEngine;
using System;

/// <summary>
/// One engine or cargo part of a train, linked to its neighbours through the previous/next
/// references. ReverseTrain marks a back train that approaches from behind and descends out of
/// view.
/// </summary>
public class Train : LineObstacle
{
    // Public variables
    //-----------------------------------------

    [SerializeField]
    private AnimationCurve descendCurve;

    [SerializeField]
    private ETrainPart trainPart;

    [SerializeField]
    private float engineToCargoMargin;

    [SerializeField]
    private float cargoToCargoMargin;

    [SerializeField]
    private float posMarginY;

    [SerializeField]
    private float descendTime;

    [SerializeField]
    private float descendStartTimeReverse;

    [SerializeField]
    private float reverseTrainGoalY;

    // Private variables
    //-----------------------------------------

    // Descend margin for each piece
    private float m_DescendStartTimer;
    private float m_DescendTimer;
    private float m_CurveTimeY;
    private float m_CargoMarginToCar;
    /// <summary>
    /// This is the local z a back-train cargo must reach before it starts descending. It is
    /// measured once, after the descend timer expires.
    /// </summary>
    private float m_ReverseDescendStartPosZ;
    private Vector3 m_DescendMarginStart;
    private Vector3 m_DescendMarginGoal;
    private Vector3 m_DescendMarginCurrent;

    // Variables to make the descend work
    private bool m_ReverseTrain;
    private bool m_ReverseDescend;
    private bool m_MeasureToReverseDescend;
    private bool m_PassByShake;
    private bool m_PassBySound;

    // Variables to get previous and next piece
    private Train m_PreviousTrainPart;
    private Train m_NextTrainPart;
    private bool m_HasPreviousPart;
    private bool m_HasNextPart;

    // The train number this train part belongs to
    private uint m_TrainToken;

    // Train length in trail parts
    private int m_TrainLength;

    // The index of the trail this part belongs to
    private int m_PartIndex;

    // Constants
    //-----------------------------------------

    private static float TRAIN_DISTANCE_SHAKE_CAMERA = 50;

    /// <summary>
    /// A front train's sound can only start between z 175 and 87.5 (half of 175). A back train's
    /// sound can only start between z -50 and 0.
    /// </summary>
    private static float FRONT_TRAIN_PASSING_SOUND_DISTANCE = 175;
    private static float BACK_TRAIN_PASSING_SOUND_DISTANCE = -50;

    private static float ROTATION_TURN_RATE = 20.0f;

    /// <summary>
    /// Starting offsets of the first cargo's descend. They lerp to zero over descendTime.
    /// </summary>
    private static float CAR_TO_CARGO_DESCEND_MARGIN_Y = 13;
    private static float CAR_TO_CARGO_DESCEND_MARGIN_Z = -9.5f;

    private static float CARGO_TO_CARGO_DESCEND_MARGIN_Y = 33.57f;
    private static float CARGO_TO_CARGO_DESCEND_MARGIN_Z = -20.2f;

    // Property
    //---------------------------------------------------

    public ETrainPart TrainPart
    {
        // Gets
        get { return this.trainPart; }

        // Sets
        set
        {
            this.trainPart = value;
        }
    }

    public bool ReverseTrain
    {
        // Gets
        get { return this.m_ReverseTrain; }

        // Sets
        set { this.m_ReverseTrain = value; }
    }

    public bool ReverseDescend
    {
        // Gets
        get { return this.m_ReverseDescend; }
    }

    public bool HasPreviousPart
    {
        // Gets
        get { return this.m_HasPreviousPart; }
    }

    public Train PreviousTrainPart
    {
        // Gets
        get { return this.m_PreviousTrainPart; }

        // Sets
        set
        {
            // Activate clears this flag, so neighbour links must be set after Activate or they are
            // ignored.
            this.m_PreviousTrainPart = value;
            this.m_HasPreviousPart = true;
        }
    }

    public Train NextTrainPart
    {
        // Sets
        set
        {
            this.m_NextTrainPart = value;
            this.m_HasNextPart = true;
        }
    }

    public uint TrainToken
    {
        // Gets
        get { return this.m_TrainToken; }

        // Sets
        set
        {
            this.m_TrainToken = value;
        }
    }

    public int TrainLength
    {
        // Sets
        set
        {
            this.m_TrainLength = value;
        }
    }

    public int PartIndex
    {
        // Sets
        set
        {
            this.m_PartIndex = value;
        }
    }

    public bool PassByShake
    {
        // Gets
        get { return this.m_PassByShake; }

        // Sets
        set { this.m_PassByShake = value; }
    }

    // Methods
    //-------------------------------------------------

    public override void Init()
    {
        // Init obstacle script
        base.Init();

        // Init
        this.m_DescendMarginStart = new Vector3();
        this.m_DescendMarginGoal = new Vector3();
        this.m_DescendMarginCurrent = new Vector3();
    }
    
    protected override bool Update()
    {
        // Check waiting to explode
        if (m_WaitingToExplode)
        {
			// A part waiting to explode skips base Update entirely. It only drifts backward and
			// runs its pending auto-destroy or return.
			float animSpeed = Game.SpeedManager.SpeedPercentage;
			m_MyTransform.localPosition += (Vector3.back * Time.deltaTime * animSpeed * Tuner.EnemyExplosionMoveMultiplier);

            if (m_AutoDestroy)
            {
                UpdateAutoDestroy();
            }
            else if (m_ReturnObject)
            {
                ReturnObject();
            }

            return true;
        }

        // If base local update is invalid, we don't proceed
        if (!base.Update())
        {
            return false;
        }

        // Update descend margins
        UpdateDescendMargin();

        // Check distance with player for shake and sound effects
        PlayerScript myPlayer = Game.PlayerManager.Player;
        if (myPlayer != null)
        {
			// Check passing by sound effect
			if (m_PassBySound)
			{
				// Check if we should deactivate the flag
				if (Game.PlayerManager.PlayerKilled)
				{
					m_PassBySound = false;
				}
				else if ((m_ReverseTrain && m_MyTransform.position.z > 0.0f) ||
				         (!m_ReverseTrain && m_MyTransform.position.z <= FRONT_TRAIN_PASSING_SOUND_DISTANCE / 2.0f))
				{
					m_PassBySound = false;
				}
				
				// Check if we should play it
				if (m_PassBySound)
				{
					bool passBySoundCheck = false;
					
					// Check distance
					if ((m_ReverseTrain && m_MyTransform.position.z >= BACK_TRAIN_PASSING_SOUND_DISTANCE) ||
					    (!m_ReverseTrain && m_MyTransform.position.z <= FRONT_TRAIN_PASSING_SOUND_DISTANCE))
					{
						// Check if next to player so he's listening to the sound
						if (Game.PlayerManager.Player.IsNextToPlayer(this))
						{
							passBySoundCheck = true;
						}
					}
					
					if (passBySoundCheck)
					{
						// Do not set the sound if the player is doing item boost or it's not allowed in tutorial
						if (Game.Level.LevelState == ELevelState.ItemBoosting)
						{
							// Set active to false
							m_PassBySound = false;
						}
						else if (!Game.Tutorial.Active || (Game.Tutorial.Active && Game.Tutorial.IsAllowedDodgeSound()))
						{
							// Play sound
							float animSpeed = Game.SpeedManager.SpeedPercentage;
							if (m_ReverseTrain)
							{
								Game.SoundManager.PlayBackTrainPassing(animSpeed);
							}
							else
							{
								Game.SoundManager.PlayFrontTrainPassing(animSpeed);
							}
							
							// Set active to false
							m_PassBySound = false;
						}
					}
				}
			}

			// Check passing by screen shake effect
            if (this.m_PassByShake)
            {
				// Check if we should deactivate the flag
				if ((m_ReverseTrain && m_MyTransform.position.z > 0.0f) ||
				    (!m_ReverseTrain && m_MyTransform.position.z < 0.0f))
				{
					m_PassByShake = false;
				}

				// Check if we should play it
				if (m_PassByShake)
				{
					bool passByShakeCheck = false;

					// Check distance
					if ((m_ReverseTrain && m_MyTransform.position.z >= -TRAIN_DISTANCE_SHAKE_CAMERA) ||
					    (!m_ReverseTrain && m_MyTransform.position.z <= TRAIN_DISTANCE_SHAKE_CAMERA))
					{
						// Check if next to player
						if (Game.PlayerManager.Player.IsNextToPlayer(this))
						{
							passByShakeCheck = true;
						}
					}

					if (passByShakeCheck)
					{
						// Play shake
						Game.CameraShake.SetTrainShake();

						// Set active to false
						m_PassByShake = false;
					}
				}
            }
        }

        // Check if we should remove the train
        bool shouldRemove = false;
        if (this.m_ReverseTrain)
        {
			// Check for item boost frames to remove back train
			if (Game.Level.LevelState == ELevelState.ItemBoosting && m_DescendStartTimer > 0.0f)
			{
				if (this.m_MyTransform.position.z <= -100.0f)
				{
					shouldRemove = true;
				}
			}
			else
			{
				// Update descend timer
				float animSpeed = Game.SpeedManager.SpeedPercentage;
				this.m_DescendStartTimer -= Time.deltaTime * animSpeed;

				// If it's a back train we check its height
				if (this.m_MyTransform.localPosition.y <= reverseTrainGoalY)
				{
					shouldRemove = true;
				}

				// Start the descent when the timer reaches 0
				if (this.m_DescendStartTimer <= 0.0f && !this.m_ReverseDescend)
				{
					// If it's a reversed engine we start the descent right away
					if (this.trainPart == ETrainPart.Engine)
					{
						SetReverseDescend();
					}		
					else if (this.m_MeasureToReverseDescend)
					{
						// If we measured, check
						if (this.m_MyTransform.localPosition.z >= this.m_ReverseDescendStartPosZ)
						{
							SetReverseDescend();
						}	
					}
					else
					{
						// Example: a cargo at z 10 with a margin of 30 waits until z 40 before
						// descending, roughly where the engine began its own descent.
						this.m_ReverseDescendStartPosZ = this.m_MyTransform.localPosition.z + Mathf.Abs(this.m_CargoMarginToCar);
						this.m_MeasureToReverseDescend = true;
					}
				}
			}
        }
        else
        {
            // If it's a front train we check the z position
            if (this.m_MyTransform.position.z <= -250.0f)
            {
                shouldRemove = true;
            }
        }

        // Check if we can remove it from the active list
        if (this.m_InsideActiveList)
		{
			if (m_ReverseTrain)
			{
				if (m_ReverseDescend)
				{
					// A back train counts as evaded as soon as it starts descending.
					UpdateEvadeScore();
					
					Game.EnemyManager.RemoveActiveBackTrain(this);
					this.m_InsideActiveList = false;
				}
			}
			else
			{
				// A front train scores at EVADE_SCORE_DISTANCE and leaves the active list at -50,
				// but the object lives on until -250.
				if (m_MyTransform.position.z <= EVADE_SCORE_DISTANCE)
				{
					UpdateEvadeScore();
				}

				if (m_MyTransform.position.z <= -50.0f)
				{
					Game.EnemyManager.RemoveActiveFrontTrain(this);
					this.m_InsideActiveList = false;
				}
			}
        }

		if (shouldRemove)
		{
            // Add evade score
            UpdateEvadeScore();
			SetRemove();
		}

        return true;
    }

    public override void ReturnObject()
    {
        base.ReturnObject();

        // Remove from active list
        if (this.m_ReverseTrain)
        {
            Game.EnemyManager.RemoveActiveBackTrain(this);
        }
        else
        {
            Game.EnemyManager.RemoveActiveFrontTrain(this);
        }

        // Remove from its train pieces
        switch (this.trainPart)
        {
            case ETrainPart.Engine:

                Game.PrefabTrains.ReturnEngine(gameObject, this.level, this.m_ReverseTrain);

                break;

            case ETrainPart.FirstCargo:
            case ETrainPart.OtherCargo:
            case ETrainPart.LastCargo:

                Game.PrefabTrains.ReturnCargo(gameObject, this.level, this.m_ReverseTrain);

                break;
        }
    }

    public override void Activate()
    {
        // These flags are reset before base.Activate. Neighbour links set earlier are dropped, as
        // are their flags.
        this.m_HasPreviousPart = false;
        this.m_HasNextPart = false;
        this.m_PassByShake = true;
        this.m_PassBySound = true;

        // Activate obstacle script
        base.Activate();

		this.m_ShakeStrength = 0.4f;

        if (!this.m_ReverseTrain && this.trainPart != ETrainPart.Engine)
        {
            this.m_DescendTimer = 0.0f;
            this.m_DescendMarginStart = Vector3.zero;
            this.m_DescendMarginGoal = Vector3.zero;
            this.m_DescendMarginCurrent = Vector3.zero;

            // Setup car to cargo0 descend
            if (this.trainPart == ETrainPart.FirstCargo)
            {
                this.m_DescendMarginStart.y = CAR_TO_CARGO_DESCEND_MARGIN_Y;
                this.m_DescendMarginStart.z = CAR_TO_CARGO_DESCEND_MARGIN_Z;
            }
            // Setup cargo0 to cargo1/cargo2 descend
            else
            {
                // The y offset grows with line index. For example, index 2 starts 67.14 higher,
                // while z is always -20.2.
                this.m_DescendMarginStart.y = this.m_LineIndex * CARGO_TO_CARGO_DESCEND_MARGIN_Y;
                this.m_DescendMarginStart.z = CARGO_TO_CARGO_DESCEND_MARGIN_Z;
            }

            this.m_DescendMarginCurrent = this.m_DescendMarginStart;
        }

        // Setup reverse stuff
        if (this.m_ReverseTrain)
        {
            this.m_DescendStartTimer = this.descendStartTimeReverse;
            this.m_ReverseDescend = false;
            this.m_MeasureToReverseDescend = false;
            this.m_CurveTimeY = 0.0f;
        }
        
        // Setup cargo margin
        if (this.trainPart == ETrainPart.FirstCargo)
        {
            this.m_CargoMarginToCar = this.engineToCargoMargin;
        }
        else if (this.trainPart == ETrainPart.OtherCargo || this.trainPart == ETrainPart.LastCargo)
        {
            // Cargos sit further from the engine the higher their line index. For example, 20 + 2
            // * 15 = 50.
            this.m_CargoMarginToCar = this.engineToCargoMargin + (this.m_LineIndex * this.cargoToCargoMargin);
        }
    }

    public override void SetWaitingToExplode()
    {
        if (!this.m_WaitingToExplode)
        {
            // The flag is set before recursing so that neighbours calling back into this part stop
            // here. Without it, the chain would recurse forever.
            this.m_WaitingToExplode = true;

            if (this.m_ChainExplosion)
            {
                if (this.m_HasPreviousPart)
                {
                    this.m_PreviousTrainPart.ChainExplosion = true;
                    this.m_PreviousTrainPart.SetWaitingToExplode();
                }

                if (this.m_HasNextPart)
                {
                    this.m_NextTrainPart.ChainExplosion = true;
                    this.m_NextTrainPart.SetWaitingToExplode();
                }
            }
        }
    }

    protected override void UpdateEvadeScore()
    {
		// Bail on promo mode
		if (Tuner.PromoMode)
		{
			return;
		}
		
        if (Game.PlayerManager.PlayerKilled)
        {
            return;
        }

        // Evade score is given only by the engine, only once, and only if nothing was scored for
        // destroying it.
        if (this.m_EvadeScore == 0 && this.m_DestroyScore == 0 && this.trainPart == ETrainPart.Engine && !Game.PlayerManager.PlayerKilled)
        {
            int scoreReward = EnemyData.GetScorePassBy(this.m_Type, this.level);

            this.m_EvadeScore = scoreReward;
            Game.ScoreManager.AddScore(scoreReward);
        }
    }

    protected override void UpdateDestroyScore()
    {
        if (Game.PlayerManager.PlayerKilled)
        {
            return;
        }

        // Destroying a part that was already counted as evaded takes back the evade points and the
        // evaded count.
        if (this.m_EvadeScore > 0)
        {
            Game.ScoreManager.RemoveScore(this.m_EvadeScore);
            int previousEvaded = Game.ScoreManager.Evaded - 1;
            Game.ScoreManager.Evaded = previousEvaded;
        }

        // Update destroy score for train enemies
        float scoreReward = EnemyData.GetScoreDestroy(this.m_Type, this.level);
        float multiplier = 0.0f;
        if (this.m_ReverseTrain)
        {
            // Front trains scale by part index and back trains scale from the other end. For
            // example, length 5 with index 1 gives 3x. A multiplier of 0, such as a front engine
            // at index 0, leaves the base score unscaled.
            multiplier = (this.m_TrainLength - (this.m_PartIndex + 1)) * Tuner.ScoreDestroyTrainMultiplier;
        }
        else
        {
            multiplier = this.m_PartIndex * Tuner.ScoreDestroyTrainMultiplier;
        }
        if (multiplier > 0.0f)
        {
            scoreReward = multiplier * scoreReward;
        }

        // Halves round away from zero, so 12.5 becomes 13.
        int scoreRewardInt = (int)Math.Round(scoreReward, 0, MidpointRounding.AwayFromZero);
        this.m_DestroyScore = scoreRewardInt;
        Game.ScoreManager.AddScore(scoreRewardInt);
    }

    protected override void UpdateCurves(bool advance)
    {
        // If we don't move the curve, we move the train piece
        if (!advance)
        {
            base.UpdateCurves(false);
            return;
        }

		float animSpeed = Game.SpeedManager.SpeedPercentage;
        this.m_CurveTime += Time.deltaTime * animSpeed;
        this.m_CurveTimeZ += Time.deltaTime * animSpeed;

        // Get current local position
        Vector3 pos = this.m_MyTransform.localPosition;

        // Edit if needed
        if (this.m_SelectedCurveX != null)
        {
            pos.x = this.m_SelectedCurveX.Evaluate(this.m_CurveTime);
        }

        // Edit height if needed
        if (this.m_SelectedCurveY != null)
        {
            if (this.m_ReverseTrain)
            {
                // No rise for back train
                if (this.m_ReverseDescend)
                {
                    // A back train's height only starts moving after its reverse descend begins.
                    // It uses unscaled time, so game speed does not affect the fall.
                    this.m_CurveTimeY += Time.deltaTime;
                    pos.y = this.m_SelectedCurveY.Evaluate(this.m_CurveTimeY);
                }
            }
            else
            {
                pos.y = this.m_SelectedCurveY.Evaluate(this.m_CurveTime);
            }

            // Check for pos margin
            if (this.trainPart != ETrainPart.Engine)
            {
                pos.y += this.posMarginY;
            }  
        }

        // Edit distance if needed
        if (this.m_SelectedCurveZ != null)
        {
            pos.z = this.m_SelectedCurveZ.Evaluate(this.m_CurveTimeZ);
        }

        // Add piece margin
        if (this.trainPart != ETrainPart.Engine)
        {
            // Add cargo margin
            Vector3 marginDir = Vector3.back;
            if (this.m_ReverseTrain)
            {
                marginDir = Vector3.forward;
            }

            // Cargo is placed behind the engine for front trains and ahead of it for back trains.
            pos += this.m_CargoMarginToCar * marginDir;

            // Add descend margin
            if (!this.m_ReverseTrain)
            {
                pos += this.m_DescendMarginCurrent;
            }
        }

        // Update rotation
        if (this.m_ReverseTrain && m_DescendStartTimer > 0.0f && Game.Level.LevelState == ELevelState.ItemBoosting)
        {
            // Bail, don't rotate for back enemies until they go away in item boost frames
        }
        else
        {
            // The part turns toward its movement this frame, at most 20 radians per second.
            Vector3 posDelta = pos - this.m_MyTransform.localPosition;
            float rotateSpeed = ROTATION_TURN_RATE * Time.deltaTime;
            Vector3 newDir = Vector3.RotateTowards(this.m_MyTransform.forward, posDelta, rotateSpeed, 0.0f);

            this.m_MyTransform.rotation = Quaternion.LookRotation(newDir);
        }

        // Set local position
        this.m_MyTransform.localPosition = pos;
    }

    protected override void DestroyWithExplosion()
    {
        base.DestroyWithExplosion();

        // Play particle
        Game.ParticleManager.PlayExplosionShip(gameObject);

        // Check if we activate the fragments
        if (this.m_BombExplode)
        {
            Game.ParticleManager.PlayExplosionBombFragment(gameObject);
        }

        Game.SoundManager.PlayExplosionObstacle(this.m_SilentExplosion);

        // Check and destroy previous part
        if (this.m_HasPreviousPart && this.m_PreviousTrainPart.WaitingToExplode)
        {
            // Neighbours already waiting to explode go off after a random 0.05 to 0.2 s, so the
            // chain ripples along the train. Their reward is re-armed first.
            float randomTime = UnityEngine.Random.Range(0.05f, 0.2f);

            this.m_PreviousTrainPart.GiveReward = true;
            this.m_PreviousTrainPart.SetAutoDestroy(randomTime);
        }

        // Check and destroy next part
        if (this.m_HasNextPart)
        {
            if (this.m_NextTrainPart.WaitingToExplode)
            {
                float randomTime = UnityEngine.Random.Range(0.05f, 0.2f);

                this.m_NextTrainPart.GiveReward = true;
                this.m_NextTrainPart.SetAutoDestroy(randomTime);
            }
            else if (this.m_PassByShake)
            {
                // The next part inherits the pending shake, so destroying this part does not lose
                // the effect.
                this.m_NextTrainPart.PassByShake = true;
            }
        }

        // Check for full train with no level reward
        if (!this.m_ReverseTrain && this.m_PlayerShot && !Game.EnemyManager.IsFrontTrainAliveAfterExplosion(this.m_TrainToken) && !Game.Level.LevelRewardScript.Active) {
	        Game.ParticleManager.PlayExplosionBigScore(this.gameObject);
	        Game.ScoreManager.AddScore(this.m_Type, EScoreType.DestroyFull);
            MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.BigScore, Tuner.ScoreDestroyFullTrain, this.gameObject);
            MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ShowActive();
	        Game.SoundManager.PlayFullTrainExplosion();
	        Game.SoundManager.PlayBigScore();
        }

        // Set destroyed
        this.m_PassByShake = false;
        this.m_PassBySound = false;
        SetRemove();
    }

    protected override void SetStartingPosition()
    {
        float posX = 0.0f;
        // The centre path, and any other value, leaves the x offset at 0.
        switch (this.m_ObjectPath)
        {
            case ELevelPath.Left:
                posX = Game.Level.GetLevelPathX(ELevelPath.Left);
                break;

            case ELevelPath.Right:
                posX = Game.Level.GetLevelPathX(ELevelPath.Right);
                break;
        }

        Vector3 posMargin = new Vector3(posX, 0.0f, 0.0f);

        this.m_MyTransform.position += posMargin;
    }

    protected override void SetCurves()
    {
        this.m_SelectedCurveX = null;

        // Back train has no descend curve
        if (this.m_ReverseTrain)
        {
            this.m_SelectedCurveY = null;
        }
        else
        {
            this.m_SelectedCurveY = this.descendCurve;
        }
        
        this.m_SelectedCurveZ = this.approachCurve;
    }

    // Private Method
    //-------------------------------------------------

    private void UpdateDescendMargin()
    {
        // Update descend margin for cargos
        if (this.trainPart == ETrainPart.Engine)
        {
            return;
        }

        // Descend is disabled for back trains, they are off screen anyway
        if (this.m_ReverseTrain)
        {
            return;
        }

		float animSpeed = Game.SpeedManager.SpeedPercentage;
        this.m_DescendTimer += Time.deltaTime * animSpeed;

        // Clamped so the lerp factor never exceeds 1 and the margin stops at its goal.
        if (this.m_DescendTimer >= this.descendTime)
        {
            this.m_DescendTimer = this.descendTime;
        }

        this.m_DescendMarginCurrent = Vector3.Lerp(this.m_DescendMarginStart, this.m_DescendMarginGoal, this.m_DescendTimer / this.descendTime);
    }

    private void SetReverseDescend()
    {
        // Back trains start with no Y curve. From here on their height follows the descend curve.
        this.m_SelectedCurveY = this.descendCurve;
        this.m_MeasureToReverseDescend = false;
        this.m_ReverseDescend = true;
    }
}
