/*
 * Init builds, once, a pool of poolCount transition sprites, each paired with the orbs it carries,
 * where 0 marks a free slot. CollectOrbs credits the player and mission at once, then launches a
 * free sprite from the pickup's screen position and adds its value to PendingOrbs. Update frees
 * each sprite whose transition has ended and takes its value back off PendingOrbs, so HudOrbs
 * shows orbs as they land.
 */
using System.Collections.Generic;
using UnityEngine;

/////////////////////////////////////////////////////
/// Collects orbs into the run: they count for the run and its mission at once, and an orb sprite
/// flies from where they were collected to the HUD orb counter, which rises when it arrives.
/////////////////////////////////////////////////////
public class HudOrbAdder : MonoBehaviour
{
    [SerializeField]
    private int poolCount;
    [SerializeField]
    private GameObject spritePrefab;

    /// <summary>
    /// Read with m_SpriteOrbs index by index; a slot is free only when its orb value is 0 and its
    /// sprite is not Active.
    /// </summary>
    private List<SpriteTransition> m_Sprites;
    private List<float> m_SpriteOrbs;
    private Vector3 m_TempVector;
    private float m_PendingOrbs;
    private bool m_Initialized;

    // Orbs already counted for the run whose sprite hasn't reached the counter yet.
    public float PendingOrbs
    {
        get { return m_PendingOrbs; }
    }

    public void Init()
    {
        // Guarded so a second call neither builds a second pool nor needs the prefab, which is
        // cleared after the first build.
        if (!m_Initialized)
        {
            m_Sprites = new List<SpriteTransition>();
            m_SpriteOrbs = new List<float>();

            for (int i = 0; i < poolCount; i++)
            {
                GameObject go = (GameObject)GameObject.Instantiate(spritePrefab);
                LoadingScreen.AddSceneItem(go);
                SpriteTransition script = go.GetComponent<SpriteTransition>();
                script.TargetDepth = HudConsumableAdder.DEPTH_MARGIN;
                m_Sprites.Add(script);
                m_SpriteOrbs.Add(0f);
            }
            spritePrefab = null;

            m_Initialized = true;
        }
    }

    private void Update()
    {
        if (!m_Initialized)
        {
            return;
        }

        for (int i = 0; i < m_Sprites.Count; i++)
        {
            if (m_SpriteOrbs[i] > 0f && !m_Sprites[i].Active)
            {
                m_Sprites[i].gameObject.SetActive(false);
                m_PendingOrbs = Mathf.Max(m_PendingOrbs - m_SpriteOrbs[i], 0f);
                m_SpriteOrbs[i] = 0f;
            }
        }
    }

    public void CollectOrbs(float value, Vector3 source, bool enemySource)
    {
        Game.PlayerManager.IncreaseOrbs(value);
        Game.MissionManager.OrbCollected(value, enemySource);

        // With every slot busy the orbs are already counted but nothing goes pending, so the
        // counter jumps straight to the new total.
        int index = GetIdleSprite();
        if (index == -1)
        {
            return;
        }

        m_TempVector = Game.SceneCameraMain.WorldToScreenPoint(source);
        m_TempVector = Game.HudCamera.ScreenToWorldPoint(m_TempVector);
        m_TempVector.z = HudConsumableAdder.DEPTH_MARGIN;

        SpriteTransition sprite = m_Sprites[index];
        sprite.Init(Game.HudOrbs.gameObject);
        sprite.Activate(m_TempVector);
        m_SpriteOrbs[index] = value;
        // Example: 5 orbs with a free slot raise the run total by 5 now and PendingOrbs to 5, so
        // HudOrbs keeps showing the old total until the sprite lands.
        m_PendingOrbs += value;
    }

    private int GetIdleSprite()
    {
        for (int i = 0; i < m_Sprites.Count; i++)
        {
            if (m_SpriteOrbs[i] == 0f && !m_Sprites[i].Active)
            {
                return i;
            }
        }

        return -1;
    }
}
