/*
 * Stores a sequence of orb lines and replays them in order. Each line records which of the left,
 * center and right positions hold an orb, and in which color. Init creates the list and rewinds.
 * GetNextLine returns the lines one by one and clears the availability flag after the last one.
 * Reset rewinds for another pass.
 */
using System.Collections.Generic;

public struct OrbLine
{
    bool singleColor;
    bool leftOccupied;
    bool centerOccupied;
    bool rightOccupied;
    EOrbColor leftColor;
    EOrbColor centerColor;
    EOrbColor rightColor;

    public bool SingleColor { get { return singleColor; } set { singleColor = value; } }    
    public EOrbColor LeftColor { get { return leftColor; } set { leftColor = value; } }
    public EOrbColor CenterColor { get { return centerColor; } set { centerColor = value; } }
    public EOrbColor RightColor { get { return rightColor; } set { rightColor = value; } }
    public bool LeftOccupied { get { return leftOccupied; } set { leftOccupied = value; } }
    public bool CenterOccupied { get { return centerOccupied; } set { centerOccupied = value; } }
    public bool RightOccupied { get { return rightOccupied; } set { rightOccupied = value; } }    
}

public class OrbFormation
{
    List<OrbLine> m_Lines;
    int m_LineIndex;
    bool m_LinesAvailable;

    public void Init()
    {
        m_Lines = new List<OrbLine>();
        Reset();
    }

    public bool IsLinesAvailable()
    {
        return m_LinesAvailable;
    }

    public void Reset()
    {
        m_LineIndex = 0;
        m_LinesAvailable = true;
    }

    public void AddLine(OrbLine line)
    {
        m_Lines.Add(line);
    }

    /// <summary>
    /// Example: with 3 lines, the third call sets m_LineIndex to 3 and clears the flag. A fourth
    /// call would throw ArgumentOutOfRangeException.
    /// </summary>
    public OrbLine GetNextLine()
    {
        OrbLine line = m_Lines[m_LineIndex];

        m_LineIndex++;

        // If all the lines have been processed, mark them as unavailable
        if (m_LineIndex == m_Lines.Count)
            m_LinesAvailable = false;

        return line;
    }
}
