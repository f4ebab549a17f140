/*
 * Shop pop-up that lists premium items in three scrollable lists: lives, cubes and orbs. Init
 * builds one PremiumItemPanel per premium from PremiumData, places each list's panels from the top
 * down, and sizes each scroll area from its content bounds. Open runs as a coroutine over
 * fixed-update steps. It hides the lists and titles, refreshes the chosen list's panels and sets a
 * title, which is a shortfall message when a price is given. It then marks one panel to glow with
 * SelectGlowingItem and starts Opening, which shows and enables the pop-up. Back goes through
 * Close, which checks the forced-purchase screen before hiding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopPopUp : PopUp 
{
	public enum ECategory
	{
		Lives,
		Cubes,
		Orbs,
	}

	#region CONSTANT

	/// <summary>
	/// ITEM_MARGIN_X is zero, so panels keep x at zero. ITEM_MARGIN_Y is the fixed gap between life
	/// panels. ITEM_MARGIN_Z sets each panel's local z to -5. LIST_HEIGHT_DECREASE is subtracted
	/// from each measured content height.
	/// </summary>
	private const float ITEM_MARGIN_X = 0;
	private const float ITEM_MARGIN_Y = 7f;
	private const float ITEM_MARGIN_Z = -5f;
	private const float LIST_HEIGHT_DECREASE = 36;
	
	#endregion

	#region CONFIGURATION

	[SerializeField] private GameObject panelPrefab;
	[SerializeField] private GameObject itemGlowOrbPrefab;
	[SerializeField] private GameObject itemGlowCubePrefab;
	[SerializeField] private GameObject itemGlowLifePrefab;
	[SerializeField] private tk2dUIScrollableArea scrollingListLives;
	[SerializeField] private tk2dUIScrollableArea scrollingListCubes;
	[SerializeField] private tk2dUIScrollableArea scrollingListOrbs;
	[SerializeField] private GameObject listContentLives;
	[SerializeField] private GameObject listContentCubes;
	[SerializeField] private GameObject listContentOrbs;
	[SerializeField] private tk2dUIScrollbar scrollBarLives;
	[SerializeField] private tk2dUIScrollbar scrollBarCubes;
	[SerializeField] private tk2dUIScrollbar scrollBarOrbs;
	[SerializeField] private tk2dTextMesh textTitleBig;
	[SerializeField] private tk2dTextMesh textTitleSmall;
	
	[SerializeField] private GameObject panelObject;
	[SerializeField] private BoxCollider itemAreaCollider;

	#endregion

	#region MEMBERS

	/// <summary>
	/// There is one list per category, in the order the panels were placed. CheckForcedPremiumItem
	/// and SelectGlowingItem walk them in that order.
	/// </summary>
	private List<PremiumItemPanel> m_LifePanels;
	private List<PremiumItemPanel> m_CubePanels;
	private List<PremiumItemPanel> m_OrbPanels;

	/// <summary>
	/// The panel footprint is the template panel's collider size multiplied by its local scale on
	/// each axis. It stays zero when the template has no BoxCollider.
	/// </summary>
	private Vector3 m_PanelSize;
	private Vector3 m_ItemAreaSize;

	#endregion

	#region PUBLIC

	public override void Init()
	{
		base.Init();

		m_LifePanels = new List<PremiumItemPanel>();
		m_CubePanels = new List<PremiumItemPanel>();
		m_OrbPanels = new List<PremiumItemPanel>();

		// MenuHub is optional. When no object named MenuHub exists, the premiums keep whatever
		// MenuHub they already hold.
		MenuHub menuHub = null;
		GameObject gameObjectMenuHub = GameObject.Find("MenuHub");
		if(gameObjectMenuHub != null) 
		{
			menuHub = gameObjectMenuHub.GetComponent<MenuHub>();
		}

		m_PanelSize = Vector3.zero;
		// For example, a collider 50 high with a y scale of 0.8 gives a panel height of 40, which
		// is used for spacing.
		BoxCollider collider = panelObject.GetComponent<BoxCollider>();
		if(collider != null) 
		{
			m_PanelSize = collider.size;
			Vector3 scale = panelObject.transform.localScale;
			m_PanelSize.x = m_PanelSize.x * scale.x;
			m_PanelSize.y = m_PanelSize.y * scale.y;
			m_PanelSize.z = m_PanelSize.z * scale.z;
		}

		m_ItemAreaSize = itemAreaCollider.size;

		float marginY = ITEM_MARGIN_Y;
		// posY is the running downward offset. Life panels use a fixed gap, so each one sits
		// m_PanelSize.y + 7 below the one before it.
		float posY = 0;

		// create live panels
		List<Premium> premias = PremiumData.ExtraLifePremiums;
		foreach(Premium premium in premias) 
		{
			if(menuHub != null) 
			{
				premium.MenuHub = menuHub;
			}
			// panel instance
			GameObject gameObjectPanel = (GameObject)Object.Instantiate( panelPrefab );
			gameObjectPanel.transform.parent = listContentLives.transform;
			gameObjectPanel.transform.localPosition = Vector3.zero;
			// default position
			gameObjectPanel.transform.localPosition += Vector3.left * ITEM_MARGIN_X;
			gameObjectPanel.transform.localPosition += Vector3.down * posY;
			gameObjectPanel.transform.localPosition += Vector3.forward * ITEM_MARGIN_Z;
			posY += (m_PanelSize.y + marginY);

			// init
			PremiumItemPanel panel = gameObjectPanel.GetComponent<PremiumItemPanel>();	
			GameObject gameObjectGlow = (GameObject)Object.Instantiate( itemGlowLifePrefab );
			panel.SetInfo(this, premium, gameObjectGlow);
			m_LifePanels.Add(panel);

			// loadingScreen
			LoadingScreen.AddSceneItem(gameObjectPanel);
			LoadingScreen.AddSceneItem(gameObjectGlow);
		}

		// create full live panels
		premias = PremiumData.FullLifePremiums;
		foreach(Premium premium in premias) 
		{
			if(menuHub != null) 
			{
				premium.MenuHub = menuHub;
			}
			// panel instance
			GameObject gameObjectPanel = (GameObject)Object.Instantiate( panelPrefab );
			gameObjectPanel.transform.parent = listContentLives.transform;
			gameObjectPanel.transform.localPosition = Vector3.zero;
			// default position
			gameObjectPanel.transform.localPosition += Vector3.left * ITEM_MARGIN_X;
			gameObjectPanel.transform.localPosition += Vector3.down * posY;
			gameObjectPanel.transform.localPosition += Vector3.forward * ITEM_MARGIN_Z;
			posY += (m_PanelSize.y + marginY);
			
			// init
			PremiumItemPanel panel = gameObjectPanel.GetComponent<PremiumItemPanel>();	
			GameObject gameObjectGlow = (GameObject)Object.Instantiate( itemGlowLifePrefab );
			panel.SetInfo(this, premium, gameObjectGlow);
			m_LifePanels.Add(panel);

			// loadingScreen
			LoadingScreen.AddSceneItem(gameObjectPanel);
			LoadingScreen.AddSceneItem(gameObjectGlow);
		}

		// count
		int count = PremiumData.CubePremiums.Count;
		marginY = (m_ItemAreaSize.y - (count * m_PanelSize.y)) / (count - 1);
		posY = 0;

		// create cube panels
		premias = PremiumData.CubePremiums;
		// Sort reorders the list that PremiumData returns in place. The count above is taken
		// before sorting, and sorting does not change it.
		premias.Sort(new System.Comparison<Premium>(SortUtils.SortByPremiumValue));
		foreach(Premium premium in premias) 
		{
			if(menuHub != null) 
			{
				premium.MenuHub = menuHub;
			}
			// panel instance
			GameObject gameObjectPanel = (GameObject)Object.Instantiate( panelPrefab );
			gameObjectPanel.transform.parent = listContentCubes.transform;
			gameObjectPanel.transform.localPosition = Vector3.zero;
			// default position
			gameObjectPanel.transform.localPosition += Vector3.left * ITEM_MARGIN_X;
			gameObjectPanel.transform.localPosition += Vector3.down * posY;
			gameObjectPanel.transform.localPosition += Vector3.forward * ITEM_MARGIN_Z;
			posY += (m_PanelSize.y + marginY);

			// init
			PremiumItemPanel panel = gameObjectPanel.GetComponent<PremiumItemPanel>();	
			GameObject gameObjectGlow = (GameObject)Object.Instantiate( itemGlowCubePrefab );
			panel.SetInfo(this, premium, gameObjectGlow);
			m_CubePanels.Add(panel);

			// loadingScreen
			LoadingScreen.AddSceneItem(gameObjectPanel);
			LoadingScreen.AddSceneItem(gameObjectGlow);
		}

		// count
		count = PremiumData.OrbPremiums.Count;
		marginY = (m_ItemAreaSize.y - (count * m_PanelSize.y)) / (count - 1);
		posY = 0;
		
		// create orb panels
		premias = PremiumData.OrbPremiums;
		premias.Sort(new System.Comparison<Premium>(SortUtils.SortByPremiumValue));
		foreach(Premium premium in premias) 
		{
			if(menuHub != null) 
			{
				premium.MenuHub = menuHub;
			}
			// panel instance
			GameObject gameObjectPanel = (GameObject)Object.Instantiate( panelPrefab );
			gameObjectPanel.transform.parent = listContentOrbs.transform;
			gameObjectPanel.transform.localPosition = Vector3.zero;
			// default position
			gameObjectPanel.transform.localPosition += Vector3.left * ITEM_MARGIN_X;
			gameObjectPanel.transform.localPosition += Vector3.down * posY;
			gameObjectPanel.transform.localPosition += Vector3.forward * ITEM_MARGIN_Z;
			posY += (m_PanelSize.y + marginY);
			
			// init
			PremiumItemPanel panel = gameObjectPanel.GetComponent<PremiumItemPanel>();	
			GameObject gameObjectGlow = (GameObject)Object.Instantiate( itemGlowOrbPrefab );
			panel.SetInfo(this, premium, gameObjectGlow);
			m_OrbPanels.Add(panel);

			// loadingScreen
			LoadingScreen.AddSceneItem(gameObjectPanel);
			LoadingScreen.AddSceneItem(gameObjectGlow);
		}

		// list content length life
		if(m_LifePanels.Count > 0) 
		{
			Bounds bounds = BoundsUtils.GetBounds(listContentLives);
			scrollingListLives.ContentLength = bounds.size.y - LIST_HEIGHT_DECREASE;
		}

		// list content length cube
		if(m_CubePanels.Count > 0) 
		{
			Bounds bounds = BoundsUtils.GetBounds(listContentCubes);
			scrollingListCubes.ContentLength = bounds.size.y - LIST_HEIGHT_DECREASE;
		}

		// list content length orb
		if(m_OrbPanels.Count > 0) 
		{
			Bounds bounds = BoundsUtils.GetBounds(listContentOrbs);
			scrollingListOrbs.ContentLength = bounds.size.y - LIST_HEIGHT_DECREASE;
		}

		// do not need:
		panelPrefab = null;
		itemGlowOrbPrefab = null;
		itemGlowCubePrefab = null;
		itemGlowLifePrefab = null;
	}

	/// <summary>
	/// Returns true at the first life or orb panel whose CheckForcedItem is true, without checking
	/// the panels after it. Cube panels are not checked.
	/// </summary>
	public bool CheckForcedPremiumItem() 
	{
		foreach(PremiumItemPanel panel in m_LifePanels) 
		{
			if(panel.CheckForcedItem()) 
			{			
				return true;
			}
		}

		foreach(PremiumItemPanel panel in m_OrbPanels) 
		{
			if(panel.CheckForcedItem()) 
			{			
				return true;
			}
		}

		return false;
	}

	public void Open(ECategory category)
	{
		// A price of 0 means there is no shortfall: the plain buy title is shown and no panel
		// glows.
		StartCoroutine(Open(category, 0));
	}

	public IEnumerator Open(ECategory category, int itemPrice)
	{
		// A call made while m_Opening is set ends at once, so overlapping opens are dropped.
		if(m_Opening)
		{
			yield break;
		}

		// All lists and titles are hidden first, so only the chosen category's list and title come
		// back. The yields spread the work over fixed-update steps.
		SetOpening();
		yield return new WaitForFixedUpdate();

		// disable scrollable lists
		scrollingListLives.gameObject.SetActive(false);
		scrollingListCubes.gameObject.SetActive(false);
		scrollingListOrbs.gameObject.SetActive(false);
		yield return new WaitForFixedUpdate();

		// disable titles
		textTitleBig.gameObject.SetActive(false);
		textTitleSmall.gameObject.SetActive(false);
		yield return new WaitForFixedUpdate();

		// animation
		int missingAmount = 0;
		// missingAmount stays 0 for lives. With a price, every life panel then qualifies and the
		// lowest-valued one glows.
		switch(category)
		{
		case ECategory.Lives:
			
			// clear
			foreach(PremiumItemPanel panel in m_LifePanels) 
			{
				panel.SetDescriptionText();
				panel.SetPriceText();
				panel.ResetGlow();
				yield return new WaitForFixedUpdate();
			}

			// show list
			scrollingListLives.gameObject.SetActive(true);
			yield return new WaitForFixedUpdate();

			// set title
			textTitleBig.text = TextData.GetText("TID_BUY_LIVES");
			yield return new WaitForFixedUpdate();
			textTitleBig.gameObject.SetActive(true);
			yield return new WaitForFixedUpdate();

			// glow
			SelectGlowingItem(m_LifePanels, itemPrice, missingAmount);
			break;
			
		case ECategory.Cubes:
		
			// clear
			foreach(PremiumItemPanel panel in m_CubePanels) 
			{
				panel.SetDescriptionText();
				panel.SetPriceText();
				panel.ResetGlow();
				yield return new WaitForFixedUpdate();
			}
				
			// show list
			scrollingListCubes.gameObject.SetActive(true);
			yield return new WaitForFixedUpdate();

			// set title
			if(itemPrice == 0) 
			{
				// no missing
				textTitleBig.text = TextData.GetText("TID_BUY_CUBES");
				yield return new WaitForFixedUpdate();
				textTitleBig.gameObject.SetActive(true);
			} else 	{
				// missing some cubes
				missingAmount = itemPrice - SaveManager.GetCubes();
				// The shortfall is shown in the small title. For example, a price of 120 with 50
				// cubes gives 70.
				string title = TextData.GetText("TID_MISSING_CUBES");
				yield return new WaitForFixedUpdate();
				title = TextUtils.SetParameter(title, missingAmount.ToString());
				yield return new WaitForFixedUpdate();
				textTitleSmall.text = title;
				textTitleSmall.gameObject.SetActive(true);
				yield return new WaitForFixedUpdate();
			}

			// glow
			SelectGlowingItem(m_CubePanels, itemPrice, missingAmount);
			yield return new WaitForFixedUpdate();
		
			break;
			
		case ECategory.Orbs:
		
			// clear
			foreach(PremiumItemPanel panel in m_OrbPanels) 
			{
				panel.SetDescriptionText();
				panel.SetPriceText();
				panel.ResetGlow();
				yield return new WaitForFixedUpdate();
			}
				
			// show list
			scrollingListOrbs.gameObject.SetActive(true);
			yield return new WaitForFixedUpdate();

			// set title
			if(itemPrice == 0) 
			{
				// no missing
				textTitleBig.text = TextData.GetText("TID_BUY_ORBS");
				yield return new WaitForFixedUpdate();
				textTitleBig.gameObject.SetActive(true);
			} else 	{
				// missing some orbs
				missingAmount = itemPrice - SaveManager.GetOrbs();
				string title = TextData.GetText("TID_MISSING_ORBS");
				yield return new WaitForFixedUpdate();
				title = TextUtils.SetParameter(title, missingAmount.ToString());
				yield return new WaitForFixedUpdate();
				textTitleSmall.text = title;
				textTitleSmall.gameObject.SetActive(true);
				yield return new WaitForFixedUpdate();
			}

			// glow
			SelectGlowingItem(m_OrbPanels, itemPrice, missingAmount);
			yield return new WaitForFixedUpdate();
		
			break;
		}

		// disable scroll bars
		scrollBarLives.gameObject.SetActive(false);
		// All three scroll bars end up hidden, whichever category was opened.
		scrollBarCubes.gameObject.SetActive(false);
		scrollBarOrbs.gameObject.SetActive(false);
		yield return new WaitForFixedUpdate();

		// show
		StartCoroutine("Opening");
	}
	
	#endregion

	#region PRIVATE

	/// <summary>
	/// Picks the panel to glow: the lowest Value that still covers missingAmount, or else the
	/// highest Value overall. For example, values 10, 50 and 100 with a shortfall of 40 pick 50,
	/// while a shortfall of 150 finds no match and falls back to 100. A minValue of 0 also means
	/// nothing has been picked yet, so a match worth 0 can be replaced by a later one. Every glow
	/// is reset and switched off first, and with an itemPrice of 0 none is switched on.
	/// </summary>
	private void SelectGlowingItem(List<PremiumItemPanel> panels, int itemPrice, int missingAmount)
	{
		int index = -1;
		int minValue = 0;

		// exception
		for(int i=0; i<panels.Count; i++)
		{
			panels[i].ButtonGlow.Reset();
			panels[i].ButtonGlow.Active = false;

			if(itemPrice > 0) 
			{
				// is first the lowest valued item that has enough value for proper amount?
				if(minValue == 0 && panels[i].Item.Value >= missingAmount) 
				{
					index = i;
					minValue = panels[i].Item.Value;
				}
				// is item that has lower value but has still enough for proper amount?
				else if(panels[i].Item.Value >= missingAmount && panels[i].Item.Value < minValue) 
				{
					index = i;
					minValue = panels[i].Item.Value;
				}
			}
		}

		// default
		if(itemPrice > 0) 
		{
			// not found
			if(index == -1) 
			{
				minValue = 0;
				for(int i=0; i<panels.Count; i++)
				{
					// first item
					if(minValue == 0)
					{
						index = i;
						minValue = panels[i].Item.Value;
					} 
					// has higher value
					else if(panels[i].Item.Value > minValue) 
					{
						index = i;
						minValue = panels[i].Item.Value;
					}
				}
			}

			if(index >= 0 && index < panels.Count) 
			{
				panels[index].ButtonGlow.Active = true;
			}
		}
	}
	
	protected override IEnumerator Opening()
	{
		while(IconUtils.IsActive)
		{
			yield return new WaitForFixedUpdate();
		}
		
		Show();
		
		// wait for this pop up to finish loading
		while(!IsReady())
		{
			yield return new WaitForFixedUpdate();
		}
		
		Enable();
	}

	private void Close()
	{
		// The forced-purchase check runs before this pop-up hides.
		PopUp.CheckForcedPurchaseScreen();

		Hide();
	}
	
	public override void Back()
	{
		Close();
	}
	
	#endregion
}
