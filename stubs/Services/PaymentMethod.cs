// Stand-in for the in-app billing provider's payment method (billing can't be had here): a payment always answers unpaid and grants nothing.
public class PaymentMethod
{
  // For tests only: a test's own call may set this to make DoPayment answer paid. The game never sets it.
  public static bool TestAnswersPaid;

  public string ProviderId;
  public string ProductId;

  // Whether the payment went through: never, unless a test has set TestAnswersPaid. Grants nothing either way.
  public bool DoPayment()
  {
    return TestAnswersPaid;
  }
}
