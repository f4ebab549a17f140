// Stand-in for UnityEngine's MonoBehaviour (the engine can't be had here): the game's scripts, with coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
  public class MonoBehaviour : Behaviour
  {
    internal bool m_Awoken, m_EnableCalled, m_Started;

    public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
    public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
    public Coroutine StartCoroutine(string methodName, object value)
    {
      MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Lifecycle.FindMethod(GetType(), methodName, 1 - (value != null ? 1 : 0));
      if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
      object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
      return Scheduler.Start(this, (IEnumerator)m.Invoke(this, args), methodName);
    }
    public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.m_MethodName == methodName); }
  }
}
