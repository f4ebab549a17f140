/*
 * Gives other code access to the text and stripe prefabs and the screen positions set in the
 * Inspector, through a persistent singleton and static members, so callers need no reference of
 * their own. Every static member reads through Instance, so an instance must exist before any of
 * them is used. GetPosition maps each ETextStripePosition value to its serialized Vector2.
 */
using UnityEngine;

/////////////////////////////////////////////////////
/// Set of helper functions for getting to the assets related to the
/// stripes and the texts
/////////////////////////////////////////////////////
public class TextStripeHelper : MonoBehaviourSingletonPersistent<TextStripeHelper>
{
    /// <summary>
    /// Prefabs for normal and large text. Both are null until assigned in the Inspector.
    /// </summary>
    [SerializeField] private GameObject textMeshPrefab = null;
    [SerializeField] private GameObject textLargeMeshPrefab = null;

    /// <summary>
    /// Each stripe prefab is returned unchanged by the static property with the matching name.
    /// </summary>
    [SerializeField] private GameObject stripeBluePrefab = null;

    [SerializeField] private GameObject stripeWhitePrefab = null;

    [SerializeField] private GameObject stripeHalfBluePrefab = null;
    
    [SerializeField] private GameObject stripeSolidBluePrefab = null;
    
    [SerializeField] private GameObject stripeEmptyPrefab = null;

    /// <summary>
    /// Positions for ScreenTop1 to ScreenTop3. Each Vector2 stays zero unless set in the Inspector.
    /// </summary>
    [SerializeField] private Vector2 positionScreenTop1;
    [SerializeField] private Vector2 positionScreenTop2;
    [SerializeField] private Vector2 positionScreenTop3;
    
    /// <summary>
    /// Positions for the Top, Center and Bottom values of the enum.
    /// </summary>
    [SerializeField] private Vector2 positionTop;
    [SerializeField] private Vector2 positionCenter;
    [SerializeField] private Vector2 positionBottom;
    
    /// <summary>
    /// ScreenBottom1, plus center, left and right variants of ScreenBottom2.
    /// </summary>
    [SerializeField] private Vector2 positionScreenBottom1;
    [SerializeField] private Vector2 positionScreenBottom2Center;
    [SerializeField] private Vector2 positionScreenBottom2Left;
    [SerializeField] private Vector2 positionScreenBottom2Right;

    /// <summary>
    /// Positions for MissionStripe1 to MissionStripe3.
    /// </summary>
    [SerializeField] private Vector2 positionMissionStripe1;
    [SerializeField] private Vector2 positionMissionStripe2;
    [SerializeField] private Vector2 positionMissionStripe3;

    /// <summary>
    /// Each final orbs entry has a title position and a counter position, for the total and for the
    /// collected count.
    /// </summary>
    [SerializeField] private Vector2 positionFinalOrbsTotalTitle;
    [SerializeField] private Vector2 positionFinalOrbsTotalCounter;

    [SerializeField] private Vector2 positionFinalOrbsCollectedTitle;
    [SerializeField] private Vector2 positionFinalOrbsCollectedCounter;

    [SerializeField] private Vector2 positionMaxLives;
    
    /// <summary>
    /// Each static accessor reads Instance on every call and returns whatever the Inspector
    /// assigned, which can be null.
    /// </summary>
    public static GameObject TextMeshPrefab { get { return Instance.textMeshPrefab; } }
    public static GameObject TextLargeMeshPrefab { get { return Instance.textLargeMeshPrefab; } }

    public static GameObject StripeBluePrefab { get { return Instance.stripeBluePrefab; } }
    
    public static GameObject StripeWhitePrefab { get { return Instance.stripeWhitePrefab; } }

    public static GameObject StripeHalfBluePrefab { get { return Instance.stripeHalfBluePrefab; } }
    
    public static GameObject StripeSolidBluePrefab { get { return Instance.stripeSolidBluePrefab; } }
    
    public static GameObject StripeEmptyPrefab { get { return Instance.stripeEmptyPrefab; } }

    /// <summary>
    /// Any value not listed in the switch returns Vector2.zero. That result looks the same as a
    /// position deliberately set to the origin.
    /// </summary>
    public static Vector2 GetPosition(ETextStripePosition pos)
    {
        Vector2 vector = Vector2.zero;

        switch (pos)
        {
            case ETextStripePosition.ScreenTop1: vector = Instance.positionScreenTop1; break;
            case ETextStripePosition.ScreenTop2: vector = Instance.positionScreenTop2; break;
            case ETextStripePosition.ScreenTop3: vector = Instance.positionScreenTop3; break;
            case ETextStripePosition.Top: vector = Instance.positionTop; break;
            case ETextStripePosition.Center: vector = Instance.positionCenter; break;
            case ETextStripePosition.Bottom: vector = Instance.positionBottom; break;
            case ETextStripePosition.ScreenBottom1: vector = Instance.positionScreenBottom1; break;
            case ETextStripePosition.ScreenBottom2Center: vector = Instance.positionScreenBottom2Center; break;
            case ETextStripePosition.ScreenBottom2Left: vector = Instance.positionScreenBottom2Left; break;
            case ETextStripePosition.ScreenBottom2Right: vector = Instance.positionScreenBottom2Right; break;
            case ETextStripePosition.MissionStripe1: vector = Instance.positionMissionStripe1; break;
            case ETextStripePosition.MissionStripe2: vector = Instance.positionMissionStripe2; break;
            case ETextStripePosition.MissionStripe3: vector = Instance.positionMissionStripe3; break;
            case ETextStripePosition.FinalOrbsTotalTitle: vector = Instance.positionFinalOrbsTotalTitle; break;
            case ETextStripePosition.FinalOrbsTotalCounter: vector = Instance.positionFinalOrbsTotalCounter; break;
            case ETextStripePosition.FinalOrbsCollectedTitle: vector = Instance.positionFinalOrbsCollectedTitle; break;
            case ETextStripePosition.FinalOrbsCollectedCounter: vector = Instance.positionFinalOrbsCollectedCounter; break;
            case ETextStripePosition.MaxLives: vector = Instance.positionMaxLives; break;
        }

        return vector;
    }
}
