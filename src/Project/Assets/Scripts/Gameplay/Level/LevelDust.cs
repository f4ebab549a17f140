using UnityEngine;

// ELevelDustMode is built from Assets/Scripts/Levels/Level.cs (the fuller copy); this copy stays out of the build.
#if false
public enum ELevelDustMode
{
	Normal,
	BlackWarp,
	WhiteWarp,
	Overdrive,
	GameOver
}
#endif

public class LevelDust : LevelSpeed
{
	ParticleSystem m_SceneDustSystem = null;
	ParticleSystemRenderer m_SceneDustRenderer = null;
	ParticleSystem.Particle[] m_SceneDustParticles = null;

	float m_DefaultSpeed = 0f;
	float m_DefaultLifeTime = 0f;
	float m_NormalDustSize = 0f;
	float m_WarpDustSize = 0f;
	float m_WarpSpeedMultiplier = 0f;
	float m_OverdriveSpeedMultiplier = 0f;

	// properties

	public ELevelDustMode DustMode
	{
		get { return m_DustMode; }
	}

	// main methods

	protected override void Start()
	{
		GameObject dustGameObject = null;

		dustGameObject = GameObject.Find("SpaceDust");

		m_SceneDustSystem = dustGameObject.GetComponent<ParticleSystem>();
		m_SceneDustRenderer = (ParticleSystemRenderer)m_SceneDustSystem.GetComponent<Renderer>();
		m_SceneDustParticles = new ParticleSystem.Particle[1000];

		m_DefaultSpeed = m_SceneDustSystem.startSpeed;
		m_DefaultLifeTime = m_SceneDustSystem.startLifetime;

		if(Game.Intro == true) SwitchDustMode(ELevelDustMode.BlackWarp);
		else SwitchDustMode(ELevelDustMode.Normal);

		base.Start();
	}

	protected override bool Update()
	{
		if(Game.Paused == true && m_SceneDustSystem.isPlaying == true) m_SceneDustSystem.Pause();
		else if(Game.Paused == false && m_SceneDustSystem.isPaused == true) m_SceneDustSystem.Play();
		if(base.Update() == false) return false;

		return true;
	}

	// methods

	public void SetParticleAttributes(float normalSize, float warpSize, float warpSpeedMultiplier, float overdriveSpeedMultiplier)
	{
		m_NormalDustSize = normalSize;
		m_WarpDustSize = warpSize;
		m_WarpSpeedMultiplier = warpSpeedMultiplier;
		m_OverdriveSpeedMultiplier = overdriveSpeedMultiplier;
	}

	public void FreezeDustParticles()
	{
		m_SceneDustSystem.Pause();
	}

	protected override void UnfreezeDustParticles()
	{
		m_SceneDustSystem.Play();
	}

	public override void SwitchDustMode(ELevelDustMode mode)
	{
		if(Game.PlayerManager.OverCharge == true && mode != ELevelDustMode.Overdrive) return;
		if(mode == ELevelDustMode.Normal && m_DustMode == ELevelDustMode.BlackWarp && m_ExtremeSpeed == true) return;

		m_DustMode = mode;
		UpdateStartColor();
		UpdateParticles();
	}

	private void UpdateStartColor()
	{
		Color tempColor = m_SceneDustSystem.startColor;
		if(m_DustMode == ELevelDustMode.Normal || m_DustMode == ELevelDustMode.GameOver || m_DustMode == ELevelDustMode.BlackWarp)
		{
			tempColor.r = 0.0f;
			tempColor.g = 0.0f;
			tempColor.b = 0.0f;
		}
		else if(m_DustMode == ELevelDustMode.WhiteWarp || m_DustMode == ELevelDustMode.Overdrive)
		{
			tempColor.r = 1.0f;
			tempColor.g = 1.0f;
			tempColor.b = 1.0f;			
		}
		m_SceneDustSystem.startColor = tempColor;
	}

	private void UpdateParticles()
	{
		float size = 0f;
		float speed = 0f;
		float lifeTime = 0f;
		float length = 0f;
		float speedPercentage = 1f;
		int particleCount = 0;

		if(Game.Intro == false) speedPercentage = Game.SpeedManager.SpeedPercentage;

		particleCount = m_SceneDustSystem.GetParticles(m_SceneDustParticles);

		if(m_DustMode == ELevelDustMode.Normal) // normal
		{
			size = m_NormalDustSize;
			speed = speedPercentage * m_DefaultSpeed;
			lifeTime = m_DefaultLifeTime / speedPercentage;
			length = 1f;
			m_SceneDustRenderer.renderMode = ParticleSystemRenderMode.Billboard;
		}
		else if(m_DustMode == ELevelDustMode.BlackWarp || m_DustMode == ELevelDustMode.WhiteWarp) // warp
		{
			if(Game.Intro == true) lifeTime = 4f;
			else lifeTime = m_DefaultLifeTime / (m_WarpSpeedMultiplier * speedPercentage);
			size = m_WarpDustSize;
			speed = m_WarpSpeedMultiplier * speedPercentage * m_DefaultSpeed;
			length = 100f;
			m_SceneDustRenderer.renderMode = ParticleSystemRenderMode.Stretch;

			if(m_DustMode == ELevelDustMode.WhiteWarp)
			{
				size *= 1.5f;
				speed *= .9f;
			}
		}
		else if(m_DustMode == ELevelDustMode.Overdrive) // overdrive
		{
			lifeTime = m_DefaultLifeTime / (m_OverdriveSpeedMultiplier * speedPercentage);
			size = m_WarpDustSize * 1.5f;
			speed = m_OverdriveSpeedMultiplier * speedPercentage * m_DefaultSpeed;
			length = 100f;
			m_SceneDustRenderer.renderMode = ParticleSystemRenderMode.Stretch;
		}
		else if(m_DustMode == ELevelDustMode.GameOver) // game over
		{
			size = m_NormalDustSize;
			speed = m_DefaultSpeed / 5f;
			lifeTime = m_DefaultLifeTime / speedPercentage;
			length = 1f;
			m_SceneDustRenderer.renderMode = ParticleSystemRenderMode.Billboard;
		}

		m_SceneDustSystem.startSize = size;
		m_SceneDustSystem.startSpeed = speed;
		m_SceneDustSystem.startLifetime = lifeTime;

		// update emission
		float emission = 1;
		if (Game.Intro == false)
			emission = Game.SpeedManager.SpeedPercentage;

		m_SceneDustSystem.emissionRate = 30 * emission;


		m_SceneDustRenderer.lengthScale = length;

		if(particleCount > 0)
		{
			for(int i = 0; i < particleCount; i ++)
			{
				m_SceneDustParticles[i].color = m_SceneDustSystem.startColor;
			}
		
			m_SceneDustSystem.SetParticles(m_SceneDustParticles, particleCount);
		}
	}
}
