/*
 * A label, optionally with an icon, that drifts up or down from a point while its alpha follows a
 * curve, then hides itself. Init builds the text child from a prefab and an icon child from
 * FloaterCache, hides everything and starts Prepare, which waits for IconUtils to be free, lays
 * text and icon out together and then sets IsReady. Direction must be set before Activate, which
 * fixes start and goal from it; Show then makes it visible and Update moves and fades it until
 * floatTime passes. The object is kept across scene loads.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve fadeCurve;
    [SerializeField]
    private float floatTime;
    [SerializeField]
    private float floatDistanceY;
    [SerializeField]
    private tk2dTextMesh textPrefab;

    private Transform m_MyTransform;
    private tk2dTextMesh m_TextScript;
    private tk2dSprite m_IconSprite;

    private EFloatDirection m_Direction;
    private EFloatingIcon m_IconType;

    private Vector3 m_StartVector;
    private Vector3 m_GoalVector;
    private Vector3 m_TempVector;

    private float m_FloatTimer;

    private bool m_Ready;
    private bool m_Active;

    #region Properties
    
    public bool IsReady
    {
        get { return m_Ready; }
    }

    public bool Active
    {
        get { return m_Active; }
    }
    
    public EFloatDirection Direction
    {
        set { m_Direction = value; }
    }
    
    #endregion

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    // init floater without icon
    public void Init(string text)
    {
        // Invalid means no icon: none is created and the icon alpha and layer steps are skipped.
        Init(text, EFloatingIcon.Invalid);
    }

    // init floater with icon
    public void Init(string text, EFloatingIcon iconType)
    {
        m_IconType = iconType;

        m_StartVector = new Vector3();
        m_GoalVector = new Vector3();
        m_TempVector = new Vector3();
        m_MyTransform = gameObject.transform;
        m_Active = false;

        // create text
        GameObject textObj = (GameObject)GameObject.Instantiate(textPrefab.gameObject);
        textObj.name = "FloatingText";
        // Parenting at local zero makes the text follow the floater as it moves.
        textObj.transform.parent = m_MyTransform;
        textObj.transform.localPosition = Vector3.zero;
        m_TextScript = textObj.GetComponent<tk2dTextMesh>();

        // create icon
        GameObject iconObj = null;
        // Each listed type clones its own cached icon prefab; only these four create an icon.
        switch (m_IconType)
        {
            case EFloatingIcon.Orb:
                iconObj = (GameObject)GameObject.Instantiate(FloaterCache.IconOrb);
                iconObj.name = "FloatingOrb";
                break;

            case EFloatingIcon.Cube:
                iconObj = (GameObject)GameObject.Instantiate(FloaterCache.IconCube);
                iconObj.name = "FloatingCube";
                break;

            case EFloatingIcon.Life:
                iconObj = (GameObject)GameObject.Instantiate(FloaterCache.IconLife);
                iconObj.name = "FloatingLife";
                break;

            case EFloatingIcon.Score:
                iconObj = (GameObject)GameObject.Instantiate(FloaterCache.IconScore);
                iconObj.name = "FloatingScore";
                break;
        }

        // assign icon
        if (iconObj != null)
        {
            iconObj.transform.parent = m_MyTransform;
            iconObj.transform.localPosition = Vector3.zero;
            m_IconSprite = iconObj.GetComponent<tk2dSprite>();
        }

        // update variables
        m_TextScript.text = text;

        // hide floater
        LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);

        // prepare
        StartCoroutine("Prepare");
    }

    private System.Collections.IEnumerator Prepare()
    {
        if (m_IconType != EFloatingIcon.Invalid)
        {
            // Polls each fixed step until IconUtils is idle, places text and icon, then waits
            // again until that layout finishes before marking ready.
            while (IconUtils.IsActive)
            {
                yield return new WaitForFixedUpdate();
            }

            IconUtils.Instance.SetTextWithIcon(m_TextScript, m_IconSprite.gameObject, TextAlign.Center, false, IconUtils.EDivider.Half);

            while (IconUtils.IsActive)
            {
                yield return new WaitForFixedUpdate();
            }
        }

        // Without an icon this is reached on the coroutine's first step.
        m_Ready = true;
    }

    private void Update()
    {
        // While paused neither the timer nor the position advance.
        if (Game.Instance != null && Game.Paused)
        {
            return;
        }

        UpdateText();
    }

    // call to deactive
    public void Hide()
    {
        LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);
        m_Active = false;
    }

    // call to activate
    public void Activate(Vector3 position)
    {
        m_TempVector = position;
        m_MyTransform.position = m_TempVector;
        // Start and goal are fixed here; position (0,1,0) with floatDistanceY 2 and Direction Up
        // gives goal (0,3,0).
        m_StartVector = m_TempVector;

        // Only Up and Down set a goal; any other direction keeps the previous goal.
        switch (m_Direction)
        {
            case EFloatDirection.Up:
                m_GoalVector = m_TempVector + (Vector3.up * floatDistanceY);
                break;
            case EFloatDirection.Down:
                m_GoalVector = m_TempVector + (Vector3.down * floatDistanceY);
                break;
        }

        // Alpha starts at zero and the timer restarts, but the floater stays hidden until Show.
        SetAlpha(0f);

        m_FloatTimer = 0f;
    }

    // call to activate
    public void Show()
    {
        // Everything moves to the HUD layer; the icon's own layer is set again below.
        LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HUD);

        // enable sprites
        if (m_IconType != EFloatingIcon.Invalid)
        {
            m_IconSprite.gameObject.layer = LayerUtils.LAYER_ID_HUD;
        }

        m_Active = true;
    }

    // update float object
    private void UpdateText()
    {
        if (!m_Active)
        {
            return;
        }

        // deactivate if timer finished
        if (m_FloatTimer == floatTime)
        {
            // Hide runs on the frame after the timer reaches floatTime, which the clamp below
            // makes exact.
            Hide();
        }
        else
        {
            // floating
            m_FloatTimer += Time.deltaTime;
            // Clamping makes the last moving frame land exactly on the goal.
            if (m_FloatTimer > floatTime)
            {
                m_FloatTimer = floatTime;
            }

            // Position uses the 0–1 fraction (floatTime 2 and timer 0.5 give a quarter of the
            // way), while the fade curve below is sampled with the timer in seconds, so its keys
            // span 0 to floatTime.
            m_TempVector = Vector3.Lerp(m_StartVector, m_GoalVector, m_FloatTimer / floatTime);
            m_MyTransform.position = m_TempVector;

            // get alpha from curve
            float alpha = fadeCurve.Evaluate(m_FloatTimer);

            // set alpha
            SetAlpha(alpha);
        }
    }

    // set alpha
    private void SetAlpha(float alpha)
    {
        Color myColor = m_TextScript.color;
        myColor.a = alpha;
        m_TextScript.color = myColor;

        // The icon, if any, always shares the text's alpha.
        if (m_IconType != EFloatingIcon.Invalid)
        {
            myColor = m_IconSprite.color;
            myColor.a = alpha;
            m_IconSprite.color = myColor;
        }
    }
}
