/*
 * Offers the level warps the player has unlocked and can pay for. CanAfford hides every button
 * slot, counts eligible warps from WarpData and fills slots with stage text, price and a price
 * icon. It records each shown warp in m_ButtonInfo, arranges up to three buttons vertically, and
 * returns whether any warp is offered. Warp, the button callback, finds the clicked button's entry
 * by name, charges its price and hands the level to Game.Level. With Tuner.CheatWarp set, every
 * warp is shown and nothing is charged.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelWarpPopUp : PopUp
{
    /// <summary>
    /// Vertical spacing between button slots: three buttons sit at +margin, 0 and -margin, and two
    /// sit at plus and minus half of it.
    /// </summary>
    private const float BUTTON_MARGIN = 31.94439f;
    
    /// <summary>
    /// Links a button slot to the warp it shows, so Warp can recover the level and price from the
    /// clicked button's name.
    /// </summary>
    private struct ButtonStruct
    {
        public int buttonIndex;
        public string buttonName;
        public int level;
        public int price;
        public EPriceType type;
    }
    
    [SerializeField]
    private TextStripe stripeTitle;
    [SerializeField]
    private GameObject[] buttons;
    [SerializeField]
    private tk2dTextMesh[] textLevel;
    [SerializeField]
    private tk2dTextMesh[] textPrice;
    [SerializeField]
    private GameObject[] iconOrb;
    [SerializeField]
    private GameObject[] iconCube;

    private List<ButtonStruct> m_ButtonInfo;
    
    public override void Init()
    {
        stripeTitle.Prepare();
        m_ButtonInfo = new List<ButtonStruct>();
        
        base.Init();
    }

    /// <summary>
    /// Must run before the popup is used, because Warp reads only the entries this call stores. It
    /// resets the list and hides every slot before deciding what to show.
    /// </summary>
    public bool CanAfford()
    {
        m_ButtonInfo.Clear();
        
        for(int i = 0; i < buttons.Length; i++)
        {
            LayerUtils.SetLayerRecursively(buttons[i], LayerUtils.LAYER_NAME_HIDDEN);
        }
        
        //Count warp availability
        List<WarpStruct> data = WarpData.Data;
        int count = 0;
        
        // This first pass only counts warps to choose the starting slot; the second pass applies
        // the same unlock and price tests.
        if(Tuner.CheatWarp)
        {
            count = data.Count;
        }
        else
        {
            foreach(WarpStruct warp in data)
            {
                int level = warp.level;
                
                if(SaveManager.BestStage >= level)
                {
                    int price = warp.priceValue;
                    EPriceType type = warp.priceType;
                    bool canAfford = false;
                    
                    switch(type)
                    {
                    case EPriceType.Orbs:
                        canAfford = SaveManager.GetOrbs() >= price;
                        break;
                        
                    case EPriceType.Cubes:
                        canAfford = SaveManager.GetCubes() >= price;
                        break;
                    }
                    
                    if(canAfford)
                    {
                        count++;
                    }
                }
            }
        }
        
        // Example: a single eligible warp goes into slot 1, while two or more fill slots from 0
        // upward.
        int index = 0;
        if(count == 1) //Activate second button if only on can be drawn
        {
           index = 1;
        }
        
        //Warp buttons index: 0 is centered
        //If there are more than 0, we have empty entries first as buttons is array with fixed positions
        foreach(WarpStruct warp in data)
        {
            int level = warp.level;
                
            // buttons, textLevel, textPrice, iconOrb and iconCube are parallel arrays indexed by
            // slot. Each needs an entry for every shown warp, plus one more when a lone warp
            // starts at slot 1.
            if(Tuner.CheatWarp || SaveManager.BestStage >= level)
            {
                int price = warp.priceValue;
                EPriceType type = warp.priceType;
                bool canAfford = false;

                if(!Tuner.CheatWarp)
                {
                    switch(type)
                    {
                    case EPriceType.Orbs:
                        canAfford = SaveManager.GetOrbs() >= price;
                        break;

                    case EPriceType.Cubes:
                        canAfford = SaveManager.GetCubes() >= price;
                        break;
                    }
                }
                
                if(Tuner.CheatWarp || canAfford)
                {
                    LayerUtils.SetLayerRecursively(buttons[index], LayerUtils.LAYER_NAME_HUD);
                
                    //Text elements
                    string warpLevel = TextData.GetText("TID_STAGE_LEVEL");
                    warpLevel = TextUtils.SetParameter(warpLevel, level.ToString());
                    textLevel[index].text = warpLevel;
                    textPrice[index].text = price.ToString();
                    
                    //Icons
                    LayerUtils.SetLayerRecursively(iconOrb[index], LayerUtils.LAYER_NAME_HIDDEN);
                    LayerUtils.SetLayerRecursively(iconCube[index], LayerUtils.LAYER_NAME_HIDDEN);
                    
                    // Both icons are hidden first. Then only the matching icon's own layer is set
                    // to HUD, not the layers of its children.
                    switch(type)
                    {
                    case EPriceType.Orbs:
                        iconOrb[index].layer = LayerUtils.LAYER_ID_HUD;
                        break;
                        
                    case EPriceType.Cubes:
                        iconCube[index].layer = LayerUtils.LAYER_ID_HUD;
                        break;
                    }
                    
                    ButtonStruct info = new ButtonStruct();
                    info.buttonIndex = index;
                    info.buttonName = buttons[index].name;
                    info.level = level;
                    info.price = price;
                    info.type = type;
                    
                    m_ButtonInfo.Add(info);
                    
                    ++index;
                }
            }
        }

        //Change position of buttons
        if(m_ButtonInfo.Count > 0)
        {
            if(m_ButtonInfo.Count == 1)
            {
                index = m_ButtonInfo[0].buttonIndex;
                m_TempVector = buttons[index].transform.localPosition;
                m_TempVector.y = 0.0f;
                buttons[index].transform.localPosition = m_TempVector;
            }
            else if(m_ButtonInfo.Count == 2)
            {
                float yOffset = 0.5f * BUTTON_MARGIN;
                
                index = m_ButtonInfo[0].buttonIndex;
                m_TempVector = buttons[index].transform.localPosition;
                m_TempVector.y = yOffset;
                buttons[index].transform.localPosition = m_TempVector;
                
                index = m_ButtonInfo[1].buttonIndex;
                m_TempVector = buttons[index].transform.localPosition;
                m_TempVector.y = -yOffset;
                buttons[index].transform.localPosition = m_TempVector;
            }
            else if(m_ButtonInfo.Count == 3)
            {
                index = m_ButtonInfo[0].buttonIndex;
                m_TempVector = buttons[index].transform.localPosition;
                m_TempVector.y = BUTTON_MARGIN;
                buttons[index].transform.localPosition = m_TempVector;
                
                index = m_ButtonInfo[1].buttonIndex;
                m_TempVector = buttons[index].transform.localPosition;
                m_TempVector.y = 0.0f;
                buttons[index].transform.localPosition = m_TempVector;
                
                index = m_ButtonInfo[2].buttonIndex;
                m_TempVector = buttons[index].transform.localPosition;
                m_TempVector.y = -BUTTON_MARGIN;
                buttons[index].transform.localPosition = m_TempVector;
            }

            return true;
        }

        return false;
    }

    //Used in Unity
    private void Warp(tk2dUIItem item)
    {
        string itemName = item.name;
        
        int level = 0;
        int price = 0;
        EPriceType type = EPriceType.Orbs;
        
        foreach(ButtonStruct info in m_ButtonInfo)
        {
            if(itemName.Equals(info.buttonName))
            {
                level = info.level;
                price = info.price;
                type = info.type;
                break;
            }
        }

        if(!Tuner.CheatWarp)
        {
            switch(type)
            {
            case EPriceType.Orbs:
                SaveManager.RemoveOrbs(price);
                break;

            case EPriceType.Cubes:
                SaveManager.RemoveCubes(price);
                break;
            }
        }

        Game.Level.HideLevelWarpSelection();
        Game.Level.SetWarp(level);
    }

    /// <summary>
    /// Title and currency stripes are shown with the popup and hidden again in Hide.
    /// </summary>
    public override void Enable()
    {
        stripeTitle.ShowStripe();
        Game.ShowCurrencyStripes();
        
        base.Enable();
    }

    public override void Hide()
    {
        stripeTitle.HideStripe();
        Game.HideCurrencyStripes();
        base.Hide();
    }
}
