/*
 * Drives a pillar obstacle that rises and approaches along animation curves and can be shot at its
 * weak point. Init records each part's scaled collider size, and Activate puts the weak point and
 * both halves back at their margins when the object is reused. A plain shot hides the weak point
 * and sets the two halves sliding apart. A chain or bomb explosion blows up every part at once and
 * removes the pillar. Orbs are paid once per activation through m_GiveReward, and ReturnObject
 * takes the pillar off the manager lists and hands it back to the pool by pillar type.
 */
using UnityEngine;

public class Pillar : ObstacleScript
{
	[SerializeField]
	private EPillarType pillarType;

	[SerializeField]
	private GameObject weakpointPart;

    [SerializeField]
    private PillarPiece topAndLeftPart;

    [SerializeField]
    private PillarPiece bottomAndRightPart;

    [SerializeField]
    private GameObject extraPart;

	[SerializeField]
	private Vector3 weakpointPartMargin;

	[SerializeField]
	private Vector3 topAndLeftPartMargin;

    [SerializeField]
    private Vector3 bottomAndRightPartMargin;
	
	[SerializeField]
	private AnimationCurve approachCurve;

	[SerializeField]
	private AnimationCurve riseCurve;

	// Property
	//---------------------------------------------------

	public EPillarType PillarType
	{
		// Gets
		get { return pillarType; }
	}

	public GameObject WeakpointPart
	{
		// Gets
		get { return weakpointPart; }
	}

	public GameObject TopAndLeftPart
	{
		// Gets
		get { return topAndLeftPart.gameObject; }
	}

	public GameObject BottomAndRightPart
	{
		// Gets
		get { return bottomAndRightPart.gameObject; }
	}

    public GameObject ExtraPart
    {
        // Gets
        get { return extraPart; }
    }


	// Methods
	//-------------------------------------------------

	public override void Init()
	{
		// Init obstacle script
		base.Init();

        if (extraPart != null)
        {
            // Slot 3 exists only when an extra part is assigned, so later code must not read index
            // 3 without that check.
            this.m_CollisionSizes = new Vector3[4];
        }
        else
        {
            this.m_CollisionSizes = new Vector3[3];
        }

		// Each slot holds a box collider size multiplied by its object's local scale, for example
		// size (1,2,1) with scale (2,1,3) gives (2,2,3); slot 0 is the weak point, 1 the top/left
		// half, 2 the bottom/right half.
		BoxCollider boxCollider = this.weakpointPart.GetComponent<BoxCollider>();
		Vector3 localScale = this.weakpointPart.transform.localScale;
		this.m_CollisionSizes[0] = boxCollider.size;
		this.m_CollisionSizes[0].x *= localScale.x;
		this.m_CollisionSizes[0].y *= localScale.y;
		this.m_CollisionSizes[0].z *= localScale.z;

		boxCollider = this.topAndLeftPart.gameObject.GetComponent<BoxCollider>();
        localScale = this.topAndLeftPart.gameObject.transform.localScale;
		this.m_CollisionSizes[1] = boxCollider.size;
		this.m_CollisionSizes[1].x *= localScale.x;
		this.m_CollisionSizes[1].y *= localScale.y;
		this.m_CollisionSizes[1].z *= localScale.z;

        boxCollider = this.bottomAndRightPart.gameObject.GetComponent<BoxCollider>();
        localScale = this.bottomAndRightPart.gameObject.transform.localScale;
        this.m_CollisionSizes[2] = boxCollider.size;
        this.m_CollisionSizes[2].x *= localScale.x;
        this.m_CollisionSizes[2].y *= localScale.y;
        this.m_CollisionSizes[2].z *= localScale.z;

        if (extraPart != null)
        {
            boxCollider = this.extraPart.GetComponent<BoxCollider>();
            localScale = this.extraPart.transform.localScale;
            this.m_CollisionSizes[3] = boxCollider.size;
            this.m_CollisionSizes[3].x *= localScale.x;
            this.m_CollisionSizes[3].y *= localScale.y;
            this.m_CollisionSizes[3].z *= localScale.z;
        }
	}

	protected override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

        // Once the pillar is 70 units behind the world origin on z it is queued for removal.
        if (this.m_MyTransform.position.z <= -70.0f)
        {
            SetRemove();
        }

		return true;
	}

	public override void ReturnObject()
	{
		base.ReturnObject();

		// Remove from active list
		Game.EnemyManager.RemoveActivePillar(this);

		// Remove from sliced list
		Game.EnemyManager.RemoveSlicedPillar(this);

		// Give game object to pillar manager
		Game.PrefabPillars.ReturnPillar(pillarType, gameObject);
	}

    public override bool CanBeDestroyed()
    {
		// The weak point is hidden only after a slice, so a sliced pillar can no longer be
		// destroyed.
		if (!weakpointPart.activeSelf)
		{
			return false;
		}

        return true;
    }

	public override void SetAutoDestroy(bool immediate)
	{
		// A second call is ignored, so the first timer chosen wins.
		if (m_AutoDestroy)
		{
			return;
		}

		if (immediate)
		{
			this.m_AutoDestroyTimer = 0.0f;
		}
		else
		{
			// A delayed destroy waits 0.3 seconds and, during the tutorial, also notifies the
			// swipe gate.
			this.m_AutoDestroyTimer = 0.3f;

			if (Game.Tutorial.Active)
			{
				Game.Tutorial.SwipeGate();
			}
		}

		this.m_AutoDestroy = true;
	}

	public override void Activate()
	{		
		// Activate obstacle script
		base.Activate();

		// Re-arms the orb reward so a reused pillar pays out again.
		this.m_GiveReward = true;

		// Activate destroyable piece
		this.weakpointPart.SetActive(true);
		this.weakpointPart.transform.localPosition = this.weakpointPartMargin;

		// Activate sliced pieces
		if (this.topAndLeftPart)
		{
			this.topAndLeftPart.Reset();
			this.topAndLeftPart.gameObject.SetActive(true);
			this.topAndLeftPart.gameObject.transform.localPosition = this.topAndLeftPartMargin;
		}

		if (this.bottomAndRightPart)
		{
			this.bottomAndRightPart.Reset();
			this.bottomAndRightPart.gameObject.SetActive(true);
			this.bottomAndRightPart.gameObject.transform.localPosition = this.bottomAndRightPartMargin;
		}
	}

	protected override void DestroyWithExplosion()
	{
        // The reward is paid at most once and never after the player has died; it is scaled by 1
        // plus the player's multiplier, so 10 orbs at 0.5 give 15.
        if (this.m_GiveReward && !Game.PlayerManager.PlayerKilled)
        {
            float orbsReward = EnemyData.GetOrbsDestroy(this.m_Type, this.level);
            float multiplierPercent = 1.0f + Game.PlayerManager.Player.MultiplierPercent;
            orbsReward *= multiplierPercent;

            // If we exploded with a bomb or a waiting to explode then... we must also give extra explosions
            if (m_WaitingToExplode || this.m_BombExplode)
            {
                // Chain and bomb kills drop the full reward three times, once at each part's
                // position.
                Game.PlayerManager.OrbsCollected(orbsReward, this.weakpointPart.transform.position, true);
                Game.PlayerManager.OrbsCollected(orbsReward, this.topAndLeftPart.gameObject.transform.position, true);
                Game.PlayerManager.OrbsCollected(orbsReward, this.bottomAndRightPart.gameObject.transform.position, true);
            }
            else
            {
                Game.PlayerManager.OrbsCollected(orbsReward, this.weakpointPart.transform.position, true);
            }

            this.m_GiveReward = false;
        }

        base.DestroyWithExplosion();

		// If exploded by a chain or a bomb, explode all parts now, otherwise slice the pillar
		if (this.m_WaitingToExplode || this.m_BombExplode)
		{
            Game.ParticleManager.PlayExplosionPillar(this.topAndLeftPart.gameObject);
            Game.ParticleManager.PlayExplosionPillar(this.bottomAndRightPart.gameObject);
            SetRemove();
		}
		else
		{
			// Slicing path: the halves start their sideways curves from where they are now, and
			// the pillar moves from the active list to the sliced list.
			this.weakpointPart.SetActive(false);
	        this.topAndLeftPart.SetActive();
	        this.bottomAndRightPart.SetActive();

	        Game.EnemyManager.AddSlicedPillar(this);
			Game.EnemyManager.RemoveActivePillar(this);
	    }

		// Explode weakpoint
        Game.ParticleManager.PlayExplosionPillar(this.weakpointPart);

		Game.SoundManager.PlayExplosionObstacle(this.m_SilentExplosion);
	}

	protected override void UpdateCurves(bool advance)
	{
		if (advance)
		{
			// If it's the tutorial, reduce speed anyway
			float diff = Time.deltaTime;
			// Tutorial frames advance the curves 1.5 times faster; at deltaTime 0.02 and speed 0.8
			// the curve time grows by 0.024 a frame.
			if (Game.Tutorial.Active)
			{
				diff *= 1.5f;
			}
			
			float animSpeed = 1.0f;
			// Level reward pillars ignore the game speed and move at a fixed rate.
			if (m_Type != EObstacleType.LevelReward) {
				animSpeed = Game.SpeedManager.SpeedPercentage;
			}
			
			this.m_CurveTime += diff * animSpeed;
			this.m_CurveTimeZ += diff * animSpeed;
		}

		// Get current local position
		Vector3 pos = this.m_MyTransform.localPosition;

		// Edit if needed
		if (this.m_SelectedCurveX != null)
		{
			// X keeps its current value whenever no horizontal curve is selected, which is the
			// case for pillars.
			pos.x = this.m_SelectedCurveX.Evaluate(this.m_CurveTime);
		}

		if (this.m_SelectedCurveY != null)
		{
			pos.y = this.m_SelectedCurveY.Evaluate(this.m_CurveTime);
		}

		if (this.m_SelectedCurveZ != null)
		{
			pos.z = this.m_SelectedCurveZ.Evaluate(this.m_CurveTimeZ);
		}

		// Set local position
		this.m_MyTransform.localPosition = pos;
	}

	protected override void SetStartingPosition()
	{
		float posX = 0.0f;

		Vector3 posMargin = new Vector3(posX, 0.0f, 0.0f);

		this.m_MyTransform.position += posMargin;
	}

	protected override void SetCurves()
	{
		this.m_SelectedCurveX = null;
		// Height follows the rise curve on m_CurveTime, and depth follows the approach curve on
		// its own m_CurveTimeZ.
		this.m_SelectedCurveY = riseCurve;
		this.m_SelectedCurveZ = approachCurve;
	}
}
