/*
 * Produces smooth pseudo-random values in one, two or three dimensions by summing eight octaves of
 * value noise. Each octave doubles the frequency and multiplies the amplitude by 0.1, so the
 * octave weights run 1, 0.1, 0.01 and so on. Integer lattice points are hashed to values, blurred
 * with their neighbours, then blended at the fractional position. There is no seed, so equal
 * inputs always give equal outputs.
 */
using UnityEngine;

public static class PerlinNoise
{

    private const float PERSISTENCE = 0.1f;
    private const int NUMBER_OF_OCTAVES = 8;

    /// <summary>
    /// Chooses linear over cosine blending in the 1D and 2D paths; the 3D path always uses cosine.
    /// </summary>
    private static bool LINEAR_INTERPOLATION = false;

    /// <summary>
    /// The amplitudes add up to about 1.1111111 and each octave lies within [-1, 1], so the sum
    /// stays within about ±1.11. The last octave samples at frequency 2^7 = 128.
    /// </summary>
    public static float PerlinNoise1D(float x)
    {
        float total = 0;
        for (int i = 0; i < NUMBER_OF_OCTAVES; i++)
        {
            float frequency = Mathf.Pow(2, i);
            float amplitude = Mathf.Pow(PERSISTENCE, i);

            total += InterpolatedNoise1((x * frequency)) * amplitude;
        }

        return total;
    }

    public static float PerlinNoise2D(float x, float y)
    {
        float total = 0;
        for (int i = 0; i < NUMBER_OF_OCTAVES; i++)
        {
            float frequency = Mathf.Pow(2, i);
            float amplitude = Mathf.Pow(PERSISTENCE, i);

            total += InterpolatedNoise2((x * frequency), (y * frequency)) * amplitude;
        }

        return total;
    }

    public static float PerlinNoise3D(float x, float y, float z)
    {
        float total = 0;
        for (int i = 0; i < NUMBER_OF_OCTAVES; i++)
        {
            float frequency = Mathf.Pow(2, i);
            float amplitude = Mathf.Pow(PERSISTENCE, i);

            total += InterpolatedNoise3((x * frequency), (y * frequency), (z * frequency)) * amplitude;
        }

        return total;
    }

    /// <summary>
    /// Hashes an integer to a float in [-1, 1]. The shift, xor and multiplies wrap around in C#'s
    /// default unchecked int arithmetic. The mask keeps the low 31 bits, dividing by 2^30 gives [0,
    /// 2], and subtracting from 1 gives [-1, 1].
    /// </summary>
    private static float Noise1(int x)
    {
        x = (x << 13) ^ x;

        return (1f - ((x * (x * x * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0f);
    }

    /// <summary>
    /// Folds both coordinates into one integer, then applies the same hash as Noise1.
    /// </summary>
    private static float Noise2(int x, int y)
    {
        int n = x + y * 57;
        n = (n << 13) ^ n;

        return (1f - ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0f);
    }

    private static float Noise3(int x, int y, int z)
    {
        int n = x + y * 53 + z * 389;
        n = (n << 13) ^ n;

        return (1f - ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0f);
    }

    /// <summary>
    /// Weights are 1/2 for the point and 1/4 for each neighbour. They add up to 1, so the result
    /// keeps Noise1's range.
    /// </summary>
    private static float SmoothedNoise1(int x)
    {
        return (Noise1(x) / 2) + (Noise1(x - 1) / 4) + (Noise1(x + 1) / 4);
    }

    /// <summary>
    /// Four diagonals at 1/16 each, four edge neighbours at 1/8 each and the centre at 1/4 add up
    /// to 1.
    /// </summary>
    private static float SmoothedNoise2(int x, int y)
    {
        // Method required W[0.0, 1.0], W = 1.0
        float corners = ((Noise2(x - 1, y - 1) + Noise2(x + 1, y - 1) + Noise2(x - 1, y + 1) + Noise2(x + 1, y + 1)) / 16);
        float sides = ((Noise2(x - 1, y) + Noise2(x + 1, y) + Noise2(x, y - 1) + Noise2(x, y + 1)) / 8);
        float center = (Noise2(x, y) / 4);

        return corners + sides + center;
    }

    /// <summary>
    /// Centre at 1/4, six face neighbours at 1/12 each (1/2 in total) and twelve edge neighbours at
    /// 1/48 each (1/4 in total) add up to 1.
    /// </summary>
    private static float SmoothedNoise3(int x, int y, int z)
    {
        // Method required W[0.0 - 1.0] -> W = 1.0
        float center = Noise3(x, y, z) / 4;
        float side = (Noise3(x - 1, y, z) + Noise3(x + 1, y, z) + Noise3(x, y + 1, z) + Noise3(x, y - 1, z) + Noise3(x, y, z - 1) + Noise3(x, y, z + 1)) / 12;
        float corner = (Noise3(x + 1, y, z - 1) + Noise3(x - 1, y, z - 1) + Noise3(x, y + 1, z - 1) + Noise3(x, y - 1, z - 1) + Noise3(x + 1, y, z + 1) + Noise3(x - 1, y, z + 1) + Noise3(x, y + 1, z + 1) + Noise3(x, y - 1, z + 1) + Noise3(x + 1, y + 1, z) + Noise3(x - 1, y + 1, z) + Noise3(x - 1, y - 1, z) + Noise3(x + 1, y - 1, z)) / 48;

        return center + side + corner;
    }

    private static float LinearInterpolate(float a, float b, float x)
    {
        return a * (1f - x) + b * x;
    }

    /// <summary>
    /// Eases from a to b: x = 0 gives a, x = 0.5 gives the midpoint since cos(π/2) = 0, and x = 1
    /// gives b. The slope flattens at both ends, unlike linear blending.
    /// </summary>
    private static float CosineInterpolate(float a, float b, float x)
    {
        float ft = x * 3.1415927f;
        float f = (1f - Mathf.Cos(ft)) * 0.5f;
        return a * (1f - f) + b * f;
    }

    /// <summary>
    /// Floor, not truncation, keeps the fraction in [0, 1) for negative inputs. For example, x =
    /// -0.25 gives lattice -1 and fraction 0.75, while x = 2.3 gives 2 and 0.3.
    /// </summary>
    private static float InterpolatedNoise1(float x)
    {
        int intx = Mathf.FloorToInt(x);
        float fractionx = x - intx;

        float v1 = SmoothedNoise1(intx);
        float v2 = SmoothedNoise1(intx + 1);

        if (LINEAR_INTERPOLATION)
            return LinearInterpolate(v1, v2, fractionx);
        else
            return CosineInterpolate(v1, v2, fractionx);
    }

    /// <summary>
    /// Blends the two lattice values along x on the lower and upper rows, then blends those two
    /// results along y.
    /// </summary>
    private static float InterpolatedNoise2(float x, float y)
    {
        int intx = Mathf.FloorToInt(x);
        float fractionx = x - intx;

        int inty = Mathf.FloorToInt(y);
        float fractiony = y - inty;

        float v1 = SmoothedNoise2(intx, inty);
        float v2 = SmoothedNoise2(intx + 1, inty);
        float v3 = SmoothedNoise2(intx, inty + 1);
        float v4 = SmoothedNoise2(intx + 1, inty + 1);

        if (LINEAR_INTERPOLATION)
        {
            float i1 = LinearInterpolate(v1, v2, fractionx);
            float i2 = LinearInterpolate(v3, v4, fractionx);

            return LinearInterpolate(i1, i2, fractiony);
        }
        else
        {
            float i1 = CosineInterpolate(v1, v2, fractionx);
            float i2 = CosineInterpolate(v3, v4, fractionx);

            return CosineInterpolate(i1, i2, fractiony);
        }
    }

    /// <summary>
    /// Blends the eight corners of the surrounding cell along x, then y, then z, using cosine
    /// blending whatever LINEAR_INTERPOLATION says.
    /// </summary>
    private static float InterpolatedNoise3(float x, float y, float z)
    {
        int intx = Mathf.FloorToInt(x);
        float fractionx = x - intx;

        int inty = Mathf.FloorToInt(y);
        float fractiony = y - inty;

        int intz = Mathf.FloorToInt(z);
        float fractionz = z - intz;

        float v1 = SmoothedNoise3(intx, inty, intz);
        float v2 = SmoothedNoise3(intx + 1, inty, intz);
        float v3 = SmoothedNoise3(intx, inty + 1, intz);
        float v4 = SmoothedNoise3(intx + 1, inty + 1, intz);

        float v5 = SmoothedNoise3(intx, inty, intz + 1);
        float v6 = SmoothedNoise3(intx + 1, inty, intz + 1);
        float v7 = SmoothedNoise3(intx, inty + 1, intz + 1);
        float v8 = SmoothedNoise3(intx + 1, inty + 1, intz + 1);

        float i1 = CosineInterpolate(v1, v2, fractionx);
        float i2 = CosineInterpolate(v3, v4, fractionx);

        float x1 = CosineInterpolate(i1, i2, fractiony);

        float i3 = CosineInterpolate(v5, v6, fractionx);
        float i4 = CosineInterpolate(v7, v8, fractionx);

        float x2 = CosineInterpolate(i3, i4, fractiony);

        return CosineInterpolate(x1, x2, fractionz);
    }
}
