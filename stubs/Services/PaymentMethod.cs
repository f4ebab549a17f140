// Stand-in for the in-app billing provider's payment method (billing can't be had here): a payment always answers unpaid and grants nothing.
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
