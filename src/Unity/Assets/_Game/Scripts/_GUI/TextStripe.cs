/*
 * Builds and animates a banner made of a stripe sprite plus an optional text mesh, icon and
 * counter. Prepare creates these objects under a Content child and next to the stripe prefab. The
 * InitText coroutine then fills in the text, waits for the shared IconUtils and for the counter,
 * and hides everything through Reset before it marks the stripe initialized. ShowStripe and
 * HideStripe start the SpriteScale fades, set the render layers and slide the content. Update then
 * watches the scalers to move from FadeIn to Visible and from FadeOut back to Hidden, and counts
 * down the optional stay time that hides the stripe by itself.
 */
using UnityEngine;
using System.Collections;

public class TextStripe : MonoBehaviour
{
    private const float CONTENT_MARGIN_X = 110.0f;
    private const float CONTENT_MARGIN_Y = 0.0f;

    /// <summary>
    /// Local z of the stripe; the content starts one unit lower in z and moves to ICON_POS_Z from
    /// the stripe once it is shown.
    /// </summary>
    private const float NORMAL_STRIPE_DEPTH = -116.0f;
    private const float POPUP_STRIPE_DEPTH = -180.0f;

    // Z-Position for counter and icon.
    private const float ICON_POS_Z = -33.0f;

    /// <summary>
    /// Copied to every SpriteScale made in Prepare and passed to MoveObject for the content slide;
    /// the stay countdown in Update still uses scaled Time.deltaTime.
    /// </summary>
    public bool ignoreTimeScale = false;
    public bool scaleStripe = true;
    public bool wrapText = true;
    public bool popupStripe = false;
    public bool largeText = false;
    public bool isCounter = false;
    public TextColor textColor;
    public ETextStripeColor stripeColor;
    public ETextStripeSize stripeSize;
    public ETextStripePosition stripePosition;
    public EStripeIcon stripeIcon;
    /// <summary>
    /// When true, textTid is a key resolved through TextData.GetText; otherwise the string is shown
    /// as it stands.
    /// </summary>
    public bool isTid = true;
    /// <summary>
    /// Duration of the content slide passed to MoveObject by SetContentMoveIn and
    /// SetContentMoveOut.
    /// </summary>
    public float scaleTime = 0.5f;
    /// <summary>
    /// Seconds the stripe stays visible before it hides itself; zero or a negative value such as
    /// the default -1 turns the automatic hide off, because Update only counts down positive
    /// values.
    /// </summary>
    public float stayDuration = -1.0f;
    public string textTid = string.Empty;
    public GameObject counterPrefab;

    // Component.
    private tk2dTextMesh m_TextMesh;
    private HudCounter m_Counter;

    // Script.
    private SpriteScale m_StripeScaler;
    private SpriteScale m_TextScaler;
    private SpriteScale m_IconScaler;
    private SpriteScale m_CounterScaler;

    // Objects.
    private GameObject m_StripeObject;
    private GameObject m_ContentObject;
    private GameObject m_IconObject;

    // Particle systems.
    private ParticleSystem m_StripeGlow;

    /// <summary>
    /// Set when no GameObject named Game exists; Update then keeps running while Game.Paused is
    /// true.
    /// </summary>
    private bool m_MenuScene = false;

    /// <summary>
    /// Countdown copied from stayDuration by Reset and by ShowStripe.
    /// </summary>
    private float m_StayDuration;
    /// <summary>
    /// Width of the icon bounds, which SetCounterIconPosition uses to place the counter and icon
    /// side by side.
    /// </summary>
    private float m_IconWidth;

    /// <summary>
    /// Holds (CONTENT_MARGIN_X, 0, 0), the slide vector that both content moves use.
    /// </summary>
    private Vector3 m_ContenttTransition;

    /// <summary>
    /// Scratch vector reused when a transform value is read, changed and written back.
    /// </summary>
    private Vector3 m_TempVector;
    
    /// <summary>
    /// Set only at the end of InitText; until then Update does nothing.
    /// </summary>
    private bool m_Initialized;
    private ETextStripeState m_StripeState = ETextStripeState.Hidden;

    public bool Initialized
    {
        get { return m_Initialized; }
    }

    /// <summary>
    /// The overloads fill in the missing arguments from the inspector fields textTid, stripeIcon
    /// and wrapText.
    /// </summary>
    public void Prepare()
    {
        Prepare(textTid, stripeIcon, wrapText);
    }

    public void Prepare(string text)
    {
        Prepare(text, stripeIcon, wrapText);
    }

    public void Prepare(EStripeIcon icon, bool wrapText)
    {
        Prepare(textTid, icon, wrapText);
    }

    public void Prepare(string tid, EStripeIcon icon, bool wrapText)
    {
		// The objects are built once; setup that has to wait on other objects finishes in
		// InitText, which sets this flag.
		if (m_Initialized == true)
		{
			return;
		}
        
        m_MenuScene = false;
        
		if (GameObject.Find("Game") == null)
		{
			m_MenuScene = true;
		}

        m_ContenttTransition = new Vector3(CONTENT_MARGIN_X, 0, 0);
        m_TempVector = new Vector3();

        float stripeDepth = NORMAL_STRIPE_DEPTH;
        // Popup stripes sit at z -180 instead of -116.
        if (popupStripe == true)
        {
            stripeDepth = POPUP_STRIPE_DEPTH;
        }

        // Large text forces the Big size, and SetSize then uses a content factor of 1.0 whatever
        // the size.
        if (largeText == true)
        {
            stripeSize = ETextStripeSize.Big;
        }

        // Create the content object.
        m_ContentObject = new GameObject("Content");
        m_ContentObject.transform.parent = gameObject.transform;
        m_ContentObject.transform.localPosition = new Vector3(0, 0, stripeDepth - 1);

        // Create Counter Text.
        if(isCounter==true)
        {
            GameObject counterObject = (GameObject)GameObject.Instantiate(counterPrefab);
            // The counter is parented under the content, so it scales and slides with the text.
            counterObject.transform.parent = m_ContentObject.transform;
            counterObject.transform.localPosition = Vector3.zero;

            m_Counter = counterObject.GetComponent<HudCounter>();

            m_CounterScaler = counterObject.GetComponent<SpriteScale>();
            m_CounterScaler.ignoreTimeScale = ignoreTimeScale;
        }


        textTid = tid;

        // Create Text.
        if (textTid.Equals(string.Empty) == false)
        {
            // An empty id means no text mesh is made, and InitText and SetCounterIconPosition then
            // treat the stripe as holding only a counter or an icon.
            GameObject textObject = null;

            if (largeText == true)
            {
                textObject = (GameObject)GameObject.Instantiate(TextStripeHelper.TextLargeMeshPrefab);
            }
            else
            {
                textObject = (GameObject)GameObject.Instantiate(TextStripeHelper.TextMeshPrefab);
            }

            textObject.transform.parent = m_ContentObject.transform;
            textObject.transform.localPosition = Vector3.zero;

            m_TextMesh = textObject.GetComponent<tk2dTextMesh>();
            // Fixed wrap width; InitText decides whether wrapping formatting is turned on.
            m_TextMesh.wordWrapWidth = 1050;
            m_TextMesh.Commit();
            
            m_TextScaler = textObject.GetComponent<SpriteScale>();
            m_TextScaler.ignoreTimeScale = ignoreTimeScale;
        }

        // Initialize Stripe.
        m_StripeObject = null;
        // Each colour value picks its own stripe prefab from TextStripeHelper.
        switch (stripeColor)
        {
            case ETextStripeColor.Blue:
            {
                m_StripeObject = (GameObject)GameObject.Instantiate(TextStripeHelper.StripeBluePrefab);
                break;
            }
            case ETextStripeColor.White:
            {
                m_StripeObject = (GameObject)GameObject.Instantiate(TextStripeHelper.StripeWhitePrefab);
                break;
            }
            case ETextStripeColor.HalfBlue:
            {
                m_StripeObject = (GameObject)GameObject.Instantiate(TextStripeHelper.StripeHalfBluePrefab);
                break;
            }
            case ETextStripeColor.SolidBlue:
            {
                m_StripeObject = (GameObject)GameObject.Instantiate(TextStripeHelper.StripeSolidBluePrefab);
                break;
            }
            case ETextStripeColor.Empty:
            {
                m_StripeObject = (GameObject)GameObject.Instantiate(TextStripeHelper.StripeEmptyPrefab);
                break;
            }
        }
        m_StripeObject.transform.parent = gameObject.transform; 
        m_StripeObject.transform.localPosition = new Vector3(0, 0, stripeDepth);

        m_StripeScaler = m_StripeObject.GetComponent<SpriteScale>();
        m_StripeScaler.ignoreTimeScale = ignoreTimeScale;

        // Get stripe glow.
        m_StripeGlow = null;
        // The glow is optional; m_StripeGlow stays null when the stripe has no child named effect.
        GameObject glowObject = ObjectUtils.GetChildObject(m_StripeObject, "effect");
        if (glowObject != null)
        {
            m_StripeGlow = glowObject.GetComponent<ParticleSystem>();
        }

        // Create icon.
        if (icon != EStripeIcon.None && icon != EStripeIcon.Max)
        {
            // Find icon.
            StripeIconLookup[] icons = Game.Instance.StripeIcons;
            // Only icon values whose underlying number is below 14 are matched; the inner loop
            // takes the first StripeIconLookup entry of that type, and if there is none no icon
            // object is created.
            int iconCount = 14;
            for (int i = 0; i < iconCount; i++)
            {
                EStripeIcon iconType = (EStripeIcon)i;
                if (iconType == icon)
                {
                    int index = -1;
                    for (int j = 0; j < icons.Length; j++)
                    {
                        if (icons[j].IconType == iconType)
                        {
                            index = j;
                            break;
                        }
                    }
                    
                    if (index != -1)
                    {
                        m_IconObject = (GameObject)GameObject.Instantiate(icons[index].IconObject);
                        m_IconObject.transform.parent = m_ContentObject.transform; 

                        m_IconScaler = m_IconObject.GetComponent<SpriteScale>();
                        m_IconScaler.ignoreTimeScale = ignoreTimeScale;

                        // Calc icon width.
                        Bounds bounds = BoundsUtils.GetBounds(m_IconObject);
                        // The width is measured on the new icon before any scaler has run on it.
                        m_IconWidth = bounds.size.x;
                    }

                    break;
                }
            }
        }

        

		// Text and icon setup waits on other objects, so it runs as a coroutine, and m_Initialized
		// is set when it ends.
		StartCoroutine(InitText(wrapText));
    }

    private IEnumerator InitText(bool wrapText)
    {
        // Initialize text if needed.
        if (textTid.Equals(string.Empty) == false)
        {
            // First initialize mesh.
            m_TextMesh.formatting = true;

            // Don't wrap the text if it has an icon within it.
            if (wrapText == false || m_IconObject != null)
            {
                m_TextMesh.formatting = false;
            }

            // Apply text to mesh.
            string text = textTid;
            // With isTid false, the id string itself is shown.
            if (isTid == true)
            {
                text = TextData.GetText(textTid);
            }

            m_TextMesh.text = text;
            m_TextMesh.Commit();
            m_TextMesh.color = TextColorData.GetColor(textColor);

            if (m_IconObject != null)
            {
                // IconUtils is shared by every stripe, so this waits for any other icon layout to
                // finish before starting this one, and the loop below waits for this one to
                // complete.
                while (IconUtils.IsActive == true)
                {
                    yield return new WaitForFixedUpdate();
                }

                // Apply icon to text mesh.
                IconUtils.SetTextWithIcon(m_TextMesh, m_IconObject, TextAlign.ScreenCenter);

                // Wait until this is done.
                while (IconUtils.IsActive == true)
                {
                    yield return new WaitForFixedUpdate();
                }
            }
        }

        // Reset hides everything and leaves the state Hidden, so after preparing nothing is on
        // screen until ShowStripe.
        Reset();

        // Wait for counter to be initialized.
        if (m_Counter != null)
        {
            // Polls once per fixed update until the counter reports that it is ready.
            while (m_Counter.Initialized == false)
            {
                yield return new WaitForFixedUpdate();
            }
        }

        m_Initialized = true;
    }

    /// <summary>
    /// Runs the state machine: Visible counts the stay time down, FadeIn waits for the stripe
    /// scaler alone, and FadeOut waits for every scaler and then calls Reset.
    /// </summary>
    private void Update()
    {
        if (m_Initialized == false)
        {
            return;
        }

        // Outside the menu scene, a paused game freezes the countdown and the fade checks.
        if (m_MenuScene == false && Game.Paused == true)
        {
            return;
        }

        if (m_StripeState == ETextStripeState.Hidden)
        {
            return;
        }

        switch (m_StripeState)
        {
            case ETextStripeState.Visible:
            {
                // With stayDuration 3 the stripe hides itself after 3 seconds of scaled time; with
                // the default -1 it stays until HideStripe is called.
                if (m_StayDuration > 0.0f)
                {
                    m_StayDuration -= Time.deltaTime;
                    if (m_StayDuration <= 0.0f)
                    {
                        HideStripe();
                    }
                }
                break;
            }
            case ETextStripeState.FadeIn:
            {
                if (IsDoneFadingIn() == true)
                {
                    m_StripeState = ETextStripeState.Visible;
                }
                break;
            }
            case ETextStripeState.FadeOut:
            {
                if (IsDoneFadingOut() == true)
                {
                    Reset();
                }
                break;
            }
        }
    }

    private void Reset()
    {
        // Every part goes back to the hidden layer, the glow stops, and each scaler is deactivated
        // with both fade flags cleared; clearing those flags is what makes IsFadingOut false
        // again.
        m_StayDuration = stayDuration;

        // Hide all objects.
        if (m_ContentObject != null)
        {
            // Only the content object's own layer is set here; its text, icon and counter children
            // are handled separately below.
            m_ContentObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        }

        if (m_StripeObject != null)
        {
            LayerUtils.SetLayerRecursively(m_StripeObject, LayerUtils.LAYER_NAME_HIDDEN);
        }

        if (m_TextMesh != null)
        {
            LayerUtils.SetLayerRecursively(m_TextMesh.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        }

        if (m_IconObject != null)
        {
            LayerUtils.SetLayerRecursively(m_IconObject, LayerUtils.LAYER_NAME_HIDDEN);
        }

        if (m_StripeGlow != null)
        {
            m_StripeGlow.Stop();
            m_StripeGlow.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        }

        // Hide all scalers.
        if (m_StripeScaler != null)
        {
            m_StripeScaler.fadeIn = false;
            m_StripeScaler.fadeOut = false;
            m_StripeScaler.Deactivate();
        }

        if (m_TextScaler != null)
        {
            m_TextScaler.fadeIn = false;
            m_TextScaler.fadeOut = false;
            m_TextScaler.Deactivate();
        }

        if (m_IconScaler != null)
        {
            m_IconScaler.fadeIn = false;
            m_IconScaler.fadeOut = false;
            m_IconScaler.Deactivate();
        }

        if (m_CounterScaler != null)
        {
            m_CounterScaler.fadeIn = false;
            m_CounterScaler.fadeOut = false;
            m_CounterScaler.Deactivate();

            m_Counter.Hide();
        }

        m_StripeState = ETextStripeState.Hidden;
    }

    public bool IsFadingOut()
    {
        // True from HideStripe until Reset runs after the fade-out has finished.
        return m_StripeScaler.fadeOut;
    }

    private bool IsDoneFadingIn()
    {
        // Stripe must fade in, so check.
        if (m_StripeObject.layer == LayerUtils.LAYER_ID_FADER && m_StripeScaler.fadeIn == true && m_StripeScaler.Active == false)
        {
            return true;
        }

        return false;
    }

    private bool IsDoneFadingOut()
    {
        // Stripe must fade out, so check.
        if (m_StripeScaler.fadeOut == true && m_StripeScaler.Active == false)
        {
            // Check others.
            if (m_TextScaler == null || (m_TextScaler != null && m_TextScaler.fadeOut == true && m_TextScaler.Active == false))
            {
                if (m_IconScaler == null || (m_IconScaler != null && m_IconScaler.fadeOut == true && m_IconScaler.Active == false))
                {
                    if (m_CounterScaler == null || (m_CounterScaler != null && m_CounterScaler.fadeOut == true && m_CounterScaler.Active == false))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    private void UpdateTextColor(Color color)
    {
        if (m_TextMesh != null)
        {
            m_TextMesh.color = color;
        }
    }

    public bool IsShowing()
    {
        // True in FadeIn, Visible and FadeOut, while IsVisible is true only in Visible.
        if (m_StripeState != ETextStripeState.Hidden)
        {
            return true;
        }

        return false;
    }

    public bool IsVisible()
    {
        if (m_StripeState == ETextStripeState.Visible)
        {
            return true;
        }

        return false;
    }

    public void SetCounterValue(int value)
    {
        // Does nothing on stripes created without isCounter.
        if (m_Counter != null)
        {
            m_Counter.SetValue(value);
        }
    }

    private void SetCounterIconPosition()
    {
        // Runs only for a counter stripe without text. Example with an icon: digit width 20, 4
        // total and 2 active digits give totalWidth 80, activeWidth 40 and leftOver 40; an icon
        // width of 40 then gives totalWidth2 100 and totalOffset -30, so the counter goes to x -50
        // and the icon to x 30.
        if (textTid.Equals(string.Empty) == true && m_Counter != null)
        {
            float digitWidth = m_Counter.DigitWidth;
            float totalWidth = m_Counter.TotalDigitCount * digitWidth;
            float activeWidth = m_Counter.ActiveDigitCount * digitWidth;
            float leftOver = totalWidth - activeWidth;

            if (m_IconObject != null)
            {
                // Before the side adjustments, totalOffset always works out to -0.75 icon widths,
                // because totalWidth2 is activeWidth plus 1.5 icon widths.
                float totalWidth2 = activeWidth + (m_IconWidth * 0.5f) + m_IconWidth;
                float totalOffset = (activeWidth * 0.5f) - (totalWidth2 * 0.5f);
                if (stripePosition == ETextStripePosition.ScreenBottom2Left)
                {
                    // For the two bottom positions the group is nudged by 4 × 112.483 /
                    // totalWidth2, about 4.5 when totalWidth2 is 100: leftward for the left
                    // position and rightward for the right one.
                    const float sizeSliderOut = 112.483f;
                    const float arbitraryOffset = 4.0f;
                    totalOffset -= (sizeSliderOut / totalWidth2) * arbitraryOffset;
                }
                else if (stripePosition == ETextStripePosition.ScreenBottom2Right)
                {
                    const float sizeSliderOut = 112.483f;
                    const float arbitraryOffset = 4.0f;
                    totalOffset += (sizeSliderOut / totalWidth2) * arbitraryOffset;
                }


                // Update local position of counter.
                m_TempVector = Vector3.zero;
                m_TempVector.x -= leftOver * 0.5f;
                m_TempVector.x += totalOffset;
                m_Counter.gameObject.transform.localPosition = m_TempVector;

                // Update local position of icon.
                m_TempVector = Vector3.zero;
                m_TempVector.x += activeWidth * 0.5f;
                m_TempVector.x += m_IconWidth * 0.5f;
                m_TempVector.x += m_IconWidth * 0.5f;
                m_TempVector.x += totalOffset;
                m_IconObject.transform.localPosition = m_TempVector;
            }
            else
            {
                // Without an icon totalOffset is zero, so the counter only shifts left by half the
                // width of its inactive digits.
                float totalWidth2 = activeWidth;
                float totalOffset = (activeWidth * 0.5f) - (totalWidth2 * 0.5f);

                // Update local position of counter.
                m_TempVector = Vector3.zero;
                m_TempVector.x -= leftOver * 0.5f;
                m_TempVector.x += totalOffset;
                m_Counter.gameObject.transform.localPosition = m_TempVector;
            }
        }
    }

    public void ShowStripe()
    {
        // A stripe that is fading out can be shown again, which restarts every fade from scale
        // zero; a call while fading in or visible is ignored.
        if (m_StripeState == ETextStripeState.Visible || m_StripeState == ETextStripeState.FadeIn)
        {
            return;
        }

        // Counter/icon position need to be calculated if they exist.
        SetCounterIconPosition();

        // Reset stay duration.
        m_StayDuration = stayDuration;

        // Reset scale.
        m_ContentObject.transform.localScale = Vector3.one;

        // Set scale and position.
        SetSize(scaleStripe);
        SetPosition();


        // Activate all scalers.
        m_StripeScaler.DefaultScale = 0.0f;
        m_StripeScaler.fadeIn = true;
        m_StripeScaler.fadeOut = false;
        m_StripeScaler.Activate();

        if (m_TextScaler != null)
        {
            m_TextScaler.DefaultScale = 0.0f;
            m_TextScaler.fadeIn = true;
            m_TextScaler.fadeOut = false;
            m_TextScaler.Activate();
        }

        if (m_IconScaler != null)
        {
            // The icon moves to the fader layer before its scaler starts.
            LayerUtils.SetLayerRecursively(m_IconObject, LayerUtils.LAYER_NAME_FADER);
            m_IconScaler.DefaultScale = 0.0f;
            m_IconScaler.fadeIn = true;
            m_IconScaler.fadeOut = false;
            m_IconScaler.Activate();
        }

        if (m_CounterScaler != null)
        {
            m_CounterScaler.DefaultScale = 0.0f;
            m_CounterScaler.fadeIn = true;
            m_CounterScaler.fadeOut = false;
            m_CounterScaler.Activate();

            // Show counter elements.
            m_Counter.Show();
        }


        // Show all childs.
        LayerUtils.SetLayerRecursively(m_StripeObject, LayerUtils.LAYER_NAME_FADER);

        if (m_TextMesh != null)
        {
            LayerUtils.SetLayerRecursively(m_TextMesh.gameObject, LayerUtils.LAYER_NAME_FADER);
        }

        // Only the content object itself changes layer here; its text and icon children were set
        // above.
        m_ContentObject.layer = LayerUtils.LAYER_ID_FADER;


        // Activate scaler.
        SetContentMoveIn();

        // Update switches to Visible once IsDoneFadingIn sees that the stripe scaler has finished.
        m_StripeState = ETextStripeState.FadeIn;
    }

    public void HideStripe()
    {
        // A stripe that is still fading in can be sent out at once. Layers and the glow stay as
        // they are until Reset runs at the end of the fade.
        if (m_StripeState == ETextStripeState.Hidden || m_StripeState == ETextStripeState.FadeOut)
        {
            return;
        }

        // Activate all scalers.
        m_StripeScaler.DefaultScale = 0.0f;
        m_StripeScaler.fadeIn = false;
        m_StripeScaler.fadeOut = true;
        m_StripeScaler.Activate();

        if (m_TextScaler != null)
        {
            m_TextScaler.DefaultScale = 0.0f;
            m_TextScaler.fadeIn = false;
            m_TextScaler.fadeOut = true;
            m_TextScaler.Activate();
        }

        if (m_IconScaler != null)
        {
            m_IconScaler.DefaultScale = 0.0f;
            m_IconScaler.fadeIn = false;
            m_IconScaler.fadeOut = true;
            m_IconScaler.Activate();
        }

        if (m_CounterScaler != null)
        {
            m_CounterScaler.DefaultScale = 0.0f;
            m_CounterScaler.fadeIn = false;
            m_CounterScaler.fadeOut = true;
            m_CounterScaler.Activate();
        }


        // Activate scaler.
        SetContentMoveOut();

        // Update calls Reset once IsDoneFadingOut sees that every scaler has finished.
        m_StripeState = ETextStripeState.FadeOut;
    }

    private void SetSize(bool scaleStripe)
    {
        // Without large text the factor is 0.7 for Normal, 0.4 for Small and 0.9 for any other
        // size, and large text always uses 1.0. The stripe height becomes factor + 0.25, such as
        // 0.65 for Small, and the content is scaled by the factor in x and y only.
        float contentFactor = 1.0f;
        if (largeText == false)
        {
            contentFactor = 0.9f;
            switch (stripeSize)
            {
                case ETextStripeSize.Normal:
                {
                    contentFactor = 0.7f;
                    break;
                }
                case ETextStripeSize.Small:
                {
                    contentFactor = 0.4f;
                    break;
                }
            }
        }

        // Reset stripe scale.
        m_StripeObject.transform.localScale = Vector3.one;

        // Scale Stripe.
        if (scaleStripe == true)
        {
            m_TempVector = m_StripeObject.transform.localScale;
            m_TempVector.y = contentFactor + 0.25f;
            m_StripeObject.transform.localScale = m_TempVector;
        }

        // Scale Content.
        m_TempVector = m_ContentObject.transform.localScale;
        m_TempVector.x = contentFactor;
        m_TempVector.y = contentFactor;
        m_TempVector.z = 1.0f;
        m_ContentObject.transform.localScale = m_TempVector;
    }

    private void SetPosition()
    {
        // Reset position.
        float posX = 0.0f;
        float posY = 0.0f;

        // The stripe and the content share the x and y that TextStripeHelper returns for
        // stripePosition; the stripe keeps the z depth set in Prepare.
        Vector2 position = TextStripeHelper.GetPosition(stripePosition);
        posX = position.x;
        posY += position.y;

        // Set stripe position.
        m_TempVector = m_StripeObject.transform.localPosition;
        m_TempVector.x = posX;
        m_TempVector.y = posY;
        m_StripeObject.transform.localPosition = m_TempVector;

        // Set content position.
        m_TempVector = m_ContentObject.transform.localPosition;
        m_TempVector.x = posX;
        m_TempVector.y = posY;
        // The content sits ICON_POS_Z from the stripe in z: -116 - 33 = -149 for a normal stripe
        // and -213 for a popup.
        m_TempVector.z = m_StripeObject.transform.localPosition.z + ICON_POS_Z;
        m_ContentObject.transform.localPosition = m_TempVector;
    }

    private void SetContentMoveIn()
    {
        // Put the content at the start position.
        m_TempVector = m_ContentObject.transform.localPosition;
        // The content is first pulled back by the margin, and the Translation call then uses
        // m_ContenttTransition, which holds that same margin, over scaleTime.
        m_TempVector.x -= CONTENT_MARGIN_X;
        m_ContentObject.transform.localPosition = m_TempVector;

        MoveObject.Use.Translation(m_ContentObject.transform, m_ContenttTransition, scaleTime, MoveType.TypeTime, ignoreTimeScale);
    }

    private void SetContentMoveOut()
    {
        // Uses the same slide vector, but without the pull-back that SetContentMoveIn makes first.
        MoveObject.Use.Translation(m_ContentObject.transform, m_ContenttTransition, scaleTime, MoveType.TypeTime, ignoreTimeScale);
    }
}
