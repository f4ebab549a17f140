/*
 * Keeps a game object pinned to a screen anchor such as a corner or edge. Placement combines pixel
 * offsets, offsets that scale with the object's size, and world-unit offsets. Start finds the
 * camera, can reparent under parent and measure world units per pixel, then starts the OnResize
 * coroutine. That coroutine calls SetPosition on the first pass, whenever ForceUpdate or
 * constantUpdate is set, and when the screen size changes. SetPosition caches m_TotalOffset and
 * m_UnitOffset, and each Update passes those cached values to ScreenPlacementExtension through
 * UpdatePosition. With disableAfterCycle the object is placed once and then stops updating.
 */
using UnityEngine;
using System.Collections;


public class ScreenPlacement : MonoBehaviour
{
	public Camera	sceneCamera;
	public GameObject	parent;
	public ScreenPosition	position;
	public Vector2 pixelOffset;
	
	public Vector2 offsetBySize;
	[SerializeField] private Vector2	offsetByUnits;
	
	public bool		centerPivot		= true;	
	[SerializeField] private bool				disableAfterCycle;
	[SerializeField] private bool				constantUpdate;
	
	private Vector2	m_TotalOffset;
	private Vector2 m_UnitOffset;
	
	private Vector2 m_LatestPixelOffset;
	private float m_LastScreenWidth;
	private float m_LastScreenHeight;
	
	private Vector2 m_SinglePixelSize;
	
	private bool	m_ForceUpdate		= false;
	private bool	m_FirstTimeResize	= false;
	
	private	bool	m_Activated;
	
	public bool Active
	{
		set{ m_Activated = value; }
	}
	
	public bool ForceUpdate
	{
		set { m_ForceUpdate = value; }
	}
	
	public void ResetOffset()
	{
		pixelOffset = m_LatestPixelOffset;		
	}
	
	void Start()
	{
		// Falls back to the object named CameraOrtho when no camera is assigned.
		if( sceneCamera == null )
		{
			sceneCamera = GameObject.Find( "CameraOrtho" ).GetComponent<Camera>() as Camera;	
		}
		
		if( parent != null )
		{
			m_UnitOffset = new Vector2();
			m_SinglePixelSize = new Vector2();
			
			// Calc 1 pixel size
			
			Vector3 tempPos = sceneCamera.ScreenToWorldPoint( new Vector3( Screen.width, 0, 0 ) );
			// Twice the right edge's world x over the screen width gives world units per pixel
			// when the camera is centred on x = 0. For example, a half-width of 5 units on a
			// 1000-pixel screen gives 0.01.
			float sizeInUnits = 2 * tempPos.x / Screen.width;
			m_SinglePixelSize.x = sizeInUnits;
			
			tempPos = sceneCamera.ScreenToWorldPoint( new Vector3( 0, Screen.height, 0 ) );
			sizeInUnits = 2 * tempPos.y / Screen.height;
			m_SinglePixelSize.y = sizeInUnits;
			
			gameObject.transform.parent = parent.transform;
		}
		
		m_FirstTimeResize = true;
		m_Activated  = true;
		
		// StartCoroutine runs OnResize up to its first yield right away, so SetPosition fills the
		// offsets before the Update call below reads them. Starting it by name lets Update stop it
		// by name.
		StartCoroutine( "OnResize" );
		
		Update();
	}
	
	void Update () 
	{	
		if( !m_Activated )
			return;
			
		UpdatePosition();
			
		// Stopping the coroutine also ends resize tracking, so setting Active again later only
		// re-applies the cached offsets.
		if( disableAfterCycle )
		{
			StopCoroutine( "OnResize" );
			m_Activated = false;
		}
	}
	
	public void UpdatePosition()
	{
		if( parent != null )
		{
			ScreenPlacementExtension.ScreenPlacement( transform, parent, position, m_UnitOffset, m_TotalOffset, offsetByUnits, m_SinglePixelSize, sceneCamera );
		}
		else
		{
			ScreenPlacementExtension.ScreenPlacement( transform, position, m_TotalOffset, offsetByUnits, sceneCamera );
		}
	}
	
	public void SetPosition()
	{
		m_ForceUpdate = false;
		
		m_FirstTimeResize = false;
		
		m_LastScreenWidth = Screen.width;
		m_LastScreenHeight = Screen.height;
		
		Bounds bounds = BoundsUtils.GetBounds( gameObject );
		
		Rect rect = BoundsUtils.BoundsToScreenRect( bounds, sceneCamera );
		m_TotalOffset = pixelOffset;
		
		// offsetBySize is a fraction of the object's screen size: 0.5 with a 200-pixel-wide rect
		// adds 100 pixels.
		m_TotalOffset.x += offsetBySize.x * rect.width;
		m_TotalOffset.y += offsetBySize.y * rect.height;
		
		if( parent != null )
		{
			// Divides pixels by pixels per world unit. Height 720, aspect 16:9 and orthographic
			// size 5 give 1280 / 10 = 128 pixels per unit, so 64 pixels become 0.5 units.
			m_UnitOffset.x = pixelOffset.x / ( Screen.height * sceneCamera.aspect / (sceneCamera.orthographicSize * 2) );
			m_UnitOffset.y = pixelOffset.y / ( Screen.height / (sceneCamera.orthographicSize * 2) );
			
			if( position == ScreenPosition.UpperLeft || position == ScreenPosition.UpperMiddle || position == ScreenPosition.UpperRight )
			{
				m_UnitOffset.y = -m_UnitOffset.y;
			}
		}
		
		// Adds half of the screen rect on the axes the listed anchors need; any anchor not listed
		// gets no shift.
		if( centerPivot )
		{
			float centerOffsetX = 0;
			float centerOffsetY = 0;
				
			switch( position )
			{
				case ScreenPosition.Left: 
				case ScreenPosition.MiddleLeft:
				case ScreenPosition.MiddleRight:
				case ScreenPosition.Right:
					centerOffsetX = rect.width / 2;
					break;
					
				case ScreenPosition.UpperMiddle:
				case ScreenPosition.LowerMiddle:
					centerOffsetY = rect.height / 2;
					break;
					
				case ScreenPosition.UpperLeft:
				case ScreenPosition.UpperRight:
				case ScreenPosition.LowerLeft:
				case ScreenPosition.LowerRight:
					centerOffsetX = rect.width / 2;
					centerOffsetY = rect.height / 2;
					break;
					
			}
			
			m_TotalOffset.x += centerOffsetX;
			m_TotalOffset.y += centerOffsetY;
		}
		
		// Stored so ResetOffset can restore it. Restoring does not recompute anything until
		// ForceUpdate or a resize triggers SetPosition again.
		m_LatestPixelOffset = pixelOffset;
	}
	
	private IEnumerator OnResize()
	{
		while( true )
		{
			// Checked once per physics step. SetPosition clears the first-time and force flags, so
			// each of them triggers a single recompute.
			if( m_FirstTimeResize || m_ForceUpdate || constantUpdate || m_LastScreenWidth != Screen.width || m_LastScreenHeight != Screen.height )
			{
				SetPosition();
			}
			yield return new WaitForFixedUpdate();
		}
	}
}
