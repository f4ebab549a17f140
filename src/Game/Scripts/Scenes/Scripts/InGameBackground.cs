/*
 * Spawns and recycles pooled decorative objects around a background camera: crystals while tunnel
 * segments are active and asteroids in open space. Activate must be called first; it runs one-time
 * setup, picks the area and fills it with an initial batch. Each frame afterwards, Update notices
 * when the tunnel state differs from the current area, waits, then switches area and repopulates
 * it. It also drops objects that have gone inactive and spawns one new object whenever a
 * speed-scaled timer expires. Positions are taken without replacement from shuffled pools of 11
 * evenly spaced steps, which spreads objects out before any value repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameBackground : MonoBehaviour {

	private enum EBackgroundArea {
		Tunnel,
		Open,
	}

	private static int INTRO_TUNNEL_AREA_OBJECT_COUNT = 4;
	private static int INTRO_OPEN_AREA_OBJECT_COUNT = 60;

	private static int TUNNEL_AREA_OBJECT_COUNT = 4;
	private static int OPEN_AREA_OBJECT_COUNT = 60;

	private static float INTRO_INITIAL_OBJECT_MIN_POS_Z = -300.0f;
	private static float INTRO_INITIAL_OBJECT_MAX_POS_Z = 600.0f;

	private static float INTRO_OBJECT_MIN_POS_Z = 1350.0f;
	private static float INTRO_OBJECT_MAX_POS_Z = 1600.0f;

	private static float CRYSTAL_INITIAL_MIN_POS_Z = 200.0f;
	private static float CRYSTAL_INITIAL_MAX_POS_Z = 600.0f;

	/// <summary>
	/// This value seeds m_PopulateWaitTimer each time an area mismatch is first seen.
	/// </summary>
	private static float POPULATE_WAIT_TIME;

	[SerializeField] private TunnelSegments tunnelSegments;
	[SerializeField] private PrefabBackgroundObjects prefabBackgroundObjects;

	[SerializeField] private Camera m_BackgroundCamera;
	[SerializeField] private Vector3 m_OriginalCameraAngle;

	private EBackgroundArea m_CurrentBackgroundArea;
	private List<BackgroundObject> m_ActiveObjects;
	private Transform m_CameraTransform;

	private Vector3 m_PreviousAngle;
	private Vector3 m_TempVector;

	private Vector3 m_PosVector1;
	private Vector3 m_PosVector2;

	/// <summary>
	/// These pools hold shuffled candidate depths, margins and arc fractions. Each value is removed
	/// when used, and a pool is rebuilt only once it is empty.
	/// </summary>
	private List<float> m_RandomPosIntroZ;
	private List<float> m_RandomPosAsteroidZ;
	private List<float> m_RandomPosCrystalZ;
	private List<int> m_RandomPosMargin;
	private List<int> m_RandomSlerpFraction;
	private List<int> m_RandomTypes;
	private float m_ObjectTimer;
	private float m_PopulateWaitTimer;
	private bool m_PopulateAreaObjects;
	private bool m_SpawnIntroObjects;
	private bool m_AsteroidTopPos;

	private bool m_Credits;
	private CreditsManager m_CreditsManager;

	/// <summary>
	/// This flag makes Init run its setup once, even though Activate may be called again.
	/// </summary>
	private bool m_Init = true;

	public void Activate() {
		if(!Tuner.EnableBackgroundObjects) {
			gameObject.SetActive(false);
			return;
		}
		Init();
		// Credits mode starts in the tunnel with no intro objects. The intro starts in open space
		// with the larger intro batch. Otherwise the area follows the tunnel state, and the first
		// spawn comes after 3–6 s in a tunnel or 0.25–0.5 s in the open.
		if(m_Credits) {
			m_CurrentBackgroundArea = EBackgroundArea.Tunnel;
			m_SpawnIntroObjects = false;
		}
		else if(Game.Intro) {
			m_CurrentBackgroundArea = EBackgroundArea.Open;
			m_SpawnIntroObjects = true;
		}
		else {
			if(tunnelSegments.Active) {
				m_CurrentBackgroundArea = EBackgroundArea.Tunnel;
				m_ObjectTimer = Random.Range(3.0f, 6.0f);
			}
			else {
				m_CurrentBackgroundArea = EBackgroundArea.Open;
				m_ObjectTimer = Random.Range(0.25f, 0.5f);
			}
			m_SpawnIntroObjects = false;
		}
		m_AsteroidTopPos = true;
		AddInitialAreaObjects(false);
	}

	private void Init() {
		if(m_Init) {
			m_CameraTransform = m_BackgroundCamera.transform;
			m_ActiveObjects = new List<BackgroundObject>();
			m_PreviousAngle = new Vector3();
			m_TempVector = new Vector3();
			m_PosVector1 = new Vector3();
			m_PosVector2 = new Vector3();
			m_RandomPosIntroZ = new List<float>();
			m_RandomPosAsteroidZ = new List<float>();
			m_RandomPosCrystalZ = new List<float>();
			m_RandomPosMargin = new List<int>();
			m_RandomSlerpFraction = new List<int>();
			m_RandomTypes = new List<int>();

			m_RandomPosIntroZ.Clear();
			m_RandomPosAsteroidZ.Clear();
			m_RandomPosCrystalZ.Clear();
			m_RandomPosMargin.Clear();
			m_RandomSlerpFraction.Clear();

			m_PreviousAngle.x = m_OriginalCameraAngle.x;
			m_PreviousAngle.y = m_OriginalCameraAngle.y;
			m_PreviousAngle.z = m_OriginalCameraAngle.z;

			m_Credits = false;
			// Credits mode is chosen only when a scene object named CreditsManager exists. That
			// manager then controls updates through CanUpdate.
			GameObject creditsManager = GameObject.Find("CreditsManager");
			if(creditsManager != null) {
				m_Credits = true;
				m_CreditsManager = creditsManager.GetComponent<CreditsManager>();
			}

			m_Init = false;
		}
	}
	
	/**
	* Removes elements before moving to next area.
	* Tunnel elements are removed when switched to tunnel or when entering crystal cave and vice versa.
	*/
	public void RemoveBeforeSwitch() {
		if(!Tuner.EnableBackgroundObjects) {
			return;
		}

		// When tunnel segments are active, crystals are flagged; otherwise asteroids are. The
		// objects are only flagged here and are not removed from m_ActiveObjects.
		bool tunnel = tunnelSegments.Active;
		foreach(BackgroundObject go in m_ActiveObjects) {
			if(tunnel)
			{
				if(go.ObjectType == EBackgroundObjectType.Crystal)
				{
					go.SetRemoveBeforeSwitch();
				}
			}
			else if(go.ObjectType == EBackgroundObjectType.Asteroid)
			{
				go.SetRemoveBeforeSwitch();
			}
		}
	}
	
	public void ReturnAll() {
		if(!Tuner.EnableBackgroundObjects) {
			return;
		}
		if(m_ActiveObjects != null) {
			// Each object is returned and taken from the front until the list is empty. This is
			// safe to call before Init, because a null list is skipped.
			while(m_ActiveObjects.Count > 0) {
				m_ActiveObjects[0].ReturnObject();
				m_ActiveObjects.RemoveAt(0);
			}
		}
	}

	private void Update() {
		if(!prefabBackgroundObjects.IsAvailable()) {
			return;
		}
		if(!CanUpdate()) {
			return;
		}
		UpdateObjects();
	}

	public void ApplyCameraRotation(float angleX, float angleY, float angleZ) {
		if(!Tuner.EnableBackgroundObjects) {
			return;
		}
		// If the combined angle equals the last one applied, the method returns early so the same
		// rotation is not written again. The offsets are added to m_OriginalCameraAngle and never
		// to the current rotation.
		if(m_PreviousAngle.x == m_OriginalCameraAngle.x + angleX &&
		   m_PreviousAngle.y == m_OriginalCameraAngle.y + angleY &&
		   m_PreviousAngle.z == m_OriginalCameraAngle.z + angleZ)
		{
			return;
		}
		m_TempVector = m_OriginalCameraAngle;
		m_TempVector.x += angleX;
		m_TempVector.y += angleY;
		m_TempVector.z += angleZ;
		m_PreviousAngle = m_TempVector;
		m_CameraTransform.rotation = Quaternion.Euler(m_TempVector);
	}

	private float GetDeltaTime() {
		float temp = 1.0f;
		if(m_Credits) {
			temp = Tuner.CreditsTunnelSpeed;
		}
		else {
			temp = Game.SpeedManager.SpeedPercentage;
		}
		// Time is scaled by the credits tunnel speed or by the game speed percentage, so spawn and
		// wait timers run slower when the game moves slower.
		return Time.deltaTime * temp;
	}

	private void UpdateObjects() {
		// The first frame that finds the area out of step with the tunnel state only arms the wait
		// timer. Later frames count it down, then switch area, add a fade-in batch and reset the
		// spawn timer for the new area.
		if(m_CurrentBackgroundArea == EBackgroundArea.Tunnel && !tunnelSegments.Active) {
			if(m_PopulateAreaObjects) {
				m_PopulateWaitTimer -= GetDeltaTime();
				if(m_PopulateWaitTimer <= 0.0f) {
					m_CurrentBackgroundArea = EBackgroundArea.Open;
					AddInitialAreaObjects(true);
					m_ObjectTimer = Random.Range(0.25f, 0.5f);
					m_PopulateAreaObjects = false;
				}
			}
			else {
				m_PopulateAreaObjects = true;
				m_PopulateWaitTimer = POPULATE_WAIT_TIME;
			}
		}
		else {
			if(m_CurrentBackgroundArea == EBackgroundArea.Open && tunnelSegments.Active) {
				if(m_PopulateAreaObjects) {
					m_PopulateWaitTimer -= GetDeltaTime();
					if(m_PopulateWaitTimer <= 0.0f) {
						m_CurrentBackgroundArea = EBackgroundArea.Tunnel;
						AddInitialAreaObjects(true);
						m_ObjectTimer = Random.Range(3.0f, 6.0f);
						m_PopulateAreaObjects = false;
					}
				}
				else {
					m_PopulateAreaObjects = true;
					m_PopulateWaitTimer = POPULATE_WAIT_TIME;
				}
			}
		}
		
		if(m_ActiveObjects.Count > 0) {
			int i = 0;
			// The index advances only when nothing was removed, so the element that shifts into
			// slot i is still checked.
			while(i < m_ActiveObjects.Count) {
				if(!m_ActiveObjects[i].gameObject.activeSelf) {
					m_ActiveObjects.RemoveAt(i);
				}
				else {
					i++;
				}
			}
		}

		// Spawning runs only while the area matches the tunnel state, so it pauses during the
		// switch wait.
		if((m_CurrentBackgroundArea == EBackgroundArea.Tunnel && tunnelSegments.Active) ||
		   (m_CurrentBackgroundArea == EBackgroundArea.Open && !tunnelSegments.Active))
		   {
			m_ObjectTimer -= GetDeltaTime();
			if(m_ObjectTimer <= 0.0f) {
			   	if(tunnelSegments.Active) {
					m_ObjectTimer = Random.Range(3.0f, 6.0f);
				}
				else {
					m_ObjectTimer = Random.Range(0.25f, 0.5f);
				}
	       	   	AddObject(true, false);
	       	}
		}
	}

	private void AddInitialAreaObjects(bool fadeIn) {
		int count = 0;
		if(m_Credits) {
			count = TUNNEL_AREA_OBJECT_COUNT;
		}
		else {
			if(m_CurrentBackgroundArea == EBackgroundArea.Tunnel) {
				if(Game.Intro && m_SpawnIntroObjects) {
					count = INTRO_TUNNEL_AREA_OBJECT_COUNT;
				}
				else {
					count = TUNNEL_AREA_OBJECT_COUNT;
				}
			}
			else {
				if(m_CurrentBackgroundArea == EBackgroundArea.Open) {
					if(Game.Intro && m_SpawnIntroObjects) {
						count = INTRO_OPEN_AREA_OBJECT_COUNT;
					}
					else {
						count = OPEN_AREA_OBJECT_COUNT;
					}
				}
			}
		}
		// The crystal and asteroid depth pools are emptied so the new batch draws from a full set
		// of 11 depths. After a batch without fade-in they are emptied again, so later single
		// spawns also start from fresh pools.
		m_RandomPosCrystalZ.Clear();
		m_RandomPosAsteroidZ.Clear();
		for(int i = 0; i < count; i++) {
			AddObject(fadeIn, true);
		}
		if(!fadeIn) {
			m_RandomPosCrystalZ.Clear();
			m_RandomPosAsteroidZ.Clear();
		}
		// Intro sizing and intro depths apply to the first batch only.
		m_SpawnIntroObjects = false;
	}

	private void AddObject(bool fadeIn, bool areaStart) {
		m_RandomTypes.Clear();
		// A tunnel tries type values 3–5 and the open area tries 0–2. The shuffled order picks
		// which prefab is tried first, and the first non-null object from prefabBackgroundObjects
		// is used. If all three return null, nothing is spawned.
		if(m_CurrentBackgroundArea == EBackgroundArea.Tunnel) {
			for(int i = 3; i < 6; i++) {
				m_RandomTypes.Add(i);
			}
		}
		else {
			for(int i = 0; i < 3; i++) {
				m_RandomTypes.Add(i);
			}
		}
		ShuffleTypes(m_RandomTypes);

		BackgroundObject temp = null;
		for(int i = 0; i < m_RandomTypes.Count; i++) {
			EBackgroundObject eType = (EBackgroundObject)m_RandomTypes[i];
			temp = prefabBackgroundObjects.GetObject(eType);
			if(temp != null) {
				break;
			}
		}
		if(temp != null) {
			// SetRandomObjectPos writes its result into m_TempVector, which Activate then reads,
			// so these two calls must stay in this order.
			SetRandomObjectPos(fadeIn, areaStart);
			temp.Activate(m_TempVector, fadeIn);
			m_ActiveObjects.Add(temp);
		}
	}

	private void ShuffleTypes(List<int> list) {
		// This is a Fisher–Yates shuffle. Unity's integer Random.Range excludes its maximum, so
		// rand falls in i..Count-1.
		for(int i = 0; i < list.Count; i++) {
			int temp = list[i];
			int rand = Random.Range(i, list.Count);
			list[i] = list[rand];
			list[rand] = temp;
		}
	}

	private void SetRandomObjectPos(bool fadeIn, bool areaStart) {
		float speedPercent = 1.0f;
		if(m_Credits) {
			speedPercent = Tuner.CreditsTunnelSpeed;
		}
		else {
			speedPercent = Game.SpeedManager.SpeedPercentage;
		}

		float totalDist = 0.0f;
		float chunk = 0.0f;
		int rand = 0;
		float randZ = 0.0f;
		bool special = false;
		// Intro depths are used only for the opening batch of a non-credits intro. They span -300
		// to 600 in steps of 90.
		if(!m_Credits && Game.Intro && areaStart && m_SpawnIntroObjects) {
			special = true;
		}
		if(special) {
			//intro area start
			if(m_RandomPosIntroZ.Count == 0) {
				float minZ = INTRO_INITIAL_OBJECT_MIN_POS_Z;
				float maxZ = INTRO_INITIAL_OBJECT_MAX_POS_Z;
				totalDist = maxZ - minZ;
				chunk = totalDist / 10.0f;
				float tempZ;
				for(int i = 0; i <= 10; i++) {
					tempZ = minZ + i * chunk;
					m_RandomPosIntroZ.Add(tempZ);
				}
				ShuffleFloat(m_RandomPosIntroZ);
			}
			if(m_RandomPosIntroZ.Count == 1) {
				rand = 0;
			}
			else {
				rand = Random.Range(0, m_RandomPosIntroZ.Count);
			}
			randZ = m_RandomPosIntroZ[rand];
			m_RandomPosIntroZ.RemoveAt(rand);
		}
		else {
			//random end pos setting
			if(tunnelSegments.Active) {
				//crystl
				if(m_RandomPosCrystalZ.Count == 0) {
					// Crystal depths run from 200 to 600 in steps of 40, and asteroid depths from
					// 1350 to 1600 in steps of 25. In both cases the drawn value is then
					// multiplied by speedPercent.
					float minZ = CRYSTAL_INITIAL_MIN_POS_Z;
					float maxZ = CRYSTAL_INITIAL_MAX_POS_Z;
					totalDist = maxZ - minZ;
					chunk = totalDist / 10.0f;
					float tempZ;
					for(int i = 0; i <= 10; i++) {
						tempZ = minZ + i * chunk;
						m_RandomPosCrystalZ.Add(tempZ);
					}
					ShuffleFloat(m_RandomPosCrystalZ);
				}
				rand = 0;
				if(m_RandomPosCrystalZ.Count == 1) {
					rand = 0;
				}
				else {
					rand = Random.Range(0, m_RandomPosCrystalZ.Count);
				}
				randZ = m_RandomPosCrystalZ[rand];
				m_RandomPosCrystalZ.RemoveAt(rand);
			}
			else {
				//asteroid
				if(m_RandomPosAsteroidZ.Count == 0) {
					float minZ = INTRO_OBJECT_MIN_POS_Z;
					float maxZ = INTRO_OBJECT_MAX_POS_Z;
					totalDist = maxZ - minZ;
					chunk = totalDist / 10.0f;
					float tempZ;
					for(int i = 0; i <= 10; i++) {
						tempZ = minZ + i * chunk;
						m_RandomPosAsteroidZ.Add(tempZ);
					}
					ShuffleFloat(m_RandomPosAsteroidZ);
				}
				rand = 0;
				if(m_RandomPosAsteroidZ.Count == 1) {
					rand = 0;
				}
				else {
					rand = Random.Range(0, m_RandomPosAsteroidZ.Count);
				}
				randZ = m_RandomPosAsteroidZ[rand];
				m_RandomPosAsteroidZ.RemoveAt(rand);
			}
		}
		randZ *= speedPercent;

		float offset1 = 0.0f;
		float offset2 = 0.0f;
		float refPoint = 0.0f;

		if(tunnelSegments.Active) {
			offset1 = 26.0f;
			offset2 = -20.0f;
			refPoint = 45.0f;
		}
		else {
			offset1 = 26.0f;
			offset2 = 15.0f;
			refPoint = 100.0f;
			// Asteroids alternate between top and bottom placement. Bottom ones get a wider
			// horizontal offset of 60 instead of 26.
			if(!tunnelSegments.Active && !m_AsteroidTopPos) {
	        	offset1 = 60.0f;
			}
		}
		// A margin step of 0–10 widens the arc. For example, in a tunnel the chunk is (45 -
		// -20)/10 = 6.5, so step 4 gives dist 52 and dist2 6, which makes the end points (-52,6)
		// and (52,6).
		totalDist = refPoint - offset2;
		chunk = totalDist / 10.0f;
		if(m_RandomPosMargin.Count == 0) {
			for(int i = 0; i <= 10; i++) {
				m_RandomPosMargin.Add(i);
			}
			ShuffleInt(m_RandomPosMargin);
		}
		rand = 0;
		if(m_RandomPosMargin.Count == 1) {
			rand = 0;
		}
		else {
			rand = Random.Range(0, m_RandomPosMargin.Count);
		}
		int posMargin = m_RandomPosMargin[rand];
		m_RandomPosMargin.RemoveAt(rand);
		totalDist = posMargin * chunk;
		float dist = offset1 + totalDist;
		float dist2 = offset2 + totalDist;
		m_PosVector1.x = -dist;
		m_PosVector1.y = dist2;
		m_PosVector1.z = 0.0f;
		m_PosVector2.x = dist;
		m_PosVector2.y = dist2;
		m_PosVector2.z = 0.0f;
		// The centre sits one unit below the midpoint, so both arc vectors are (±dist, 1, 0)
		// relative to it.
		Vector3 centerPos = (m_PosVector1 + m_PosVector2) * 0.5f;
		centerPos -= new Vector3(0.0f, 1.0f, 0.0f);
		Vector3 arcOne = m_PosVector1 - centerPos;
		Vector3 arcTwo = m_PosVector2 - centerPos;

		// The slerp fraction is step × 0.1 in open space, giving 0 to 1. In a tunnel it is step ×
		// 0.06 + 0.2, giving 0.2 to 0.8.
		totalDist = 1.0f;
		if(tunnelSegments.Active) {
			totalDist = 0.6f;
		}
		chunk = totalDist / 10.0f;
		if(m_RandomSlerpFraction.Count == 0) {
			for(int i = 0; i <= 10; i++) {
				m_RandomSlerpFraction.Add(i);
			}
			ShuffleInt(m_RandomSlerpFraction);
		}
		rand = 0;
		if(m_RandomSlerpFraction.Count == 1) {
			rand = 0;
		}
		else {
			rand = Random.Range(0, m_RandomSlerpFraction.Count);
		}
		posMargin = m_RandomSlerpFraction[rand];
		m_RandomSlerpFraction.RemoveAt(rand);
		totalDist = posMargin * chunk;
		if(tunnelSegments.Active) {
			totalDist += 0.2f;
		}

		m_TempVector = Vector3.Slerp(arcOne, arcTwo, totalDist);
		m_TempVector += centerPos;
		m_TempVector.z = randZ;
		if(!tunnelSegments.Active) {
			// A bottom asteroid has its height mirrored and raised by 15. The top/bottom flag then
			// flips, so the next open-area object uses the other side.
			if(!m_AsteroidTopPos) {
				m_TempVector.y = -m_TempVector.y;
				m_TempVector.y += 15.0f;
	        }
	        m_AsteroidTopPos = !m_AsteroidTopPos;
		}
	}

	private void ShuffleInt(List<int> list) {
		for(int i = 0; i < list.Count; i++) {
			int temp = list[i];
			int rand = Random.Range(i, list.Count);
			list[i] = list[rand];
			list[rand] = temp;
		}
	}

	private void ShuffleFloat(List<float> list) {
		for(int i = 0; i < list.Count; i++) {
			float temp = list[i];
			int rand = Random.Range(i, list.Count);
			list[i] = list[rand];
			list[rand] = temp;
		}
	}

	private bool CanUpdate() {
		// In credits mode, updates depend only on the credits manager being active and not
		// loading. The background-objects setting and game pause or enter/exit states are ignored.
		if(m_Credits) {
			if(!m_CreditsManager.Active || m_CreditsManager.Loading) {
				return false;
			}
			return true;
		}
		if(!Tuner.EnableBackgroundObjects) {
			return false;
		}
		if(Game.Paused || Game.Entering || Game.Exiting) {
			return false;
		}
		return true;
	}
}
