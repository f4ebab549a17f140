/*
 * Describes a store item and applies what it grants. CanPurchase checks that lives are not already
 * full for life items, then checks whether the price can be paid. Purchase hands off to a payment
 * method when any are listed; otherwise it deducts cubes or orbs itself and calls ReceiveGoods
 * right away. ReceiveGoods adds Value to the matching currency or to lives in SaveManager, saves,
 * mirrors the change on the menu hub if one is set, and finally saves PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Premium
{
    public EPremiumType ItemType;
    public EPriceType PriceType;
    public int Value;
    public int Price;
    public string PriceString;
    public string PriceSprite;

    /// <summary>
    /// When this list is non-empty, Purchase routes payment through the given method or the first
    /// one, and does not call ReceiveGoods itself.
    /// </summary>
    public List<PaymentMethod> PaymentMethods = new List<PaymentMethod>();

    [SerializeField] MenuHub menuHub;
    public MenuHub MenuHub { set { menuHub = value; } }

    public bool CanPurchase()
    {
        // Life items are refused at full lives whatever the price type, so an IAP life item is
        // refused too.
        if (ItemType == EPremiumType.ExtraLife || ItemType == EPremiumType.FullLives)
        {
            if (SaveManager.PlayerLives >= SaveManager.PlayerLivesMax)
                return false;
        }

        // IAP needs no balance check here.
        if (PriceType == EPriceType.IAP)
            return true;

        // Example: a price of 50 with 50 cubes saved passes, while 49 cubes fails.
        if (PriceType == EPriceType.Cubes && SaveManager.GetCubes() >= Price)
            return true;

        if (PriceType == EPriceType.Orbs && SaveManager.GetOrbs() >= Price)
            return true;

        return false;
    }
    
    //////////////////////////////////////////////////////////////////////////////
    /// Perform the payment and call ReceiveGoods
    /// 
    public void Purchase(PaymentMethod method = null)
    {
        // Check if there are payment providers
        if (PaymentMethods.Count > 0)
        {
            if( method == null )
                method = PaymentMethods[0];
            
            if( Tuner.OutputPurchase )
                Debug.Log(this.GetType().Name + " purchase with payment method (IAP): " + method.ProviderId + " " + method.ProductId);

            method.DoPayment();
        }
        else
        {
            // No balance check happens here; CanPurchase holds that test. A price type other than
            // Cubes or Orbs deducts nothing, but the goods are still granted below.
            switch (PriceType)
            {
                case EPriceType.Cubes:
                {   
                    SaveManager.RemoveCubes(Price);
			
				    if(menuHub != null)
					    menuHub.RemoveCubes(Price);
                    
                    break;
                }
                case EPriceType.Orbs:
                {
                    SaveManager.RemoveOrbs(Price);

				    if(menuHub != null)
					    menuHub.RemoveOrbs(Price);

                    break;
                }
            }
            
            ReceiveGoods();
        }
    }

    //////////////////////////////////////////////////////////////////////////////
    /// Add the corresponding value on the corresponding currency
    /// 
    public void ReceiveGoods()
    {
        switch (ItemType)
        {
            case EPremiumType.Cubes:
            {
                SaveManager.AddCubes(Value);
                SaveManager.SaveCurrency();

                // The cube gain is shown on the menu hub when one is set; otherwise it goes to the
                // game-over popup if a Game instance exists.
                if (menuHub != null)
                {
                    menuHub.AddCubes(Value);
                    menuHub.SoundManager.PlayCashRegister();
                }
                else if (Game.Instance != null)
                {
                    Game.PopUpManager.GameOver.AddCubes(Value);
                    Game.SoundManager.PlayCashRegister();
                }
           
                break;
            }
            case EPremiumType.Orbs:
            {
                SaveManager.AddOrbs(Value);
                SaveManager.SaveCurrency();

                if (menuHub != null)
                    menuHub.AddOrbs(Value);

                break;
            }
            case EPremiumType.ExtraLife:
            {
                SaveManager.GainLife();
                LifeTimeUpdater.ResetTimer();
                SaveManager.SaveCurrency();

                if (menuHub != null)
                    menuHub.AddLives(1);

                break;
            }
            case EPremiumType.FullLives:
            {
                // Taken before RefillAllLives changes the saved count. Example: 2 of 5 lives gives
                // 3 for the hub display.
                int ammount = SaveManager.PlayerLivesMax - SaveManager.PlayerLives;
                SaveManager.RefillAllLives();
                LifeTimeUpdater.ResetTimer();
                SaveManager.SaveCurrency();
                
                if (menuHub != null)
                    menuHub.AddLives(ammount);

                break;
            }
        }

        // Save the player preferences
        PlayerPrefs.Save();
    }
}
