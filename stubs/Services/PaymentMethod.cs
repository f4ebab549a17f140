// Stand-in for the in-app billing provider and its app store (billing can't be had here): the store's products, the cube
// packs, handed to the game at the start; a payment always answers unpaid and grants nothing.
using System.Collections.Generic;
using UnityEngine;

// Compiled with the game (src/Program.csproj), since it hands the game its own Premium items; the boot scene holds it.
public class BillingStore : MonoBehaviour
{
  // The store's products: product id, the cubes it gives, its price as the store shows it.
  static readonly (string productId, int cubes, string price)[] s_Products =
  {
    ("cubes_10", 10, "$0.99"),
    ("cubes_30", 30, "$2.99"),
    ("cubes_100", 100, "$7.99"),
  };

  // At the start the store answers with its products: the cube packs the shop sells, each paid through its own payment method.
  void Start()
  {
    var packs = new List<Premium>();
    foreach (var product in s_Products)
    {
      var pack = new Premium { ItemType = EPremiumType.Cubes, PriceType = EPriceType.IAP, Value = product.cubes, PriceString = product.price };
      pack.PaymentMethods.Add(new PaymentMethod { ProviderId = "store", ProductId = product.productId });
      packs.Add(pack);
    }
    PremiumData.CubePremiums = packs;
  }
}

public class PaymentMethod
{
  public string ProviderId;
  public string ProductId;

  // Whether the payment went through: never. Grants nothing either way.
  public bool DoPayment()
  {
    return false;
  }
}
