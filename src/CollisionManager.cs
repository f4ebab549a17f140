/*
 * Runs hand-written collision tests every frame between the player, its weapons' bullets, a top
 * drone, enemies, collectibles and static obstacles. It uses half-size boxes and transform
 * positions, not physics colliders. Init looks up the enemy and orb managers. SetPlayer or Clear
 * ask for the player, top drone and plasma weapons to be read from Game.PlayerManager on a later
 * Update, and that read switches checking on. Update runs the player, bullet, drone and
 * enemy-to-enemy tests in a fixed order, then stores each object's current position as its
 * previous one. The IsTouching methods mostly test whether an edge crossed a Z band since the last
 * frame, then whether X ranges overlap, and the CollisionWith methods apply explosions, damage,
 * rewards and mission kills.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionManager : MonoBehaviour {

    /// <summary>
    /// Found by object name in Init. Every enemy list except interceptors comes from here; Update
    /// reads interceptors through Game.EnemyManager.
    /// </summary>
    private EnemyManager m_EnemyManager;
    /// <summary>
    /// Looked up once in Init together with the enemy manager; it supplies ActiveOrbs to Update.
    /// </summary>
    private OrbManager m_OrbManager;

    /// <summary>
    /// Null until SetPlayerObjects finds a player. Player, bullet and drone tests are skipped while
    /// it is null, but enemy-to-enemy tests still run.
    /// </summary>
    private PlayerScript m_Player;
    private WeaponTopDrone m_TopDrone;

    /// <summary>
    /// Holds the left and right weapons cast to WeaponPlasma. It is built only when the left weapon
    /// is plasma, and while it is null no plasma bullet checks run.
    /// </summary>
    private WeaponPlasma[] m_PlasmaWeapon;

    /// <summary>
    /// Pending request: while true, every Update tries to read the player objects. It is cleared
    /// once they are found.
    /// </summary>
    private bool m_SetPlayer;
    /// <summary>
    /// True from Awake until the first Init, so the GameObject.Find lookups happen once per
    /// component.
    /// </summary>
    private bool m_Initialize;
    /// <summary>
    /// Gates Update through CanUpdate, unless promo mode is on. It is set only after the player
    /// objects are read, and Init, Clear and SetPlayer(true) clear it.
    /// </summary>
    private bool m_Active;


    /// <summary>
    /// Setting true also stops checking until SetPlayerObjects has read the player again, so no
    /// test runs against the old player. Setting false leaves m_Active as it is.
    /// </summary>
    public bool SetPlayer {
        set {
            m_SetPlayer = value;
            if (value) {
                m_Active = false;
            }
        }
    }


    /// <summary>
    /// Arms the one-time manager lookup for the first Init call.
    /// </summary>
    private void Awake() {
        m_Initialize = true;
    }


    /// <summary>
    /// Can be called more than once. The lookups run only on the first call after Awake, while
    /// every call switches checking off until the player objects are read again.
    /// </summary>
    public void Init() {
        if (m_Initialize) {
            // If an object is not found, the field stays null. Update reads both managers' lists
            // without null checks, so both managers must exist before checking is switched on.
            GameObject enemies = GameObject.Find("EnemyManager");
            if (enemies != null) {
                m_EnemyManager = enemies.GetComponent(typeof(EnemyManager)) as EnemyManager;
            }
            GameObject orbs = GameObject.Find("OrbManager");
            if (orbs != null) {
                m_OrbManager = orbs.GetComponent(typeof(OrbManager)) as OrbManager;
            }
            
            m_Initialize = false;
        }
        m_Active = false;
    }

    /// <summary>
    /// Runs every frame but only works while m_SetPlayer is set and Game has a player. Until then
    /// it returns without changes, so the request stays pending across frames.
    /// </summary>
    private void SetPlayerObjects() {
        if (m_SetPlayer) {
            if (Game.Instance != null && Game.PlayerManager != null && Game.PlayerManager.Player != null) {
                m_Player = Game.PlayerManager.Player;
                m_TopDrone = Game.PlayerManager.TopDrone;

                // The left slot alone decides whether plasma bullets are tracked. When the left
                // weapon is not plasma, the array keeps its earlier value.
                EWeaponType weaponType = m_Player.GetWeaponScript(EWeaponSlot.Left).WeaponType;
                if (weaponType == EWeaponType.Plasma) {
                    m_PlasmaWeapon = null;
                    m_PlasmaWeapon = new WeaponPlasma[2];
                    m_PlasmaWeapon[0] = m_Player.GetWeaponScript(EWeaponSlot.Left) as WeaponPlasma;
                    m_PlasmaWeapon[1] = m_Player.GetWeaponScript(EWeaponSlot.Right) as WeaponPlasma;
                }
                
                // The request is cleared and m_Active is set together, so checking starts on the
                // same frame the player is found.
                m_SetPlayer = false;
                m_Active = true;
            }
        }
    }

    /// <summary>
    /// Same effect as SetPlayer = true: checking pauses, and later Updates wait for a player to
    /// read.
    /// </summary>
    public void Clear() {
        m_Active = false;
        m_SetPlayer = true;
    }


    private void Update () {

        // Must come before CanUpdate, because this call is what sets m_Active. Without it first, a
        // pending player request could never switch checking on.
        SetPlayerObjects();

        if (!CanUpdate()) {
            return;
        }
        
        // Each category is read into a local once, and all the tests below share these locals.
        List<Car> allCars = m_EnemyManager.ActiveCars;
        List<Copter> allCopters = m_EnemyManager.ActiveCopters;
        List<Chaser> allChasers = m_EnemyManager.ActiveChasers;
        List<Interceptor> allInterceptors = Game.EnemyManager.ActiveInterceptors;
        List<Train> allFrontTrains = m_EnemyManager.ActiveFrontTrains;
        List<Train> allBackTrains = m_EnemyManager.ActiveBackTrains;
        List<Pillar> allPillars = m_EnemyManager.ActivePillars;
        List<Roadblock> allRoadblocks = m_EnemyManager.ActiveRoadBlocks;
        List<Crate> allCrates = m_EnemyManager.ActiveCrates;
        List<Orb> allOrbs = m_OrbManager.ActiveOrbs;
        List<CopterThief> allThiefs = Game.PickupManager.ActiveThiefs;
        List<Pickup> allPickups = Game.PickupManager.ActivePickups;

        // Player, bullet and drone tests need a live player. The enemy-to-enemy tests after this
        // block run even when the player is null or killed.
        if (m_Player != null && !Game.PlayerManager.PlayerKilled) {
            // Check the front trains
            for (int i = 0; i < allFrontTrains.Count; ++i) {
                if (IsTouchingPlayer(allFrontTrains[i])) {
                    CollisionWithPlayer(allFrontTrains[i]);
                }
            }
            // Check the back trains
            for (int i = 0; i < allBackTrains.Count; ++i) {
                if (IsTouchingPlayer(allBackTrains[i])) {
                    CollisionWithPlayer(allBackTrains[i]);
                }
            }
            // Check the cars
            for (int i = 0; i < allCars.Count; ++i) {
                if (IsTouchingPlayer(allCars[i])) {
                    CollisionWithPlayer(allCars[i]);
                }
            }
            // Check the roadblocks
            for (int i = 0; i < allRoadblocks.Count; ++i) {
                if (IsTouchingPlayer(allRoadblocks[i])) {
                    CollisionWithPlayer(allRoadblocks[i]);
                }
            }
            // Check the pillars
            for (int i = 0; i < allPillars.Count; ++i) {
                if (IsTouchingPlayer(allPillars[i])) {
                    CollisionWithPlayer(allPillars[i]);
                }
            }
            // Check the chasers
            for (int i = 0; i < allChasers.Count; ++i) {
                // Chasers can hit the player only in the Strike state. The state is checked first,
                // so IsTouchingPlayer is skipped otherwise.
                if (allChasers[i].State == Chaser.EState.Strike && IsTouchingPlayer(allChasers[i])) {
                    CollisionWithPlayer(allChasers[i]);
                }
            }
            // Check the crates
            int j = 0;
            while (j < allCrates.Count) {
                if (IsTouchingPlayer(allCrates[j])) {
                    CollisionWithPlayer(allCrates[j]);
                    continue;
                }
                ++j;
            }
            // Check the orbs
            j = 0;
            while (j < allOrbs.Count) {
                if (IsTouchingPlayer(allOrbs[j])) {
                    CollisionWithPlayer(allOrbs[j]);
                    continue;
                }
                ++j;
            }
            // Check the level reward
            if (Game.Level.LevelRewardScript.Active && IsTouchingPlayer(Game.Level.LevelRewardScript)) {
                CollisionWithPlayer(Game.Level.LevelRewardScript);
            }

            // Check the bullets
            if (m_PlasmaWeapon != null) {
                
                // Walks the bullet lists of both stored plasma weapons, left then right.
                for (int k = 0; k < m_PlasmaWeapon.Length; ++k) {

                    List<PlayerBullet> bullets = m_PlasmaWeapon[k].Bullets;
                    if (bullets != null) {
                        for (int i = 0; i < bullets.Count; ++i) {

                            // Skips bullets already deactivated by an earlier hit, which also
                            // keeps a spent bullet from hitting again on later frames.
                            if (bullets[i] == null || bullets[i].gameObject == null || !bullets[i].gameObject.activeSelf) {
                                continue;
                            }
                            
                            // Set when CheckBulletHit reports an applied hit. The check after each
                            // list uses it to move on to the next bullet.
                            bool objectDestroyed = false;

                            for (int l = 0; l < allCars.Count; ++l) {
                                if (CheckBulletHit(bullets[i], allCars[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }
                            
                            if (objectDestroyed) {
                                continue;
                            }
                            
                            for (int l = 0; l < allCopters.Count; ++l) {
                                if (CheckBulletHit(bullets[i], allCopters[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }
                            
                            if (objectDestroyed) {
                                continue;
                            }
                            
                            for (int l = 0; l < allFrontTrains.Count; ++l) {
                                if (CheckBulletHit(bullets[i], allFrontTrains[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }
                            
                            if (objectDestroyed) {
                                continue;
                            }
                            
                            for (int l = 0; l < allBackTrains.Count; ++l) {
                                if (CheckBulletHit(bullets[i], allBackTrains[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }
                            
                            if (objectDestroyed) {
                                continue;
                            }

                            for (int l = 0; l < allChasers.Count; ++l) {
                                if (CheckBulletHit(bullets[i], allChasers[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }

                            if (objectDestroyed) {
                                continue;
                            }

                            for (int l = 0; l < allInterceptors.Count; ++l) {
                                if (CheckBulletHit(bullets[i], allInterceptors[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }

                            if (objectDestroyed) {
                                continue;
                            }
                            
                            for (int l = 0; l < allPillars.Count; ++l) {
                                if (CheckBulletHit(bullets[i], allPillars[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }
                            
                            if (objectDestroyed) {
                                continue;
                            }
                            
                            for (int l = 0; l < allRoadblocks.Count; ++l) {
                                if (CheckBulletHit(bullets[i], allRoadblocks[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }

                            if (objectDestroyed) {
                                continue;
                            }


                            for (int l = 0; l < allThiefs.Count; ++l) {
                                if (CheckBulletHit(bullets[i], allThiefs[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }

                            if (objectDestroyed) {
                                continue;
                            }
                            
                            // Only pickups in a free bubble can be shot. The same FreeBubble
                            // filter decides which pickups get previous positions stored below.
                            for (int l = 0; l < allPickups.Count; ++l) {
                                if (!allPickups[l].FreeBubble) {
                                    continue;
                                }
                                if (CheckBulletHit(bullets[i], allPickups[l])) {
                                    objectDestroyed = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // While an interceptor is in Shoot and the player is close to its ShootLane,
            // SetDestroyed is called on every such frame. When it returns false, a bullet
            // explosion is played on the player instead.
            for (int i = 0; i < allInterceptors.Count; ++i) {
                if (allInterceptors[i].State == Interceptor.EState.Shoot && m_Player.IsCloseToLane(allInterceptors[i].ShootLane)) {
                    if (!m_Player.SetDestroyed(EObstacleType.Interceptor.ToString())) {
                        Game.ParticleManager.PlayExplosionBullet(m_Player.gameObject);
                    }
                }
            }

            // The drone and its bullets take part only while the drone is appearing or in normal
            // movement.
            if (m_TopDrone.MovementState == WeaponScript.EMovementState.Appear || m_TopDrone.MovementState == WeaponScript.EMovementState.Normal) {

                // Drone bullets are tested only against cars, copters and front and back trains,
                // in that order. They follow the same one-hit-per-bullet rule as plasma bullets.
                List<PlayerBullet> bullets = m_TopDrone.Bullets;
                if (bullets != null) {
                    for (int i = 0; i < bullets.Count; ++i) {

                        if (bullets[i] == null || bullets[i].gameObject == null || !bullets[i].gameObject.activeSelf) {
                            continue;
                        }

                        bool objectDestroyed = false;

                        for (int l = 0; l < allCars.Count; ++l) {
                            if (CheckBulletHit(bullets[i], allCars[l])) {
                                objectDestroyed = true;
                                break;
                            }
                        }

                        if (objectDestroyed) {
                            continue;
                        }

                        for (int l = 0; l < allCopters.Count; ++l) {
                            if (CheckBulletHit(bullets[i], allCopters[l])) {
                                objectDestroyed = true;
                                break;
                            }
                        }

                        if (objectDestroyed) {
                            continue;
                        }

                        for (int l = 0; l < allFrontTrains.Count; ++l) {
                            if (CheckBulletHit(bullets[i], allFrontTrains[l])) {
                                objectDestroyed = true;
                                break;
                            }
                        }

                        if (objectDestroyed) {
                            continue;
                        }

                        for (int l = 0; l < allBackTrains.Count; ++l) {
                            if (CheckBulletHit(bullets[i], allBackTrains[l])) {
                                objectDestroyed = true;
                                break;
                            }
                        }
                    }
                }

                // Copters are the only obstacles tested against the drone body.
                for (int i = 0; i < allCopters.Count; ++i) {
                    if (IsTouchingTopDrone(allCopters[i])) {
                        CollisionWithTopDrone(allCopters[i]);
                    }
                }
            }
        }
        
        // Check trains
        for (int i = 0; i < allBackTrains.Count; ++i) {
            for (int j = 0; j < allFrontTrains.Count; ++j) {
                if (allBackTrains[i].ObjectPath == allFrontTrains[j].ObjectPath && IsTouchingEnemyToEnemy(allBackTrains[i], allFrontTrains[j])) {
                    CollisionWithEnemies(allBackTrains[i], allFrontTrains[j]);
                }
            }
            
            // Check back train to cars
            for (int j = 0; j < allCars.Count; ++j) {
                if (allBackTrains[i].ObjectPath == allCars[j].ObjectPath && IsTouchingEnemyToEnemy(allBackTrains[i], allCars[j])) {
                    CollisionWithEnemies(allBackTrains[i], allCars[j]);
                }
            }
            
            // Check back train to pillars
            for (int j = 0; j < allPillars.Count; ++j) {
                // There is no explicit path check here. IsCollisionPathObstacles always lets a
                // pair that includes a pillar through.
                if (IsTouchingEnemyToEnemy(allBackTrains[i], allPillars[j])) {
                    CollisionWithEnemies(allBackTrains[i], allPillars[j]);
                }
            }
            
            // Check back train to roadblocks
            for (int j = 0; j < allRoadblocks.Count; ++j) {
                // Roadblock lane rules come from IsCollisionPathObstacles, which looks at the
                // train's ObjectPath against the block type.
                if (IsTouchingEnemyToEnemy(allBackTrains[i], allRoadblocks[j])) {
                    CollisionWithEnemies(allBackTrains[i], allRoadblocks[j]);
                }
            }
        }
        
        // Check pillars
        for (int i = 0; i < allPillars.Count; ++i) {
            // Check cars with pillars
            for (int j = 0; j < allCars.Count; ++j) {
                if (IsTouchingEnemyToEnemy(allPillars[i], allCars[j])) {
                    CollisionWithEnemies(allPillars[i], allCars[j]);
                }
            }
        }
        
        // Check roadblocks
        for (int i = 0; i < allRoadblocks.Count; ++i) {
            // Check cars with roadblocks
            for (int j = 0; j < allCars.Count; ++j) {
                if (IsTouchingEnemyToEnemy(allRoadblocks[i], allCars[j])) {
                    CollisionWithEnemies(allRoadblocks[i], allCars[j]);
                }
            }
        }

        // The lists are read again before the position pass below. The stored positions are what
        // the Z crossing tests compare against on the next frame.
        allCars = m_EnemyManager.ActiveCars;
        allCopters = m_EnemyManager.ActiveCopters;
        allChasers = m_EnemyManager.ActiveChasers;
        allInterceptors = Game.EnemyManager.ActiveInterceptors;
        allFrontTrains = m_EnemyManager.ActiveFrontTrains;
        allBackTrains = m_EnemyManager.ActiveBackTrains;
        allPillars = m_EnemyManager.ActivePillars;
        allRoadblocks = m_EnemyManager.ActiveRoadBlocks;
        allCrates = m_EnemyManager.ActiveCrates;
        allOrbs = m_OrbManager.ActiveOrbs;
        allThiefs = Game.PickupManager.ActiveThiefs;
        allPickups = Game.PickupManager.ActivePickups;

        // Positions are stored only after every test above, so PreviousPosY and PreviousPosZ still
        // hold last frame's values while the tests run. That lets them catch objects that moved
        // past the player within one frame.
        for (int k = 0; k < allCars.Count; ++k) {
            allCars[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allCopters.Count; ++k) {
            allCopters[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allChasers.Count; ++k) {
            allChasers[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allInterceptors.Count; ++k) {
            allInterceptors[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allFrontTrains.Count; ++k) {
            allFrontTrains[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allBackTrains.Count; ++k) {
            allBackTrains[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allPillars.Count; ++k) {
            allPillars[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allRoadblocks.Count; ++k) {
            allRoadblocks[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allCrates.Count; ++k) {
            allCrates[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allOrbs.Count; ++k) {
            allOrbs[k].UpdatePreviousPos();
        }
        for (int k = 0; k < allThiefs.Count; ++k) {
            allThiefs[k].UpdatePreviousPos();
        }
        // Uses the same FreeBubble filter as the bullet tests.
        for (int k = 0; k < allPickups.Count; ++k) {
            if (allPickups[k].FreeBubble) {
                allPickups[k].UpdatePreviousPos();
            }
        }

        if (Game.Level.LevelRewardScript.Active) {
            Game.Level.LevelRewardScript.UpdatePreviousPos();
        }
    }


    /// <summary>
    /// Decides eligibility first, then contact. Any bullet can hit pillars and roadblocks. A homing
    /// bullet otherwise hits only an obstacle whose GameObject name equals its target's name, so
    /// another object with that name also qualifies, and other bullets can hit anything. True means
    /// the hit was applied.
    /// </summary>
    private bool CheckBulletHit(PlayerBullet bullet, ObstacleScript obstacle) {
        bool canHit = false;
        if (obstacle.ObstacleType == EObstacleType.Pillar || obstacle.ObstacleType == EObstacleType.RoadBlock) {
            canHit = true;
        }
        else if (bullet.Homing) {
            // Homing bullets only hit their own target
            if (bullet.TargetObject.name.Equals(obstacle.gameObject.name)) {
                canHit = true;
            }
        }
        else {
            canHit = true;
        }

        // CheckTargetHit runs before CollisionWithBullet, while the bullet is still active;
        // CollisionWithBullet always deactivates it.
        if (canHit && IsTouchingBulletToEnemy(bullet, obstacle, bullet.Homing)) {
            bullet.CheckTargetHit(obstacle.gameObject);
            CollisionWithBullet(bullet, obstacle);
            return true;
        }
        return false;
    }
    
    
    /// <summary>
    /// Three gates run in order. Non-collectibles already waiting to explode are ignored. The
    /// obstacle must pass IsCollisionPathPlayer. Then any one of its collider parts must touch.
    /// Crates, orbs and the level reward are never skipped for WaitingToExplode.
    /// </summary>
    private bool IsTouchingPlayer(ObstacleScript script) {

        EObstacleType obstacleType = script.ObstacleType;
        bool crateOrOrbOrLevelReward = obstacleType == EObstacleType.Crate || obstacleType == EObstacleType.Orb ||  obstacleType == EObstacleType.LevelReward;
        if (!crateOrOrbOrLevelReward && script.WaitingToExplode) {
            return false;
        }
        if (!IsCollisionPathPlayer(script)) {
            return false;
        }

        // CollisionSizes[i] is paired with the GameObject that GetColliderObject returns for index
        // i, so the two must list parts in the same order.
        Vector3[] allSizes = script.CollisionSizes;
        
        for (int i = 0; i < allSizes.Length; ++i) {
            GameObject collider = GetColliderObject(script, i);
            
            if (IsTouchingPlayer(collider, script, allSizes[i])) {
                return true;
            }
        }
        return false;
    }
    

    /// <summary>
    /// Tests one collider part. The Z and Y bands come from the player's half-size around zero, not
    /// its position, so the player counts as sitting at the origin on those axes; only X uses its
    /// transform. Example: a player Z size of 2 gives band [-1, 1]. An obstacle with Z size 4
    /// moving from z 5 to z 2.5 has its near edge go from 3 to 0.5, inside the band.
    /// </summary>
    private bool IsTouchingPlayer(GameObject obstacle, ObstacleScript script, Vector3 obstacleSize) {

        EObstacleType obstacleType = script.ObstacleType;
        Transform obstacleTransform = obstacle.transform;

        float obstacleSizeX = obstacleSize.x / 2.0f;
        float obstacleSizeY = obstacleSize.y / 2.0f;
        float obstacleSizeZ = obstacleSize.z / 2.0f;

        float prevY = script.PreviousPosY;
        float prevZ = script.PreviousPosZ;

        Vector3 playerSize = m_Player.CollisionSize;
        float playerSizeX = playerSize.x / 2.0f;
        float playerSizeY = playerSize.y / 2.0f;
        float playerSizeZ = playerSize.z / 2.0f;

        // With the magnet on, magnetized crates, orbs and level rewards are taken on the Z test
        // alone, with no X check. Any other magnetized obstacle never touches the player.
        if (m_Player.MagnetActive && script.Magnetized) {
            
            if (obstacleType == EObstacleType.Crate || obstacleType == EObstacleType.Orb || obstacleType == EObstacleType.LevelReward) {
                
                Vector3 pos = obstacleTransform.position;
                float tempZ = pos.z - obstacleSizeZ;
                // The first clause catches a fast object whose near edge went from in front of the
                // band to past it within one frame. Example: with band [-1, 1], a near edge at 3
                // last frame and -12 now still counts.
                if ((prevZ - obstacleSizeZ > playerSizeZ && tempZ <= playerSizeZ) || (tempZ <= playerSizeZ && tempZ >= -playerSizeZ)) {
                    return true;
                }
            }
            return false;
        }

        bool trainType = false;
        switch (obstacleType) {
        case EObstacleType.Train:
            // Only reverse trains change the Z test. Ordinary trains fall through to the default
            // near-edge check.
            Train train = script as Train;
            trainType = train.ReverseTrain;
            break;
        }

        bool checkingVertical = false;
        bool checkingHorizontal = false;

        if (trainType) {
            // The test treats reverse trains as moving toward +Z. Their position plus half-size
            // edge is checked rising through the band, instead of the near edge falling.
            float tempZ = obstacleTransform.position.z + obstacleSizeZ;
            if ((prevZ + obstacleSizeZ < -playerSizeZ && tempZ >= -playerSizeZ) || (tempZ >= -playerSizeZ && tempZ <= playerSizeZ)) {
                checkingHorizontal = true;
            }
        }
        else if (obstacleType == EObstacleType.Chaser) {
            // Chasers only need to check Y properly so that magnets get properly affected
            float tempY = obstacleTransform.position.y - obstacleSizeY;
            if ((prevY - obstacleSizeY > playerSizeY && tempY <= playerSizeY) || (tempY <= playerSizeY && tempY >= -playerSizeY)) {
                checkingVertical = true;
            }
        }
        else {
            float tempZ = obstacleTransform.position.z - obstacleSizeZ;
            if ((prevZ - obstacleSizeZ > playerSizeZ && tempZ <= playerSizeZ) || (tempZ <= playerSizeZ && tempZ >= -playerSizeZ)) {
                checkingHorizontal = true;
            }
        }

        if (checkingVertical || checkingHorizontal) {
            // Chasers skip the X test. Their lane match was already required by
            // IsCollisionPathPlayer through AttackLane.
            if (obstacleType == EObstacleType.Chaser) {
                return true;
            }
            // Check horizontal
            if (IsTouchingX(obstacleTransform, m_Player.MyTransform, obstacleSizeX, playerSizeX)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Crates, orbs and the level reward are collected. Otherwise SetDestroyed decides the outcome.
    /// When it returns true, a car or chaser also explodes and other obstacles are left as they
    /// are. When it returns false, the obstacle explodes instead and, unless it is a pillar or
    /// roadblock, counts as a mission kill with its reward.
    /// </summary>
    private void CollisionWithPlayer(ObstacleScript obstacle) {
        EObstacleType obstacleType = obstacle.ObstacleType;
        if (obstacleType == EObstacleType.Orb || obstacleType == EObstacleType.LevelReward || obstacleType == EObstacleType.Crate) {
            obstacle.Collect();
        }
        else if (m_Player.SetDestroyed(obstacleType.ToString())) {
            switch (obstacleType) {
            case EObstacleType.Car:
            case EObstacleType.Chaser:
                obstacle.SetWaitingToExplode();
                obstacle.SetAutoDestroy(true);
                break;
            }
        }
        else {
            if (obstacleType != EObstacleType.Pillar && obstacleType != EObstacleType.RoadBlock) {
                Game.MissionManager.EnemyKilled(obstacle);
                obstacle.GiveReward = true;
            }
            obstacle.SetWaitingToExplode();
            obstacle.SetAutoDestroy(true);
        }
    }

    /// <summary>
    /// Same lane gate and Z crossing test as for the player, with the drone's half-size as the
    /// band. It uses the obstacle's single CollisionSize and MyTransform rather than per-part
    /// sizes, and has no collectible exceptions.
    /// </summary>
    private bool IsTouchingTopDrone(ObstacleScript script) {
        
        if (script.WaitingToExplode) {
            return false;
        }
        if (!IsCollisionPathPlayer(script)) {
            return false;
        }
        Transform obstacleTransform = script.MyTransform;
        Vector3 obstacleSize = script.CollisionSize;
        float obstacleSizeX = obstacleSize.x / 2.0f;
        float obstacleSizeZ = obstacleSize.z / 2.0f;
        float prevZ = script.PreviousPosZ;

        Vector3 playerSize = m_TopDrone.CollisionSize;
        float playerSizeX = playerSize.x / 2.0f;
        float playerSizeZ = playerSize.z / 2.0f;

        float tempZ = obstacleTransform.position.z - obstacleSizeZ;
        bool checkingHorizontal = false;
        if ((prevZ - obstacleSizeZ > playerSizeZ && tempZ <= playerSizeZ) || (tempZ <= playerSizeZ && tempZ >= -playerSizeZ)) {
            checkingHorizontal = true;
        }

        if (checkingHorizontal && IsTouchingX(obstacleTransform, m_TopDrone.MyTransform, obstacleSizeX, playerSizeX)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The obstacle always explodes. The drone is hidden, with explosion effect and sound, only
    /// when the player's shield is off.
    /// </summary>
    private void CollisionWithTopDrone(ObstacleScript obstacle) {
        obstacle.SetWaitingToExplode();
        obstacle.SetAutoDestroy(true);

        if (!m_Player.ShieldActive) {
            Game.ParticleManager.PlayExplosionShip(m_TopDrone.gameObject);
            Game.SoundManager.PlayExplosionPlayer();
            m_TopDrone.Hidden();
        }
    }

    /// <summary>
    /// Rejects pairs where either side is already waiting to explode or where the lanes do not
    /// match. It then tries collider pairs until one touches, so obstacles with 3 and 2 sizes need
    /// up to 6 box tests.
    /// </summary>
    private bool IsTouchingEnemyToEnemy(ObstacleScript script1, ObstacleScript script2) {
        if (script1.WaitingToExplode || script2.WaitingToExplode) {
            return false;
        }
        if (!IsCollisionPathObstacles(script1, script2)) {
            return false;
        }

        // Sort it so the train is script1 if one is a train
        if (script2.ObstacleType == EObstacleType.Train && script1.ObstacleType != EObstacleType.Train) {
            ObstacleScript temp = script1;
            script1 = script2;
            script2 = temp;
        }

        Vector3[] allSizes1 = script1.CollisionSizes;
        Vector3[] allSizes2 = script2.CollisionSizes;

        for (int i = 0; i < allSizes1.Length; ++i) {
            GameObject collider1 = GetColliderObject(script1, i);

            for (int j = 0; j < allSizes2.Length; ++j) {
                GameObject collider2 = GetColliderObject(script2, j);

                if (IsTouchingEnemyToEnemy(collider1, collider2, script1, script2, allSizes1[i], allSizes2[j])) {
                    return true;
                }
            }
        }
        return false;

    }

    /// <summary>
    /// Z overlap is tested both ways. First it checks whether script1's leading edge entered
    /// script2's extent, now or by crossing since last frame; then the same with the roles swapped.
    /// Reverse trains lead with their +Z edge and others with their -Z edge. Only after a Z overlap
    /// are Y and X checked.
    /// </summary>
    private bool IsTouchingEnemyToEnemy(GameObject obstacle1, GameObject obstacle2, ObstacleScript script1, ObstacleScript script2, Vector3 obstacleSize1, Vector3 obstacleSize2) {

        bool trainType = false;
        switch (script1.ObstacleType) {
        case EObstacleType.Train:
            Train train = script1 as Train;
            if (train.ReverseTrain) {
                trainType = true;
                // A reverse train that is descending never collides with other obstacles.
                if (train.ReverseDescend) {
                    return false;
                }
            }
            break;
        }

        Transform transform1 = obstacle1.transform;
        float obstacleSizeX1 = obstacleSize1.x / 2.0f;
        float obstacleSizeY1 = obstacleSize1.y / 2.0f;
        float obstacleSizeZ1 = obstacleSize1.z / 2.0f;
        float prevZ1 = script1.PreviousPosZ;

        Transform transform2 = obstacle2.transform;
        float obstacleSizeX2 = obstacleSize2.x / 2.0f;
        float obstacleSizeY2 = obstacleSize2.y / 2.0f;
        float obstacleSizeZ2 = obstacleSize2.z / 2.0f;
        float prevZ2 = script2.PreviousPosZ;

        bool checkingHorizontal = false;
        if (trainType) {
            if ((prevZ1 + obstacleSizeZ1 < transform2.position.z - obstacleSizeZ2 && transform1.position.z + obstacleSizeZ1 >= transform2.position.z - obstacleSizeZ2) ||
                (transform1.position.z + obstacleSizeZ1 >= transform2.position.z - obstacleSizeZ2 && transform1.position.z + obstacleSizeZ1 <= transform2.position.z + obstacleSizeZ2)) {
                checkingHorizontal = true;
            }
            if (!checkingHorizontal) {
                if ((prevZ2 + obstacleSizeZ2 < transform1.position.z - obstacleSizeZ1 && transform2.position.z + obstacleSizeZ2 >= transform1.position.z - obstacleSizeZ1) ||
                    (transform2.position.z + obstacleSizeZ2 >= transform1.position.z - obstacleSizeZ1 && transform2.position.z + obstacleSizeZ2 <= transform1.position.z + obstacleSizeZ1)) {
                    checkingHorizontal = true;
                }
            }
        }
        else {
            // Example: object 1 at z 3 with half-size 1 has back edge 2. Object 2 at z 1.5 with
            // half-size 1 spans 0.5 to 2.5. Since 2 lies in that span, the pair overlaps in Z.
            if ((prevZ1 - obstacleSizeZ1 > transform2.position.z + obstacleSizeZ2 && transform1.position.z - obstacleSizeZ1 <= transform2.position.z + obstacleSizeZ2) || 
                (transform1.position.z - obstacleSizeZ1 <= transform2.position.z + obstacleSizeZ2 && transform1.position.z - obstacleSizeZ1 >= transform2.position.z - obstacleSizeZ2)) {
                checkingHorizontal = true;
            }
            if (!checkingHorizontal) {
                if ((prevZ2 - obstacleSizeZ2 > transform1.position.z + obstacleSizeZ1 && transform2.position.z - obstacleSizeZ2 <= transform1.position.z + obstacleSizeZ1) ||
                    (transform2.position.z - obstacleSizeZ2 <= transform1.position.z + obstacleSizeZ1 && transform2.position.z - obstacleSizeZ2 >= transform1.position.z - obstacleSizeZ1)) {
                    checkingHorizontal = true;
                }
            }
        }

        if (checkingHorizontal) {
            // The Y test only requires script1's bottom to be below script2's top, and X must
            // overlap by IsTouchingX.
            if (transform1.position.y - obstacleSizeY1 < transform2.position.y + obstacleSizeY2 && IsTouchingX(transform1, transform2, obstacleSizeX1, obstacleSizeX2)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A pillar or roadblock against a moving obstacle chain-explodes the moving one, and two
    /// static obstacles do nothing. Two trains both chain-explode. In any other pair, each
    /// non-train explodes without the chain flag, so a train survives hitting a car.
    /// </summary>
    private void CollisionWithEnemies(ObstacleScript script1, ObstacleScript script2) {

        if (script1.ObstacleType == EObstacleType.Pillar || script1.ObstacleType == EObstacleType.RoadBlock) {
            if (script2.ObstacleType != EObstacleType.Pillar && script2.ObstacleType != EObstacleType.RoadBlock) {
                script2.ChainExplosion = true;
                script2.SetWaitingToExplode();
                script2.SetAutoDestroy(true);
            }
        }
        else if (script2.ObstacleType == EObstacleType.Pillar || script2.ObstacleType == EObstacleType.RoadBlock) {
            if (script1.ObstacleType != EObstacleType.Pillar && script1.ObstacleType != EObstacleType.RoadBlock) {
                script1.ChainExplosion = true;
                script1.SetWaitingToExplode();
                script1.SetAutoDestroy(true);
            }
        }
        else if (script1.ObstacleType == EObstacleType.Train && script2.ObstacleType == EObstacleType.Train) {
            script1.ChainExplosion = true;
            script1.SetWaitingToExplode();
            script1.SetAutoDestroy(true);
            script2.ChainExplosion = true;
            script2.SetWaitingToExplode();
            script2.SetAutoDestroy(true);
        }
        else {
            if (script1.ObstacleType != EObstacleType.Train) {
                script1.SetWaitingToExplode();
                script1.SetAutoDestroy(true);
            }
            if (script2.ObstacleType != EObstacleType.Train) {
                script2.SetWaitingToExplode();
                script2.SetAutoDestroy(true);
            }
        }
    }

    /// <summary>
    /// Homing bullets use the Z-only test against anything but pillars, roadblocks and trains,
    /// which always get the full box test. The method returns on the first touching part.
    /// </summary>
    private bool IsTouchingBulletToEnemy(PlayerBullet bulletScript, ObstacleScript obstacleScript, bool homing) {

        if (obstacleScript.WaitingToExplode) {
            return false;
        }

        Vector3 bulletSize = bulletScript.CollisionSize;
        Vector3[] allSizes = obstacleScript.CollisionSizes;

        for (int i = 0; i < allSizes.Length; ++i) {
            GameObject collider = GetColliderObject(obstacleScript, i);
            
            if (homing && obstacleScript.ObstacleType != EObstacleType.Pillar && obstacleScript.ObstacleType != EObstacleType.RoadBlock && obstacleScript.ObstacleType != EObstacleType.Train) {
                if (IsTouchingHomingBulletToEnemy(collider, bulletScript, bulletSize, allSizes[i])) {
                    return true;
                }
            }
            else {
                if (IsTouchingBulletToEnemy(collider, bulletScript, bulletSize, allSizes[i])) {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Full axis-aligned box overlap on X, Y and Z between the bullet and one collider part,
    /// touching edges included. Example: a bullet at x 0 with half-width 0.5 and a part at x 1.4
    /// with half-width 0.9 give 0.5 &gt;= 0.5 and -0.5 &lt;= 2.3, so X passes.
    /// </summary>
    private bool IsTouchingBulletToEnemy(GameObject obstacleObject, BulletScript bulletScript, Vector3 bulletSize, Vector3 obstacleSize) {
        
        Transform bulletTransform = bulletScript.MyTransform;
        float bulletSizeX = bulletSize.x / 2.0f;
        float bulletSizeY = bulletSize.y / 2.0f;
        float bulletSizeZ = bulletSize.z / 2.0f;
        
        Transform obstacleTransform = obstacleObject.transform;
        float obstacleSizeX = obstacleSize.x / 2.0f;
        float obstacleSizeY = obstacleSize.y / 2.0f;
        float obstacleSizeZ = obstacleSize.z / 2.0f;
        
        if (bulletTransform.position.x + bulletSizeX >= obstacleTransform.position.x - obstacleSizeX) {
            if (bulletTransform.position.x - bulletSizeX <= obstacleTransform.position.x + obstacleSizeX) {
                if (bulletTransform.position.y + bulletSizeY >= obstacleTransform.position.y - obstacleSizeY) {
                    if (bulletTransform.position.y - bulletSizeY <= obstacleTransform.position.y + obstacleSizeY) {
                        if (bulletTransform.position.z + bulletSizeZ >= obstacleTransform.position.z - obstacleSizeZ) {
                            if (bulletTransform.position.z - bulletSizeZ <= obstacleTransform.position.z + obstacleSizeZ) {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only checks that the bullet's +Z edge has reached the part's -Z edge, with no X or Y test.
    /// Which obstacle a homing bullet may hit is settled by the target name match in
    /// CheckBulletHit.
    /// </summary>
    private bool IsTouchingHomingBulletToEnemy(GameObject obstacleObject, BulletScript bulletScript, Vector3 bulletSize, Vector3 obstacleSize) {

        Transform bulletTransform = bulletScript.MyTransform;
        float bulletSizeZ = bulletSize.z / 2.0f;

        Transform obstacleTransform = obstacleObject.transform;
        float obstacleSizeZ = obstacleSize.z / 2.0f;

        if (bulletTransform.position.z + bulletSizeZ >= obstacleTransform.position.z - obstacleSizeZ) {
            return true;
        }
        return false;
    }
    
    
    /// <summary>
    /// Hit effects play at the bullet for pillars, roadblocks and trains and at the obstacle
    /// otherwise. Every path deactivates the bullet, which the active checks in Update rely on.
    /// </summary>
    private void CollisionWithBullet(BulletScript bullet, ObstacleScript script) {

        EObstacleType obstacleType = script.ObstacleType;
        
        if (obstacleType == EObstacleType.Pillar || obstacleType == EObstacleType.RoadBlock || obstacleType == EObstacleType.Train) {
            Game.ParticleManager.PlayMainWeaponHitExplosion(bullet.gameObject);
        }
        else {
            Game.ParticleManager.PlayMainWeaponHitExplosion(script.gameObject);
        }

        // Copter thieves count as copters only for the weapon's target check and the tutorial
        // check; the script itself is passed on unchanged.
        if (obstacleType == EObstacleType.CopterThief) {
            obstacleType = EObstacleType.Copter;
        }

        // Pickups take damage with the second argument false and skip the target and kill
        // handling.
        if (obstacleType == EObstacleType.Pickup) {
            script.AddDamage(bullet.Damage, false);
            bullet.gameObject.SetActive(false);
            return;
        }

        // Overcharge makes every type a valid target. An invalid target only plays the hit sound.
        bool isValidTarget = bullet.ParentWeapon.IsValidTarget(obstacleType);
        if (Game.PlayerManager.OverCharge) {
            isValidTarget = true;
        }
        if (isValidTarget) {
            // AddDamage returning true is treated as a kill and reported to the mission manager. A
            // target that survives plays the hit sound.
            if (script.AddDamage(bullet.Damage, true, true)) {
                Game.MissionManager.EnemyKilled(script);
                if (Game.Tutorial.Active && obstacleType == EObstacleType.Car) {
                    Game.Tutorial.DestroyCar();
                }
            }
            else {
                Game.SoundManager.PlayBulletHit();
            }
            bullet.gameObject.SetActive(false);
        }
        else {
            Game.SoundManager.PlayBulletHit();
            bullet.gameObject.SetActive(false);
        }
    }
    
    
    /// <summary>
    /// Full box overlap like the bullet-to-obstacle test, but against the player's actual transform
    /// position on all three axes.
    /// </summary>
    private bool IsTouchingBulletToPlayer(BulletScript script) {
        
        Transform bulletTransform = script.MyTransform;
        Vector3 bulletSize = script.CollisionSize;
        float bulletSizeX = bulletSize.x / 2.0f;
        float bulletSizeY = bulletSize.y / 2.0f;
        float bulletSizeZ = bulletSize.z / 2.0f;
        
        Transform playerTransform = m_Player.MyTransform;
        Vector3 playerSize = m_Player.CollisionSize;
        float playerSizeX = playerSize.x / 2.0f;
        float playerSizeY = playerSize.y / 2.0f;
        float playerSizeZ = playerSize.z / 2.0f;
        
        if (bulletTransform.position.x + bulletSizeX >= playerTransform.position.x - playerSizeX) {
            if (bulletTransform.position.x - bulletSizeX <= playerTransform.position.x + playerSizeX) {
                if (bulletTransform.position.y + bulletSizeY >= playerTransform.position.y - playerSizeY) {
                    if (bulletTransform.position.y - bulletSizeY <= playerTransform.position.y + playerSizeY) {
                        if (bulletTransform.position.z + bulletSizeZ >= playerTransform.position.z - playerSizeZ) {
                            if (bulletTransform.position.z - bulletSizeZ <= playerTransform.position.z + playerSizeZ) {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Pillars, crates, orbs and level rewards always share the player's lane. A roadblock blocks
    /// every lane except the one matching its type; for example, a player on Middle with a Center
    /// block gives false. Chasers match on AttackLane, and everything else on ObjectPath.
    /// </summary>
    private bool IsCollisionPathPlayer(ObstacleScript script) {
        ELevelPath currentPath = m_Player.CurrentPath;
        EObstacleType obstacleType = script.ObstacleType;

        switch (obstacleType) {
        case EObstacleType.Pillar:
            return true;
            
        case EObstacleType.RoadBlock:
            Roadblock roadblock = script as Roadblock;
            switch (currentPath) {
            case ELevelPath.Middle:
                return roadblock.BlockType != ERoadBlockType.Center;
            case ELevelPath.Left:
                return roadblock.BlockType != ERoadBlockType.Left;
            case ELevelPath.Right:
                return roadblock.BlockType != ERoadBlockType.Right;
            }
            // A player path outside Middle, Left and Right falls through to the final return true.
            break;
            
        case EObstacleType.Chaser:
            Chaser chaser = script as Chaser;
            return currentPath == chaser.AttackLane;

            // All these obstacles aren't locked into a lane
        case EObstacleType.Crate:
        case EObstacleType.Orb:
        case EObstacleType.LevelReward:
            return true;
            
        default:
            return currentPath == script.ObjectPath;
        }

        return true;
    }


    /// <summary>
    /// Any pair with a pillar may touch, and so may two roadblocks. A roadblock against another
    /// obstacle uses the player rule with the other obstacle's ObjectPath, and any other path value
    /// passes. All other pairs need the same ObjectPath.
    /// </summary>
    private bool IsCollisionPathObstacles(ObstacleScript script1, ObstacleScript script2) {

        EObstacleType obstacleType1 = script1.ObstacleType;
        EObstacleType obstacleType2 = script2.ObstacleType;

        if (obstacleType1 == EObstacleType.Pillar || obstacleType2 == EObstacleType.Pillar) {
            return true;
        }
        if (obstacleType1 == EObstacleType.RoadBlock && obstacleType2 == EObstacleType.RoadBlock) {
            return true;
        }

        if (obstacleType1 == EObstacleType.RoadBlock) {
            Roadblock roadblock1 = script1 as Roadblock;
            ELevelPath currentPath = script2.ObjectPath;
            switch (currentPath) {
            case ELevelPath.Middle:
                return roadblock1.BlockType != ERoadBlockType.Center;
            case ELevelPath.Left:
                return roadblock1.BlockType != ERoadBlockType.Left;
            case ELevelPath.Right:
                return roadblock1.BlockType != ERoadBlockType.Right;
            default:
                return true;
            }
        }
        if (obstacleType2 == EObstacleType.RoadBlock) {
            Roadblock roadblock2 = script2 as Roadblock;
            ELevelPath currentPath = script1.ObjectPath;
            switch (currentPath) {
            case ELevelPath.Middle:
                return roadblock2.BlockType != ERoadBlockType.Center;
            case ELevelPath.Left:
                return roadblock2.BlockType != ERoadBlockType.Left;
            case ELevelPath.Right:
                return roadblock2.BlockType != ERoadBlockType.Right;
            default:
                return true;
            }
        }
        return script1.ObjectPath == script2.ObjectPath;
    }

    /// <summary>
    /// Maps a collider index to the GameObject whose position stands for that part. Pillars give
    /// WeakpointPart for index 0 or any index above 3, and roadblocks give LeftPart for index 0 or
    /// above 2. Other obstacles use their own GameObject for every index.
    /// </summary>
    private GameObject GetColliderObject(ObstacleScript script, int index) {

        EObstacleType obstacleType = script.ObstacleType;
        
        GameObject collider = null;
        switch (obstacleType) {
        case EObstacleType.Pillar:
            Pillar pillar = script as Pillar;
            collider = pillar.WeakpointPart;
            switch (index) {
            case 1:
                collider = pillar.TopAndLeftPart;
                break;
            case 2:
                collider = pillar.BottomAndRightPart;
                break;
            case 3:
                collider = pillar.ExtraPart;
                break;
            }
            break;
        case EObstacleType.RoadBlock:
            Roadblock roadblock = script as Roadblock;
            collider = roadblock.LeftPart;
            switch (index) {
            case 1:
                collider = roadblock.RightPart;
                break;
            case 2:
                collider = roadblock.ExtraPart;
                break;
            }
            break;
        default:
            collider = script.gameObject;
            break;
        }
        return collider;
    }

    /// <summary>
    /// True when the ranges x1 ± margin1 and x2 ± margin2 overlap, tested by whether any edge of
    /// one lies inside the other. Example: x1 0, margin1 1 and x2 1.5, margin2 1 give [-1, 1] and
    /// [0.5, 2.5]; the second test finds 1 inside the second range.
    /// </summary>
    private bool IsTouchingX(Transform transform1, Transform transform2, float margin1, float margin2) {
        float x1 = transform1.position.x;
        float x2 = transform2.position.x;
        if (x1 - margin1 <= x2 + margin2 && x1 - margin1 >= x2 - margin2) {
            return true;
        }
        if (x1 + margin1 >= x2 - margin2 && x1 + margin1 <= x2 + margin2) {
            return true;
        }
        if (x2 - margin2 <= x1 + margin1 && x2 - margin2 >= x1 - margin1) {
            return true;
        }
        if (x2 + margin2 >= x1 - margin1 && x2 + margin2 <= x1 + margin1) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Promo mode bypasses every other gate, m_Active included. Otherwise checking runs only when
    /// active and not during entering, exiting, intro or pause, or while the level is boosting or
    /// warping.
    /// </summary>
    private bool CanUpdate() {
        if (Tuner.PromoMode) {
            return true;
        }
        if (!m_Active) {
            return false;
        }
        if (Game.Entering || Game.Exiting) {
            return false;
        }
        if (Game.Intro || Game.Paused) {
            return false;
        }
        if (Game.Level.LevelState == ELevelState.GenericBoosting || Game.Level.LevelState == ELevelState.Warping) {
            return false;
        }
        return true;
    }
}
