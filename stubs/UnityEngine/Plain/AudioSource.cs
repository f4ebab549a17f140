// Stand-in for UnityEngine's AudioSource (the engine can't be had here): nothing is heard; its clip, settings and play state kept and readable.
namespace UnityEngine
{
  public class AudioSource : Behaviour
  {
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public float pitch { get; set; } = 1f;
    public bool loop { get; set; }
    public float time { get; set; }
    public bool isPlaying { get; private set; }

    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; time = 0f; }
    public void Pause() { isPlaying = false; }

    // Silence: every sample is 0.
    public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
  }
}
