/*
 * Cycles the skybox tint through menu colors from ColorData. Each color is a Vector3 of 0–255
 * components that is lerped over colorTime seconds, divided by 255 into a static Color other code
 * can read, and written to the skybox "_Tint" property. When the timer reaches colorTime the next
 * color is fetched. The static Pause flag stops Update, and Start clears it.
 */
using UnityEngine;

public class MenuBackgroundColor : MonoBehaviour
{
    // Serialized
    [SerializeField] private float colorTime;

    // Color change scheduling
    private Vector3 m_ColorPrevious;
    private Vector3 m_ColorCurrent;
    private Vector3 m_ColorFrom;
    private Vector3 m_ColorTo;
    private float m_ColorTimer;

    // Color getter
    private static Color s_Color;
    public static Color CurrentColor { get { return s_Color; } }

    // Pause?
    private static bool s_Pause;
    public static bool Pause { set { s_Pause = value; } }

    #region Unity callbacks

    void Start()
    {
        // Pause
        s_Pause = false;

        // First color
        m_ColorPrevious = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetMenuColor(true);
        // Components are divided by 255; for example (255, 128, 0) becomes (1, about 0.5, 0).
        s_Color = new Color(m_ColorPrevious.x / 255.0f, m_ColorPrevious.y / 255.0f, m_ColorPrevious.z / 255.0f);
        RenderSettings.skybox.SetColor("_Tint", s_Color);

        // Get new color
        SetColorChange();
    }

    void Update()
    {
        // Check pause
        if (s_Pause) return;

        // Interpolate
        UpdateColors();
    }

    #endregion

    #region Private utils

    private void SetColorChange()
    {
        // Prepare next transition
        m_ColorFrom = m_ColorPrevious;
        Vector3 next = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetMenuColor(false);
        // The target is kept as m_ColorPrevious so the next transition starts exactly where this
        // one ends.
        m_ColorPrevious = next;
        m_ColorTo = next;
        m_ColorTimer = 0.0f;
    }

    private void UpdateColors()
    {
        // Lerp
        m_ColorTimer += Time.deltaTime;
        // Clamping lets the exact equality test below detect the end of the transition.
        if (m_ColorTimer > colorTime)
        {
            m_ColorTimer = colorTime;
        }
        m_ColorCurrent = Vector3.Lerp(m_ColorFrom, m_ColorTo, m_ColorTimer / colorTime);
        s_Color.r = m_ColorCurrent.x / 255.0f;
        s_Color.g = m_ColorCurrent.y / 255.0f;
        s_Color.b = m_ColorCurrent.z / 255.0f;
        RenderSettings.skybox.SetColor("_Tint", s_Color);

        // New color?
        if (m_ColorTimer == colorTime)
        {
            SetColorChange();
        }
    }

    #endregion
}
