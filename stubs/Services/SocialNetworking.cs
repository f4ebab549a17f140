// Stand-in for the game's social layer over Facebook (the service can't be had here, as on a machine with no network): no user, no friends, logging in fails and leaves the player logged out.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Compiled with the game (src/Program.csproj): like the real client, it is the game's own persistent singleton,
// whose Instance is set in Awake; the boot scene holds it.
public class SocialNetworking : MonoBehaviourSingletonPersistent<SocialNetworking>
{
  public FacebookUser facebookMe;
  public Dictionary<string, FacebookUser> facebookFriends = new Dictionary<string, FacebookUser>();

  public class FacebookUser
  {
    public string id;
    public string name;
    public Texture2D profileImage;
  }

  public static bool IsFacebookSupported()
  {
    return true;
  }

  public static bool IsFacebookLoggedIn()
  {
    return FB.IsLoggedIn;
  }

  // Nothing can be posted: not logged in, no network.
  public static void PostToFacebookFeed(string message)
  {
  }

  public void Init()
  {
  }

  // The login fails at once; as the social layer did when a login attempt ended, it tells the
  // objects waiting for it (the game's StopLoggingIn handlers) by message.
  public void FacebookLoginButton()
  {
    List<GameObject> waiting = new List<GameObject>();
    foreach (Object found in FindObjectsOfType(typeof(MonoBehaviour)))
    {
      MonoBehaviour behaviour = (MonoBehaviour)found;
      MethodInfo handler = behaviour.GetType().GetMethod("StopLoggingIn", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (handler != null && !waiting.Contains(behaviour.gameObject))
      {
        waiting.Add(behaviour.gameObject);
      }
    }
    foreach (GameObject obj in waiting)
    {
      obj.SendMessage("StopLoggingIn", SendMessageOptions.DontRequireReceiver);
    }
  }
}

public class FriendWithScore
{
  public SocialNetworking.FacebookUser friend;
  public int score;
  public int position;
}
