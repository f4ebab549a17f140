// Stand-in for UnityEngine's ParticleSystem (the engine can't be had here): no particles are made; the play state, its clock (Time.time) and the legacy start* settings kept and readable.
using System.Collections.Generic;

namespace UnityEngine
{
  public class ParticleSystem : Component
  {
    public struct Particle
    {
      public Vector3 velocity { get; set; }
      public float size { get; set; }
      public Color color { get; set; }
    }

    private enum State { Stopped, Playing, Paused }

    private State m_State = State.Stopped;
    private float m_StartTime;
    private float m_PausedElapsed;

    public bool loop { get; set; } = true;
    public float duration { get; set; } = 5f;
    public float startLifetime { get; set; } = 5f;
    public float startSpeed { get; set; } = 5f;
    public float startSize { get; set; } = 1f;
    public Color startColor { get; set; } = Color.white;
    public float emissionRate { get; set; } = 10f;
    public uint randomSeed { get; set; }

    // Seconds since Play (Simulate moves it too); a system that doesn't loop is done after its duration and its particles' lifetime.
    private float elapsed { get { return m_State == State.Playing ? Time.time - m_StartTime : m_PausedElapsed; } }
    private bool finished { get { return !loop && elapsed >= duration + startLifetime; } }

    public bool isPlaying { get { return m_State == State.Playing && !finished; } }
    public bool isPaused { get { return m_State == State.Paused; } }
    public bool isStopped { get { return !isPlaying && !isPaused; } }
    public int particleCount { get { return 0; } }

    public bool IsAlive() { return isPlaying || (isPaused && !finished); }

    // This one, and with children those under it too.
    private List<ParticleSystem> Systems(bool withChildren)
    {
      List<ParticleSystem> systems = new List<ParticleSystem> { this };
      if (withChildren)
      {
        foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true)) if (child != this) systems.Add(child);
      }
      return systems;
    }

    // With its children, as Unity does by default.
    public void Play()
    {
      foreach (ParticleSystem system in Systems(true))
      {
        if (system.m_State == State.Paused) system.m_StartTime = Time.time - system.m_PausedElapsed;
        else if (system.m_State == State.Stopped || system.finished) system.m_StartTime = Time.time;
        system.m_State = State.Playing;
      }
    }

    // With its children, as Unity does by default.
    public void Stop()
    {
      foreach (ParticleSystem system in Systems(true))
      {
        system.m_State = State.Stopped;
        system.m_PausedElapsed = 0f;
      }
    }

    // With its children, as Unity does by default.
    public void Pause()
    {
      foreach (ParticleSystem system in Systems(true))
      {
        if (system.m_State != State.Playing) continue;
        system.m_PausedElapsed = system.elapsed;
        system.m_State = State.Paused;
      }
    }

    // Moves the clock on by t seconds (from 0 when restart) and leaves the system paused, as Unity does.
    public void Simulate(float t, bool withChildren, bool restart)
    {
      foreach (ParticleSystem system in Systems(withChildren))
      {
        system.m_PausedElapsed = (restart ? 0f : system.elapsed) + t;
        system.m_State = State.Paused;
      }
    }

    // No particles live here: nothing is copied out, nothing is taken in.
    public int GetParticles(Particle[] particles) { return 0; }
    public void SetParticles(Particle[] particles, int size) { }
  }
}
