// Stand-in for UnityEngine's legacy Animation (the engine can't be had here): named states; Play of a name makes it the one playing, nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Animation : Behaviour, IEnumerable
  {
    private List<AnimationState> m_States = new List<AnimationState>();

    public WrapMode wrapMode { get; set; }

    // The state of that name (made when first asked for, as a clip of that name would have it).
    public AnimationState this[string name]
    {
      get
      {
        foreach (AnimationState state in m_States) if (state.name == name) return state;
        AnimationState added = new AnimationState(name);
        m_States.Add(added);
        return added;
      }
    }

    // Plays the first (default) state, if there is one.
    public bool Play()
    {
      if (m_States.Count == 0) return false;
      return Play(m_States[0].name);
    }

    public bool Play(string animation)
    {
      AnimationState playing = this[animation];
      foreach (AnimationState state in m_States) state.enabled = false;
      playing.enabled = true;
      playing.time = 0f;
      return true;
    }

    public void CrossFade(string animation, float fadeLength) { Play(animation); }

    public bool IsPlaying(string name)
    {
      foreach (AnimationState state in m_States) if (state.name == name) return state.enabled;
      return false;
    }

    public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }
  }
}
