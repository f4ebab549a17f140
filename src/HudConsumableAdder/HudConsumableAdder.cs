/*
 * Moves a collected consumable's icon from its pickup point in the scene to its HUD inventory
 * slot, then applies the pickup when the icon arrives. Init builds one pool of icon sprites for
 * each consumable type, indexed by the type's int value. CollectConsumable starts a sprite and
 * records it in an Adder entry. The per-frame update finishes each entry whose sprite is no longer
 * Active by storing or auto-equipping the item and adding feedback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HudConsumableAdder : MonoBehaviour
{
    /// <summary>
    /// An entry tracks one sprite in flight and whether the item goes into the inventory or becomes
    /// the auto consumable. As a struct, it is copied on read and must be written back.
    /// </summary>
    private struct Adder
    {
        public SpriteTransition sprite;
        public EConsumableType consumableType;
        public bool isInventory;
        public bool active;
    }

    /// <summary>
    /// This is the number of sprites pre-built for each consumable type, which limits how many of
    /// one type can be in flight at once.
    /// </summary>
    [SerializeField]
    private int poolCount;

    [SerializeField]
    private GameObject[] spritePrefabs;

    private List<Adder> m_Transitions;
    private List<List<SpriteTransition>> m_SpriteList;
    private Vector3 m_TempVector;
    private bool m_Initialized;

    /// <summary>
    /// This HUD depth is used both as the sprites' target depth and as the z of their start
    /// position.
    /// </summary>
    public static float DEPTH_MARGIN = -105.0f;

    //-------------------------------------------------------------------------------
    public void Init()
    {
        if (!m_Initialized)
        {
            m_TempVector = new Vector3();

            // Six idle entries are made ahead of time. CollectConsumable appends further entries.
            int enumCount = 6;
            m_Transitions = new List<Adder>();
            for (int i = 0; i < enumCount; i++)
            {
                Adder adder = new Adder();
                adder.active = false;
                m_Transitions.Add(adder);
            }

            m_SpriteList = new List<List<SpriteTransition>>();
            for (int i = 0; i < 6; i++)
            {
                List<SpriteTransition> list = new List<SpriteTransition>();

                for (int j = 0; j < poolCount; j++)
                {
                    // Pool i is built from spritePrefabs[i] and later looked up by
                    // (int)EConsumableType, so the prefab order must follow the enum values 0 to
                    // 5.
                    GameObject go = (GameObject)GameObject.Instantiate(spritePrefabs[i]);
                    LoadingScreen.AddSceneItem(go);
                    SpriteTransition script = go.GetComponent<SpriteTransition>();
                    script.TargetDepth = DEPTH_MARGIN;
                    list.Add(script);
                }

                m_SpriteList.Add(list);
            }
            // The prefab array is released once the pools exist. The m_Initialized guard keeps
            // Init from running twice.
            spritePrefabs = null;

            m_Initialized = true;
        }
    }

    //-------------------------------------------------------------------------------
    private void Update()
    {
        if (!m_Initialized)
        {
            return;
        }

        UpdateTransitions();
    }

    //-------------------------------------------------------------------------------
    private void UpdateTransitions()
    {
        for (int i = 0; i < m_Transitions.Count; i++)
        {
            Adder adder = m_Transitions[i];
            if (adder.active)
            {
                // An entry finishes once its sprite stops being Active.
                if (!adder.sprite.Active)
                {
					adder.sprite.gameObject.SetActive(false);

                    EConsumableType type = adder.consumableType;
                    Game.MissionManager.PowerUpCollected(type);
                    ParticleSystem[] particles = Game.PrefabParticles.GetConsumableCollect();
                    if (particles != null)
                    {
                        // The particle systems share one parent, which is moved to the target slot
                        // and brought 10 units toward the camera along -z.
                        GameObject particleGo = particles[0].transform.parent.gameObject;
                        EConsumableType collectType = adder.consumableType;
                        int collectSlot = Game.PlayerManager.GetSlotIndex(collectType); 
                        GameObject targetSlot = Game.PlayerManager.InventorySlot(collectSlot);
                        particleGo.transform.position = targetSlot.transform.position;
                        particleGo.transform.position += (Vector3.back * 10.0f);
                        particleGo.gameObject.SetActive(true);

                        for (int a = 0; a < particles.Length; a++)
                        {
                            particles[a].randomSeed = (uint)UnityEngine.Random.Range(0, int.MaxValue);
                            particles[a].Play();
                        }
                    }

					Game.SoundManager.PlayAddToInventory();

                    // isInventory was decided at collect time: below capacity, the item goes into
                    // the ship's saved consumables; at capacity, it becomes the auto consumable.
                    if (adder.isInventory)
                    {
                        SaveManager.AddShipConsumable(type);
                        Game.PlayerManager.UpdateEquipSlots();
                    }
                    else
                    {
                        Game.PlayerManager.AutoConsumable = type;
                    }

					// Add Score for Consumable Collect
					Game.ScoreManager.AddScore(EObstacleType.Pickup, EScoreType.Collect);

                    // Marking the entry inactive and writing it back keeps it from being applied
                    // again on the next frame.
                    adder.active = false;
                    m_Transitions[i] = adder;
                }
            }
        }
    }

    //-------------------------------------------------------------------------------
    public void CollectConsumable(EConsumableType consumableType, Vector3 source)
    {
        PlayerScript player = Game.PlayerManager.Player;
        if (player == null || player.gameObject == null)
        {
            return;
        }

        // The pickup's world position goes through the main scene camera to the screen, then into
        // HUD world space at the fixed HUD depth.
        m_TempVector = Game.SceneCameraMain.WorldToScreenPoint(source);
        m_TempVector = Game.HudCamera.ScreenToWorldPoint(m_TempVector);
        m_TempVector.z = DEPTH_MARGIN;

        int maxCapacity = SaveManager.PlayerShip.GetConsumableMax(consumableType);
        int inInventory = SaveManager.PlayerShip.GetNumOfConsumable(consumableType);

        // The first inactive entry is copied, or entry 0 if none is inactive, and is then filled
        // and appended as a new list entry.
        Adder idle = GetIdleAdder();
        SpriteTransition sprite = GetIdleTransition(consumableType);
        if (sprite == null)
        {
            return;
        }

        int slotIndex = Game.PlayerManager.GetSlotIndex(consumableType);
        sprite.Init(Game.PlayerManager.InventorySlot(slotIndex));

        // Capacity is checked at pickup time, so isInventory is false when the count already
        // equals or exceeds the maximum.
        if (inInventory >= maxCapacity)
        {
            idle.isInventory = false;
        }
        else
        {
            idle.isInventory = true;
        }

        sprite.Activate(m_TempVector);
        idle.sprite = sprite;
        idle.consumableType = consumableType;
        idle.active = true;
        m_Transitions.Add(idle);
    }

    //-------------------------------------------------------------------------------
    private Adder GetIdleAdder()
    {
        int index = 0;

        for (int i = 0; i < m_Transitions.Count; i++)
        {
            if (!m_Transitions[i].active)
            {
                index = i;
                break;
            }
        }

        return m_Transitions[index];
    }

    //-------------------------------------------------------------------------------
    private SpriteTransition GetIdleTransition(EConsumableType type)
    {
        // The consumable type's int value selects its sprite pool. It returns null when every
        // sprite of that type is Active, and the collect is then dropped.
        int listIndex = (int)type;

        for (int i = 0; i < m_SpriteList[listIndex].Count; i++)
        {
            if (!m_SpriteList[listIndex][i].Active)
            {
                return m_SpriteList[listIndex][i];
            }
        }

        return null;
    }
}
