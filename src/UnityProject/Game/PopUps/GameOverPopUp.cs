/*
 * Drives the end-of-run results popup. SetStats is run as a coroutine after SetOpening and spreads
 * its work over fixed steps: it fills the orb, cube and life counters and the next-upgrade
 * progress from SaveManager, plays the gained score, distance and orb counters, shows the ship's
 * consumables, then starts the RefreshLifeBar loop and clears m_Opening. The Add and Remove
 * methods queue a floater through FloaterCache and re-read totals from SaveManager, while Update
 * releases queued floaters once the popup is on screen. The button handlers open a shop, the
 * NoLives or FullLives popup, restart, or return to the main menu, and each one hides this popup.
 */
using System.Collections;
using UnityEngine;

public class GameOverPopUp : PopUp
{
	[SerializeField]
	private string counterColor;
	
    [SerializeField]
    private tk2dTextMesh textHangar;
    [SerializeField]
    private tk2dTextMesh textRetry;
    [SerializeField]
    private tk2dTextMesh textUpgrade;
    [SerializeField]
    private tk2dTextMesh textBoosters;
    
    [SerializeField]
    private tk2dTextMesh textGainedScore;
    [SerializeField]
    private tk2dTextMesh textGainedDistance;
    [SerializeField]
    private tk2dTextMesh textGainedOrbs;
    
    [SerializeField]
    private HudCounter valueGainedScore;
    [SerializeField]
    private HudCounter valueGainedDistance;
    [SerializeField]
    private HudCounter valueGainedOrbs;
    
    [SerializeField]
    private tk2dTextMesh textProgressBar;
    [SerializeField]
    private tk2dTextMesh textProgressBarCentered;
    [SerializeField]
    private tk2dTextMesh textLives;
    [SerializeField]
    private tk2dTextMesh textOrbs;
    [SerializeField]
    private tk2dTextMesh textCubes;
    
    [SerializeField]
    private GameObject parentProgressBar;
    [SerializeField]
    private tk2dClippedSprite progressBar;
    [SerializeField]
    private tk2dClippedSprite lifeBar;
    
    [SerializeField]
    private GameObject buttonUpgrade;
    [SerializeField]
    private GlowingItem upgradeGlow;
    
    [SerializeField]
    private ShipConsumables consumables;
    
    [SerializeField]
    private GameObject orbCounter;
    [SerializeField]
    private GameObject cubeCounter;
	[SerializeField]
	private GameObject lifeCounter;

    /// <summary>
    /// Pending-floater flag: each Add or Remove method sets it, and Update clears it after
    /// FloaterCache.ShowActive, so floaters queued while the popup slides in appear only once it is
    /// in place.
    /// </summary>
    private bool m_ShowFloaters;
    private float m_NextUpgradeCost;
    /// <summary>
    /// Full clip widths of the life and progress bars, read in Init before any code narrows the
    /// clip rects; the bars are later drawn as a fraction of these widths.
    /// </summary>
    private float m_LifeBarWidthMax;
    private float m_ProgressBarWidthMax;

    public override void Init()
    {
        SetText();
        
        // Consumables stay hidden until SetStats or RemoveOrbs shows them for the player's ship.
        consumables.Init();
        consumables.Hide();
			
		m_LifeBarWidthMax = lifeBar.ClipRect.width;
		m_ProgressBarWidthMax = progressBar.ClipRect.width;
		
		valueGainedScore.SetColor(counterColor);
		valueGainedDistance.SetColor(counterColor);
		valueGainedOrbs.SetColor(counterColor);
			
        base.Init();
    }
    

    protected override void Update()
    {
        if(m_ShowFloaters)
        {
            // Floaters show once the popup is fully visible or nearly done moving in; clearing the
            // flag limits ShowActive to one call per batch of queued floaters.
            if(m_State == EPopUpState.Visible ||
              (m_State == EPopUpState.MovingIn && AlmostMovedIn()))
            {
                MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ShowActive();
                m_ShowFloaters = false;
            }
        }
        
        base.Update();
    }
    
    /// <summary>
    /// Each label gets its current-language string and is then registered with TextVault under the
    /// same key; LanguagePopUp runs TextVault's UpdateText after a font change.
    /// </summary>
    private void SetText()
    {
        textHangar.text = TextData.GetText("TID_HANGAR");
        textRetry.text = TextData.GetText("TID_RETRY");
        textUpgrade.text = TextData.GetText("TID_UPGRADE");
        textBoosters.text = TextData.GetText("TID_BUY_BOOSTERS");
        
        textGainedScore.text = TextData.GetText("TID_POINTS");
        textGainedDistance.text = TextData.GetText("TID_DISTANCE");
        textGainedOrbs.text = TextData.GetText("TID_ORBS");
        
        textProgressBarCentered.text = TextData.GetText("TID_SHIP_UPGRADE_FINISHED");
        textProgressBar.text = TextData.GetText("TID_SHIP_UPGRADE_PROGRESS");
        
        TextVault.AddText("TID_HANGAR", textHangar);
        TextVault.AddText("TID_RETRY", textRetry);
        TextVault.AddText("TID_UPGRADE", textUpgrade);
        TextVault.AddText("TID_BUY_BOOSTERS", textBoosters);
        
        TextVault.AddText("TID_POINTS", textGainedScore);
        TextVault.AddText("TID_DISTANCE", textGainedDistance);
        TextVault.AddText("TID_ORBS", textGainedOrbs);
        
        TextVault.AddText("TID_SHIP_UPGRADE_FINISHED", textProgressBarCentered);
        TextVault.AddText("TID_SHIP_UPGRADE_PROGRESS", textProgressBar);
    }
    
    /// <summary>
    /// Totals are re-read from SaveManager, so the save must already hold the new orb count. The
    /// upgrade progress is refreshed too because it compares orbs with the next price.
    /// </summary>
    public void AddOrbs(int value)
    {
        MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.AddOrb, value, orbCounter);
        m_ShowFloaters = true;
        
        UpdateCurrency();
        UpdateNextUpgrade();
    }
    
    /// <summary>
    /// Besides the counters and upgrade progress, the consumables panel is shown again for the
    /// player's ship after orbs are spent.
    /// </summary>
    public void RemoveOrbs(int value)
    {
        MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.RemoveOrb, value, orbCounter);
        m_ShowFloaters = true;
        
        UpdateCurrency();
        UpdateNextUpgrade();
        
        ShipHull ship = SaveManager.PlayerShip;
        consumables.Show(ship);
    }
    
    /// <summary>
    /// Cube changes refresh only the currency text, because the upgrade progress depends on orbs
    /// alone.
    /// </summary>
    public void AddCubes(int value)
    {
        MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.AddCube, value, cubeCounter);
        m_ShowFloaters = true;
        UpdateCurrency();
    }
    
    public void RemoveCubes(int value)
    {
        MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.RemoveCube, value, cubeCounter);
        m_ShowFloaters = true;
        UpdateCurrency();
    }
    
    /// <summary>
    /// Only the lives text is refreshed here; RefreshLifeBar redraws the life gauge.
    /// </summary>
    public void AddLives(int value)
    {
        MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(EFloaterType.AddLife, value, lifeCounter);
        m_ShowFloaters = true;
        
        UpdateLives();
    }
    
    private void UpdateCurrency()
    {
        textOrbs.text = NumberUtils.NumberToMetric(SaveManager.GetOrbs());
        textCubes.text = NumberUtils.NumberToMetric(SaveManager.GetCubes());
    }

    /// <summary>
    /// Picks one of three states from the cheapest next upgrade price. A price of -1 shows only the
    /// finished text. A price the player's orbs cover shows the upgrade button. Any other positive
    /// price shows the partly filled progress bar. A price of 0, or one below -1, matches no branch
    /// and leaves the widgets as they were.
    /// </summary>
    private void UpdateNextUpgrade()
    {
        ShipHull ship = SaveManager.PlayerShip;
        int price = ShipUpgradeData.GetNextCheapestUpgradePrice(ship);
		
        if(price == -1)
        {
            parentProgressBar.SetActive(false);
            buttonUpgrade.SetActive(false);
            textProgressBarCentered.gameObject.SetActive(true);
            textProgressBar.gameObject.SetActive(false);
        }
        else if(price > 0)
        {
            if(SaveManager.GetOrbs() >= price)
            {
                parentProgressBar.SetActive(false);
                textProgressBar.gameObject.SetActive(false);
                textProgressBarCentered.gameObject.SetActive(false);
                buttonUpgrade.SetActive(true);
            }
            else
            {
                parentProgressBar.SetActive(true);
                buttonUpgrade.SetActive(false);
                textProgressBar.gameObject.SetActive(true);
                textProgressBarCentered.gameObject.SetActive(false);
                
                int current = SaveManager.GetOrbs();
                int max = price;
                // Example: 300 orbs toward a price of 1200 with a 200-unit full width gives 0.25 *
                // 200 = 50. Orbs are below the price on this branch, so the ratio stays under 1.
                float clipPercent = (float)current / (float)max;
                clipPercent *= m_ProgressBarWidthMax;

                Rect clip = progressBar.ClipRect;
                clip.width = clipPercent;
                progressBar.ClipRect = clip;
            }
        }
    }
    
    private void UpdateExperience()
    {
        int current = SaveManager.CurrentExp;
        int max = SaveManager.MaxExp;
        
        textProgressBar.text = current.ToString() + "/" + max.ToString();
        textProgressBar.gameObject.SetActive(true);
        textProgressBarCentered.gameObject.SetActive(false);
        
        float clipPercent = (float)current / (float)max;
        clipPercent *= 0.5f;
        
        Rect clip = progressBar.ClipRect;
        clip.width = clipPercent;
        progressBar.ClipRect = clip;
    }

    private void UpdateLives()
    {
        // Shown as current/max, for example 3/5.
        textLives.text = SaveManager.PlayerLives.ToString() + "/" + SaveManager.PlayerLivesMax.ToString();
    }

	/// <summary>
	/// Must be run with StartCoroutine. SetOpening marks the popup as opening, and m_Opening is
	/// cleared only after the last step.
	/// </summary>
	public IEnumerator SetStats(int score, int distance, int xpGain, int orbs, int cubes)
    {
        SetOpening();

        yield return new WaitForFixedUpdate();
 
        // Counters and lives text are filled before RefreshLifeBar starts, so its cached values
        // match what is already on screen.
        UpdateCurrency();
        UpdateNextUpgrade();
        UpdateLives();
		
        yield return new WaitForFixedUpdate();

        valueGainedScore.SetValue(score);
        valueGainedScore.Hide();
        valueGainedScore.Show();

        valueGainedDistance.SetValue(distance);
        valueGainedDistance.Hide();
        valueGainedDistance.Show();

        valueGainedOrbs.SetValue(orbs);
        valueGainedOrbs.Hide();
        valueGainedOrbs.Show();
		
        yield return new WaitForFixedUpdate();
        
        ShipHull ship = SaveManager.PlayerShip;
        consumables.Show(ship);
        
        yield return new WaitForFixedUpdate();
        
        // Started by name, which lets Unity stop it by the same name; the loop itself never exits.
        StartCoroutine("RefreshLifeBar");
		
        upgradeGlow.Reset();
        upgradeGlow.Active = true;
        
        yield return new WaitForFixedUpdate();

        m_Opening = false;
    }
    
    /// <summary>
    /// Polls SaveManager and LifeTimeUpdater every fixed step and writes to the text or clip rect
    /// only when a cached value changes. The cached gauge starts at 0, so any nonzero gauge is
    /// drawn on the first pass. Example: a full width of 120 and a gauge of 0.5 give a clip width
    /// of 60.
    /// </summary>
    private IEnumerator RefreshLifeBar()
    {
        float lifeCaugePercent = 0.0f;
        int lifeCurrent = SaveManager.PlayerLives;
        int lifeMax = SaveManager.PlayerLivesMax;
        
        while(true)
        {
            if(lifeCurrent != SaveManager.PlayerLives || lifeMax != SaveManager.PlayerLivesMax)
            {
                textLives.text = SaveManager.PlayerLives.ToString() + "/" + SaveManager.PlayerLivesMax.ToString();
                lifeCurrent = SaveManager.PlayerLives;
                lifeMax = SaveManager.PlayerLivesMax;
            }
            
            if(lifeCaugePercent != LifeTimeUpdater.LifeCaugePercent)
            {
                lifeCaugePercent = LifeTimeUpdater.LifeCaugePercent;
                float clipWidth = m_LifeBarWidthMax * lifeCaugePercent;
                Rect clip = lifeBar.ClipRect;
                clip.width = clipWidth;
                lifeBar.ClipRect = clip;
            }

            yield return new WaitForFixedUpdate();
        }
    }
    
    private void OpenLifeShop()
    {
        // With lives already full, the FullLives popup is shown instead of the life shop.
        if(SaveManager.PlayerLives >= SaveManager.PlayerLivesMax)
        {
            StartCoroutine(Game.PopUpManager.Show(EPopupType.FullLives));
        }
        else
        {
            Game.PopUpManager.Shop.Open(ShopPopUp.ECategory.Lives);
        }
        
        Hide();
    }
    
    private void OpenCubeShop()
    {
        Game.PopUpManager.Shop.Open(ShopPopUp.ECategory.Cubes);
        Hide();
    }
    
    private void OpenOrbShop()
    {
        Game.PopUpManager.Shop.Open(ShopPopUp.ECategory.Orbs);
        Hide();
    }

    private void OnRetry()
    {
        // A restart needs at least one life; otherwise the NoLives popup is shown. The popup hides
        // in both cases.
        if(SaveManager.PlayerLives > 0)
        {
            Game.Instance.Restart();
        }
        else
        {
            StartCoroutine(Game.PopUpManager.Show(EPopupType.NoLives));
        }

        Hide();
    }
    
    private void OnUpgrade()
    {
        // The flag is set before leaving, so it is already in place when the main menu opens.
        MenuHub.NextOpenPerkUpgrades = true;

        Game.Instance.GoToMainMenu();
        Hide();
    }
    
    private void OnExit()
    {
		Game.Instance.GoToMainMenu();
        Hide();
    }
    
    /// <summary>
    /// Back behaves like the exit button.
    /// </summary>
    public override void Back()
    {
        OnExit();
    }
}
