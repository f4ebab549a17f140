using UnityEngine;

/// <summary>
/// Runs the bomb power-up. Activating slows time and darkens the sky, Blasting restores both, and
/// Invalid then idles until the next SetBomb.
/// </summary>
public class BombManager : MonoBehaviour
{
    /// <summary>
	/// Holds the constant blackish color.
	/// </summary>
	private const float COLOR_BLACK = 0.0f;

	//PREFABS
	/// <summary>
	/// Holds the prefab with the bomb glow.
	/// </summary>
	[SerializeField]
	GameObject prefabBombGlow;

	/// <summary>
	/// Holds the prefab with the bomb blast.
	/// </summary>
	[SerializeField]
	GameObject prefabBombBlast;

	//COMPONENTS
	/// <summary>
	/// Holds the bomb glow effect.
	/// </summary>
	ParticleSystem m_EffectBombGlow;

	/// <summary>
	/// Holds the bomb blast effect.
	/// </summary>
	ParticleSystem m_EffectBombBlast;

	/// <summary>
	/// Holds the transform of the glow.
	/// </summary>
	Transform m_TransformGlow;

	/// <summary>
	/// Holds the transform of the blast.
	/// </summary>
	Transform m_TransformBlast;

	/// <summary>
	/// Holds the current state of the bomb.
	/// </summary>
	EState m_State;

	/// <summary>
	/// Holds the time spent in the current state.
	/// </summary>
	float m_StateTimer;

	/// <summary>
	/// Holds the length of the current state.
	/// </summary>
	float m_StateMaxTime;

	/// <summary>
	/// Holds the starting color for the transition.
	/// </summary>
	Vector3 m_StartColor;

	/// <summary>
	/// Holds the goal color for transition.
	/// </summary>
	Vector3 m_GoalColor;

	/// <summary>
	/// Holds the current color.
	/// </summary>
	Color m_CurrentColor;

	/// <summary>
	/// Holds the temp color.
	/// </summary>
	Color m_TempColor;

	/// <summary>
	/// Holds a temp color.
	/// </summary>
	Vector3 m_TempVector;

	/// <summary>
	/// Holds the time elapsed in the current fade.
	/// </summary>
	private float m_ColorTimer;

	/// <summary>
	/// Holds the amount of time required to do a fade.
	/// </summary>
	private float m_ColorTime;

	/// <summary>
	/// Whether we are changing the color or not.
	/// </summary>
	private bool m_ColorChanging;

	/// <summary>
	/// Whether the bomb is active or not.
	/// </summary>
	bool m_Active;
	public bool Active { get { return m_Active; } }

	/// <summary>
	/// Checks to see if we need to initialize.
	/// </summary>
	bool m_Initialize = true;

	/// <summary>
	/// Activates the bomb on a gameplay start.
	/// </summary>
	public void Activate()
	{
		// Init creates the effect objects only once per component, so repeated activations reuse
		// them.
		Init();
		// Set directly rather than through SwitchState, so no invulnerability or mission calls
		// happen here.
		m_State = EState.Invalid;
	}

	/// <summary>
	/// Assigns the player ship as the parent.
	/// </summary>
	/// <param name="player">The player game object.</param>
	public void SetPlayer(GameObject player)
	{
		// Needs Activate first, since the transforms are created in Init.
		m_TransformGlow.parent = player.transform;
		m_TransformGlow.localScale = Vector3.one;
		m_TransformGlow.localPosition = Vector3.zero;

		m_TransformBlast.parent = player.transform;
		m_TransformBlast.localScale = Vector3.one;
		m_TransformBlast.localPosition = Vector3.zero;

		//Preload these variables to avoid GC alloc
		m_TempVector = new Vector3();
		m_StartColor = new Vector3();
		m_GoalColor = new Vector3();
		m_CurrentColor = new Color();
		m_TempColor = new Color();
	}

	/// <summary>
	/// Creates the objects at the start of a level.
	/// </summary>
	void Init()
	{
		if (m_Initialize)
		{
			GameObject bombGlow = Instantiate(prefabBombGlow) as GameObject;
			LoadingScreen.AddSceneItem(bombGlow);
			m_EffectBombGlow = bombGlow.GetComponent<ParticleSystem>();
			m_TransformGlow = bombGlow.transform;

			GameObject bombBlast = Instantiate(prefabBombBlast) as GameObject;
			LoadingScreen.AddSceneItem(bombBlast);
			m_EffectBombBlast = bombBlast.GetComponent<ParticleSystem>();
			m_TransformBlast = bombBlast.transform;

			// The prefab references are dropped after the first copy. Init does not run again
			// because m_Initialize is now false.
			prefabBombGlow = null;
			prefabBombBlast = null;
			m_Initialize = false;
		}
	}

	/// <summary>
	/// Updates the phases of the bomb.
	/// </summary>
	void Update()
	{
		//Not using a bomb so don't update
		if (m_State == EState.Invalid)
		{
			return;
		}

		//Check the color changing
		UpdateColorChange();
		// Must follow UpdateColorChange so the skybox gets this frame's colour.
		UpdateSkyboxColor();

		//Increment the timer
		m_StateTimer += tk2dUITime.deltaTime;
		// Clamping lets the equality checks below hit the exact end of a state.
		if (m_StateTimer > m_StateMaxTime)
		{
			m_StateTimer = m_StateMaxTime;
		}

		//Do time things
		if (m_State == EState.Activating)
		{
			// With a max time of 1, the time scale falls from 1 to 0.05 rather than 0, because the
			// last frame uses 0.95.
			float time = m_StateTimer;
			if (time == m_StateMaxTime)
			{
				time -= 0.05f;
			}
			float value = time / m_StateMaxTime;
			Time.timeScale = 1.0f - value;
		}
		else if (m_State == EState.Blasting)
		{
			float time = m_StateTimer;
			// Starts at 0.05 divided by the max time and rises to exactly 1 on the last frame, so
			// normal speed is restored before Invalid.
			if (time < 0.05f)
			{
				time = 0.05f;
			}
			Time.timeScale = time / m_StateMaxTime;
		}

		//If the state is changed to something else
		if (m_StateTimer >= m_StateMaxTime)
		{
			// Runs after the time scale update, so each state's final frame still sets its end
			// time scale.
			switch (m_State)
			{
				case EState.Activating:
					SwitchState(EState.Blasting);
					break;
				case EState.Blasting:
					SwitchState(EState.Invalid);
					// Reported only after the switch to Invalid, once the blast has finished.
					Game.MissionManager.PowerUpUsed(EConsumableType.Bomb);
					break;
			}
		}
	}

	/// <summary>
	/// Sets the bomb to process.
	/// </summary>
	public void SetBomb()
	{
		SwitchState(EState.Activating);
	}

	/// <summary>
	/// Switches the state of the bomb.
	/// </summary>
	/// <param name="state">The new state.</param>
	void SwitchState(EState state)
	{
		// Set for every new state. Only Invalid clears it.
		m_Active = true;

		Color col = Game.Level.EffectColor;
		// The effect colour is forced opaque whatever the level colour's alpha.
		col.a = 1.0f;
		switch (state)
		{
			case EState.Activating:
				m_EffectBombGlow.startColor = col;
				m_EffectBombGlow.Play();

				Game.ForegroundMaterial.SetBombActivationColor(false);
				Game.StructureMaterial.SetBombActivationColor(false);

				Game.SoundManager.PauseMusic();
				Game.SoundManager.PlayPlayerBomb();
				// The sky fade uses the same duration, so darkening and slowing end together.
				m_StateMaxTime = Tuner.BombActivationTime;

				SetFadeSkyToBlackColor();
				break;
			case EState.Blasting:
				m_EffectBombBlast.startColor = col;
				m_EffectBombBlast.Play();
				Game.PlayerManager.ShowBombFlash();

				Game.ForegroundMaterial.SetBombBlastColor();
				Game.StructureMaterial.SetBombBlastColor();
				Game.SoundManager.ResumeLevelMusic(true);
				Game.CameraShake.SetPlayerBombShake();
				Game.EnemyManager.SetAsBombExplode();
				Game.PlayerManager.AutoDestroyHazards(false, true);
				// The blast works the same way: the sky returns to the level colour as time speeds
				// back up.
				m_StateMaxTime = Tuner.BombBlastTime;

				SetFadeSkyFromBlackColor();
				break;
			case EState.Invalid:
				if (Game.PlayerManager.Player != null)
				{
					Game.PlayerManager.Player.DisableInvulnerability();
				}
				m_Active = false;
				break;
		}

		// Every switch restarts the state timer, including the switch to Invalid.
		m_StateTimer = 0.0f;
		m_State = state;
	}

	/// <summary>
	/// Sets up for the background color (skybox) to blacken.
	/// </summary>
    void SetFadeSkyToBlackColor()
    {
        //Sets the timer to zero for a color transition.
        m_ColorTimer = 0.0f;

        //Set the base color.
        //We'll assume that the original color has an alpha of 1 and remains so.
        Color color = Game.Level.BackgroundColor;
        // Colours are kept on a 0 to 255 scale while fading and divided by 255 when applied.
        m_StartColor.x = color.r * 255;
        m_StartColor.y = color.g * 255;
        m_StartColor.z = color.b * 255;

        //Set the goal color.
        //We'll assume that the original color has an alpha of 1 and remains so.
        m_GoalColor.x = COLOR_BLACK;
        m_GoalColor.y = COLOR_BLACK;
        m_GoalColor.z = COLOR_BLACK;

        //Set the time it will take in seconds.
        m_ColorTime = Tuner.BombActivationTime;

        //Set the transition to on
        m_ColorChanging = true;
    }

	/// <summary>
	/// Sets up for the background to recolor to the original color from dark.
	/// </summary>
    void SetFadeSkyFromBlackColor()
    {
        //Sets the timer to zero for a color transition.
        m_ColorTimer = 0.0f;

        //Set the base color.
        //We'll assume that the original color has an alpha of 1 and remains so.
        m_StartColor.x = COLOR_BLACK;
        m_StartColor.y = COLOR_BLACK;
        m_StartColor.z = COLOR_BLACK;

        //Set the goal color.
        //We'll assume that the original color has an alpha of 1 and remains so.
        Color color = Game.Level.BackgroundColor;
        m_GoalColor.x = color.r * 255;
        m_GoalColor.y = color.g * 255;
        m_GoalColor.z = color.b * 255;

        //Set the time it will take in seconds.
        m_ColorTime = Tuner.BombBlastTime;

        //Set the transition to on
        m_ColorChanging = true;
    }

	/// <summary>
	/// Updates the skybox color via an over time transition.
	/// </summary>
	void UpdateColorChange()
	{
		//As long as we're working on transitioning...
		if (m_ColorChanging)
		{
			//Update the timer
			m_ColorTimer += tk2dUITime.deltaTime;
			// Clamped so the ratio stops at exactly 1 and the completion check can match.
			if (m_ColorTimer > m_ColorTime)
			{
			    m_ColorTimer = m_ColorTime;
			}

			//Apply the correct vector
			float ratio = m_ColorTimer / m_ColorTime;
			// Fading from black to a red of 0.5 (127.5) over 2 seconds gives a red of 63.75 after
			// 1 second, which is 0.25 once applied.
			m_TempVector = Vector3.Lerp(m_StartColor, m_GoalColor, ratio);
			m_CurrentColor.r = m_TempVector.x / 255f;
			m_CurrentColor.g = m_TempVector.y / 255f;
			m_CurrentColor.b = m_TempVector.z / 255f;

			//Completed
			if (m_ColorTimer == m_ColorTime)
			{
				m_ColorChanging = false;
			}
		}
	}

	/// <summary>
	/// Updates the skybox color.
	/// </summary>
	void UpdateSkyboxColor()
	{
		//As long as we're working on transitioning...
		if (m_ColorChanging)
		{
			// Clamping goes through m_TempColor because ValidateColor works only on that field.
			m_TempColor = m_CurrentColor;
			ValidateColor();
			m_CurrentColor = m_TempColor;

			// Alpha is forced to 1 by ValidateColor before the tint is set.
			RenderSettings.skybox.SetColor("_Tint", m_CurrentColor);
		}
	}

	/// <summary>
	/// Validates a color value to a min of zero and max of one.
	/// </summary>
	void ValidateColor()
    {
        if (m_TempColor.r < 0)
        {
            m_TempColor.r = 0;
        }
        else if (m_TempColor.r > 1.0f)
        {
            m_TempColor.r = 1.0f;
        }

        if (m_TempColor.g < 0)
        {
            m_TempColor.g = 0;
        }
        else if (m_TempColor.g > 1.0f)
        {
            m_TempColor.g = 1.0f;
        }

        if (m_TempColor.b < 0)
        {
            m_TempColor.b = 0;
        }
        else if (m_TempColor.b > 1.0f)
        {
            m_TempColor.b = 1.0f;
        }
        m_TempColor.a = 1.0f; //Never change the alpha of a color
    }

	/// <summary>
	/// Holds the various states of the bomb.
	/// </summary>
	enum EState
	{
		/// <summary>
		/// Invalid is both the idle state and the state Update skips.
		/// </summary>
		Invalid,
		Activating,
		Blasting
	}
}
