/*
 * Shows a text label over a background sprite at a screen anchor and pulses both in and out until
 * hidden. Init loads the text, records the background's authored alpha as its peak, and hides both
 * by moving them to the hidden layer. ShowText positions the label, moves both to the HUD layer
 * and starts the cycle. Update, skipped while paused, ramps alpha up over blinkTime seconds, then
 * down, and repeats. Alpha ranges are kept as Vector3 so Vector3.Lerp can blend them, with only x
 * used.
 */
using UnityEngine;

public class BlinkingText : MonoBehaviour
{
    [SerializeField]
    private EBlinkingTextPos position;
    [SerializeField]
    private float blinkTime;
    [SerializeField]
    private string textTid;
    [SerializeField]
    private tk2dClippedSprite backgroundSprite;
    [SerializeField]
    private tk2dTextMesh textScript;

    private Transform m_MyTransform;

    private Vector3 m_StartAlphaText;
    private Vector3 m_EndAlphaText;
    private Vector3 m_StartAlphaBackground;
    private Vector3 m_EndAlphaBackground;
    private Vector3 m_TempVector;

    private float m_BlinkTimer;
    private float m_BackgroundAlphaMax;

    private bool m_Initialized;
    private bool m_IncreaseAlpha;
    private bool m_Active;

    public void Init()
    {
        if (!m_Initialized)
        {
            m_MyTransform = gameObject.transform;

            m_TempVector = new Vector3();
            textScript.text = TextData.GetText(textTid);

            // remember background alpha for later
            m_BackgroundAlphaMax = backgroundSprite.color.a;

            // Visibility is switched by layer, not by disabling objects; the alpha recorded just
            // above is read before any SetAlpha call, so fades peak at the authored value.
            backgroundSprite.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
            textScript.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;

            m_Initialized = true;
        }
    }

    private void Update()
    {
        // Before Init or after HideText nothing animates.
        if (!m_Initialized || !m_Active)
        {
            return;
        }

        if (Game.Instance != null && Game.Paused)
        {
            return;
        }

        UpdateText();
    }

    // call to activate
    public void ShowText()
    {
        // setup animation
        m_StartAlphaText = Vector3.zero;
        m_EndAlphaText = Vector3.one;

        m_StartAlphaBackground = Vector3.zero;
        m_EndAlphaBackground = Vector3.zero;
        // Only x carries the value; a background authored at alpha 0.6 pulses between 0 and 0.6,
        // while the text goes between 0 and 1.
        m_EndAlphaBackground.x = m_BackgroundAlphaMax;

        // store orginal z position.
        var posZ = m_MyTransform.position.z;

        // Convert screen centerpoint to world space.  Set y to 0.
        // Hard coded positions for now, maybe revisit if more positions are needed.
        switch (position)
        {
            case EBlinkingTextPos.Center:
                // Only Center sets a screen point here; any other value leaves m_TempVector as it
                // was.
                m_TempVector = new Vector3(Screen.width / 2f, Screen.height / 2f);
                break;
            default:
                break;
        }

        // Convert from screen to world space
        m_TempVector = Game.HudCamera.ScreenToWorldPoint(m_TempVector);

        // reapply original z because 2d screenspace doesn't have a z position.
        m_TempVector.z = posZ;

        // ...and apply it to the current position
        m_MyTransform.position = m_TempVector;

        // set initial alpha
        SetAlpha(0f, 0f);

        // enable sprites
        backgroundSprite.gameObject.layer = LayerUtils.LAYER_ID_HUD;
        textScript.gameObject.layer = LayerUtils.LAYER_ID_HUD;

        // reset settings and go
        m_BlinkTimer = 0f;
        // Each showing starts with a fade-in from zero alpha.
        m_IncreaseAlpha = true;
        m_Active = true;
    }

    // call to deactivate
    public void HideText(string text)
    {
        // Hiding stops Update and leaves the last alpha in place; the next ShowText sets it back
        // to zero.
        backgroundSprite.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        textScript.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;

        m_Active = false;
    }

    // update float object
    private void UpdateText()
    {
        // fade in
        if (m_BlinkTimer == blinkTime)
        {
            // The timer is clamped to exactly blinkTime below, so this equality holds on the frame
            // after a ramp completes and flips the direction for the next ramp.
            if (m_IncreaseAlpha)
            {
                m_IncreaseAlpha = false;
            }
            else
            {
                m_IncreaseAlpha = true;
            }

            m_BlinkTimer = 0f;
        }

        m_BlinkTimer += Time.deltaTime;
        // Clamping makes the last frame of a ramp land exactly on full or zero alpha; blinkTime
        // 0.5 with timer 0.48 plus 0.03 gives 0.5, not 0.51.
        if (m_BlinkTimer > blinkTime)
        {
            m_BlinkTimer = blinkTime;
        }

        float textAlpha = 0f;
        float backgroundAlpha = 0f;

        // text color from range
        if (m_IncreaseAlpha)
        {
            // With blinkTime 0.5 and timer 0.125 the fraction is 0.25, giving text alpha 0.25
            // while rising and 0.75 while falling.
            m_TempVector = Vector3.Lerp(m_StartAlphaText, m_EndAlphaText, m_BlinkTimer / blinkTime);
        }
        else
        {
            m_TempVector = Vector3.Lerp(m_EndAlphaText, m_StartAlphaText, m_BlinkTimer / blinkTime);
        }

        textAlpha = m_TempVector.x;

        // background color from range
        if (m_IncreaseAlpha)
        {
            m_TempVector = Vector3.Lerp(m_StartAlphaBackground, m_EndAlphaBackground, m_BlinkTimer / blinkTime);
        }
        else
        {
            m_TempVector = Vector3.Lerp(m_EndAlphaBackground, m_StartAlphaBackground, m_BlinkTimer / blinkTime);
        }

        backgroundAlpha = m_TempVector.x;

        // set alpha
        SetAlpha(textAlpha, backgroundAlpha);
    }

    // set alpha
    private void SetAlpha(float alphaText, float alphaBackground)
    {
        // Colors are structs, so each is copied, its alpha changed and assigned back.
        Color myColor = textScript.color;
        myColor.a = alphaText;
        textScript.color = myColor;

        myColor = backgroundSprite.color;
        myColor.a = alphaBackground;
        backgroundSprite.color = myColor;
    }
}
