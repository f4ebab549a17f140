/*
 * Handles touches on the menu scene. Start registers a tap recognizer and a swipe recognizer with
 * TouchKit. Taps go through MenuTap, and the menu hub is then told of a screen release. Cardinal
 * swipes are passed to the hub unless it is blocking buttons. In MenuTap, open credits and visible
 * popups swallow taps before anything reaches the hub.
 */
using UnityEngine;

public class MenuTouchScript : MonoBehaviour
{
	[SerializeField]
	private Camera orthoCamera;

	[SerializeField]
	private PopupManager popUpManager;

	[SerializeField]
	private CreditsManager creditsManager;


	[SerializeField]
	private MenuHub menuHub;
	[SerializeField]
	private LayerMask shipMask;

	private Vector3 m_TempVector;
	private bool m_ButtonDown;
	
	public bool ButtonDown { 
		get { return m_ButtonDown; } 
		set { m_ButtonDown = value; }
	}
	
	private void Start()
	{
		m_TempVector = default(Vector3);

		TKTapRecognizer touch = new TKTapRecognizer();
		TouchKit.addGestureRecognizer(touch);
		// Each tap is copied into the shared vector with z 0 before MenuTap. ScreenRelease is
		// still sent when MenuTap swallowed the tap.
		touch.gestureRecognizedEvent += delegate(TKTapRecognizer obj)
		{
			m_TempVector.x = obj.touchLocation().x;
			m_TempVector.y = obj.touchLocation().y;

			m_TempVector.z = 0; // 0 for ortho camera projection
			MenuTap(m_TempVector);

			if (menuHub != null)
			{
				menuHub.ScreenRelease();
			}
		};

		TKSwipeRecognizer swipeLong = new TKSwipeRecognizer();
		TouchKit.addGestureRecognizer(swipeLong);
		swipeLong.gestureRecognizedEvent += delegate(TKSwipeRecognizer obj)
		{
			if (menuHub == null)
			{
				return;
			}

			if (menuHub.SharedAssets.IsBlockingButtons)
			{
				return;
			}

			// Only the four cardinal directions move the menu, but other directions still fall
			// through to clear SwipeLock. A hub that is blocking buttons returns earlier, so
			// SwipeLock stays set.
			TKSwipeDirection dir = obj.completedSwipeDirection;
			if (dir == TKSwipeDirection.Left || dir == TKSwipeDirection.Right || dir == TKSwipeDirection.Up || dir == TKSwipeDirection.Down)
			{
				menuHub.Swipe(dir);
			}

			if (menuHub != null)
			{
				menuHub.SwipeLock = false;
			}
		};
	}

	private void MenuTap(Vector3 screenPoint)
	{
		// Open credits consume every tap; the tap also hides them only while their text is
		// scrolling.
		if (creditsManager != null && creditsManager.Active)
		{
			if (creditsManager.ScrollText)
			{
				creditsManager.Hide();
			}
			return;
		}

		if (popUpManager != null && popUpManager.Visible())
		{
			return;
		}

		m_TempVector.x = screenPoint.x;
		m_TempVector.y = screenPoint.y;
		m_TempVector.z = 0f; // 0 for ortho camera projection

		// Taps are ignored while the hub's ship-tapped timer is above zero. After that, an open
		// ship biography is closed before any menu action.
		if (menuHub != null && menuHub.ShipTappedTimer <= 0f)
		{
			if (menuHub.ShipBiography.Active)
			{
				menuHub.CloseShipBiography();
				return;
			}

			EMenuType currentMenu = menuHub.CurrentMenu;
			switch (currentMenu)
			{
				case EMenuType.Main:
					if (!menuHub.SharedAssets.IsBlockingButtons && !menuHub.MenuShips.IsTransitionGoing())
					{
						RaycastHit raycastHit;
						// On the main menu, a tap counts as hitting the ship only if a ray from
						// the ortho camera meets the ship mask within 500 units. The check is
						// skipped while buttons are blocked or ships are moving.
						if (Physics.Raycast(orthoCamera.ScreenPointToRay(m_TempVector), out raycastHit, 500f, shipMask))
						{
							menuHub.ShipTapped(true);
						}
					}
					break;
				case EMenuType.Play:
					// If game is starting already, fade game scene in as fast as possible
					if (menuHub.LaunchingShip && !menuHub.EnteringGame)
					{
						menuHub.SkipToGameFade();
					}
					break;
			}
		}
	}
}
