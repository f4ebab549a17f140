// Stand-in for UnityEngine's SendMessage family (the engine can't be had here): a method called by name on every script of an object.
namespace UnityEngine
{
  internal static class Messages
  {
    // Calls the method on every script of an active object, disabled ones too; true if one had it.
    static bool Deliver(GameObject go, string methodName, object value, bool hasValue)
    {
      if (!go.activeInHierarchy) return false;
      bool received = false;
      foreach (Component c in go.m_Components.ToArray())
      {
        if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
        int preferred = hasValue ? 1 : 0;
        foreach (int argCount in new[] { preferred, 1 - preferred })
          if (Lifecycle.FindMethod(mb.GetType(), methodName, argCount) != null)
          {
            Lifecycle.Call(mb, methodName, argCount == 1 ? new[] { value } : null);
            received = true;
            break;
          }
      }
      return received;
    }

    static void Missing(GameObject go, string methodName, bool received, SendMessageOptions options)
    {
      if (!received && options == SendMessageOptions.RequireReceiver)
        Debug.LogError("SendMessage " + methodName + " has no receiver! (" + go.name + ")");
    }

    internal static void Send(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
    {
      Missing(go, methodName, Deliver(go, methodName, value, hasValue), options);
    }
  }
}
