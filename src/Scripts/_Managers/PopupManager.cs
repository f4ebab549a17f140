/*
 * Keeps one inspector-filled array of popups and finds popups in it by their EPopupType, so
 * callers never hold direct references to individual popup objects. Typed accessors, queries and
 * commands all scan the array in order and act on the first match, or on every match for the "any"
 * style checks. Start calls Init on each entry once, and Show is a coroutine that drives a popup
 * through opening, showing, waiting until ready and enabling. State such as Visible, IsOpening and
 * IsOpen lives on each popup, and this class only aggregates it.
 */
using UnityEngine;
using System.Collections;

public class PopupManager : MonoBehaviour
{
    /// <summary>
    /// Order matters: every lookup returns or acts on the first entry of a matching type, so with
    /// duplicate types the earlier one wins.
    /// </summary>
    [SerializeField] PopUp[] popups = null;

    /// <summary>
    /// Each typed accessor scans linearly and casts the first entry of its type to the matching
    /// subclass, returning null when the array has no entry of that type.
    /// </summary>
    public DailyRewardPopUp DailyReward
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.DailyReward)
                    return (DailyRewardPopUp)popups[i];

            return null;
        }
    }

    public InfoPopUp Info
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.Info)
                    return (InfoPopUp)popups[i];

            return null;
        }
    }

    public PerkInfoPopUp PerkInfo
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.PerkInfo)
                    return (PerkInfoPopUp)popups[i];

            return null;
        }
    }

    /// <summary>
    /// Unlike the other accessors, this one skips visible entries. With two Shop entries where the
    /// first is already shown, it returns the second, and it returns null when every Shop entry is
    /// visible.
    /// </summary>
    public ShopPopUp Shop
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.Shop && !popups[i].Visible)
                    return (ShopPopUp)popups[i];

            return null;
        }
    }

    public BuyPremiumPopUp BuyPremium
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.BuyPremium)
                    return (BuyPremiumPopUp)popups[i];

            return null;
        }
    }

    public BuyConsumablePopUp BuyConsumable
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.BuyConsumable)
                    return (BuyConsumablePopUp)popups[i];

            return null;
        }
    }

    public BuyShipPopUp BuyShip
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.BuyShip)
                    return (BuyShipPopUp)popups[i];

            return null;
        }
    }

    public BuyConfirmationPopUp BuyConfirmation
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.BuyConfirmation)
                    return (BuyConfirmationPopUp)popups[i];

            return null;
        }
    }

    public NewRecordPopUp NewRecord
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.NewRecord)
                    return (NewRecordPopUp)popups[i];

            return null;
        }
    }

    public NewRecordPostPopUp NewRecordPost
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.NewRecordPost)
                    return (NewRecordPostPopUp)popups[i];

            return null;
        }
    }

    public LevelupPopUp LevelUp
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.LevelUp)
                    return (LevelupPopUp)popups[i];

            return null;
        }
    }

    public GameOverPopUp GameOver
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.GameOver)
                    return (GameOverPopUp)popups[i];

            return null;
        }
    }

    public RankingPopUp RankingDetails
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.RankingDetails)
                    return (RankingPopUp)popups[i];

            return null;
        }
    }

    public PerkUpgradePopUp PerkUpgrade
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.PerkUpgrade)
                    return (PerkUpgradePopUp)popups[i];

            return null;
        }
    }

    public LevelWarpPopUp LevelWarp
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.LevelWarp)
                    return (LevelWarpPopUp)popups[i];

            return null;
        }
    }

    public ResurrectPopUp Resurrect
    {
        get
        {
            for (int i = 0; i < popups.Length; i++)
                if (popups[i].Type == EPopupType.Resurrect)
                    return (ResurrectPopUp)popups[i];

            return null;
        }
    }

    /// <summary>
    /// Entries that are null are skipped here, so an empty inspector slot does not stop the other
    /// popups from initialising.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i] != null)
                popups[i].Init();
    }

    public bool IsOpening()
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].IsOpening)
                return true;

        return false;
    }

    /// <summary>
    /// The flag latches: once a popup of this type reports opening, later entries of the same type
    /// are not consulted. The result is therefore true if any entry of the type is opening.
    /// </summary>
    public bool IsOpening(EPopupType type)
    {
        bool isOpening = false;
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Type == type && !isOpening)
                isOpening = popups[i].IsOpening;

        return isOpening;
    }

    /// <summary>
    /// Must be driven as a coroutine, for example through StartCoroutine, or none of the steps run.
    /// If every entry of this type is already visible it ends without doing anything.
    /// </summary>
    public IEnumerator Show(EPopupType type)
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Type == type)
            {
                // A visible entry is skipped rather than ending the loop, so a second hidden entry
                // of the same type can still be shown.
                if (popups[i].Visible)
                    continue;

                // Marking the popup as opening one fixed step before Show lets IsOpening report it
                // immediately, while the showing itself begins on the next physics step.
                popups[i].SetOpening();

                yield return new WaitForFixedUpdate();

                popups[i].Show();

                // Polls once per fixed update until the popup reports ready; Enable runs only
                // after that, so the popup takes no input while it is still transitioning in.
                while (!popups[i].IsReady())
                    yield return new WaitForFixedUpdate();

                popups[i].Enable();

                // Only the first hidden entry of the type is shown per call.
                break;
            }
    }

    public void HideAll()
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Visible)
                popups[i].Hide();
    }

    /// <summary>
    /// Acts on the first entry of the type even if it is not visible, and leaves any later entries
    /// alone.
    /// </summary>
    public void Hide(EPopupType type)
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Type == type)
            {
                popups[i].Hide();

                break;
            }
    }

    public void ForceClose(EPopupType type)
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Type == type)
            {
                popups[i].ForceClose();

                break;
            }
    }

    public bool Visible()
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Visible)
                return true;

        return false;
    }

    /// <summary>
    /// Reports only the first entry of the type, so a visible second entry is not seen; returns
    /// false when the type is absent.
    /// </summary>
    public bool Visible(EPopupType type)
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Type == type)
                return popups[i].Visible;

        return false;
    }

    public int VisibleCount()
    {
        int count = 0;

        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Visible)
                count++;

        return count;
    }

    public bool IsOpen()
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].IsOpen)
                return true;

        return false;
    }

    /// <summary>
    /// Sends Back to every popup that is open, then returns false whatever happened.
    /// </summary>
    public bool CloseAll()
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].IsOpen)
                popups[i].Back();

        return false;
    }

    /// <summary>
    /// False both when the first entry of the type is in another state and when no entry of that
    /// type exists.
    /// </summary>
    public bool Hidden(EPopupType type)
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Type == type)
                return popups[i].State == EPopUpState.Hidden;

        return false;
    }

    /// <summary>
    /// Checks every Shop entry and returns true as soon as one reports a forced premium item.
    /// </summary>
    public bool CheckForcedPremiumItem()
    {
        for (int i = 0; i < popups.Length; i++)
            if (popups[i].Type == EPopupType.Shop)
            {
                ShopPopUp shop = (ShopPopUp)popups[i];

                if (shop.CheckForcedPremiumItem())
                    return true;
            }

        return false;
    }
}
