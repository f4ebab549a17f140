/*
 * Wraps a menu icon object in a newly created parent, so the parent can slide in and out along a
 * swipe axis while the child bobs vertically on a hover curve. Appear and GoAway pick an offset
 * start or goal and a transition state. Update then runs UpdateTransition to advance the eased
 * slide, followed by UpdateHover. IconObject must be assigned before any positioning call, because
 * its setter creates the parent transform those calls move. HoverCurve must be set before the
 * first Update.
 */
using UnityEngine;

public class MenuIcon
{
	public enum ETransitionState
	{
		Visible,
		Hidden,
		MovingIn,
		MovingOut
	}

	private GameObject m_IconObject;
	private Transform m_MyTransform;
	private Transform m_IconTransform;

	private Vector3 m_DefaultScale;
	private Vector3 m_TransitionStart;
	private Vector3 m_TransitionGoal;
	/// <summary>
	/// m_TransitionTimer1 counts real elapsed slide time; m_TransitionTimer2 is the eased time fed
	/// to the interpolation. Both are capped at Tuner.MenuTransitionTime.
	/// </summary>
	private float m_TransitionTimer1;
	private float m_TransitionTimer2;
	private Vector3 m_StartingPos;
	private Vector3 m_TempVector;

	private float m_HoverTimer;
	private AnimationCurve m_HoverCurve;

	private ETransitionState m_TransitionState;

	public MenuIcon(Vector3 defaultRotation, Vector3 defaultScale, Vector3 posCorrection)
	{
		m_DefaultScale = defaultScale;
		m_TempVector = new Vector3();
		m_StartingPos = Vector3.zero;
		m_StartingPos.x = Tuner.MenuShipStartX;
		m_StartingPos.y = Tuner.MenuShipStartY;
		m_StartingPos.z = Tuner.MenuShipStartZ;
		m_StartingPos += posCorrection;
		// The icon starts Visible, so Appear has no effect until Hide or GoAway has run.
		m_TransitionState = ETransitionState.Visible;
	}

	public Transform MyTransform
	{
		get { return m_MyTransform; }
	}

	public GameObject IconObject
	{
		get { return m_IconObject; }

		set
		{
			// Each assignment creates a new parent named after the icon, puts the child at the
			// parent's origin and scales it by the default scale times the tuner multiplier.
			m_IconObject = value;

			// create parent
			GameObject parent = new GameObject(m_IconObject.name + "_parent");
			m_MyTransform = parent.transform;

			// reference child
			m_IconTransform = m_IconObject.transform;

			// parent child
			m_IconTransform.parent = m_MyTransform;
			m_IconTransform.localPosition = Vector3.zero;
			m_IconTransform.localScale = m_DefaultScale * Tuner.MenuShipScaleMultiplier;
		}
	}

	public Vector3 Position
	{
		get { return m_MyTransform.position; }
		set { m_MyTransform.position = value; }
	}

	public float HoverTimer
	{
		set { m_HoverTimer = value; }
	}

	public AnimationCurve HoverCurve
	{
		set { m_HoverCurve = value; }
	}

	public ETransitionState State
	{
		set { m_TransitionState = value; }
	}

	public void Update()
	{
		UpdateTransition();
		UpdateHover();
	}

	public void Show()
	{
		m_MyTransform.position = m_StartingPos;
		m_TransitionState = ETransitionState.Visible;
	}

	public void Hide()
	{
		// move out of view
		m_TempVector = Vector3.zero;
		// Parks the parent at x = 2000 with y and z at zero, and marks it Hidden so a later Appear
		// animates it in.
		m_TempVector.x = 2000f;
		m_MyTransform.position = m_TempVector;
		m_TransitionState = ETransitionState.Hidden;
	}

	public void Appear(TKSwipeDirection swipeDirection, bool nudge)
	{
		Appear(swipeDirection, nudge, false);
	}

	public void Appear(TKSwipeDirection swipeDirection, bool nudge, bool instant)
	{
		// A call made while the icon is already shown or arriving is ignored, so repeated swipes
		// do not restart the slide.
		if (m_TransitionState == ETransitionState.Visible || m_TransitionState == ETransitionState.MovingIn)
			return;

		// reset temp vectors
		m_TransitionGoal = m_StartingPos;
		m_TransitionStart = m_StartingPos;

		float distance = Tuner.MenuTransitionLength;
		if (nudge)
		{
			switch (swipeDirection)
			{
				case TKSwipeDirection.Up:
				case TKSwipeDirection.Down:
					distance = Tuner.MenuShipNudgeY;
					break;
				case TKSwipeDirection.Left:
				case TKSwipeDirection.Right:
					distance = Tuner.MenuShipNudgeX;
					break;
			}
		}

		// Only the swiped axis of the start is overwritten, and with an absolute value rather than
		// an offset from the starting position. A Down swipe starts the icon at y = +distance, and
		// it slides down to the starting y.
		switch (swipeDirection)
		{
			case TKSwipeDirection.Down:
				m_TransitionStart.y = distance;
				break;
			case TKSwipeDirection.Up:
				m_TransitionStart.y = -distance;
				break;
			case TKSwipeDirection.Right:
				m_TransitionStart.x = -distance;
				break;
			case TKSwipeDirection.Left:
				m_TransitionStart.x = distance;
				break;
		}

		if (instant)
		{
			m_MyTransform.position = m_TransitionGoal;
			m_TransitionState = ETransitionState.Visible;
		}
		else
		{
			// From Hidden, the timer restarts at zero and the parent jumps to the start at once,
			// so the first frame does not draw it at its parked spot.
			if (m_TransitionState == ETransitionState.Hidden)
			{
				// prevent potential lag
				m_MyTransform.position = m_TransitionStart;

				m_TransitionTimer1 = 0f;
			}
			else if (m_TransitionState == ETransitionState.MovingOut)
				m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
			m_TransitionState = ETransitionState.MovingIn;
		}

		// set second timer
		m_TransitionTimer2 = m_TransitionTimer1;
	}

	public void GoAway(TKSwipeDirection swipeDirection, bool nudge)
	{
		GoAway(swipeDirection, nudge, false);
	}

	public void GoAway(TKSwipeDirection swipeDirection, bool nudge, bool instant)
	{
		if (m_TransitionState == ETransitionState.Hidden || m_TransitionState == ETransitionState.MovingOut)
			return;


		// reset temp vectors
		m_TransitionStart = m_StartingPos;
		m_TransitionGoal = m_StartingPos;

		float distance = Tuner.MenuTransitionLength;
		if (nudge)
		{
			switch (swipeDirection)
			{
				case TKSwipeDirection.Up:
				case TKSwipeDirection.Down:
					distance = Tuner.MenuShipNudgeY;
					break;
				case TKSwipeDirection.Left:
				case TKSwipeDirection.Right:
					distance = Tuner.MenuShipNudgeX;
					break;
			}
		}

		// This mirrors Appear, except that the goal rather than the start is offset: an Up swipe
		// sends the icon to y = +distance.
		switch (swipeDirection)
		{
			case TKSwipeDirection.Up:
				m_TransitionGoal.y = distance;
				break;
			case TKSwipeDirection.Down:
				m_TransitionGoal.y = -distance;
				break;
			case TKSwipeDirection.Left:
				m_TransitionGoal.x = -distance;
				break;
			case TKSwipeDirection.Right:
				m_TransitionGoal.x = distance;
				break;
		}

		if (instant)
		{
			m_MyTransform.position = m_TransitionGoal;
			m_TransitionState = ETransitionState.Hidden;
		}
		else
		{
			if (m_TransitionState == ETransitionState.Visible)
			{
				// prevent potential lag
				m_MyTransform.position = m_TransitionStart;

				m_TransitionTimer1 = 0f;
			}
			else if (m_TransitionState == ETransitionState.MovingIn)
				m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
			m_TransitionState = ETransitionState.MovingOut;
		}

		// set second timer
		m_TransitionTimer2 = m_TransitionTimer1;
	}

	private void UpdateTransition()
	{
		switch (m_TransitionState)
		{
			case ETransitionState.MovingIn:
			case ETransitionState.MovingOut:
				// The first half of the slide runs at real speed. After that, timer2 grows by the
				// remaining fraction each frame: with a 1 s slide and timer2 at 0.6, a 0.1 s frame
				// adds only 0.04, so the motion decelerates into the goal.
				m_TransitionTimer1 += Time.deltaTime;
				if (m_TransitionTimer1 > Tuner.MenuTransitionTime)
					m_TransitionTimer1 = Tuner.MenuTransitionTime;

				// calculate speed
				if (m_TransitionTimer1 >= Tuner.MenuTransitionTime * 0.5f)
				{
					float percentage = 1f - m_TransitionTimer2 / Tuner.MenuTransitionTime;
					m_TransitionTimer2 += Time.deltaTime * percentage;
				}
				else
					m_TransitionTimer2 += Time.deltaTime;

				if (m_TransitionTimer2 > Tuner.MenuTransitionTime)
					m_TransitionTimer2 = Tuner.MenuTransitionTime;

				// move
				m_MyTransform.position = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / Tuner.MenuTransitionTime);
				// The state settles to Visible or Hidden only when timer2 equals the duration
				// exactly.
				if (m_TransitionTimer2 == Tuner.MenuTransitionTime)
				{
					switch (m_TransitionState)
					{
						case ETransitionState.MovingIn:
							m_TransitionState = ETransitionState.Visible;
							break;
						case ETransitionState.MovingOut:
							m_TransitionState = ETransitionState.Hidden;
							break;
					}
				}
				break;
		}
	}

	private void UpdateHover() { UpdateHover(true); }
	/// <summary>
	/// Passing false re-applies the curve at the current time without advancing it. The child's
	/// local y becomes the starting y plus the curve value, replacing the previous offset rather
	/// than adding to it.
	/// </summary>
	public void UpdateHover(bool advance)
	{
		if (advance)
			m_HoverTimer += Time.deltaTime;
		float y = m_HoverCurve.Evaluate(m_HoverTimer);
		m_TempVector = m_IconTransform.localPosition;
		m_TempVector.y = m_StartingPos.y + y;
		m_IconTransform.localPosition = m_TempVector;
	}
}
