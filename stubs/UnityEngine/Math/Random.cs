// Stand-in for UnityEngine's Random (the engine can't be had here): a seedable xorshift generator with Unity's ranges.
namespace UnityEngine
{
  public static class Random
  {
    private static uint s_X, s_Y, s_Z, s_W;

    static Random() { InitState(System.Environment.TickCount); }

    // Starts the sequence again from a seed: the same seed gives the same numbers.
    public static void InitState(int seed)
    {
      s_X = (uint)seed;
      s_Y = s_X * 1812433253u + 1u;
      s_Z = s_Y * 1812433253u + 1u;
      s_W = s_Z * 1812433253u + 1u;
    }

    private static uint Next()
    {
      uint t = s_X ^ (s_X << 11);
      s_X = s_Y;
      s_Y = s_Z;
      s_Z = s_W;
      s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
      return s_W;
    }

    // In [min, max], both ends included.
    public static float Range(float min, float max) { return min + (max - min) * ((Next() & 0x7FFFFF) / 8388607f); }

    // In [min, max): max excluded; min when they are equal.
    public static int Range(int min, int max)
    {
      if (min == max) return min;
      if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
      return (int)(min - (long)(Next() % (uint)((long)min - max)));
    }
  }
}
