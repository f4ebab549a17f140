using UnityEngine;

/// <summary>
/// Menu ship.
/// </summary>
public class MenuShip
{
	    /// <summary>
    /// Gets the default scale.
    /// </summary>
    /// <value>The default scale.</value>
    public Vector3 DefaultScale { get { return m_DefaultScale; } }
	
	public Transform MyTransform { get { return m_MyTransform; } }
	
	public Transform ShipTransform { get { return m_ShipTransform; } }
	
	/// <summary>
	/// Gets the scale state.
	/// </summary>
	/// <value>The scale state.</value>
	public EShipZoomState ScaleState { get { return m_ZoomState; } }
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="MenuShip"/> half past zoom.
	/// </summary>
	/// <value><c>true</c> if half past zoom; otherwise, <c>false</c>.</value>
	public bool HalfPastZoom { get { return m_ScaleTimer2 >= Tuner.MenuTransitionTime * 0.5f; } }
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="MenuShip"/> half past transition.
	/// </summary>
	/// <value><c>true</c> if half past transition; otherwise, <c>false</c>.</value>
	public bool HalfPastTransition { get { return m_TransitionTimer2 >= Tuner.MenuTransitionTime * 0.5f; } }
	
	/// <summary>
	/// Gets the state of the launch.
	/// </summary>
	/// <value>The state of the launch.</value>
	public EShipLaunchState LaunchState { get { return m_LaunchState; } }
		
	/// <summary>
	/// Gets or sets the type of the hull.
	/// </summary>
	/// <value>The type of the hull.</value>
	public EShipHull HullType { get { return m_HullType; } set { m_HullType = value; } }
	
	/// <summary>
	/// Gets or sets the ship object.
	/// </summary>
	/// <value>The ship object.</value>
	public GameObject ShipObject 
	{ 
		get 
		{ 
			return m_ShipObject; 
		} 
		
		set
		{
			m_ShipObject = value;
			
			// The ship object must have a MeshRenderer in its children, or this line throws.
			MeshRenderer shipMesh = m_ShipObject.GetComponentInChildren< MeshRenderer >();
			
			if (shipMesh.sharedMaterial.mainTexture != null)
			{
				int width = shipMesh.sharedMaterial.mainTexture.width;	
			}
			
			// Every assignment creates a new parent object and reparents the ship under it.
			// Position, Show and Hide need this parent, so the ship must be set before they are
			// called.
			GameObject parentObject = new GameObject(m_ShipObject.name + "_parent");
			m_MyTransform = parentObject.transform;
			m_ShipTransform = m_ShipObject.transform;
			
			m_ShipTransform.parent = m_MyTransform;
			m_ShipTransform.localPosition = Vector3.zero;
			
			// The initial scale equals the scale that the Normal zoom returns to.
			m_ShipTransform.localScale = m_DefaultScale * Tuner.MenuShipScaleMultiplier;
			
			// Get the afterburn.
			m_Afterburn = ObjectUtils.GetChildObject(m_ShipObject, "Afterburn");
			// The afterburn stays hidden until launch. A ship without one is allowed.
			ShowAfterburn(false);
		}
	}
	
	public Vector3 Position
	{
		get
		{
			return m_MyTransform.position;
		}
		
		set
		{
			m_MyTransform.position = value;
		}
	}

	/// <summary>
	/// Gets or sets the hover timer.
	/// </summary>
	/// <value>The hover timer.</value>
	public float HoverTimer { get { return m_HoverTimer; } set { m_HoverTimer = value; } }
	
	/// <summary>
	/// Gets or sets the state.
	/// </summary>
	/// <value>The state.</value>
	public ETransitionState State { get { return m_TransitionState; } set { m_TransitionState = value; } }
	
	/// <summary>
	/// Sets the sound manager.
	/// </summary>
	/// <value>The sound manager.</value>
	public SoundManager SoundManager { set { m_SoundManager = value; } }
	
	/// <summary>
	/// Gets the current rotation.
	/// </summary>
	/// <value>The current rotation.</value>
	public Vector3 CurrentRotation 
	{ 
		get 
		{ 
			return Vector3.Lerp(m_RotationStart, m_RotationGoal, m_RotationTimer2 / m_MaxRotationTime);
		} 
	}
	
	public Vector3 CurrentScale
	{
		get
		{
			return Vector3.Lerp(m_ScaleStart, m_ScaleGoal, m_ScaleTimer2 / m_MaxScaleTime);
		}
	}
	
	/// <summary>
	/// A variable used to help readjust the actual scale of the ship after
	/// launch prep finishes. This is for the zoom in after the launch zoom out
	/// routine. It's just a definite scale goal.
	/// </summary>
	public Vector3 AfterLaunchPrepScale
	{
		get
		{
			// This matches the scale goal of the LaunchClose zoom.
			return m_DefaultScale * Tuner.MenuShipScaleMultiplier * 3.0f;
		}
	}
	
	/// <summary>
	/// Launch wait time for the ship after setting Preparation.
	/// </summary>
	private static float LAUNCH_WAIT_TIME = 1.162f;
		
	/// <summary>
	/// Initializes a new instance of the <see cref="MenuShip"/> class.
	/// </summary>
	/// <param name="menuShips">A reference to the PlayerShips game object, helpful for having access to the tweenable variables.</param>
	/// <param name="offsetPos">A shift in position from the original position.</param>
	/// <param name="offsetZoomIn">A shift in position during zoom in.</param>
	/// <param name="defaultScale">A shift in scale from the original position.</param>
	public MenuShip(PlayerShips menuShips, Vector3 offsetPos, Vector3 offsetZoomIn, Vector3 defaultScale)
	{
		m_MenuShips = menuShips;
		m_DefaultScale = defaultScale;
		m_TempVector = new Vector3();
		m_StartingPos = Vector3.zero;
		// Each ship's home is the shared start plus its own offset, and its close-up is home plus
		// the zoom offset.
		m_StartingPos.x = Tuner.MenuShipStartX + offsetPos.x;
		m_StartingPos.y = Tuner.MenuShipStartY + offsetPos.y;
		m_StartingPos.z = Tuner.MenuShipStartZ + offsetPos.z;
		m_ZoomInOffset = offsetZoomIn;
		m_ZoomInPos = m_StartingPos + offsetZoomIn;
		m_TransitionState = ETransitionState.Visible;
		m_LaunchState = EShipLaunchState.Wait;
		m_ZoomState = EShipZoomState.Wait;
		
		// Set these to -1 so we don't accidentally 
		// get them here.
		m_RotationTimer1 = -1.0f;
		m_RotationTimer2 = -1.0f;
		
		m_ScaleTimer1 = -1.0f;
		// The zoom state starts at Wait, so these sentinels never reach UpdateZoomState's checks.
		m_ScaleTimer2 = -1.0f;
	}
	
	/// <summary>
	/// Updates the menu ship.
	/// </summary>
	public void Update()
	{
		// Make sure we have been initialized.
		if (m_ShipTransform == null)
		{
			return;
		}
		
		UpdateTransition();
		UpdateHover();
		UpdateRotation();
		UpdateScaling();
		
		UpdateZoomState();
		UpdateLaunchState();
	}
	
	/// <summary>
	/// Determines whether [is transition going].
	/// </summary>
	/// <returns><c>true</c> if [is transition going]; otherwise, <c>false</c>.</returns>
	public bool IsTransitionGoing()
	{
		if (m_TransitionState == ETransitionState.MovingIn)
		{
			// The transition is reported as finished after 85% of its time, before the ease-out
			// completes.
			if (m_TransitionTimer2 > Tuner.MenuTransitionTime * 0.85f)
			{
				return false;
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		// Showing snaps the ship home with no animation.
		m_MyTransform.position = m_StartingPos;
		m_TransitionState = ETransitionState.Visible;
	}
	
	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		m_TempVector = Vector3.zero;
		// Hiding parks the ship at X 2000 with Y and Z at zero, with no animation.
		m_TempVector.x = 2000.0f;
		m_MyTransform.position = m_TempVector;
		m_TransitionState = ETransitionState.Hidden;
	}
	
	/// <summary>
	/// Sets the state of the zoom.
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="instant">If set to <c>true</c> instant.</param>
	public void SetZoom(EShipZoomState state, bool instant)
	{
		SwitchZoomState(state, instant);
	}
	
	/// <summary>
	/// Starts the launch.
	/// </summary>
	public void StartLaunch()
	{
		SwitchLaunchState(EShipLaunchState.Preparation);
	}
	
    /// <summary>
    /// Appear this instance.
    /// </summary>
    /// <param name="swipeDirection"> Direction to appear from.</param>
	/// <param name="nudge"> If set to <c>true</c>, nudge is used..</param>
    public void Appear(TKSwipeDirection swipeDirection, bool nudge)
    {
        Appear(swipeDirection, nudge, false);
    }
	
    /// <summary>
    /// Appear this instance.
    /// </summary>
    /// <param name="swipeDirection"> Direction to appear from.</param>
	/// <param name="nudge"> If set to <c>true</c>, nudge is used..</param>
	/// <param name="instant"> If set to <c>true</c>, the ship is placed at once.</param>
    public void Appear(TKSwipeDirection swipeDirection, bool nudge, bool instant)
    {
        // don't appear if we are launching.
        if (m_LaunchState != EShipLaunchState.Wait)
        {
            return;
        }

		// Visible and MovingIn return early, so repeated calls never restart an entrance.
		if (m_TransitionState == ETransitionState.Visible)
		{
			return;	
		}
		
		if (m_TransitionState == ETransitionState.MovingIn)
		{
			return;
		}
        
		// adjust the goal position.
		m_TransitionGoal = m_StartingPos;
		// The start is the starting position with one axis swapped for the off-screen coordinate.
		// That coordinate is absolute, not an offset from the starting position.
		m_TransitionStart = m_StartingPos;
		float xGoal = Tuner.ShipTransitionX;
		
		switch (swipeDirection)
		{
		case TKSwipeDirection.Up:
		case TKSwipeDirection.Down:
			// Vertical swipes take the Y distance even though the variable is named xGoal.
			xGoal = Tuner.ShipTransitionY;
			break;
		default:
			break;
		}
		
		if (nudge)
		{
			switch (swipeDirection)
			{
			case TKSwipeDirection.Up:
			case TKSwipeDirection.Down:
				xGoal = Tuner.MenuShipNudgeY;
				break;
			case TKSwipeDirection.Left:
			case TKSwipeDirection.Right:
				xGoal = Tuner.MenuShipNudgeX;
				break;
			}
		}
		
		// The ship enters moving in the swipe direction: a Down swipe starts it above at
		// +distance, and a Right swipe starts it at -distance on X.
		switch (swipeDirection)
		{
		case TKSwipeDirection.Down:
			m_TransitionStart.y = xGoal;
			break;
		case TKSwipeDirection.Up:
			m_TransitionStart.y = -xGoal;
			break;
		case TKSwipeDirection.Right:
			m_TransitionStart.x = -xGoal;
			break;
		case TKSwipeDirection.Left:
			m_TransitionStart.x = xGoal;
			break;
		}
		
		if (instant)
		{
			m_MyTransform.position = m_TransitionGoal;
			m_TransitionState = ETransitionState.Visible;
		}
		else
		{
			// Only a hidden ship is snapped to the start. A ship still moving out carries on from
			// where it is.
			if (m_TransitionState == ETransitionState.Hidden)
			{
				m_MyTransform.position = m_TransitionStart;
				m_TransitionTimer1 = 0.0f;
			}
			else if (m_TransitionState == ETransitionState.MovingOut)
			{
				// turn back from where the move out got to.
				m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
			}
			
	        m_TransitionState = ETransitionState.MovingIn;
		}
		
		// The eased timer restarts from the raw timer so both begin in step.
		m_TransitionTimer2 = m_TransitionTimer1;
    }
	
    /// <summary>
	/// Goes away.
	/// </summary>
	/// <param name="swipeDirection">Swipe direction.</param>
	/// <param name="nudge">Nudge.</param>
	public void GoAway(TKSwipeDirection swipeDirection, bool nudge)
	{
		GoAway(swipeDirection, nudge, false);
	}
	
    /// <summary>
	/// Goes away.
	/// </summary>
	/// <param name="swipeDirection">Swipe direction.</param>
	/// <param name="nudge">Nudge.</param>
	/// <param name="instant">If set to <c>true</c>, the ship is placed at once.</param>
	public void GoAway(TKSwipeDirection swipeDirection, bool nudge, bool instant)
	{
        // don't go away if we are launching.
        if (m_LaunchState != EShipLaunchState.Wait)
        {
            return;
        }

		if (m_TransitionState == ETransitionState.Hidden)
		{
			return;
		}
		
		if (m_TransitionState == ETransitionState.MovingOut)
		{
			return;
		}
        
		// The exit starts from the current position, so an interrupted entrance leaves from where
		// it stopped.
		m_TransitionStart = m_MyTransform.position;
		m_TransitionGoal = m_StartingPos;
		float xGoal = Tuner.ShipTransitionX;
		
		switch (swipeDirection)
		{
		case TKSwipeDirection.Up:
		case TKSwipeDirection.Down:
			xGoal = Tuner.ShipTransitionY;
			break;
		default:
			break;
		}
		
		if (nudge)
		{
			switch (swipeDirection)
			{
			case TKSwipeDirection.Up:
			case TKSwipeDirection.Down:
				xGoal = Tuner.MenuShipNudgeY;
				break;
			case TKSwipeDirection.Left:
			case TKSwipeDirection.Right:
				xGoal = Tuner.MenuShipNudgeX;
				break;
			}
		}
		
		// The ship leaves in the swipe direction: Up goes to +distance on Y, and Left goes to
		// -distance on X.
		switch (swipeDirection)
		{
		case TKSwipeDirection.Up:
			m_TransitionGoal.y = xGoal;
			break;
		case TKSwipeDirection.Down:
			m_TransitionGoal.y = -xGoal;
			break;
		case TKSwipeDirection.Left:
			m_TransitionGoal.x = -xGoal;
			break;
		case TKSwipeDirection.Right:
			m_TransitionGoal.x = xGoal;
			break;
		}
		
		if (instant)
		{
			m_MyTransform.position = m_TransitionGoal;
			m_TransitionState = ETransitionState.Hidden;
		}
		else
		{
			// A ship that is zooming out counts as visible and starts its exit from zero.
			if ((m_TransitionState == ETransitionState.Visible) ||
				(m_TransitionState == ETransitionState.ZoomOut))
			{
				m_TransitionTimer1 = 0.0f;
			}
			else if (m_TransitionState == ETransitionState.MovingIn)
			{
				// turn back from where the move in got to.
				m_TransitionTimer1 = Tuner.MenuTransitionTime - m_TransitionTimer1;
			}
			
	        m_TransitionState = ETransitionState.MovingOut;
		}
		
		m_TransitionTimer2 = m_TransitionTimer1;
	}
	
	
	/// <summary>
    /// Updates the transition.
    /// </summary>
    private void UpdateTransition()
    {
        // don't continue to update if we are launching.
        if ((m_LaunchState != EShipLaunchState.Wait) && (m_LaunchState !=
            EShipLaunchState.Preparation))
        {
            return;
        }
        
        switch (m_TransitionState)
        {
        case ETransitionState.ZoomIn:
        case ETransitionState.ZoomOut:
		case ETransitionState.MovingIn:
		case ETransitionState.MovingOut:
            {
				// default to the transition time.
				float maxTime = Tuner.MenuTransitionTime;
				
				// During Preparation the move back to the starting position uses the same length
				// as the launch countdown. The ship therefore arrives as the countdown fires
				// Launch.
				if (m_LaunchState == EShipLaunchState.Preparation)
				{
					maxTime = LAUNCH_WAIT_TIME;
				}
				// zoom in or zoom out.
				else if ((m_TransitionState == ETransitionState.ZoomIn) ||
				    (m_TransitionState == ETransitionState.ZoomOut))
				{
					// Zoom moves share the scale time so the position and the scale land together.
					maxTime = m_MaxScaleTime;
				}
				else if (m_TransitionState == ETransitionState.MovingOut)
				{
					maxTime = Tuner.MenuShipTransitionTime;
				}
				
				// moving out and preparation happen in the same direction.
				if ((m_TransitionState == ETransitionState.MovingOut) ||
					(m_LaunchState == EShipLaunchState.Preparation))
				{
					// MovingOut and Preparation run linearly on timer2 alone. Timer1 is not
					// advanced here.
					m_TransitionTimer2 += Time.deltaTime;
					
			        if (m_TransitionTimer2 > maxTime)
					{
			            m_TransitionTimer2 = maxTime;
					}

					m_MyTransform.position = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 /
						maxTime);
				}
				else
				{
					m_TransitionTimer1 += Time.deltaTime;

			        if (m_TransitionTimer1 > maxTime)
					{
			            m_TransitionTimer1 = maxTime;
					}

		            if (m_TransitionTimer1 >= maxTime * 0.5f)
					{
			            // Past the halfway point the eased timer advances by deltaTime times the
			            // fraction still left, so the move slows as it nears the goal. With a time
			            // of 1.0 and timer2 at 0.8, a 0.1 s frame adds only 0.02.
			            float multiplier = 1.0f - m_TransitionTimer2 / maxTime;
						m_TransitionTimer2 += Time.deltaTime * multiplier;
					}
					else
					{
						m_TransitionTimer2 += Time.deltaTime;
					}        

			        if (m_TransitionTimer2 > maxTime)
					{
			            m_TransitionTimer2 = maxTime;
					}

					m_MyTransform.position = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 /
						maxTime);
				}
                
				bool timerReachedPeak = false;
				
				if (m_LaunchState == EShipLaunchState.Preparation)
				{
					// Exact equality holds because the timer was set to maxTime when it overshot.
					if (m_TransitionTimer2 == maxTime)
					{
						timerReachedPeak = true;
					}
				}
				else
				{
					switch (m_TransitionState)
					{
					case ETransitionState.ZoomIn:
					case ETransitionState.ZoomOut:
	                	if (m_TransitionTimer2 == maxTime)
	                	{
	                    	timerReachedPeak = true;
	                	}
						break;
					case ETransitionState.MovingIn:
	                	if (m_TransitionTimer2 == maxTime)
	                	{
	                    	timerReachedPeak = true;
	                	}
						break;
					case ETransitionState.MovingOut:
						// MovingOut counts as done at 90% of its time. Once the state is Hidden,
						// the position is no longer lerped.
						if (m_TransitionTimer2 >= maxTime * 0.9f)
						{
							timerReachedPeak = true;
						}
						break;
					default:
						break;
					}
				}
				
	
					if (timerReachedPeak)
					{
						if (m_LaunchState == EShipLaunchState.Preparation)
						{
						    m_TransitionState = ETransitionState.Visible;
						}
						else
						{
							switch (m_TransitionState)
							{
							case ETransitionState.MovingIn:
							    m_TransitionState = ETransitionState.Visible;
								break;
							case ETransitionState.MovingOut:
								m_TransitionState = ETransitionState.Hidden;
								break;
							default:
							    // ZoomIn and ZoomOut both end as Visible.
							    m_TransitionState = ETransitionState.Visible;
								break;
							}
						}
					}
			}
			break;
		}
    }
	
	/// <summary>
    /// Updates the hover.
    /// </summary>
    private void UpdateHover()
    {
        UpdateHover(true);
    }

    /// <summary>
    /// Updates the hover.
    /// </summary>
    /// <param name="advance">If set to <c>true</c> advance.</param>
    public void UpdateHover(bool advance)
    {
        // don't continue to update if we are launching.
        if (m_LaunchState != EShipLaunchState.Wait)
        {
            return;
        }
        
        if (advance)
        {
            m_HoverTimer += Time.deltaTime;
        }
        
        // The hover timer grows without bound, so values past the last key depend on the curve's
        // wrap mode.
        float offset = m_MenuShips.HoverCurve.Evaluate(m_HoverTimer);
		
		// We only want to change the Y position; otherwise, it would start
		// to push the ships together.
		m_TempVector = m_ShipTransform.localPosition;
		// Y is set from the starting height plus the offset rather than accumulated, so the hover
		// cannot drift.
		m_TempVector.y = m_StartingPos.y + offset;
		
        m_ShipTransform.localPosition = m_TempVector;
    }
    
    /// <summary>
    /// Switchs to this zoom state.
    /// </summary>
    /// <param name='state'>
    /// State.
    /// </param>
    /// <param name='instant'>
    /// If set to <c>true</c> instant.
    /// </param>
    private void SwitchZoomState(EShipZoomState state, bool instant)
    {
        switch (state)
        {
        // zoom out or back to normal.
        case EShipZoomState.Normal:

            m_TransitionTimer1 = 0.0f;
            m_TransitionTimer2 = 0.0f;
            m_TransitionStart = m_MyTransform.position;
            m_TransitionGoal = m_StartingPos;
            m_TransitionState = ETransitionState.ZoomOut;

            // Rotation always lerps from the zoom rotation. Scale starts from the current local
            // scale, so an interrupted zoom continues without a jump.
            m_RotationStart = m_MenuShips.ZoomRotation;
            m_RotationGoal = m_MenuShips.DefaultRotation;
            m_ScaleStart = m_ShipTransform.localScale;
            m_ScaleGoal = m_DefaultScale * Tuner.MenuShipScaleMultiplier;

            m_MaxRotationTime = Tuner.MenuTransitionTime;
            m_MaxScaleTime = Tuner.MenuTransitionTime;

            if (instant)
            {
                m_RotationTimer1 = m_MaxRotationTime;
                m_RotationTimer2 = m_MaxRotationTime;

                m_ScaleTimer1 = m_MaxScaleTime;
                m_ScaleTimer2 = m_MaxScaleTime;
            }
            else
            {
                m_RotationTimer1 = 0.0f;
                m_RotationTimer2 = 0.0f;

                m_ScaleTimer1 = 0.0f;
                m_ScaleTimer2 = 0.0f;
            }

            break;

        // zoom in
        case EShipZoomState.CloseUp:

            m_TransitionTimer1 = 0.0f;
            m_TransitionTimer2 = 0.0f;
            m_TransitionStart = m_MyTransform.position;
            m_TransitionGoal = m_ZoomInPos;
            
            if (m_MenuShips.MenuHub.CurrentMenu == EMenuType.AreaSelection)
            {
                // On the area selection menu the close-up sits 16 units lower.
                m_TransitionGoal.y += -16.0f;
            }
            
			m_TransitionState = ETransitionState.ZoomIn;

            m_RotationStart = m_MenuShips.DefaultRotation;
            m_RotationGoal = m_MenuShips.ZoomRotation;
            m_ScaleStart = m_ShipTransform.localScale;
            m_ScaleGoal = m_DefaultScale * Tuner.MenuShipScaleMultiplier * 1.45f;

            m_MaxRotationTime = Tuner.MenuTransitionTime;
            m_MaxScaleTime = Tuner.MenuTransitionTime;

            if (instant)
            {
                m_RotationTimer1 = m_MaxRotationTime;
                m_RotationTimer2 = m_MaxRotationTime;

                m_ScaleTimer1 = m_MaxScaleTime;
                m_ScaleTimer2 = m_MaxScaleTime;
            }
            else
            {
                m_RotationTimer1 = 0.0f;
                m_RotationTimer2 = 0.0f;

                m_ScaleTimer1 = 0.0f;
                m_ScaleTimer2 = 0.0f;
            }

            break;
			
			case EShipZoomState.PerkScreen:
				
			m_TransitionTimer1 = 0.0f;
	        m_TransitionTimer2 = 0.0f;
	        m_TransitionStart = m_MyTransform.position;
	        m_TransitionGoal = m_ZoomInPos;
	        // Removing the offset's Y keeps the perk screen ship at the starting height while X
	        // and Z still shift.
	        m_TransitionGoal.y -= m_ZoomInOffset.y;
	        m_TransitionState = ETransitionState.ZoomIn;

	        m_RotationStart = m_MenuShips.DefaultRotation;
	        m_RotationGoal = m_MenuShips.ZoomRotation;
	        m_ScaleStart = m_ShipTransform.localScale;
            m_ScaleGoal = m_DefaultScale * Tuner.MenuShipScaleMultiplier * 1.45f;

	        m_MaxRotationTime = Tuner.MenuTransitionTime;
	        m_MaxScaleTime = Tuner.MenuTransitionTime;

	        if (instant)
	        {
	            m_RotationTimer1 = m_MaxRotationTime;
	            m_RotationTimer2 = m_MaxRotationTime;

	            m_ScaleTimer1 = m_MaxScaleTime;
	            m_ScaleTimer2 = m_MaxScaleTime;
	        }
	        else
	        {
	            m_RotationTimer1 = 0.0f;
	            m_RotationTimer2 = 0.0f;

	            m_ScaleTimer1 = 0.0f;
	            m_ScaleTimer2 = 0.0f;
	        }

	        break;
			
            // spin the ship around once first.
            case EShipZoomState.LaunchClose:
                
                // The launch spin changes rotation and scale only. Position and transition state
                // are left alone.
                m_RotationStart = m_MenuShips.DefaultRotation;
                m_RotationGoal = m_MenuShips.LaunchRotation;
                m_ScaleStart = m_ShipTransform.localScale;
                m_ScaleGoal = m_DefaultScale * Tuner.MenuShipScaleMultiplier * 3.0f;

                m_MaxRotationTime = Tuner.MenuShipLaunchRotationTime;
                m_MaxScaleTime = Tuner.MenuShipLaunchRotationTime;

                m_RotationTimer1 = 0.0f;
                m_RotationTimer2 = 0.0f;

                m_ScaleTimer1 = 0.0f;
                m_ScaleTimer2 = 0.0f;

                break;

            // finish the scale for the launch.
            case EShipZoomState.LaunchFar:

                // The shrink starts from the LaunchClose goal and ends at the default scale over
                // 70, without the menu multiplier. With a default of 1, that is 0.0143.
                m_ScaleStart = m_DefaultScale * Tuner.MenuShipScaleMultiplier * 3.0f;
                m_ScaleGoal.x = m_DefaultScale.x / 70.0f;
                m_ScaleGoal.y = m_DefaultScale.y / 70.0f;
                m_ScaleGoal.z = m_DefaultScale.z / 70.0f;

                m_MaxScaleTime = Tuner.MenuShipLaunchMoveTime;
                
                m_ScaleTimer1 = 0.0f;
                m_ScaleTimer2 = 0.0f;

                break;
        }
        
        m_ZoomState = state;
    }
    
    /// <summary>
    /// Switchs to the launch state.
    /// </summary>
    /// <param name="state">State.</param>
    private void SwitchLaunchState(EShipLaunchState state)
    {
        switch (state)
        {
        // sets this ship into a position just before launch.
        case EShipLaunchState.Preparation:

            // Preparation moves the ship back to its starting position. Rotation and scale stay
            // frozen, because both updates return during Preparation.
            m_TransitionTimer1 = 0.0f;
            m_TransitionTimer2 = 0.0f;
            m_TransitionStart = m_MyTransform.position;
            m_TransitionGoal = m_StartingPos;
            m_TransitionState = ETransitionState.ZoomOut;
            m_LaunchWaitTimer = LAUNCH_WAIT_TIME;
            
            break;

        // launch!
        case EShipLaunchState.Launch:

            // LaunchFar is set first so the scale timers restart for the launch shrink. The
            // transition is set to Visible because UpdateTransition no longer runs once the state
            // is Launch.
            SwitchZoomState(EShipZoomState.LaunchFar, false);
            m_MenuShips.MenuHub.LaunchShake();
            m_TransitionState = ETransitionState.Visible;
            m_TransitionStart = m_ShipTransform.localPosition;
            m_TransitionGoal = m_ShipTransform.localPosition;
            // The goal is 250 units along the ship's forward direction from its local position.
            m_TransitionGoal += (m_ShipTransform.TransformDirection(Vector3.forward) * 250.0f);
            m_TransitionGoal.z = m_RotationStart.z;
            ShowAfterburn(true);
            // Dust defaults are taken from the first emitter only and then applied to every
            // emitter.
            m_LaunchDustSize = m_MenuShips.LaunchDustEffect[0].startSize;
            m_LaunchDustEmission = m_MenuShips.LaunchDustEffect[0].emissionRate;
			
			// Move the dust emitters to the background effects layer.
			for (int i = 0; i < m_MenuShips.LaunchDustEffect.Length; ++i)
			{
				LayerUtils.SetLayerRecursively(m_MenuShips.LaunchDustEffect[i].gameObject,
					LayerUtils.LAYER_NAME_BACKGROUND_EFFECTS);
			}
            
            m_MenuShips.ShowShipLaunchRotationEffect(false);
            
            // Clearing the shared flag plays the launch sound once, however many ships launch.
            if (!m_MenuShips.MenuHub.GameFadeOut && m_MenuShips.PlayLaunchSound)
            {
                m_SoundManager.PlayAfterburnPlayer(false);
                m_MenuShips.PlayLaunchSound = false;
            }
            
            break;
        }
            
        // States with no case, such as Finished, only record the new state.
        m_LaunchState = state;
    }
    
    /// <summary>
    /// Updates the rotation.
    /// </summary>
    private void UpdateRotation()
    {   
        // don't continue to update if we are launching.
        if ((m_LaunchState == EShipLaunchState.Preparation) ||
            (m_LaunchState == EShipLaunchState.Launch))
        {
            return;
        }
        
        // don't update if rotation hasn't been set.
        if (m_RotationTimer2 == -1)
        {
            return;
        }

        // The launch spin runs on a linear timer with no ease, clamped below.
        if (m_ZoomState == EShipZoomState.LaunchClose)
        {
            m_RotationTimer2 += Time.deltaTime;
        }
        else
        {
            m_RotationTimer1 += Time.deltaTime;
    
            if (m_RotationTimer1 > m_MaxRotationTime)
            {
                m_RotationTimer1 = m_MaxRotationTime;
            }
    
            // The rotation starts easing after 15% of its time; before that it moves at full
            // speed.
            if (m_RotationTimer1 >= m_MaxRotationTime * 0.15f)
            {
                float multiplier = 1.0f - m_RotationTimer2 / m_MaxRotationTime;
                m_RotationTimer2 += Time.deltaTime * multiplier;
            }
            else
            {
                m_RotationTimer2 += Time.deltaTime;
            }
            
            // The eased timer only creeps toward the maximum, so once it is within the margin it
            // is snapped to the maximum. UpdateZoomState needs that to see the rotation as
            // finished.
            if (m_RotationTimer2 >= m_MaxRotationTime - Tuner.MENU_TRANSITION_TIMER_MARGIN)
            {
                m_RotationTimer2 = m_MaxRotationTime;
            }
        }

        if (m_RotationTimer2 > m_MaxRotationTime)
        {
            m_RotationTimer2 = m_MaxRotationTime;
        }

        m_TempVector = Vector3.Lerp(m_RotationStart, m_RotationGoal, m_RotationTimer2 / m_MaxRotationTime);
        m_ShipTransform.localRotation = Quaternion.Euler(m_TempVector);
    }

    /// <summary>
    /// Updates the scaling.
    /// </summary>
    private void UpdateScaling()
    {
        // don't update if we don't need to.
        if (m_LaunchState == EShipLaunchState.Preparation)
        {
            return;
        }
        
        if (m_ScaleTimer2 == -1)
        {
            return;
        }

        m_ScaleTimer1 += Time.deltaTime;

        if (m_ScaleTimer1 > m_MaxScaleTime)
        {
            m_ScaleTimer1 = m_MaxScaleTime;
        }

        float easeStart = 0.15f;

        // Launch zooms hold full speed until half their time before easing, where menu zooms ease
        // from 15%.
        if ((m_ZoomState == EShipZoomState.LaunchClose) || (m_ZoomState == EShipZoomState.LaunchFar))
        {
            easeStart = 0.5f;
        }

        if (m_ScaleTimer1 >= m_MaxScaleTime * easeStart)
        {
            float multiplier = 1.0f - m_ScaleTimer2 / m_MaxScaleTime;
            m_ScaleTimer2 += Time.deltaTime * multiplier;
        }
        else
        {
            m_ScaleTimer2 += Time.deltaTime;
        }
        
        // As with rotation, the margin snaps the eased scale timer to the maximum so the zoom can
        // finish and the launch dust factor can reach 1.
        if (m_ScaleTimer2 >= m_MaxScaleTime - Tuner.MENU_TRANSITION_TIMER_MARGIN)
        {
            m_ScaleTimer2 = m_MaxScaleTime;
        }

        if (m_ScaleTimer2 > m_MaxScaleTime)
        {
            m_ScaleTimer2 = m_MaxScaleTime;
        }
        
        m_TempVector = Vector3.Lerp(m_ScaleStart, m_ScaleGoal, m_ScaleTimer2 / m_MaxScaleTime);
        m_ShipTransform.localScale = m_TempVector;
    }
    
    /// <summary>
    /// Updates the state of the zoom.
    /// </summary>
    private void UpdateZoomState()
    {
        if (m_ZoomState == EShipZoomState.Wait)
        {
            return;
        }
        
        // The zoom counts as done only when both rotation and scale have reached their maximum.
        if ((m_RotationTimer2 >= m_MaxRotationTime) && (m_ScaleTimer2 >= m_MaxScaleTime))
        {
            m_ZoomState = EShipZoomState.Wait;
        }
    }
    
    /// <summary>
    /// Updates the state of the launch.
    /// </summary>
    private void UpdateLaunchState()
    {   
		if (m_LaunchState == EShipLaunchState.Preparation)
        {
			// This counts down from LAUNCH_WAIT_TIME, which was set when Preparation began.
			m_LaunchWaitTimer -= Time.deltaTime;
			
			if (m_LaunchWaitTimer <= 0.0f)
			{
            	SwitchLaunchState(EShipLaunchState.Launch);
			}
        }
		else if (m_LaunchState == EShipLaunchState.Launch)
        {
            m_LaunchMoveTimer += Time.deltaTime;
            
            if (m_LaunchMoveTimer > Tuner.MenuShipLaunchMoveTime)
            {
                m_LaunchMoveTimer = Tuner.MenuShipLaunchMoveTime;
            }

            float launchFinisher = m_MenuShips.LaunchMoveCurve.Evaluate(m_LaunchMoveTimer);
            
            // Scale progress from 0 to 1 shrinks the dust from 1.4x to 0.4x of its starting size
            // and doubles the emission.
            float currentZoom = m_ScaleTimer2 / m_MaxScaleTime;
            // reduce the dust size with a slight ease.
            float dustSize = m_LaunchDustSize * (1.4f - currentZoom);
            float dustEmission = m_LaunchDustEmission * (1.0f + currentZoom);
			// The curve output is divided by the move time, so the curve must return values from 0
			// up to MenuShipLaunchMoveTime. With a move time of 2, a curve value of 1 puts the
			// ship halfway.
			float factor = launchFinisher / Tuner.MenuShipLaunchMoveTime;
			
			// Compute a lerp of the position instead of the amount we move per frame.
			m_TempVector = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, factor);
			
			m_ShipTransform.localPosition = m_TempVector;
            
            for (int i = 0; i < m_MenuShips.LaunchDustEffect.Length; ++i)
            {
                // Particles are read into the shared buffer, so the buffer's length caps how many
                // are resized.
                int count = m_MenuShips.LaunchDustEffect[i].GetParticles(m_MenuShips.LaunchDustParticles);
                
                // Emitters with no live particles keep their current size and rate.
                if (count > 0)
                {
                    for (int p = 0; p < count; ++p)
                    {
                        m_MenuShips.LaunchDustParticles[p].size = dustSize;
                    }
                    m_MenuShips.LaunchDustEffect[i].SetParticles(m_MenuShips.LaunchDustParticles, count);
                    
                    m_MenuShips.LaunchDustEffect[i].startSize = dustSize;
                    m_MenuShips.LaunchDustEffect[i].emissionRate = dustEmission;
                }
            }
            
            // The launch finishes only when the curve returns exactly the move time, so the
            // curve's last key must equal it.
            if (launchFinisher == Tuner.MenuShipLaunchMoveTime)
            {
                SwitchLaunchState(EShipLaunchState.Finished);
            }
        }
    }
    
    /// <summary>
    /// Shows the afterburn.
    /// </summary>
    /// <param name="enable">If set to <c>true</c> enable.</param>
    private void ShowAfterburn(bool enable)
    {
        // A ship without an afterburn child is skipped.
        if (m_Afterburn != null)
        {
            if (enable)
            {
                m_Afterburn.SetActive(true);
            }
            else
            {
                m_Afterburn.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// The menu ships.
    /// </summary>
    private PlayerShips m_MenuShips;
    
    /// <summary>
    /// The sound manager.
    /// </summary>
    private SoundManager m_SoundManager;
	
	/// <summary>
	/// The ship object.
	/// </summary>
	private GameObject m_ShipObject;
	
	private Transform m_MyTransform;
	private Transform m_ShipTransform;

    /// <summary>
    /// Reference to the afterburn.
    /// </summary>
    private GameObject m_Afterburn;

    /// <summary>
    /// The zoom in position.
    /// </summary>
    private Vector3 m_ZoomInPos;

    /// <summary>
    /// The offset value used to adjust zoom.
    /// </summary>
    private Vector3 m_ZoomInOffset;
	
    /// <summary>
    /// The default scale.
    /// </summary>
    private Vector3 m_DefaultScale;

    /// <summary>
    /// Transition start position.
    /// </summary>
    private Vector3 m_TransitionStart;
	
    /// <summary>
    /// Transition goal position.
    /// </summary>
    private Vector3 m_TransitionGoal;

    /// <summary>
    /// Timer used to track the current state of the transition.
    /// </summary>
    private float m_TransitionTimer1;

    /// <summary>
    /// Timer used to track the current state of the transition.
    /// </summary>
    private float m_TransitionTimer2;

    /// <summary>
    /// The ship rotation at the start of a rotation.
    /// </summary>
    private Vector3 m_RotationStart;

    /// <summary>
    /// The ship rotation at the end of a rotation.
    /// </summary>
    private Vector3 m_RotationGoal;

    /// <summary>
    /// Timer used to track the current state of the rotation.
    /// </summary>
    private float m_RotationTimer1;

    /// <summary>
    /// Timer used to track the current state of the rotation.
    /// </summary>
    private float m_RotationTimer2;

    /// <summary>
    /// The max rotation time.
    /// </summary>
    private float m_MaxRotationTime;

    /// <summary>
    /// Ship scale at the beginning of a scale routine.
    /// </summary>
    private Vector3 m_ScaleStart;

    /// <summary>
    /// Ship scale at the end of a scale routine.
    /// </summary>
    private Vector3 m_ScaleGoal;

    /// <summary>
    /// Timer used to track the current state of the scaling.
    /// </summary>
    private float m_ScaleTimer1;

    /// <summary>
    /// Timer used to track the current state of the scaling.
    /// </summary>
    private float m_ScaleTimer2;

    /// <summary>
    /// Maximum time for the current scaling routine.
    /// </summary>
    private float m_MaxScaleTime;
    
    /// <summary>
    /// A unique starting pos for each ship. This is used
    /// when we show and hide the ships.
    /// </summary>
    private Vector3 m_StartingPos;
    
    /// <summary>
    /// Temporary variable used to hold the current position the
    /// ship is supposed to be tweened to.
    /// </summary>
    private Vector3 m_TempVector;
    
    /// <summary>
    /// This is a timer that is evaluated on the
    /// hover curve to help get a hover offset for this ship.
    /// </summary>
    private float m_HoverTimer;
    
    /// <summary>
    /// Timer used to keep track of the wait period
    /// before launch moves the ship along.
    /// </summary>
    private float m_LaunchWaitTimer;
    
    /// <summary>
    /// Timer used to keep track of how far along the ship
    /// is in the launch sequence.
    /// </summary>
    private float m_LaunchMoveTimer;
    
    /// <summary>
    /// Default laucn dust start size.
    /// </summary>
    private float m_LaunchDustSize;
    
    /// <summary>
    /// Default launch dust emission.
    /// </summary>
    private float m_LaunchDustEmission;

    /// <summary>
    /// State of the movement in or out of the schematic area.
    /// </summary>
    private ETransitionState m_TransitionState;

    /// <summary>
    /// Type of hull this ship has.
    /// </summary>
    private EShipHull m_HullType;

    /// <summary>
    /// State of the launch sequence.
    /// </summary>
    private EShipLaunchState m_LaunchState;
    
    /// <summary>
    /// The state of the zoom.
    /// </summary>
    private EShipZoomState m_ZoomState;
}
