/*
 * Keeps a list of obstacles registered through AddObstacle and RemoveObstacle. Each frame, while
 * the queen is in one of the six open-field swoop states, it flags every listed obstacle whose z
 * position falls within half her box collider's depth as hit. Hit pickups take damage, and the
 * other listed types are set to explode. In promo mode every method returns early, so the list is
 * never created. The KaikuQueen setter must run before a swoop is checked, because it caches the
 * transform and the margin that CheckCollision reads.
 */
using UnityEngine;
using System.Collections.Generic;


public class KaikuManager : MonoBehaviour {
	List<ObstacleScript> m_SceneObstacles;
	KaikuQueen m_KaikuQueen;
	Transform m_KaikuTransform;
	float m_CollisionMargin;


	public KaikuQueen KaikuQueen {
		get {
			return m_KaikuQueen;
		}
		set {
			m_KaikuQueen     = value;
			m_KaikuTransform = m_KaikuQueen.transform;
			BoxCollider box  = m_KaikuQueen.GetComponent<BoxCollider>();
			// The margin is half the collider's world-space depth. For example, a box 4 units deep
			// gives 2, so obstacles from 2 units ahead to 2 units behind her z count as hit.
			m_CollisionMargin = box.bounds.size.z / 2;
		}
	}


	void Start() {
		if (Tuner.PromoMode) {
			return;
		}
	
		m_SceneObstacles = new List<ObstacleScript>(30);
	}


	void Update() {
		if (Tuner.PromoMode) {
			return;
		}
	
		if (m_KaikuQueen != null) {
			switch(m_KaikuQueen.State) {
				case EKaikuQueenState.OpenFieldFrontSwoopCenter:
				case EKaikuQueenState.OpenFieldFrontSwoopLeft:
				case EKaikuQueenState.OpenFieldFrontSwoopRight:
				case EKaikuQueenState.OpenFieldBackSwoopCenter:
				case EKaikuQueenState.OpenFieldBackSwoopLeft:
				case EKaikuQueenState.OpenFieldBackSwoopRight:
					CheckCollision();
				break;
			}
		}
	}


	public void AddObstacle(ObstacleScript enemy) {
		if (Tuner.PromoMode) {
			return;
		}
	
		m_SceneObstacles.Add(enemy);
	}


	public void RemoveObstacle(ObstacleScript enemy) {
		if (Tuner.PromoMode) {
			return;
		}
	
		// Only the first matching entry is removed, so an obstacle added twice stays listed once.
		for (int i = 0; i < m_SceneObstacles.Count; i++) {
			if (m_SceneObstacles[i] == enemy) {
				m_SceneObstacles.RemoveAt(i);
				break;
			}
		}
	}


	/// <summary>
	/// Only z is compared, so an obstacle level with her along the track is hit whatever its x and
	/// y.
	/// </summary>
	void CheckCollision() {
		float kaiku_pos_z = m_KaikuTransform.position.z;
		for (int i = 0; i < m_SceneObstacles.Count; i++) {
			switch(m_SceneObstacles[i].ObstacleType) {
				case EObstacleType.Car:
				case EObstacleType.Copter:
				case EObstacleType.Train:
				case EObstacleType.Interceptor:
				case EObstacleType.Chaser:
				case EObstacleType.Pillar:
				case EObstacleType.Pickup:
				case EObstacleType.Crate:
				case EObstacleType.CopterThief:
					// Skipping obstacles already waiting to explode stops them being handled
					// again. Pickups never get this flag, so they take damage on every frame they
					// stay in range.
					if (!m_SceneObstacles[i].WaitingToExplode) {
						GameObject game_object = m_SceneObstacles[i].gameObject;
						Vector3 position = game_object.transform.position;
						float pos_z = position.z;
						
						if (pos_z <= kaiku_pos_z + m_CollisionMargin && pos_z >= kaiku_pos_z - m_CollisionMargin) {
							//it's within bounds of kaiku, check for type
							switch(m_SceneObstacles[i].ObstacleType) {
								// Pillar, Pickup and Crate are hit but get no reward flag.
								case EObstacleType.Car:
								case EObstacleType.Copter:
								case EObstacleType.Train:
								case EObstacleType.Interceptor:
								case EObstacleType.Chaser:
								case EObstacleType.CopterThief:
									//notify of specific types for reward
									m_SceneObstacles[i].GiveReward = true;
								break;
							}
					
							if (m_SceneObstacles[i].ObstacleType == EObstacleType.Pickup) {
								m_SceneObstacles[i].AddDamage(500, false);
							}
							else {
								m_SceneObstacles[i].SetWaitingToExplode();
								m_SceneObstacles[i].SetAutoDestroy(true);
							}
						}
					}
					break;
			}
		}
	}
}
