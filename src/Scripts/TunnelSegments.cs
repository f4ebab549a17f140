/*
 * Drives the alternation between a tunnel phase (chained floor and wall pieces plus structures)
 * and a path-marker phase. Activate creates the active lists and calls ShowOrHide to start the
 * tunnel phase, except during the intro outside credits. Update counts down the phase timer during
 * level progress and advances the Perlin timers. Once the timer runs out, the next spawned piece
 * sets the area-change flag, which TunnelPieceScript reads to call ShowOrHide after travelling the
 * switch margin. Spawn methods take pooled pieces from PrefabTunnelPieces, pick spacing and
 * position from the per-name arrays, and track the pieces so ReturnAll can send them all back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TunnelSegments : MonoBehaviour
{
    [SerializeField] bool credits;
    [SerializeField] private StructureManager structureManager;
    [SerializeField] private PrefabTunnelPieces prefabTunnelPieces;
    [SerializeField] private float distanceBetweenTunnelAndPathMarker;
    [SerializeField] private float distanceBetweenPathMarkerAndTunnel;
    /// <summary>
    /// Parallel arrays: entry i of the distance and position arrays belongs to
    /// pieceDistanceNames[i], found through GetPieceNameIndex.
    /// </summary>
    [SerializeField] private ETunnelPieceName[] pieceDistanceNames;
    [SerializeField] private float[] pieceDistanceMin;
    [SerializeField] private float[] pieceDistanceMax;
    [SerializeField] private float[] piecePosMinX;
    [SerializeField] private float[] piecePosMinY;
    [SerializeField] private bool debugWallPosMinX;

    /// <summary>
    /// Speed-scaled time left in the current phase; reset to DifficultyData.PhaseTimeTunnel on
    /// every phase flip.
    /// </summary>
    private float m_MainTimer;
    /// <summary>
    /// Inputs to 1D Perlin noise for piece offsets, seeded randomly per tunnel phase and advanced
    /// each frame so successive pieces get smoothly varying positions.
    /// </summary>
    private float m_FloorPosXPerlinTimer;
    private float m_FloorPosYPerlinTimer;
    private float m_WallPosXPerlinTimer;

    /// <summary>
    /// Floor pieces left in the current run; when it reaches 0, the next floor spawn rolls a new
    /// run length and new floor and wall prefab indexes.
    /// </summary>
    private int m_TunnelSegmentCounter;
    private int m_FloorPieceIndex;
    private int m_WallPieceIndex;
    private bool m_Active;

    private float m_RequiredFloorDistance;
    private float m_RequiredWallDistance;
    private float m_RequiredPathMarkerDistance;
    private Vector3 m_StartPosPathMarker;
    private Transform m_CurrentPathMarker;

    /// <summary>
    /// Set when the phase timer expires; the next spawn in that phase then sets m_ChangingArea.
    /// </summary>
    private bool m_SpawnLastAreaPiece;
    private bool m_ChangingArea;

    private List<TunnelPieceScript> m_ActiveTunnelPieces;
    private List<TunnelPieceScript> m_ActivePathMarkers;

    /// <summary>
    /// True until Init creates the lists, so repeated Activate calls keep the existing lists.
    /// </summary>
    private bool m_Init = true;

    public bool Active
    {
        get { return m_Active; }
    }

    public int ActiveTunnelPieceCount
    {
        get { return m_ActiveTunnelPieces.Count; }
    }

    public int ActivePathMarkerCount
    {
        get { return m_ActivePathMarkers.Count; }
    }

    public bool ChangingArea
    {
        get { return m_ChangingArea; }
    }

    public float MainTimer
    {
        get { return m_MainTimer; }
    }

    public float RequiredWallDistance
    {
        get { return m_RequiredWallDistance; }
    }

    public float RequiredPathMarkerDistance
    {
        get { return m_RequiredPathMarkerDistance; }
    }

    public float RequiredFloorDistance
    {
        get { return m_RequiredFloorDistance; }
    }
	
    public void Activate()
    {
        Init();

        m_Active = false;
        // m_Active is forced to false so that ShowOrHide flips it to true and begins with the
        // tunnel phase.
        if (credits || !Game.Intro)
        {
            ShowOrHide();
        }
    }

    private void Init()
    {
        if (m_Init)
        {
            m_ActiveTunnelPieces = new List<TunnelPieceScript>();
            m_ActivePathMarkers = new List<TunnelPieceScript>();

            m_Init = false;
        }
    }
	
    public float GetSwitchMargin()
    {
        // How far a driving piece must travel before the switch: the tunnel-to-marker margin while
        // the tunnel is active, otherwise the marker-to-tunnel margin.
        return (m_Active) ? distanceBetweenTunnelAndPathMarker : distanceBetweenPathMarkerAndTunnel;
    }

    public void ReturnAll()
    {
        if (m_ActiveTunnelPieces != null)
        {
            // The loop terminates only because ReturnItem calls back into RemoveActiveTunnelPiece
            // or RemoveActivePathMarker.
            while (m_ActiveTunnelPieces.Count > 0)
            {
                // do this makes it so that we don't mess with the list while it's getting iterated
                m_ActiveTunnelPieces[0].ReturnItem(); 
            }
        }

        if (m_ActivePathMarkers != null)
        {
            while (m_ActivePathMarkers.Count > 0)
            {
                m_ActivePathMarkers[0].ReturnItem();
            }
        }
    }

    void Update()
    {
        if (!CanUpdate()) return;

        float speedScale = 1.0f;

        if(credits)
        {
            speedScale = Tuner.CreditsTunnelSpeed;
        }
        else 
        {
            speedScale = Game.SpeedManager.SpeedPercentage;
        }

        // The phase timer runs down only in LevelProgress; other level states freeze it, and once
        // the last-piece flag is set, the countdown waits until ShowOrHide clears it.
        if (!credits && !m_SpawnLastAreaPiece)
        {
            ELevelState levelState = Game.Level.LevelState;
            switch (levelState)
            {
                case ELevelState.LevelProgress:
                    m_MainTimer -= (Time.deltaTime * speedScale);
                    if (m_MainTimer <= 0.0f)
                    {
                        m_SpawnLastAreaPiece = true;
                    }
                    break;
            }   
        }

        // The Perlin timers advance at game speed whatever the level state, including in credits.
        m_FloorPosXPerlinTimer += (Time.deltaTime * speedScale);
        m_FloorPosYPerlinTimer += (Time.deltaTime * speedScale);
        m_WallPosXPerlinTimer += (Time.deltaTime * speedScale);
    }

    public void RemoveActiveTunnelPiece(TunnelPieceScript script)
    {
        // Compares references and removes only the first match; a script not in the list is
        // ignored.
        for (int i = 0; i < m_ActiveTunnelPieces.Count; ++i )
        {
            if(m_ActiveTunnelPieces[i] == script)
            {
                m_ActiveTunnelPieces.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveActivePathMarker(TunnelPieceScript script)
    {
        for (int i = 0; i < m_ActivePathMarkers.Count; ++i)
        {
            if (m_ActivePathMarkers[i] == script)
            {
                m_ActivePathMarkers.RemoveAt(i);
                break;
            }
        }
    }

    public void ShowOrHide()
    {
        // Clearing both flags first gives the new phase a fresh timer and no pending switch.
        m_SpawnLastAreaPiece = false;
        m_ChangingArea = false;

        m_Active = !m_Active;
        m_MainTimer = DifficultyData.PhaseTimeTunnel;

        if (m_Active)
        {
            SetPerlinTimers();

            SpawnFloorSegment();
            SpawnWallSegment();

            // The structure manager is activated again on every switch into the tunnel phase.
            structureManager.Activate();
        }
        else
        {
            SpawnPathMarkerSegment();
        }
    }

    public void SpawnFloorSegment()
    {
        // Random.Range(4, 11) gives 4 to 10 floors per run; in credits, integer division by 3
        // turns that into 1 to 3. Only floor spawns decrement the counter.
        if (m_TunnelSegmentCounter == 0)
        {
            m_TunnelSegmentCounter = UnityEngine.Random.Range(4, 11);
            if(credits)
            {
                m_TunnelSegmentCounter /= 3;
            }

            m_FloorPieceIndex = UnityEngine.Random.Range(0, prefabTunnelPieces.FloorCount);
            m_WallPieceIndex = UnityEngine.Random.Range(0, prefabTunnelPieces.WallCount);
        }

        WorldBuildTunnelPiece script = prefabTunnelPieces.GetFloor(m_FloorPieceIndex);

        if (script)
        {
            // The piece's name must appear in pieceDistanceNames, since this index goes straight
            // into the parallel arrays.
            int index = GetPieceNameIndex(script.PieceName);

            m_RequiredFloorDistance = UnityEngine.Random.Range(pieceDistanceMin[index], pieceDistanceMax[index]);

            float value = PerlinNoise.PerlinNoise1D(m_FloorPosXPerlinTimer);
            // Noise is scaled by 20 and clamped from below: with minimum 30, noise 0.25 gives 35,
            // and any result under 30 becomes 30.
            float posX = piecePosMinX[index] + 20.0f * value;
            if (posX < piecePosMinX[index]) posX = piecePosMinX[index];

            value = PerlinNoise.PerlinNoise1D(m_FloorPosYPerlinTimer);
            float posY = piecePosMinY[index] + 20.0f * value;
            // y is capped at piecePosMinY from above, so only noise that lowers the piece takes
            // effect.
            if (posY > piecePosMinY[index]) posY = piecePosMinY[index];

            script.Activate(posX, posY);
            m_ActiveTunnelPieces.Add(script);
        }

        m_TunnelSegmentCounter--;
        // A floor spawned after the timer ran out marks the area change, making this new floor the
        // piece whose travel triggers the switch.
        if (m_SpawnLastAreaPiece)
        {
            m_ChangingArea = true;
        }
    }

    public void SpawnWallSegment()
    {
        // Uses the wall index chosen in SpawnFloorSegment, which is why ShowOrHide spawns the
        // floor before the wall.
        WorldBuildTunnelPiece script = prefabTunnelPieces.GetWall(m_WallPieceIndex);

        if (script)
        {
            int index = GetPieceNameIndex(script.PieceName);

            m_RequiredWallDistance = UnityEngine.Random.Range(pieceDistanceMin[index], pieceDistanceMax[index]);

            float value = PerlinNoise.PerlinNoise1D(m_WallPosXPerlinTimer);
            // Walls use a wider 50-unit noise swing on x and no y noise; debugWallPosMinX pins x
            // to its minimum.
            float posX = piecePosMinX[index] + 50.0f * value;
            if (posX < piecePosMinX[index]) posX = piecePosMinX[index];
            if (debugWallPosMinX) posX = piecePosMinX[index];

            float posY = piecePosMinY[index];

            script.Activate(posX, posY);
            m_ActiveTunnelPieces.Add(script);
        }
    }

    public void SpawnPathMarkerSegment()
    {
        // Unlike floors and walls, path markers always take their minimum positions, with no
        // noise.
        WorldBuildTunnelPiece script = prefabTunnelPieces.GetPathMarker();

        if (script)
        {
            int index = GetPieceNameIndex(script.PieceName);

            m_RequiredPathMarkerDistance = UnityEngine.Random.Range(pieceDistanceMin[index], pieceDistanceMax[index]);

            float posX = piecePosMinX[index];
            float posY = piecePosMinY[index];
    
            script.Activate(posX, posY);
            m_ActivePathMarkers.Add(script);
        }

        // Same rule as floors: a marker spawned after the timer ran out becomes the piece that
        // triggers the switch back to the tunnel.
        if(m_SpawnLastAreaPiece)
        {
            m_ChangingArea = true;
        }
    }

    private void SetPerlinTimers()
    {
        // Random offsets make each tunnel phase sample a different stretch of the noise.
        m_FloorPosXPerlinTimer = UnityEngine.Random.Range(0.0f, 500000.0f);
        m_FloorPosYPerlinTimer = UnityEngine.Random.Range(0.0f, 500000.0f);
        m_WallPosXPerlinTimer = UnityEngine.Random.Range(0.0f, 500000.0f);
    }

    private int GetPieceNameIndex(ETunnelPieceName name)
    {
        for (int i = 0; i < pieceDistanceNames.Length; ++i)
        {
            if(pieceDistanceNames[i] == name)
            {
                return i;
            }
        }

        // -1 signals a name absent from pieceDistanceNames.
        return -1;
    }

    private bool CanUpdate()
    {
        // In credits mode the entering, exiting and pause states are not checked.
        if (credits)
        {
            return true;
        }
        
        if (Game.Entering || Game.Exiting) return false;
        if (Game.Paused) return false;

        return true;
    }
}
