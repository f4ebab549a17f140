/*
 * Main menu panel showing player progress: level, an experience bar, lives with a life-gauge bar,
 * orb and cube counts, and best score. It also slides the orb and cube groups between their main
 * and perks positions. Setup in Update runs once, after the menu is positioned and the shared
 * assets are ready; it fills the texts and starts two polling coroutines. After setup, every
 * Update advances the group slide requested by SetMovingToPerks or SetMovingFromPerks.
 */
using UnityEngine;
using System.Collections;

public class MenuMain : MenuBase
{
	[SerializeField]
	private GameObject parentOrbs;
	[SerializeField]
	private GameObject parentCubes;

	[SerializeField]
	private tk2dTextMesh textPlayerName;
	[SerializeField]
	private tk2dTextMesh textPlayerScore;
	[SerializeField]
	private tk2dTextMesh textPlayerLevel;

	[SerializeField]
	private tk2dTextMesh textExperience;
	[SerializeField]
	private tk2dTextMesh textLives;
	[SerializeField]
	private tk2dTextMesh textOrbs;
	[SerializeField]
	private tk2dTextMesh textCubes;

	[SerializeField]
	private tk2dClippedSprite expBar;
	[SerializeField]
	private tk2dClippedSprite lifeBar;

	// parent positions
	[SerializeField]
	private Vector3 m_MainPosOrbs;
	[SerializeField]
	private Vector3 m_MainPosCubes;
	[SerializeField]
	private Vector3 m_SecondaryPosOrbs;
	[SerializeField]
	private Vector3 m_SecondaryPosCubes;

	// exp bar
	private float m_ExpBarWidthMax;
	// life bar
	private float m_LifeBarWidthMax;

	// player score
	private string m_CurrentPlayerScore;
	private int m_CurrentPlayerScoreValue;
	private string m_PreviousPlayerScore;
	private int m_PreviousPlayerScoreValue;

	// parent moves
	private Vector3 m_OrbsTransitionStart;
	private Vector3 m_OrbsTransitionGoal;
	private Vector3 m_CubesTransitionStart;
	private Vector3 m_CubesTransitionGoal;
	private float m_ParentTransitionTimer1;
	private float m_ParentTransitionTimer2;
	private bool m_ParentsMoving;

	protected override void Start()
	{
		base.Start();
		// The widths as laid out in the scene count as a full bar; fill fractions are later
		// multiplied by them.
		m_ExpBarWidthMax = expBar.ClipRect.width;
		m_LifeBarWidthMax = lifeBar.ClipRect.width;
	}
	
	protected override void Update()
	{
		if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized)
		{
			SetDefaultText();
			UpdateStats();
			// Both coroutines loop without end, polling once per physics step.
			StartCoroutine("RefreshLifeBar");
			StartCoroutine("UpdatePlayerScore");
			// Clearing the flag here cancels any slide requested before setup finished.
			m_ParentsMoving = false;
			m_Initialized = true;
		}

		if (m_Initialized)
			UpdateParentsMoving();
		base.Update();
	}

	public void SetMovingToPerks(bool instant)
	{
		// The slide starts from the groups' current local positions, so a request made mid-slide
		// continues from where they are.
		m_OrbsTransitionStart = parentOrbs.transform.localPosition;
		m_OrbsTransitionGoal = m_SecondaryPosOrbs;
		m_CubesTransitionStart = parentCubes.transform.localPosition;
		m_CubesTransitionGoal = m_SecondaryPosCubes;
		m_ParentTransitionTimer1 = 0f;
		m_ParentTransitionTimer2 = 0f;

		if (instant)
		{
			// In the instant case both timers start at the duration, so the next
			// UpdateParentsMoving adds zero eased time, places the groups at the goal and stops.
			m_ParentTransitionTimer1 = Tuner.MenuTransitionTime;
			m_ParentTransitionTimer2 = Tuner.MenuTransitionTime;
		}

		m_ParentsMoving = true;
	}

	public void SetMovingFromPerks(bool instant)
	{
		m_OrbsTransitionStart = parentOrbs.transform.localPosition;
		m_OrbsTransitionGoal = m_MainPosOrbs;
		m_CubesTransitionStart = parentCubes.transform.localPosition;
		m_CubesTransitionGoal = m_MainPosCubes;
		m_ParentTransitionTimer1 = 0f;
		m_ParentTransitionTimer2 = 0f;

		if (instant)
		{
			m_ParentTransitionTimer1 = Tuner.MenuTransitionTime;
			m_ParentTransitionTimer2 = Tuner.MenuTransitionTime;
		}

		m_ParentsMoving = true;
	}

	private void UpdateParentsMoving()
	{
		if (!m_ParentsMoving)
			return;

		// This uses the same easing as the menu icons: real speed for the first half, then timer2
		// grows by the remaining fraction each frame.
		m_ParentTransitionTimer1 += Time.deltaTime;
		if (m_ParentTransitionTimer1 > Tuner.MenuTransitionTime)
			m_ParentTransitionTimer1 = Tuner.MenuTransitionTime;

		// calculate speed
		if (m_ParentTransitionTimer1 >= Tuner.MenuTransitionTime * 0.5f)
		{
			float percentage = 1f - m_ParentTransitionTimer2 / Tuner.MenuTransitionTime;
			m_ParentTransitionTimer2 += Time.deltaTime * percentage;
		}
		else
			m_ParentTransitionTimer2 += Time.deltaTime;

		if (m_ParentTransitionTimer2 > Tuner.MenuTransitionTime)
			m_ParentTransitionTimer2 = Tuner.MenuTransitionTime;

		// move
		float p = m_ParentTransitionTimer2 / Tuner.MenuTransitionTime;
		parentOrbs.transform.localPosition = Vector3.Lerp(m_OrbsTransitionStart, m_OrbsTransitionGoal, p);
		parentCubes.transform.localPosition = Vector3.Lerp(m_CubesTransitionStart, m_CubesTransitionGoal, p);
		if (m_ParentTransitionTimer2 == Tuner.MenuTransitionTime)
			m_ParentsMoving = false;
	}

	public void SetDefaultText()
	{
		textPlayerName.text = TextData.GetText("TID_LEVEL_PROGRESS");
		TextVault.AddText("TID_LEVEL_PROGRESS", textPlayerName);

		m_CurrentPlayerScore = TextData.GetText("TID_LOADING_SCORE");
		m_PreviousPlayerScore = string.Empty;
		// Both values start at -1 and the strings differ, so the score coroutine's first pass
		// shows the loading text.
		m_CurrentPlayerScoreValue = -1;
		m_PreviousPlayerScoreValue = -1;

		string textString = TextData.GetText("TID_PLAYER_LEVEL");
		int levelInt = SaveManager.PlayerLevel;
		textString = TextUtils.SetParameter(textString, levelInt.ToString());
		textPlayerLevel.text = textString;
		TextVault.AddText("TID_PLAYER_LEVEL", levelInt.ToString(), textPlayerLevel);
	}

	public void UpdateStats()
	{
		UpdateCurrency();
		UpdateExperience();
		UpdateLives();
	}

	private void UpdateCurrency()
	{
		textOrbs.text = NumberUtils.NumberToMetric(SaveManager.GetOrbs());
		textCubes.text = NumberUtils.NumberToMetric(SaveManager.GetCubes());
	}

	private void UpdateExperience()
	{
		// update text
		int current = SaveManager.CurrentExp;
		int max = SaveManager.MaxExp;
		textExperience.text = current.ToString() + "/" + max.ToString();
		// update bar
		int pastMax = 0;
		for (int i = 0; i < SaveManager.PlayerLevel; ++i)
			pastMax += ExperienceData.GetExpMax(i);
		// The fill is progress within the current level. pastMax sums the caps of all lower
		// levels: caps of 100 and 200 at level 2 give pastMax 300, so 350 of 500 fills 50 / 200, a
		// quarter of the bar.
		float clipWidth = (current-pastMax)/(float)(max-pastMax);
		clipWidth *= m_ExpBarWidthMax;
		Rect clip = expBar.ClipRect;
		clip.width = clipWidth;
		expBar.ClipRect = clip;
	}

	private void UpdateLives()
	{
		// update text
		textLives.text = SaveManager.PlayerLives.ToString() + "/" + SaveManager.PlayerLivesMax.ToString();
	}

	private IEnumerator RefreshLifeBar()
	{
		// Starting the gauge at -1 makes the first pass redraw the bar for any other gauge value.
		// The lives locals start at the current values, so the text set by UpdateLives is
		// rewritten only on a later change.
		float lifeCaugePercent = -1f;
		int lifeCurrent = SaveManager.PlayerLives;
		int lifeMax = SaveManager.PlayerLivesMax;

		while (true)
		{			
			if (lifeCurrent != SaveManager.PlayerLives || lifeMax != SaveManager.PlayerLivesMax)
			{
				textLives.text = SaveManager.PlayerLives.ToString() + "/" + SaveManager.PlayerLivesMax.ToString();
				lifeCurrent = SaveManager.PlayerLives;
				lifeMax = SaveManager.PlayerLivesMax;
			}
			if (lifeCaugePercent != LifeTimeUpdater.LifeCaugePercent)
			{
				lifeCaugePercent = LifeTimeUpdater.LifeCaugePercent;
				// The gauge value scales the full width, so 0.5 draws half the bar.
				float clipWidth = m_LifeBarWidthMax * lifeCaugePercent;
				Rect clip = lifeBar.ClipRect;
				clip.width = clipWidth;
				lifeBar.ClipRect = clip;
			}			
			
			yield return new WaitForFixedUpdate();
		}
	}

	private IEnumerator UpdatePlayerScore()
	{
		while (true)
		{
			if (!m_CurrentPlayerScore.Equals(m_PreviousPlayerScore) || m_CurrentPlayerScoreValue != m_PreviousPlayerScoreValue)
			{
				// A changed number takes priority over a changed string.
				if (m_CurrentPlayerScoreValue != m_PreviousPlayerScoreValue)
					textPlayerScore.text = m_CurrentPlayerScoreValue.ToString();
				else if (!m_CurrentPlayerScore.Equals(m_PreviousPlayerScore))
					textPlayerScore.text = m_CurrentPlayerScore;

				m_PreviousPlayerScore = m_CurrentPlayerScore;
				m_PreviousPlayerScoreValue = m_CurrentPlayerScoreValue;
			}
			
			yield return new WaitForFixedUpdate();

			// When online with the leaderboard up, the world score is fetched only while it is
			// still -1, then copied to the local high score. BestHighScore is read either way, and
			// the two yields put display and refresh on separate physics steps.
			if (ConnectionTester.Connection && menuHub.IsLeaderboard())
			{
				if (SaveManager.WorldHighScore == -1)
					SaveManager.WorldHighScore = OctopusClient.Instance.Leaderboard.top_my;
				SaveManager.LocalHighScore = SaveManager.WorldHighScore;
			}
			m_CurrentPlayerScoreValue = SaveManager.BestHighScore;

			yield return new WaitForFixedUpdate();
		}
	}
}
