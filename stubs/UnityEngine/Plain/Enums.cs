// Stand-in for UnityEngine's small enums and constants (the engine can't be had here): Space, WrapMode, TextAnchor, ScaleMode, FFTWindow, ParticleSystemRenderMode, SleepTimeout, with Unity's names.
namespace UnityEngine
{
  public enum Space { World = 0, Self = 1 }

  public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

  public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

  public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

  public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4 }

  public static class SleepTimeout
  {
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
  }
}
