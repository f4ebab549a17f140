/*
 * Shows and hides loader icons and a full-screen button blocker for popups, the scoreboard and
 * menus. Init must run once before Update does anything; it hides each icon and the blocker and
 * looks up the popup manager and an optional menu hub by object name. Each Show call also blocks
 * buttons and each Hide call unblocks them, while Update releases a non-forced block once no popup
 * loader icon shows, the popup manager is neither opening nor visible, and no ship biography is
 * active, and hides the popup icons as their popups finish.
 */
using UnityEngine;

public class SharedAssets : MonoBehaviour {

	// ---------------------------------------------------------------
    // SerializeField
    
    [SerializeField]
	private GameObject buttonBlocker;
	
	[SerializeField]
	private GameObject loaderIconPopUpOpen;
	[SerializeField]
	private GameObject loaderIconPopUpClose;
	
	[SerializeField]
	private GameObject loaderIconScoreBoard;
	
	[SerializeField]
	private GameObject loaderIconMenus;
	
	// ---------------------------------------------------------------
	// singletons
	
	private PopupManager m_PopUpManager;
	private MenuHub m_MenuHub;
	
	// -------------------------------------------------------
	// private
	
	private bool m_ForcedButtonBlock;
	private bool m_Initialized;
	
	// -------------------------------------------------------
	// public
	
	public bool Initialized {
		get { return this.m_Initialized; }
	}
	
	public bool IsBlockingButtons {
		// Reads the blocker directly, as the two properties below read their icons, so these need
		// their objects assigned; IsVisibleLoaderScoreBoard checks for null instead.
		get { return this.buttonBlocker.activeSelf; }
	}
	
	public bool IsShowingMenuLoader {
		get { return this.loaderIconMenus.activeSelf; }
	}
	
	public bool IsShowingScoreBoardLoader {
		get { return this.loaderIconScoreBoard.activeSelf; }
	}
	
	// Use this for initialization
	public void Init() {
		if(this.m_Initialized) {
            return;
        }
        
		if(this.loaderIconPopUpOpen != null) {
			this.loaderIconPopUpOpen.SetActive(false);
		}
		if(this.loaderIconPopUpClose != null) {
			this.loaderIconPopUpClose.SetActive(false);
		}

		if(this.loaderIconScoreBoard != null) {
			this.loaderIconScoreBoard.SetActive(false);
		}

		if(this.loaderIconMenus != null) {
			this.loaderIconMenus.SetActive(false);
		}
		
		// The blocker is required: it is used here and in Update and BlockButtons without a null
		// check.
		this.buttonBlocker.SetActive(false);
		
		// find singletons
		this.m_PopUpManager = GameObject.Find("PopUpManager").GetComponent<PopupManager>();
		GameObject menuHub = GameObject.Find("MenuHub");

        if(menuHub != null) {
            this.m_MenuHub = menuHub.GetComponent<MenuHub>();
        }
        
        this.m_Initialized = true;
	}
	
	// Update is called once per frame
	void Update() {
		if (!this.m_Initialized) {
            return;
        }
		
		// check buttons blocker
		if(this.buttonBlocker.activeSelf && !this.m_ForcedButtonBlock) {
			// A null icon counts as hidden, so missing icons do not keep the blocker up.
			if(this.loaderIconPopUpOpen == null || 
				this.loaderIconPopUpOpen != null && !this.loaderIconPopUpOpen.activeSelf) {
				if(this.loaderIconPopUpClose == null || 
                this.loaderIconPopUpClose != null && !this.loaderIconPopUpClose.activeSelf) {
                    if(!this.m_PopUpManager.IsOpening() && !this.m_PopUpManager.Visible()) {
                    	if(this.m_MenuHub == null || 
                           this.m_MenuHub != null && !this.m_MenuHub.ShipBiography.Active) {
		    				this.BlockButtons(false);
		    			}
                    }
				}
			}
		}

		// check icons
		if(this.loaderIconPopUpOpen != null && this.loaderIconPopUpOpen.activeSelf && !this.m_PopUpManager.IsOpening()) {
			// The open icon stays until the popup manager stops opening, and the close icon below
			// stays until the popup is no longer visible.
			this.loaderIconPopUpOpen.SetActive(false);
		}
		
		if(this.loaderIconPopUpClose != null && this.loaderIconPopUpClose.activeSelf && !this.m_PopUpManager.Visible()) {
			this.loaderIconPopUpClose.SetActive(false);
		}
	}
	
	public void ShowLoaderPopUpOpen() {
		if(this.loaderIconPopUpOpen != null) {
			this.loaderIconPopUpOpen.SetActive(true);
		}
		this.BlockButtons(true);
	}
	
	public void ShowLoaderPopUpClose() {
		if(this.loaderIconPopUpClose != null) {
			this.loaderIconPopUpClose.SetActive(true);
		}	
		this.BlockButtons(true);
	}
	
	public void ShowLoaderScoreBoard() {
		if(this.loaderIconScoreBoard != null) {
			this.loaderIconScoreBoard.SetActive(true);
		}
		this.BlockButtons(true);		
	}
	
	public void HideLoaderScoreBoard() {
		if(this.loaderIconScoreBoard != null) {
			this.loaderIconScoreBoard.SetActive(false);
		}
		// Unblocks even when the block was forced.
		this.BlockButtons(false);
	}

	public void ShowLoaderMenus() {
		if(this.loaderIconMenus != null) {
			this.loaderIconMenus.SetActive(true);
		}
		this.BlockButtons(true);		
	}
	
	public void HideLoaderMenus() {
		if(this.loaderIconMenus != null) {
			this.loaderIconMenus.SetActive(false);
		}
		this.BlockButtons(false);
	}
	
	public bool IsVisibleLoaderScoreBoard() {
		return (this.loaderIconScoreBoard != null && this.loaderIconScoreBoard.activeSelf);
	}
	
	public void BlockButtons(bool block) {
		this.BlockButtons(block, false);
	}
	
	/// <summary>
	/// Changes the blocker only when block differs from its state, recording forced with it; a
	/// forced request on an already active blocker upgrades it to forced, while a non-forced one
	/// leaves the flag alone. Example: BlockButtons(true, true) then BlockButtons(true) keeps the
	/// block forced, so Update will not release it.
	/// </summary>
	public void BlockButtons(bool block, bool forced) {
		if(block && !this.buttonBlocker.activeSelf || !block && this.buttonBlocker.activeSelf) {
			this.buttonBlocker.SetActive(block);
			this.m_ForcedButtonBlock = forced;
		} else if(block && forced) {
			this.m_ForcedButtonBlock = true;
		}
	}
	
	private void OnCall() {
	}
}
