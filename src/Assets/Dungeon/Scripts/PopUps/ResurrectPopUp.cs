/*
 * Popup that offers revive options from ResurrectData payable in orbs or cubes, alongside the
 * run's score, distance and orbs. Open marks the popup as opening and starts OpeningScreen, which
 * fills the gained counters and positions them for a new high score before showing and sliding the
 * panel in. SetStats lays out one button per affordable option and records each button's name,
 * price and currency. Resurrect looks up the clicked button's name in that record, deducts and
 * saves the currency, and tells the level to revive. CanBeShown uses the same affordability rule
 * to report whether any option can be offered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResurrectPopUp : PopUp
{
    /// <summary>
    /// Colour passed to HudCounter.SetColor on all three gained-value counters in Init.
    /// </summary>
    [SerializeField]
    private string counterColor = null;
    
    // Title stripe
    [SerializeField]
    private TextStripe stripeTitle = null;
    
    // Button info
    [SerializeField]
    private GameObject[] buttons = null;
    
    /// <summary>
    /// Record of one laid-out button, keyed by the button GameObject's name so that Resurrect can
    /// find the price and currency to charge.
    /// </summary>
    private struct ButtonStruct
    {
        public string buttonName;
        public int price;
        public EPriceType type;
    }
    
    private List<ButtonStruct> m_ButtonInfo = null;
    [SerializeField]
    private GameObject[] iconOrb = null;
    [SerializeField]
    private GameObject[] iconCube = null;
    [SerializeField]
    private tk2dTextMesh[] textPrice = null;
    
    // Gained values
    [SerializeField]
    private GameObject parentGainedValues = null;
    [SerializeField]
    private tk2dTextMesh textHighscoreRun = null;
    [SerializeField]
    private tk2dTextMesh textGainedScore = null;
    [SerializeField]
    private tk2dTextMesh textGainedDistance = null;
    [SerializeField]
    private tk2dTextMesh textGainedOrbs = null;
    
    [SerializeField]
    private HudCounter valueGainedScore = null;
    [SerializeField]
    private HudCounter valueGainedDistance = null;
    [SerializeField]
    private HudCounter valueGainedOrbs = null;
    /// <summary>
    /// Initial y of the gained-values parent and of the first button, read in Init and used as
    /// layout anchors by OpeningScreen and SetStats.
    /// </summary>
    private float m_GainedValuesOffsetY;
    private float m_ButtonOffsetY;
    
    ////////////////////////
    // MonoBehaviour
    ////////////////////////
    public override void Init()
    {
        stripeTitle.Prepare();

        // Prepare all text
        SetText();
        
        m_ButtonInfo = new List<ButtonStruct>();
        m_GainedValuesOffsetY = parentGainedValues.transform.localPosition.y;
        // buttons needs at least one entry, because index 0 supplies the anchor.
        m_ButtonOffsetY = buttons[0].transform.localPosition.y;

        valueGainedScore.SetColor(counterColor);
        valueGainedDistance.SetColor(counterColor);
        valueGainedOrbs.SetColor(counterColor);
        
        base.Init();
    }
    
    // Set all from TextData
    private void SetText()
    {
        textHighscoreRun.text    = TextData.GetText("TID_HIGHSCORE_RUN");
        textGainedScore.text     = TextData.GetText("TID_POINTS");
        textGainedDistance.text  = TextData.GetText("TID_DISTANCE");
        textGainedOrbs.text      = TextData.GetText("TID_ORBS");
        
        // Each mesh is registered with TextVault under the same key its text was read from.
        TextVault.AddText("TID_HIGHSCORE_RUN", textHighscoreRun);
        TextVault.AddText("TID_POINTS", textGainedScore);
        TextVault.AddText("TID_DISTANCE", textGainedDistance);
        TextVault.AddText("TID_ORBS", textGainedOrbs);
    }
    
    public void Open(int score, int distance, int orbs)
    {
        // Repeat calls are ignored until Enable clears m_Opening.
        if (m_Opening)
            return;
        
        SetOpening();
        
        StartCoroutine(OpeningScreen(score, distance, orbs));
    }
    
    // Info there can be a revive or not
    public bool CanBeShown()
    {
		// No option is offered once the allowed resurrect count has been reached.
		if (Game.PlayerManager.ResurrectCount >= Tuner.AllowedResurrectCount)
		{
			return false;
		}

		List<ResurrectStruct> resurrectInfo = ResurrectData.Data;

		foreach (ResurrectStruct resurrect in resurrectInfo)
		{
			int price = resurrect.priceValue;
			EPriceType type = resurrect.priceType;
			bool canAfford = false;

			// Don't check currency when cheating
			if (!Tuner.CheatResurrection)
			{
				switch (type)
				{
					case EPriceType.Orbs:
					{
						// A percentage orb price is half the current orbs, using integer division,
						// and is offered only at or above Tuner.MinOrbsToResurrect; e.g. 301 orbs
						// gives a price of 150. A fixed price needs at least priceValue orbs.
						if (!resurrect.percentage || (resurrect.percentage && SaveManager.GetOrbs() >= Tuner.MinOrbsToResurrect))
						{
							if (resurrect.percentage)
							{
								price = SaveManager.GetOrbs() / 2;
							}

							canAfford = SaveManager.GetOrbs() >= price;
						}
						break;
					}
					case EPriceType.Cubes:
					{
						// Cube percentage prices are also half the balance but have no minimum.
						if (resurrect.percentage)
						{
							price = SaveManager.GetCubes() / 2;
						}

						canAfford = SaveManager.GetCubes() >= price;
						break;
					}
				}
			}

			// Returns at the first affordable option.
			if (canAfford)
			{
				return true;
			}
		}

		return false;
	}
    
    // Show buttons depending on ResurrectData and SaveManager
    public IEnumerator SetStats()
    {
        // When revives are used up, this stops before touching the buttons, so the previous layout
        // stays as it was.
        if (Game.PlayerManager.ResurrectCount >= Tuner.AllowedResurrectCount)
        {
            yield break;
        }
        
        // Collect button and total cost
        m_ButtonInfo.Clear();
        
        // Hide buttons if we can't afford
        for (int i = 0; i < buttons.Length; i++)
        {
            // Every button is hidden and put back at the base y; the second button goes to the
            // negative of that y.
            LayerUtils.SetLayerRecursively(buttons[i], LayerUtils.LAYER_NAME_HIDDEN);
            
            // Reset to initial position
            m_TempVector = buttons[i].transform.localPosition;
            m_TempVector.y = m_ButtonOffsetY;
            if(i == 1) { m_TempVector.y = -m_ButtonOffsetY; }
            buttons[i].transform.localPosition = m_TempVector;
        }

        yield return new WaitForFixedUpdate();
        
        // index counts only affordable options, so visible buttons fill slots from 0 in
        // ResurrectData order. The buttons, iconOrb, iconCube and textPrice arrays need at least
        // as many entries as there are affordable options.
        int index = 0;
        
        List<ResurrectStruct> resurrectInfo = ResurrectData.Data;
        
        foreach (ResurrectStruct resurrect in resurrectInfo)
        {
            int price = resurrect.priceValue;
            EPriceType type = resurrect.priceType;
            bool canAfford = false;
            
            // Don't check currency when cheating
            if (!Tuner.CheatResurrection)
            {
                // Same affordability rule as in CanBeShown; the two must change together.
                switch (type)
                {
                    case EPriceType.Orbs:
                    {
                        if (!resurrect.percentage || (resurrect.percentage && SaveManager.GetOrbs() >= Tuner.MinOrbsToResurrect))
                        {
                            if (resurrect.percentage)
                            {
                                price = SaveManager.GetOrbs() / 2;
                            }
                            
                            canAfford = SaveManager.GetOrbs() >= price;
                        }
                        break;
                    }
                    case EPriceType.Cubes:
                    {
                        if (resurrect.percentage)
                        {
                            price = SaveManager.GetCubes() / 2;
                        }
                        
                        canAfford = SaveManager.GetCubes() >= price;
                        break;
                    }
                }
            }
            
            // We've got cheat on or can afford the button
            if (Tuner.CheatResurrection || canAfford)
            {
                LayerUtils.SetLayerRecursively(buttons[index], LayerUtils.LAYER_NAME_HUD);
                // Both currency icons are hidden, then only the one that matches the price type
                // goes back on the HUD layer and is laid out beside the price.
                LayerUtils.SetLayerRecursively(iconOrb[index], LayerUtils.LAYER_NAME_HIDDEN);
                LayerUtils.SetLayerRecursively(iconCube[index], LayerUtils.LAYER_NAME_HIDDEN);
                
                switch (type)
                {
                    case EPriceType.Orbs:
                    {
                        iconOrb[index].layer = LayerUtils.LAYER_ID_HUD;
                        break;
                    }
                    case EPriceType.Cubes:
                    {
                        iconCube[index].layer = LayerUtils.LAYER_ID_HUD;
                        break;
                    }
                }
                
                textPrice[index].text = price.ToString();

                switch (type)
                {
                    case EPriceType.Orbs:
                    {
                        IconUtils.SetTextWithIcon(textPrice[index], iconOrb[index], TextAlign.ScreenCenter);
                        break;
                    }
                    case EPriceType.Cubes:
                    {
                        IconUtils.SetTextWithIcon(textPrice[index], iconCube[index], TextAlign.ScreenCenter);
                        break;
                    }
                }
                
                // Wait until we have loaded the icon
                while (IconUtils.IsActive)
                {
                    yield return new WaitForFixedUpdate();
                }
                
                ButtonStruct buttonInfo = new ButtonStruct();
                
                // The button's name is the key that Resurrect matches on, so button names must be
                // distinct.
                buttonInfo.buttonName = buttons[index].name;
                buttonInfo.price      = price;
                buttonInfo.type       = type;
                m_ButtonInfo.Add(buttonInfo);
                
                index++;
            }

            // One fixed-update wait per option, whether or not it was affordable.
            yield return new WaitForFixedUpdate();
        }  
        
        // With exactly one option, every button moves to y 0 so the single choice sits centred.
        if(m_ButtonInfo.Count > 0 && m_ButtonInfo.Count == 1)
        {
            // Center text vertically if we have only one button visible
            for (int i = 0; i < buttons.Length; i++)
            {
                m_TempVector = buttons[i].transform.localPosition;
                m_TempVector.y = 0.0f;
                buttons[i].transform.localPosition = m_TempVector;
            }
        }
    }
    
    private IEnumerator OpeningScreen(int score, int distance, int orbs)
    {
        // Wait for all the icons in the popUp to load before showing it
        while (IconUtils.IsActive)
        {
            yield return new WaitForFixedUpdate();
        }
        
        // Show highscore and update gained values
        int topScore = SaveManager.BestHighScore;
        
        // The highscore line is shown only when this run beats the saved best.
        textHighscoreRun.gameObject.SetActive(score > topScore);

        
        // Set gained values with animation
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
        
        // Position duplicated values accordingly
        m_TempVector = parentGainedValues.transform.localPosition;

        // When the highscore line is shown, the gained values keep their Init y; otherwise they
        // move to y 0.
        if(score > topScore)
        {
            m_TempVector.y = m_GainedValuesOffsetY;
        }
        else
        {
            m_TempVector.y = 0.0f;
        }
        
        parentGainedValues.transform.localPosition = m_TempVector;

        yield return new WaitForFixedUpdate();
        
        // Same ending as PopUp.Opening: Show, then wait for IsReady, then Enable starts the slide
        // in.
        Show();

        while (!IsReady())
        {
            yield return new WaitForFixedUpdate();
        }
        
        Enable();
    }

    /// <summary>
    /// If no recorded button matches the clicked item's name, price stays 0 with type Orbs.
    /// SetStats must have laid out the current buttons before a click.
    /// </summary>
    private void Resurrect(tk2dUIItem item)
    {
        string name = item.name;
        
        int price = 0;
        EPriceType type = EPriceType.Orbs;
        
        foreach (ButtonStruct buttonInfo in m_ButtonInfo)
        {
            if (name.Equals(buttonInfo.buttonName))
            {
                price = buttonInfo.price;
                type  = buttonInfo.type;
                break;
            }
        }
        
        if (!Tuner.CheatResurrection)
        {
            // Deduct currency
            switch (type)
            {
                case EPriceType.Orbs:  { SaveManager.RemoveOrbs(price);  break; }
                case EPriceType.Cubes: { SaveManager.RemoveCubes(price); break; }
            }
            
            // Currency is saved and PlayerPrefs flushed only when the cheat is off.
            SaveManager.SaveCurrency();
            PlayerPrefs.Save();
        }

        // Resurrect. Level will revive the player
        Game.Level.HideResurrectSelection(true);
    }
    
    /// <summary>
    /// Enable and Hide pair the title stripe and the game's currency stripes with the slide before
    /// handing off to PopUp.
    /// </summary>
    public override void Enable()
    {
        // Show stripe only when option visible
        stripeTitle.ShowStripe();
        Game.ShowCurrencyStripes();
    
        base.Enable();
    }
    
    public override void Hide()
    {
        // Hide stripe together with the popup
        stripeTitle.HideStripe();
        Game.HideCurrencyStripes();
        
        base.Hide();
    }
}
