/*
 * Appends one formatted line per level run to LevelTimes.txt. The line holds the level, rounded
 * distance, speed and time, with the first three zero-padded.
 */
using UnityEngine;
using System.IO;

public class LevelDataWriter
{
    /// <summary>
    /// For example, level 7 with speed 42.6, distance 1234.4 and time 59.7 gives L07: 01234 - speed
    /// 0043, length 60s. Level 1 first writes an empty line, separating consecutive runs in the
    /// file.
    /// </summary>
    public static void WriteLevelDistanceAndTime(int level, float speed, float distance, float time)
    {
        string level_str = string.Empty;
        if (level < 10)
        {
            level_str += "0";
        }
        level_str += level;

        string speed_str = string.Empty;
        if (speed < 10)
        {
            speed_str += "000";
        }
        else if (speed < 100)
        {
            speed_str += "00";
        }
        else if (speed < 1000)
        {
            speed_str += "0";
        }
        // Math.Round with zero digits rounds halves to even, so 42.5 becomes 42.
        int roundSpeed = (int)System.Math.Round(speed, 0);
        speed_str += roundSpeed;

        string distance_str = string.Empty;
        if (distance < 10)
        {
            distance_str += "0000";
        }
        else if (distance < 100)
        {
            distance_str += "000";
        }
        else if (distance < 1000)
        {
            distance_str += "00";
        }
        else if (distance < 10000)
        {
            distance_str += "0";
        }

        roundSpeed = (int)System.Math.Round(distance, 0);
        distance_str += roundSpeed;

        roundSpeed = (int)System.Math.Round(time, 0);
        string time_str = roundSpeed.ToString();
        using ( StreamWriter writer = new StreamWriter(Application.dataPath + "LevelTimes.txt", true) )
        {
            if (level == 1)
            {
                writer.WriteLine(string.Empty);
            }

            writer.WriteLine("L" + level_str + ": " + distance_str + " - speed " + speed_str + ", length " + time_str + "s");
        }
    }
}
