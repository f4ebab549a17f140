/*
 * Draws a multi-digit number by building ten child text meshes, holding 0 to 9, for each digit
 * column. Only the mesh matching that column's digit is shown; the rest go to a hidden layer. Init
 * creates and places the meshes once. SetValue splits the value into base-10 digits through
 * SetIntArray, then sets each mesh's layer and records the result in m_Visible. Hide sends every
 * mesh to the hidden layer, and Show restores only those m_Visible marks, so the counter returns
 * with its last value.
 */
using UnityEngine;

public class HudCounter : MonoBehaviour
{
	private const float DIGIT_MARGIN = 5f;
	public ECounterAlignment alignment;
	[SerializeField] private bool stripeCounter;
	[SerializeField] private bool enableScaleEffect;
	[SerializeField] private bool showAllDigits;
	[SerializeField] private bool hideFirstValue;
	[SerializeField] private int digits;
	[SerializeField] private float scale;
	/// <summary>
	/// Indexed [column][digit]: column 0 holds the units, and the mesh at digit index i displays
	/// the text i.
	/// </summary>
	private tk2dTextMesh[][] m_Digits;
	/// <summary>
	/// Mirrors which meshes SetValue left on the HUD layer, so that Show can restore them after
	/// Hide.
	/// </summary>
	private bool[][] m_Visible;
	private SpriteScale m_ScaleEffect;
	/// <summary>
	/// Digit of each column, units first: 305 is stored as 5, 0, 3 followed by zeros.
	/// </summary>
	private int[] m_ListOfInts;
	/// <summary>
	/// Count of significant columns from SetIntArray, at least 1, so zero still shows a single
	/// digit.
	/// </summary>
	private int m_ActiveDigits;
	private int m_LastValue;
	private int m_ActiveDigitCount;
	/// <summary>
	/// Measured once, from the first visible mesh during a zero SetValue, then kept.
	/// </summary>
	private float m_DigitWidth;
	private bool m_Initialized;
	public bool Initialized
	{
		get
		{
			return (m_Initialized);
		}
	}
	public int TotalDigitCount
	{
		get
		{
			return (digits);
		}
	}
	public int ActiveDigitCount
	{
		get
		{
			return (m_ActiveDigitCount);
		}
	}
	public float DigitWidth
	{
		get
		{
			return (m_DigitWidth);
		}
	}
	private void Start()
	{
		Init();
	}
	private void OnDestroy()
	{
		m_Digits = null;
		m_Visible = null;
		m_ListOfInts = null;
	}
	private void Init()
	{
		// Init runs only once; SetColor also calls it, so colouring before Start still works.
		if (m_Initialized)
		{
			return;
		}
		if (m_ScaleEffect == null)
		{
			m_ScaleEffect = gameObject.GetComponent<SpriteScale>();
		}
		// Columns are 5 units times scale apart. For Center, the first column starts half the span
		// right of the origin: with 4 digits and scale 1, 2.5 + (2 − 1) × 5 = 7.5, giving 7.5,
		// 2.5, −2.5, −7.5; with 3 digits, (3 − 1) / 2 × 5 = 5 gives 5, 0, −5.
		float digitSize = 5f * scale;
		float digitPosX = 0f;
		if (alignment == ECounterAlignment.Center)
		{
			if (digits > 1)
			{
				if (NumberUtils.IsEven(digits))
				{
					digitPosX += (digitSize / 2f) + ((((float)digits) / 2f) - 1f) * digitSize;
				}
				else
				{
					digitPosX += ((((float)digits - 1f)) / 2f) * digitSize;
				}
			}
		}
		else if (alignment == ECounterAlignment.Left)
		{
			digitPosX += digitSize / 2f;
		}
		else if (alignment == ECounterAlignment.Right)
		{
			digitPosX -= digitSize / 2f;
		}
		m_Digits = null;
		m_Digits = new tk2dTextMesh[digits][];
		m_Visible = null;
		m_Visible = new bool[digits][];
		m_ListOfInts = null;
		m_ListOfInts = new int[digits];
		for (int digitIndex = 0; digitIndex < m_Digits.Length; ++digitIndex)
		{
			m_Digits[digitIndex] = new tk2dTextMesh[10];
			m_Visible[digitIndex] = new bool[10];
			for (int i = 0; i < m_Digits[digitIndex].Length; ++i)
			{
				GameObject tmp = null;
				// Each mesh is cloned from a prefab, taken from MenuHub when it has one and
				// otherwise from Game.
				if (stripeCounter)
				{
					if(MenuHub.Instance != null && MenuHub.StripeCounterTextPrefab != null)
					{
						tmp = (GameObject)Instantiate(MenuHub.StripeCounterTextPrefab);
					}
					else if (Game.Instance != null && Game.StripeCounterTextPrefab != null)
					{
						tmp = (GameObject)Instantiate(Game.StripeCounterTextPrefab);
					}
				}
				else
				{
					if(MenuHub.Instance != null && MenuHub.HudCounterTextPrefab != null)
					{
						tmp = (GameObject)Instantiate(MenuHub.HudCounterTextPrefab);
					}
					else if (Game.Instance != null && Game.HudCounterTextPrefab != null)
					{
						tmp = (GameObject)Instantiate(Game.HudCounterTextPrefab);
					}
				}
				tmp.name = "CounterDigit";
				LoadingScreen.AddSceneItem(tmp);
				tmp.transform.parent = gameObject.transform;
				tmp.transform.localPosition = Vector3.zero;
				tmp.transform.localPosition += Vector3.right * digitPosX;
				tk2dTextMesh textMesh = tmp.GetComponent<tk2dTextMesh>();
				textMesh.scale = Vector3.one * scale;
				textMesh.text = i.ToString();
				m_Digits[digitIndex][i] = textMesh;
			}
			// Columns run from the units outward, so Center and Right put higher digits further
			// left, while Left puts them further right.
			switch (alignment)
			{
				case ECounterAlignment.Center:
					digitPosX -= digitSize;
					break;
				case ECounterAlignment.Right:
					digitPosX -= digitSize;
					break;
				case ECounterAlignment.Left:
					digitPosX += digitSize;
					break;
			}
		}
		m_LastValue = -1;
		// Zero bypasses the no-change check, so this call always runs and shows a single 0, or
		// every column at 0 with showAllDigits.
		SetValue (0);
		m_Initialized = true;
	}
	public void SetColor(string hexa)
	{
		Init();
		
		// The hex string becomes a vector and then a Color. Every mesh is set, hidden ones
		// included, so digits shown later match.
		Vector3 setColor = ColorUtils.GetColorFromValue(hexa);
		Color color = ColorUtils.GetColorFromValue(setColor);
		
		
		for (int digitIndex = 0; digitIndex < m_Digits.Length; ++digitIndex)
		{
			for (int i = 0; i < m_Digits[digitIndex].Length; ++i)
			{
				m_Digits[digitIndex][i].color = color;
			}
		}
	}
	public bool SetValue(int value)
	{
		// No changes
		if (value == m_LastValue && value != 0)
		{
			return (false);
		}
		// A value with more digits than columns leaves the display as it was.
		if (!SetIntArray(value))
		{
			return (false);
		}
		m_ActiveDigitCount = 0;
		int digitValue = 0;
		int visibleIndex = 0;
		for (int digitIndex = 0; digitIndex < m_Digits.Length; ++digitIndex)
		{
			digitValue = m_ListOfInts[digitIndex];
			for (int i = 0; i < m_Digits[digitIndex].Length; ++i)
			{
				// With showAllDigits every column shows its digit, leading zeros included;
				// otherwise only the first m_ActiveDigits columns do. For 42 in 4 columns only
				// "42" shows, or "0042" with showAllDigits.
				if (showAllDigits && (i == digitValue))
				{
					visibleIndex = LayerUtils.LAYER_ID_HUD;
					++m_ActiveDigitCount;
				}
				else if (!showAllDigits && (i == digitValue) && (digitIndex < m_ActiveDigits))
				{
					visibleIndex = LayerUtils.LAYER_ID_HUD;
					++m_ActiveDigitCount;
				}
				else
				{
					visibleIndex = LayerUtils.LAYER_ID_HIDDEN;
				}
				m_Digits[digitIndex][i].gameObject.layer = visibleIndex;
				m_Visible[digitIndex][i] = visibleIndex == LayerUtils.LAYER_ID_HUD ? true : false;
				// digit width is required only if value is zero
				if ((m_DigitWidth == 0) && (value == 0) && (visibleIndex == LayerUtils.LAYER_ID_HUD))
				{
					Bounds digitBounds = BoundsUtils.GetBounds(m_Digits[digitIndex][i].gameObject);
					m_DigitWidth = digitBounds.size.x;
				}
				// Hides every mesh and clears its m_Visible mark after the width is measured. The
				// flag is reset below, so only the first processed value, Init's zero, stays
				// hidden and Show won't reveal it.
				if (hideFirstValue)
				{
					visibleIndex = LayerUtils.LAYER_ID_HIDDEN;
					m_Digits[digitIndex][i].gameObject.layer = visibleIndex;
					m_Visible[digitIndex][i] = visibleIndex == LayerUtils.LAYER_ID_HUD ? true : false;
				}
			}
		}
		m_LastValue = value;
		hideFirstValue = false;
		// The scale pulse plays only for positive values and only when a SpriteScale was found in
		// Init.
		if ((value > 0) && enableScaleEffect)
		{
			ShowScale();
		}
		return (true);
	}
	public void Hide()
	{
		// Does nothing before Init or after OnDestroy, when m_Digits is null.
		if (m_Digits != null)
		{
			for (int digitIndex = 0; digitIndex < m_Digits.Length; ++digitIndex)
			{
				for (int i = 0; i < m_Digits[digitIndex].Length; ++i)
				{
					m_Digits[digitIndex][i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				}
			}
		}
	}
	public void Show()
	{
		if (m_Digits != null)
		{
			for (int digitIndex = 0; digitIndex < m_Digits.Length; ++digitIndex)
			{
				for (int i = 0; i < m_Digits[digitIndex].Length; ++i)
				{
					if (m_Visible[digitIndex][i])
					{
						m_Digits[digitIndex][i].gameObject.layer = LayerUtils.LAYER_ID_HUD;
					}
				}
			}
		}
	}
	public void SetAlpha(float alpha)
	{
		Color tmp;
		for (int digitIndex = 0; digitIndex < m_Digits.Length; ++digitIndex)
		{
			for (int i = 0; i < m_Digits[digitIndex].Length; ++i)
			{
				tmp = (Color)m_Digits[digitIndex][i].color;
				tmp.a = alpha;
				m_Digits[digitIndex][i].color = tmp;
			}
		}
	}
	public void ShowScale()
	{
		if (m_ScaleEffect)
		{
			m_ScaleEffect.Activate();
		}
	}
	private bool SetIntArray(int value)
	{
		// Clears every column, then peels off the units with % 10 and / 10. Returns false once a
		// digit has no column left, e.g. 12345 with 4 columns. Zero or a negative value skips the
		// loop and leaves one active zero column.
		m_ActiveDigits = 1;
		for (int i = 0; i < m_ListOfInts.Length; ++i)
		{
			m_ListOfInts[i] = 0;
		}
		int j = 0;
		while (value > 0)
		{
			if (j == m_ListOfInts.Length)
			{
				return (false);
			}
			m_ListOfInts[j] = value % 10;
			value /= 10;
			if (j > 0)
			{
				++m_ActiveDigits;
			}
			++j;
		}
		return (true);
	}
}
