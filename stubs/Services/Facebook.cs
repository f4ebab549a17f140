// Stand-in for the Facebook SDK (the service can't be had here, as on a machine with no network): never logged in.
namespace IFacebook
{
  // The SDK's session: no login ever succeeds here.
  internal static class FacebookSession
  {
    internal static bool LoggedIn;
  }
}

public static class FB
{
  public static bool IsLoggedIn
  {
    get { return IFacebook.FacebookSession.LoggedIn; }
  }

  public static void Logout()
  {
    IFacebook.FacebookSession.LoggedIn = false;
  }
}
