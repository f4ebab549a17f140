/*
 * Tracks one run's score and counts how many obstacles were evaded and destroyed. Activate resets
 * everything for a new run, the AddScore overloads accumulate a float base score, and
 * CalculateFinalScore scales it by the current level once the run ends.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private float m_BaseScore;
    private int   m_FinalScore;

    private int m_Evaded;
    private int m_Fragged;

    private bool m_Init = true;

    public float BaseScore { get { return m_BaseScore; } }
    public int FinalScore { get { return m_FinalScore; } }
    public int Evaded { get { return m_Evaded; } set { m_Evaded = value; } }
    public int Fragged { get { return m_Fragged; } set { m_Fragged = value; } }

    public void Activate()
    {
        Init();

        m_BaseScore = 0;
        m_FinalScore = 0;

        m_Evaded = 0;
        m_Fragged = 0;
    }

    void Init()
    {
        if (m_Init)
        {
            m_Init = false;
        }
    }

    public void AddScore(int score)
    {
        m_BaseScore += score;
    }

    /// <summary>
    /// Looks up the points in Tuner and adds them. The evaded or destroyed counter only rises when
    /// the score is positive, so zero-point obstacles are not counted.
    /// </summary>
    public int AddScore(EObstacleType obstacle, EScoreType type)
    {
        int score = Tuner.GetScore(obstacle, type);
        AddScore(score);

        if (score > 0)
        {
            if (type == EScoreType.Evade)   m_Evaded++;
            else if (type == EScoreType.Destroy) m_Fragged++;
        }

        return score;
    }

    public void RemoveScore(int score)
    {
        m_BaseScore -= score;
    }

    public void CalculateFinalScore()
    {
        int level = Game.Level.CurrentLevel;

        // Scales by 25% per level. For example, a base of 1001 at level 3 gives 1001 × 1.75 =
        // 1751.75, which rounds to 1752.
        m_FinalScore =(int) System.Math.Round(m_BaseScore * (1 + level * 0.25f));
    }
}
