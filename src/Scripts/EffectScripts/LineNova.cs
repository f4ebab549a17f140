using UnityEngine;

/** */
public class LineNova : MonoBehaviour
{
	[SerializeField] private LineRenderer prefabLine;
	[SerializeField] private CreditsManager m_CreditsManager;
	[SerializeField] private Game m_Game;
	
	private AutoRotation m_AutoRotation;
	
	private static int lineCountInGame = 16;
	private static int lineCountCredits = 16;
	
	private static float lineWidthInGame = 22f;
	private static float lineWidthCredits = 22f;
	
	private LineRenderer[] lines;
	
	private Material[] materials;
	private int[] materialLevels;
	private int[] materialColors;
	
	/// <summary>
	/// Both alphas and lines are sized by lineCountInGame but indexed up to lineCount. So
	/// lineCountCredits must not exceed lineCountInGame.
	/// </summary>
	private float[] alphas = new float[lineCountInGame];
	
	private static float alphaRelaySpeed = 0.2f;
	private static float maxColor;
	
	private static float maxAlpha = 0.1f;

	private Vector3 m_FixVector;
	
	// Performance hack.  We don't need to keep reallocating memory.
	private Color m_ColorStart;
	private Color m_ColorEnd;
	
	private bool m_Active;
	
	/** INTERFACE METHODS -------------------------------------------------------------------------
	 */
	
	/** */
	public bool Active
	{
		set
		{
			m_Active = value;
			if(m_Active == true)
			{
				// Sets the grey level shared by every line. For example, a ColorOffset of 0.2
				// gives 0.45 - 0.1 = 0.35.
				maxColor = 0.45f - AreaData.ColorOffset * 0.5f;
				
				if(m_AutoRotation != null)
				{
					m_AutoRotation.Init();
					m_AutoRotation.Enable();
				}
			}
			else
			{
				if(m_AutoRotation != null)
				{
					m_AutoRotation.Disable();
				}
			}
		}
	}
	
	/** UNITY CALLBACKS ---------------------------------------------------------------------------
	 */

	/** */
	private void Start()
	{
		if(Tuner.EnableBeatVisualizer == false)
		{
			return;
		}
		
		// Get the AutoRotation script attached to this visualizer.
		m_AutoRotation = gameObject.GetComponent<AutoRotation>();
		
		if(m_AutoRotation != null)
		{
			m_AutoRotation.Speed = 0f;
		}
		
		// Create the colors that are used in updating the lines.
		m_ColorStart = new Color();
		m_ColorEnd = new Color();
		
		// If we don't say how large the array is, we get irregular behavior on the targettable platforms, alter code if necessary.
		lines = new LineRenderer[lineCountInGame];
		
		for(int i = 0; i < lineCountInGame; i++)
		{
			int count = i + 1;
			
			// Create line.
			lines[i] = (LineRenderer)GameObject.Instantiate(prefabLine);
			lines[i].name = "BeatLine_" + count;
			LoadingScreen.AddSceneItem(lines[i].gameObject);
		}
		
		// Captured once at Start. The lines keep radiating from this point even if the object
		// moves later.
		m_FixVector = gameObject.transform.position;
		
		// Free up memory.
		prefabLine = null;
	}
	
	/** */
	private void Update()
	{
		if(Tuner.EnableBeatVisualizer == false)
		{
			return;
		}
		
		if(SaveManager.Music == false)
		{
			return;
		}
		
		if(m_Active == false)
		{
			return;
		}
		
		if(m_AutoRotation != null)
		{
			if(m_CreditsManager != null)
			{
				m_AutoRotation.Speed = Tuner.CreditsTunnelSpeed * 2f;
			}
			else if(m_Game != null)
			{
				m_AutoRotation.Speed = Game.SpeedManager.SpeedPercentage * 2f;
			}
		}
		
		UpdateLines();
	}
	
	/** PRIVATE METHODS ---------------------------------------------------------------------------
	 */

	/** */
	private void UpdateLines()
	{
		// Build in safety check to avoid log spam.
		if (lines == null || (lines != null && lines[0] == null))
		{
			return;
		}
		
		float[] spectrum = MusicBeatData.GetSpectrum();
		
		// Build in safety check to avoid log spam.
		if (spectrum == null)
		{
			return;
		}

		// The spectrum is read at bins 0 to lineCount/2 - 1, so it must hold at least that many
		// values.
		int lineCount = lineCountInGame;
		float lineWidth = lineWidthInGame;
		if(MusicBeatData.BeatType == EBeatType.Credits)
		{
			lineCount = lineCountCredits;
			lineWidth = lineWidthCredits;
		}
		
		// Figure out how much to offset the lines.
		float autoRotationZ = 0f;
		
		if(m_AutoRotation != null)
		{
			// Negated so the line fan counters the object's own rotation.
			autoRotationZ = -m_AutoRotation.CurrentRotation.z;
		}
		
		// Get ready to redraw the lines.
		for(int i = 0; i < lines.Length; i++)
		{
			// Zeroing every width first keeps any line at or past lineCount invisible.
			lines[i].SetWidth(0f, 0f);
		}
		
		// For first half of spectrum go right.
		for(int i = 0; i < lineCount / 2; i++)
		{
			//setup points
			lines[i].SetVertexCount(2); 
			lines[i].SetPosition(0, m_FixVector + Vector3.zero);
			// Each step is 360/lineCount degrees. With 16 lines that is 22.5 degrees, so i from 0
			// to 7 spans 0 to 157.5 degrees.
			Vector3 vector = Quaternion.Euler(0f, 0f, (360f / lineCount) * i + autoRotationZ) * new Vector3(0f, 10f, 0f);
			lines[i].SetPosition(1, m_FixVector + vector);
			
			// Get death rate.
			float alpha = spectrum[i];
			// Alpha is capped at maxAlpha (0.1). It rises at once but falls by at most 0.2 per
			// real second, so dropping from 0.1 to 0 takes 0.5 s, even while paused.
			alpha = Mathf.Min(alpha, maxAlpha);

			if(alphas[i] > alpha)
			{
				alpha = Mathf.Max(alpha, alphas[i] - alphaRelaySpeed * Time.unscaledDeltaTime);
			}
			alphas[i] = alpha;

			// At most 0.1 * 22 = 2.2 wide at the tip.
			lines[i].SetWidth(0f, alpha * lineWidth);
			
			// Color the line.
			m_ColorStart.r = maxColor;
			m_ColorStart.g = maxColor;
			m_ColorStart.b = maxColor;
			// Start alpha peaks at 1/16 and end alpha peaks at 0.5, so each line grows more opaque
			// toward its tip.
			m_ColorStart.a = alpha / 16f / maxAlpha;
			m_ColorEnd.r = maxColor;
			m_ColorEnd.g = maxColor;
			m_ColorEnd.b = maxColor;
			m_ColorEnd.a = alpha / 2f / maxAlpha;
			lines[i].SetColors(m_ColorStart, m_ColorEnd);
		}
		
		// For second half of spectrum go left.
		for(int i = lineCount / 2; i < lineCount; i++)
		{
			//setup points
			lines[i].SetVertexCount(2); 
			lines[i].SetPosition(0, m_FixVector + Vector3.zero);
			// This half uses negative angles and the same spectrum bins as the first half, so the
			// pattern mirrors the first.
			Vector3 vector = Quaternion.Euler(0f, 0f, -(360f / lineCount) * (i - lineCount / 2) + autoRotationZ) * new Vector3(0f, 10f, 0f);
			lines[i].SetPosition(1, m_FixVector + vector);
			
			// Get death rate.
			float alpha = spectrum[i - lineCount / 2];
			alpha = Mathf.Min(alpha, maxAlpha);
			if(alphas[i] > alpha)
			{
				alpha = Mathf.Max(alpha, alphas[i] - alphaRelaySpeed * Time.unscaledDeltaTime);
			}
			alphas[i] = alpha;

			lines[i].SetWidth(0f, alpha * lineWidth);
			
			// Color the line.
			m_ColorStart.r = maxColor;
			m_ColorStart.g = maxColor;
			m_ColorStart.b = maxColor;
			m_ColorStart.a = alpha / 16f / maxAlpha;
			m_ColorEnd.r = maxColor;
			m_ColorEnd.g = maxColor;
			m_ColorEnd.b = maxColor;
			m_ColorEnd.a = alpha / 2f / maxAlpha;
			lines[i].SetColors(m_ColorStart, m_ColorEnd);
		}
	}
}
