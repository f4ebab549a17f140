/*
 * Builds, per lane, a fixed pool of lane warning faders and back-train warnings, and hands out
 * free entries when a warning is requested. Init must run before any other method, because it
 * creates the pools that Clear, the Show methods and PlayerLaneChange index by (int)ELevelPath.
 * Each Show method takes the first free slot in the requested lane. If every slot is busy,
 * ShowLaneWarning returns null and ShowBackTrainWarning does nothing. PlayerLaneChange reads the
 * back-train pool of the lane being left to decide whether to trigger a risky dodge.
 */
using UnityEngine;

/** */
public class LaneWarningManager : MonoBehaviour
{
	[SerializeField] private GameObject laneWarningPrefab;
	[SerializeField] private GameObject backTrainWarningScriptPrefab;
	[SerializeField] private GameObject backTrainWarningIconPrefab;
	/// <summary>
	/// Pool size per lane. With zero, no slot is ever found, so ShowLaneWarning always returns
	/// null.
	/// </summary>
	[SerializeField] private int warningCount;
	
	/// <summary>
	/// Indexed [lane][slot], where lane is the ELevelPath value cast to int (0 to 2).
	/// </summary>
	private WarningFader[][] m_LaneWarnings;
	private BackTrainWarning[][] m_BackTrainWarnings;
	
	/** INTERFACE METHODS -------------------------------------------------------------------------
	 */
	
	/**
	 */
	public void Init()
	{
		// Initialize the lane warning arrays.
		m_LaneWarnings = new WarningFader[3][];
		m_BackTrainWarnings = new BackTrainWarning[3][];

		// Create the warning objects and add them to the appropriate arrays.
		for(int i = 0; i < m_LaneWarnings.Length; i++)
		{
			// Lanes 0 to 2 are cast back to ELevelPath, so the switch below only positions objects
			// for enum values that fall in that range.
			ELevelPath path = (ELevelPath)i;
			
			m_LaneWarnings[i] = new WarningFader[warningCount];
			m_BackTrainWarnings[i] = new BackTrainWarning[warningCount];
			
			for(int j = 0; j < warningCount; j++)
			{
				// Create the fader object.
				GameObject newWarning
					= (GameObject)GameObject.Instantiate(laneWarningPrefab);
				// Every instantiated object is registered with LoadingScreen, not only the fader.
				LoadingScreen.AddSceneItem(newWarning);
				
				GameObject newBackTrainWarning
					= (GameObject)GameObject.Instantiate(backTrainWarningScriptPrefab);
				LoadingScreen.AddSceneItem(newBackTrainWarning);
				// Names carry lane and slot, for example BackTrainWarningScript_2_0 for lane 2,
				// slot 0.
				newBackTrainWarning.name = "BackTrainWarningScript_" + i + "_" + j;

				GameObject newBackTrainIcon
					= (GameObject)GameObject.Instantiate(backTrainWarningIconPrefab);
				LoadingScreen.AddSceneItem(newBackTrainIcon);
				newBackTrainIcon.name = "BackTrainWarningIcon_" + i + "_" + j;

				// Center the fader above the lane.
				BackTrainWarning newBackTrainWarningScript
					= newBackTrainWarning.GetComponent<BackTrainWarning>();
				
				// The left lane uses the negated X of the right lane, so the two outer lanes
				// mirror each other around x = 0 and the middle lane sits at x = 0. Faders go at y
				// -3; back-train warnings get two points at y -2.9 and z -36.2 and z 500.
				switch(path)
				{
				case ELevelPath.Left:
					newWarning.transform.position
						= new Vector3(-Game.Level.GetLevelPathX(ELevelPath.Right), -3, 0);
					newBackTrainWarningScript.Init(newBackTrainIcon,
						new Vector3(-Game.Level.GetLevelPathX(ELevelPath.Right), -2.9f, -36.2f),
						new Vector3(-Game.Level.GetLevelPathX(ELevelPath.Right), -2.9f, 500));
					break;
				case ELevelPath.Middle:
					newWarning.transform.position = new Vector3(0, -3, 0);
					newBackTrainWarningScript.Init(newBackTrainIcon,
						new Vector3(0, -2.9f, -36.2f),
						new Vector3(0, -2.9f, 500));
					break;
				case ELevelPath.Right:
					newWarning.transform.position
						= new Vector3(Game.Level.GetLevelPathX(ELevelPath.Right), -3, 0);
					newBackTrainWarningScript.Init(newBackTrainIcon,
						new Vector3(Game.Level.GetLevelPathX(ELevelPath.Right), -2.9f, -36.2f),
						new Vector3(Game.Level.GetLevelPathX(ELevelPath.Right), -2.9f, 500));
					break;
				}
				
				// Initialize the new warning.
				WarningFader newWarningScript = newWarning.GetComponent<WarningFader>();
				newWarningScript.Init();
				
				// Store the warning.
				m_LaneWarnings[i][j] = newWarningScript;
				m_BackTrainWarnings[i][j] = newBackTrainWarningScript;
			}
		}
		
		// Free up memory.
		laneWarningPrefab = null;
		DestroyImmediate(backTrainWarningIconPrefab);
		backTrainWarningScriptPrefab = null;
	}
	
	/** Clears all warnings currently showing. */
	public void Clear()
	{
		// Only the lane faders are cleared; back-train warnings keep running.
		for(int i = 0; i < m_LaneWarnings.Length; i++)
		{
			for(int j = 0; j < m_LaneWarnings[i].Length; j++)
			{
				m_LaneWarnings[i][j].Clear();
			}
		}
	}
	
	/// <summary>
	/// The first fader whose GameObject is inactive counts as free. Duration is set before Activate
	/// so the fader starts with the new value.
	/// </summary>
	public WarningFader ShowLaneWarning(ELevelPath path, float duration, float fadeOutTime)
	{
		// Find an unused warning in the specified lane.
		WarningFader chosenWarning = null;
		
		int i = (int)path;
		for(int j = 0; j < m_LaneWarnings[i].Length; j++)
		{
			if (m_LaneWarnings[i][j].gameObject.activeSelf == false)
			{
				chosenWarning = m_LaneWarnings[i][j];
				break;
			}
		}
		
		// If there is an inactive warning, activate it.
		if(chosenWarning != null)
		{
			chosenWarning.Duration = duration;
			chosenWarning.Activate(fadeOutTime);
		}
		
		return chosenWarning;
	}
	
	/** */
	public void ShowBackTrainWarning(ELevelPath path, float duration)
	{
		// Find an unused warning in the specified lane.
		int j = (int)path;

		// Back-train slots are tested by their Active flag, not by GameObject state.
		for (int i = 0; i < m_BackTrainWarnings[j].Length; i++)
		{
			if (m_BackTrainWarnings[j][i].Active == false)
			{
				m_BackTrainWarnings[j][i].Activate(duration);
				break;
			}
		}
	}
	
	/** */
	public void PlayerLaneChange(ELevelPath oldPath)
	{
		// Expects the lane the player is leaving, not the one being entered.
		if (IsBackTrainWarningCritical(oldPath) == true)
		{
			Game.PlayerManager.ActivateRiskyDodge();
		}
	}

	/// <summary>
	/// True only when some active back-train warning in the lane is in the Fast state; every other
	/// state returns false.
	/// </summary>
	private bool IsBackTrainWarningCritical(ELevelPath path)
	{
		int i = (int)path;

		for (int j = 0; j < m_BackTrainWarnings[i].Length; j++)
		{
			if (m_BackTrainWarnings[i][j].Active == true)
			{
				BackTrainWarning.EState state = m_BackTrainWarnings[i][j].State;
				switch(state)
				{
				case BackTrainWarning.EState.Fast:
					{
						// The player is dodging a train that speeds up to make them lose.
						return true;
					}
				}
			}
		}
		return false;
	}
}
