/// \defgroup Materials Materials
/// \brief
///   Materials and shaders used by the engine.

using UnityEngine;

/// \ingroup Materials
/// \brief
///   Class that control a material behavior
public class MaterialHandlingScript : MonoBehaviour
{
	/// <summary>
	/// When true, game speed and the level foreground color are ignored, so fades run in real time
	/// from a black base.
	/// </summary>
	[SerializeField]
	protected bool menuScene = false;///< True when the material is used in the menu scene

    [SerializeField] private bool enableGradientColor = false; ///< Enable to use the gradient color that is based on cameras color
    [SerializeField] private bool enableDarkerGradient = false; ///< Enable to use a darker version of the gradient color (when not on Reflection Quality)
    [SerializeField] private bool enableDarkestGradient = false; ///< Enable to use the darkest version of the gradient color (when not on Reflection Quality)

    [SerializeField] private bool enableFadeInGradient = false; ///< Enable to use the gradient color during fade in

    [SerializeField] private bool enableTransparentReflection = false; ///< Enable to use a transparent reflection material
	[SerializeField] protected bool enableCustomReflection = false; ///< Enable to use a custom reflection material

    [SerializeField] private float mainColorStrength = 0.0f; ///< Strength of the main color of each material
    [SerializeField] private float reflectionColorStrength = 0.0f; ///< Strength of the reflection color of each material

    [SerializeField] private Texture fadeTexture = null; ///< Texture of the material in the fade state
    [SerializeField] private Texture defaultTexture = null; ///< Texture of the material in the default state

    [SerializeField] private Cubemap reflectionMap = null; ///< Cubemap that is used on reflections
    
    // Cadena
    [SerializeField] private Vector3 mainColorFade = Vector3.zero; ///< Hardcoded main color used in the fade state (for the cadena)
    [SerializeField] private Vector3 mainColorDefault = Vector3.zero; ///< Hardcoded main color used in the default state (for the cadena)

    [SerializeField] protected float fadeTime = 0.0f; ///< Time in seconds that the fade should take to complete
    private float m_FadeTime = 0.0f; ///< Modified fade time, depending on the game speed
    private float m_FadeTimer = 0.0f; ///< Timer used for the fade transition
    private float m_FadeFinishWaitTimer = 0.0f; ///< Timer used to wait a little before completing the fade transition

    protected bool m_Fading = false; ///< True when fade transition is happening
    private bool m_FadeInEnabled = false; ///< True when fade transition is for fade in and False for fade out

    private Color m_MainColorFade; ///< Current color of the fade material
    private Color m_MainColorDefault; ///< Current color of the default material

    // Cadena
    private bool m_TuneMaterial = true; ///< Tell if it is needed to change the material because of Tunnel's Reflexion effect being set or not.

    private static float FADE_FINISH_WAIT_TIME = 0.5f; ///< Time that should wait before finish the fade transition
    private static float DARKER_GRADIENT_DECREASE = 0.41568628f; ///< Value that should be decreased to have the darker gradient version
    private static float DARKEST_GRADIENT_DECREASE = 0.54901963f; ///< Value that should be decreased to have the darkest gradient version

    /// \brief
    ///   First configuration done when %MaterialHandlingScript is created.
	protected virtual void Start () 
    {
        // Colors are authored in 0 to 255 units. (255, 128, 0) becomes (1, 0.502, 0).
        m_MainColorFade = new Color(mainColorFade.x / 255.0f,
                                    mainColorFade.y / 255.0f,
                                    mainColorFade.z / 255.0f);

        m_MainColorDefault = new Color(mainColorDefault.x / 255.0f,
                                       mainColorDefault.y / 255.0f,
                                       mainColorDefault.z / 255.0f);
	}

    /// \brief
    ///   Update the material every frame, returns false when the update was skipped.
    protected virtual bool Update()
    {
		// A paused game freezes fades and color updates. The false result lets overrides skip
		// their own work.
		if(!CanUpdate())
        {
            return false;
        }

        // Cadena
        TuneMaterial();

        UpdateFade();

        return true;
	}

    /// \brief
    ///   Return true if update method is allowed to run.
    private bool CanUpdate()
    {
        if(Game.Paused)
        {
            return false;
        }

        if(gameObject == null)
        {
            return false;
        }

        return true;
    }

    /// \brief
    ///   Initialize the start of the fade transition to the current material.
    /// \param fadeIn True when is to do a fade in
    protected void SetAsFade(GameObject gameObject, bool fadeIn)
    {
        TuneMaterial();

        // The speed-adjusted time is computed first, so a fade out starts from the adjusted full
        // length.
        UpdateFadeTimeMax();

        if(fadeIn)
        {
            m_FadeTimer = 0.0f;
            m_FadeInEnabled = true;
        }
        else
        {
            m_FadeTimer = m_FadeTime;
            m_FadeInEnabled = false;
        }

        // Tunnel reflection material
        if(enableTransparentReflection && Tuner.EnableTunnelReflections)
        {
            MaterialUtils.SetTransparentReflectionMaterial(gameObject, fadeTexture, reflectionMap, m_MainColorFade, GetGradientColor(true), 0.0f);
        }
        // Custom reflection color material
        else if(enableCustomReflection && Tuner.EnableTunnelReflections)
        {
            MaterialUtils.SetCustomReflectionColor(gameObject, GetGradientColor(false), 0.0f);
        }
        // Transparent material
        else if(enableFadeInGradient)
        {
            MaterialUtils.SetTransparentMaterial(gameObject, fadeTexture, GetGradientColor(true), 0.0f);
        }
        // Transparent material
        else
        {
            MaterialUtils.SetTransparentMaterial(gameObject, fadeTexture, 0.0f);
        }

        m_FadeFinishWaitTimer = FADE_FINISH_WAIT_TIME;

        m_Fading = true;
    }

    /// \brief
    ///   Update the fade transition of the current material.
    private void UpdateFade()
    {
        if(m_Fading)
        {
            UpdateFadeTimeMax();

            // Speed scales both the timer step and the fade length. With fadeTime 1 s at speed 2,
            // m_FadeTime is 0.5 and the timer grows by 2 * dt, so the fade takes 0.25 s of real
            // time.
            float delta = 1.0f;
            if(!menuScene)
            {
                delta = Game.SpeedManager.SpeedPercentage;
            }

            // FadeIn
            if(m_FadeInEnabled)
            {
                m_FadeTimer += Time.deltaTime * delta;
                if(m_FadeTimer >= m_FadeTime)
                {
                    m_FadeTimer = m_FadeTime;
                }
            }
            // FadeOut
            else
            {
                m_FadeTimer -= Time.deltaTime * delta;
                if(m_FadeTimer <= 0.0f)
                {
                    m_FadeTimer = 0.0f;
                }
            }

            // The timer is clamped above, so this runs 0 to 1 for a fade in and 1 to 0 for a fade
            // out.
            float timeInc = m_FadeTimer / m_FadeTime;

            // Tunnel reflection material
            if(enableTransparentReflection && Tuner.EnableTunnelReflections)
            {
                MaterialUtils.SetTransparentReflectionMaterial(gameObject, fadeTexture, reflectionMap, m_MainColorFade, GetGradientColor(true), timeInc);
            }
            // Custom reflection color material
            else if(enableCustomReflection && Tuner.EnableTunnelReflections)
            {
                MaterialUtils.SetCustomReflectionColor(gameObject, GetGradientColor(false), timeInc);
            }
            // Transparent material
            else if(enableFadeInGradient)
            {
                MaterialUtils.SetTransparentMaterial(gameObject, fadeTexture, GetGradientColor(true), timeInc);
            }
            // Transparent material
            else
            {
                MaterialUtils.SetTransparentMaterial(gameObject, fadeTexture, timeInc);
            }

            // Change material to default
            if((m_FadeInEnabled && m_FadeTimer >= m_FadeTime)
            || (!m_FadeInEnabled && m_FadeTimer <= 0.0f))
            {
                if(m_FadeFinishWaitTimer > 0)
                {
                    m_FadeFinishWaitTimer -= Time.deltaTime * delta;
                }
                else
                {
                    // Tunnel reflection material
                    if(enableTransparentReflection && Tuner.EnableTunnelReflections)
                    {
                        // Only the reflection mode swaps back to an opaque material here. The
                        // other modes keep the transparent material they were given during the
                        // fade.
                        MaterialUtils.SetReflectionMaterial(gameObject, defaultTexture, reflectionMap, m_MainColorDefault, GetGradientColor(false));
                    }

                    if(m_FadeInEnabled)
                    {
                        FadeInFinished();
                    }
                    else
                    {
                        FadeOutFinished();
                    }
                    
                    // From the next update the object goes through UpdateNormalMaterial instead.
                    m_Fading = false;
                }
            }
        }
        else
        {
            UpdateNormalMaterial();
        }
    }

    /// \brief
    ///   Update the fade time max, always checking if the game speed was modified.
    private void UpdateFadeTimeMax()
    {
        float delta = 1.0f;
        if(!menuScene)
        {
            delta = Game.SpeedManager.SpeedPercentage;
        }

        m_FadeTime = fadeTime;
        // Fade length shrinks as game speed grows. Menu scenes ignore speed and use fadeTime as
        // given.
        if(!menuScene)
        {
            m_FadeTime = fadeTime / delta;
        }
    }

    /// \brief
    ///   Get the current gradient color that should be used by the current material
    /// \param fadeInColor True when get a color that is lightweight during fade
    protected Color GetGradientColor(bool fadeInColor)
    {
        // In menu scenes there is no level color, so the gradient starts from black.
        Color gradientColor = Color.black;
        if(!menuScene)
        {
            gradientColor = Game.Level.ForegroundColor;
        }

        // Darker
        if(enableDarkerGradient)
        {
            // Each channel is lowered and then floored at 0. A red of 0.8 becomes 0.3843 with the
            // darker setting, and 0.3 becomes 0.
            gradientColor.r = Mathf.Max(0.0f, gradientColor.r - DARKER_GRADIENT_DECREASE);
            gradientColor.g = Mathf.Max(0.0f, gradientColor.g - DARKER_GRADIENT_DECREASE);
            gradientColor.b = Mathf.Max(0.0f, gradientColor.b - DARKER_GRADIENT_DECREASE);
        }
        // Darkest
        else if(enableDarkestGradient)
        {
            gradientColor.r = Mathf.Max(0.0f, gradientColor.r - DARKEST_GRADIENT_DECREASE);
            gradientColor.g = Mathf.Max(0.0f, gradientColor.g - DARKEST_GRADIENT_DECREASE);
            gradientColor.b = Mathf.Max(0.0f, gradientColor.b - DARKEST_GRADIENT_DECREASE);
        }

        // Reflexion color refinement
        if(enableTransparentReflection || enableCustomReflection)
        {
            // Reflection modes use reflectionColorStrength, and the others use mainColorStrength.
            // Both are given in 0 to 255 units.
            gradientColor.r += reflectionColorStrength / 255.0f;
            gradientColor.g += reflectionColorStrength / 255.0f;
            gradientColor.b += reflectionColorStrength / 255.0f;
        }
        // Default color refinement
        else if(!enableTransparentReflection && !enableCustomReflection)
        {
            gradientColor.r += mainColorStrength / 255.0f;
            gradientColor.g += mainColorStrength / 255.0f;
            gradientColor.b += mainColorStrength / 255.0f;

            if(fadeInColor)
            {
                // A fade-in color is 50/255 darker. A base of 0.5 with mainColorStrength 20 gives
                // 0.578, and 0.382 for a fade in.
                float delta = 50.0f / 255.0f;

                gradientColor.r -= delta;
                gradientColor.g -= delta;
                gradientColor.b -= delta;
            }
        }

        return gradientColor;
    }

    /// \brief
    ///   Update the current material to react nicely to when game speed is updated.
    protected void UpdateNormalMaterial()
    {
        // Without gradient color, the normal material is left untouched every frame.
        if(enableGradientColor)
        {
            // Transparent reflection material
            if(enableTransparentReflection && Tuner.EnableTunnelReflections)
            {
                MaterialUtils.SetReflectionColor(gameObject, GetGradientColor(false));
            }
            // Custom reflection color
            else if(enableCustomReflection && Tuner.EnableTunnelReflections)
            {
                MaterialUtils.SetCustomReflectionColor(gameObject, GetGradientColor(false), 1.0f);
            }
            // Default material
            else
            {
                MaterialUtils.SetMainColor(gameObject, GetGradientColor(false));
            }
        }
    }

    /// \brief
    ///   Called when the fade in transition is finished
    protected virtual void FadeInFinished()
    {
    }
    
    /// \brief
    ///   Called when the fade out transition is finished
    protected virtual void FadeOutFinished()
    {
    }

	/// <summary>
	/// Runs its check only once per instance. If tunnel reflections are off, an object using a
	/// reflection mode switches to a diffuse material in the default color. It also drops its
	/// reflection flags, so later calls take the plain transparent or main-color branches. Turning
	/// reflections on later has no effect.
	/// </summary>
	void TuneMaterial()
    {
		// Check if the material is allowed to be changed.
		if(m_TuneMaterial)
        {
			// Here we check if the material needs to be modified.
			if(Tuner.EnableTunnelReflections == false)
            {
				if(enableTransparentReflection || enableCustomReflection)
                {
					// The textures are cleared, so later transparent-material calls receive null
					// textures.
					fadeTexture = null;
					defaultTexture = null;
					
					enableTransparentReflection = false;
					enableCustomReflection = false;
					
					MaterialUtils.SetDiffuseMaterial(gameObject, m_MainColorDefault);
				}
			}
			
			// Disable the post-modification check.
			m_TuneMaterial = false;
		}
	}
}
