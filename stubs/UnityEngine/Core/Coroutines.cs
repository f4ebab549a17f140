// Stand-in for UnityEngine's coroutines (the engine can't be had here): yield instructions and the scheduler that resumes them in the frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class YieldInstruction { }

  public sealed class WaitForSeconds : YieldInstruction
  {
    internal float m_Seconds;
    public WaitForSeconds(float seconds) { m_Seconds = seconds; }
  }

  public sealed class WaitForFixedUpdate : YieldInstruction { }
  public sealed class WaitForEndOfFrame : YieldInstruction { }

  // A yield that holds its coroutine while keepWaiting is true.
  public abstract class CustomYieldInstruction : IEnumerator
  {
    public abstract bool keepWaiting { get; }
    public object Current { get { return null; } }
    public bool MoveNext() { return keepWaiting; }
    public void Reset() { }
  }

  public class AsyncOperation : YieldInstruction
  {
    public bool isDone { get; internal set; }
    public float progress { get; internal set; }
    public bool allowSceneActivation { get; set; } = true;
  }

  public sealed class Coroutine : YieldInstruction
  {
    internal enum Wait { None, Frame, Seconds, Fixed, EndOfFrame, Other, Async }

    internal MonoBehaviour m_Owner;
    internal string m_MethodName;
    internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
    internal bool m_Done;
    internal Wait m_Wait;
    internal int m_YieldFrame, m_YieldFixedStep;
    internal float m_ResumeTime;
    internal AsyncOperation m_Operation;
    internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
  }

  internal static class Scheduler
  {
    static readonly List<Coroutine> s_Running = new List<Coroutine>();

    // Runs the routine at once to its first yield.
    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
    {
      if (routine == null) return null;
      if (!owner.m_GameObject.activeInHierarchy)
      {
        Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
        return null;
      }
      var co = new Coroutine { m_Owner = owner, m_MethodName = methodName };
      co.m_Stack.Push(routine);
      s_Running.Add(co);
      Step(co);
      return co;
    }

    internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
    {
      foreach (Coroutine co in s_Running.ToArray())
        if (co.m_Owner == (object)owner && which(co)) { co.m_Done = true; s_Running.Remove(co); }
    }

    internal static void Clear() { s_Running.Clear(); }

    // Resumes the routine until it yields something to wait for or ends.
    static void Step(Coroutine co)
    {
      co.m_Wait = Coroutine.Wait.None;
      while (!co.m_Done)
      {
        IEnumerator top = co.m_Stack.Peek();
        bool more;
        try { more = top.MoveNext(); }
        catch (Exception e) { Debug.LogException(e); Finish(co); return; }
        if (co.m_Done) return;
        if (!more)
        {
          co.m_Stack.Pop();
          if (co.m_Stack.Count == 0) { Finish(co); return; }
          continue;
        }
        object y = top.Current;
        co.m_YieldFrame = Time.frameCount;
        co.m_YieldFixedStep = Time.s_FixedStepCount;
        switch (y)
        {
          case WaitForSeconds w: co.m_Wait = Coroutine.Wait.Seconds; co.m_ResumeTime = Time.time + w.m_Seconds; return;
          case WaitForFixedUpdate _: co.m_Wait = Coroutine.Wait.Fixed; return;
          case WaitForEndOfFrame _: co.m_Wait = Coroutine.Wait.EndOfFrame; return;
          case AsyncOperation op: co.m_Wait = Coroutine.Wait.Async; co.m_Operation = op; return;
          case Coroutine other:
            if (other.m_Done) continue;
            co.m_Wait = Coroutine.Wait.Other;
            other.m_Waiters.Add(co);
            return;
          case IEnumerator nested: co.m_Stack.Push(nested); continue;
          default: co.m_Wait = Coroutine.Wait.Frame; return;
        }
      }
    }

    static void Finish(Coroutine co)
    {
      co.m_Done = true;
      s_Running.Remove(co);
      foreach (Coroutine waiter in co.m_Waiters)
        if (!waiter.m_Done && waiter.m_Wait == Coroutine.Wait.Other) Step(waiter);
    }

    // The routines waiting for this point of the frame go on (those that yielded at it earlier in the same phase wait for the next).
    internal static void ResumeFixed() { Resume(co => co.m_Wait == Coroutine.Wait.Fixed && co.m_YieldFixedStep < Time.s_FixedStepCount); }
    internal static void ResumeUpdate()
    {
      Resume(co => co.m_YieldFrame < Time.frameCount &&
        (co.m_Wait == Coroutine.Wait.Frame ||
         co.m_Wait == Coroutine.Wait.Seconds && Time.time >= co.m_ResumeTime ||
         co.m_Wait == Coroutine.Wait.Async && co.m_Operation.isDone));
    }
    internal static void ResumeEndOfFrame() { Resume(co => co.m_Wait == Coroutine.Wait.EndOfFrame); }

    static void Resume(Predicate<Coroutine> due)
    {
      foreach (Coroutine co in s_Running.ToArray())
        if (!co.m_Done && due(co)) Step(co);
    }
  }
}
