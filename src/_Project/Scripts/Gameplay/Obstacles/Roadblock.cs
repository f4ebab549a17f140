/*
 * Drives a roadblock obstacle whose left and right halves rise and approach along animation
 * curves. Init stores each part's collider size scaled by its local scale. Activate re-arms a
 * one-time orb reward that is paid either when the player passes the roadblock or when it is
 * destroyed, whichever comes first, because both paths clear m_GiveReward. Destruction explodes
 * both halves and removes the roadblock. ReturnObject drops it from the active list and returns it
 * to the pool by block type.
 */
using UnityEngine;

public class Roadblock : ObstacleScript
{
	[SerializeField]
	private ERoadBlockType roadBlockType;

    [SerializeField]
    private GameObject leftPart;

    [SerializeField]
    private GameObject rightPart;

	[SerializeField]
	private GameObject extraPart;

    [SerializeField]
    private AnimationCurve approachCurve;

    [SerializeField]
    private AnimationCurve riseCurve;

	// Property
	//---------------------------------------------------

	public ERoadBlockType BlockType
	{
		// Gets
		get { return roadBlockType; }
	}

    public GameObject LeftPart
    {
        // Gets
        get { return leftPart; }
    }

    public GameObject RightPart
    {
        // Gets
        get { return rightPart; }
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
			// Slot 2 is allocated only for an assigned extra part; slots 0 and 1 are the left and
			// right halves.
			this.m_CollisionSizes = new Vector3[3];
		}
		else
		{
			this.m_CollisionSizes = new Vector3[2];
		}

        BoxCollider boxCollider = this.leftPart.GetComponent<BoxCollider>();
        Vector3 localScale = this.leftPart.transform.localScale;
        this.m_CollisionSizes[0] = boxCollider.size;
        this.m_CollisionSizes[0].x *= localScale.x;
        this.m_CollisionSizes[0].y *= localScale.y;
        this.m_CollisionSizes[0].z *= localScale.z;

        boxCollider = this.rightPart.GetComponent<BoxCollider>();
        localScale = this.rightPart.transform.localScale;
        this.m_CollisionSizes[1] = boxCollider.size;
        this.m_CollisionSizes[1].x *= localScale.x;
        this.m_CollisionSizes[1].y *= localScale.y;
        this.m_CollisionSizes[1].z *= localScale.z;

		if (extraPart != null)
		{
			boxCollider = this.extraPart.GetComponent<BoxCollider>();
			localScale = this.extraPart.transform.localScale;
			this.m_CollisionSizes[2] = boxCollider.size;
			this.m_CollisionSizes[2].x *= localScale.x;
			this.m_CollisionSizes[2].y *= localScale.y;
			this.m_CollisionSizes[2].z *= localScale.z;
		}
    }

    protected override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (this.m_GiveReward && !Game.PlayerManager.PlayerKilled)
        {
            // Passing happens once the roadblock is at z -5 or less, and the pass-by orbs appear
            // at the player's position instead of the block's.
            if (this.m_MyTransform.position.z <= 30.0f - 35.0f)
            {
                float orbsReward = EnemyData.GetOrbsPassBy(this.m_Type, this.level);
                float multiplierPercent = 1.0f + Game.PlayerManager.Player.MultiplierPercent;
                orbsReward *= multiplierPercent;
                Game.PlayerManager.OrbsCollected(orbsReward, Game.PlayerManager.Player.MyTransform.position, true);

                this.m_GiveReward = false;
            }
        }

        // Blocks 70 units behind the origin are queued for removal, whether or not a reward was
        // paid.
        if (this.m_MyTransform.position.z <= -70.0f)
        {
            SetRemove();
        }

        return true;
    }

    public override void Activate()
    {
        // Activate obstacle script
        base.Activate();

        this.m_GiveReward = true;
    }

    public override void ReturnObject()
    {
        base.ReturnObject();

        // Remove from active list
        Game.EnemyManager.RemoveActiveRoadBlock(this);

        // Give game object to pillar manager
        Game.PrefabPillars.ReturnRoadBlock(roadBlockType, gameObject);
    }

	public override void SetAutoDestroy(bool immediate)
	{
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
			// Unlike the pillar, a delayed destroy here has no tutorial step, only the 0.3 second
			// timer.
			this.m_AutoDestroyTimer = 0.3f;
		}

		this.m_AutoDestroy = true;
	}

    protected override void DestroyWithExplosion()
    {
        if (this.m_GiveReward && !Game.PlayerManager.PlayerKilled)
        {
            float orbsReward = EnemyData.GetOrbsDestroy(this.m_Type, this.level);
            float multiplierPercent = 1.0f + Game.PlayerManager.Player.MultiplierPercent;
            orbsReward *= multiplierPercent;
            // The scaled destroy reward is given twice, once at each half, so 10 orbs with
            // multiplier 0.5 yield 15 at the left and 15 at the right.
            Game.PlayerManager.OrbsCollected(orbsReward, this.leftPart.transform.position, true);
            Game.PlayerManager.OrbsCollected(orbsReward, this.rightPart.transform.position, true);

            this.m_GiveReward = false;
        }

        base.DestroyWithExplosion();

        // Explode parts
        Game.ParticleManager.PlayExplosionPillar(this.leftPart);
        // Only the two halves get explosion effects; any extra part is not exploded here.
        Game.ParticleManager.PlayExplosionPillar(this.rightPart);

        Game.SoundManager.PlayExplosionObstacle(this.m_SilentExplosion);

		// Remove
		SetRemove();
    }
	
	protected override void SetStartingPosition()
	{
		float posX = 0.0f;
		
		Vector3 posMargin = new Vector3(posX, 0.0f, 0.0f);
		
		// The x offset is 0, so the starting position is left as it is.
		this.m_MyTransform.position += posMargin;
	}

    protected override void SetCurves()
    {
        this.m_SelectedCurveX = null;
        // No horizontal curve is used, so x stays fixed while the rise and approach curves set
        // height and depth.
        this.m_SelectedCurveY = riseCurve;
        this.m_SelectedCurveZ = approachCurve;
    }
}
