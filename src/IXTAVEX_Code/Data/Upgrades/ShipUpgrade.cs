using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain data for one upgrade. Values are filled in through the setters, and HeatPoints and
/// FireRate can also be derived with SetHeatPoints and SetFireRate.
/// </summary>
public class ShipUpgrade
{
	private const char SEPARATOR_VALUE = ',';

	/// <summary>
	/// Holds the slot type of the upgrade (weapon, shield, etc.).
	/// </summary>
	private EShipSlot m_SlotType;
	public EShipSlot SlotType { get { return m_SlotType; } set { m_SlotType = value; } }

	/// <summary>
	/// Holds the weapon type.
	/// </summary>
	private EWeaponType m_WeaponType;
	public EWeaponType WeaponType { get { return m_WeaponType; } set { m_WeaponType = value; } }

	/// <summary>
	/// Holds the name of the item.
	/// </summary>
	private string m_Name;
	public string Name { get { return m_Name; } set { m_Name = value; } }

	/// <summary>
	/// The item's description.
	/// </summary>
	private string m_Description;
	public string Description { get { return m_Description; } set { m_Description = value; } }

	/// <summary>
	/// Effect text.
	/// </summary>
	private string m_EffectText;
	public string EffectText { get { return m_EffectText; } set { m_EffectText = value; } }

	/// <summary>
	/// Holds the price of the item.
	/// </summary>
	private int m_Price;
	public int Price { get { return m_Price; } set { m_Price = value; } }

	/// <summary>
	/// Holds the level of the item.
	/// </summary>
	private int m_Level;
	public int Level { get { return m_Level; } set { m_Level = value; } }

	/// <summary>
	/// Effect time such as boost time, oxygen boost, or shield time.
	/// </summary>
	private float m_EffectTime;
	public float EffectTime { get { return m_EffectTime; } set { m_EffectTime = value; } }

	/// <summary>
	/// Holds the value of the effect like shield regternation.
	/// </summary>
	private float m_EffectValue;
	public float EffectValue { get { return m_EffectValue; } set { m_EffectValue = value; } }

	/// <summary>
	/// Holds the key for the active sprite (also used for selected sprite).
	/// </summary>
	private string m_ActiveSprite;
	public string ActiveSprite { get { return m_ActiveSprite; } set { m_ActiveSprite = value; } }

	/// <summary>
	/// Holds the key for the disabled active sprite.
	/// </summary>
	private string m_DisabledSprite;
	public string DisabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }

	/// <summary>
	/// Holds the sprite for the selected sprite.
	/// </summary>
	private string m_SelectedSprite;
	public string SelectedSprite { get { return m_SelectedSprite; } set { m_SelectedSprite = value; } }

    private float m_Damage;
	public float Damage { get { return m_Damage; } set { m_Damage = value; } }

    private float m_HeatPoints;
    public float HeatPoints { get { return m_HeatPoints; } set { m_HeatPoints = value; } }

    private float m_OverheatPauseTime;
	public float OverheatPauseTime { get { return m_OverheatPauseTime; } set { m_OverheatPauseTime = value; } }

    private float m_OverheatCoolDownTime;
	public float OverheatCoolDownTime { get { return m_OverheatCoolDownTime; } set { m_OverheatCoolDownTime = value; } }

    private float m_NormalCoolDownSpeed;
	public float NormalCoolDownSpeed { get { return m_NormalCoolDownSpeed; } set { m_NormalCoolDownSpeed = value; } }

    private float m_RotationTime;
	public float RotationTime { get { return m_RotationTime; } set { m_RotationTime = value; } }

    private float m_ShootTime;
	public float ShootTime { get { return m_ShootTime; } set { m_ShootTime = value; } }

    private float m_OverDriveTime;
	public float OverDriveTime { get { return m_OverDriveTime; } set { m_OverDriveTime = value; } }

    private int m_Bullets;
	public int Bullets { get { return m_Bullets; } set { m_Bullets = value; } }

    private float m_BulletSpeed;
	public float BulletSpeed { get { return m_BulletSpeed; } set { m_BulletSpeed = value; } }

    private float m_FireRate;
	public float FireRate { get { return m_FireRate; } set { m_FireRate = value; } }

    /// <summary>
    /// Holds the available list of targets for an upgrade.
    /// </summary>
    private List<EObstacleType> m_Targets;

    /// <summary>
    /// Returns the effect time as an int value rather than a float.
    /// </summary>
    public int GetEffectTime()
    {
        // Rounds half away from zero, so 2.5 gives 3 and -2.5 gives -3, where the default
        // Math.Round would give 2 and -2.
        return (int) Math.Round(m_EffectTime, 0, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Returns the effect value as an int value rather than a float.
    /// </summary>
    public int GetEffectValue()
    {
        // Same rounding as GetEffectTime, so 4.5 gives 5.
        return (int) Math.Round(m_EffectValue, 0, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Starts with an empty list of targets.
    /// </summary>
    public ShipUpgrade()
    {
        m_Targets = new System.Collections.Generic.List<EObstacleType>();
    }

    /// <summary>
    /// Adds an available target for the missiles.
    /// </summary>
    public void AddTarget(EObstacleType target)
    {
        m_Targets.Add(target);
    }

    /// <summary>
    /// Returns the list of possible targets.
    /// </summary>
    public List<EObstacleType> GetTargets()
    {
        // Returns the stored list itself, so changes the caller makes also change this upgrade's
        // targets.
        return m_Targets;
    }

    public void SetDamage()
    {
    }

    /// <summary>
    /// Sets the heat points of the weapon based on its slot and weapon type.
    /// </summary>
    public void SetHeatPoints()
    {
        // Slots other than Weapon and Drone leave the current heat points unchanged.
        switch (m_SlotType)
        {
            case EShipSlot.Weapon:
                m_HeatPoints = 1.0f;
                break;
            case EShipSlot.Drone:
                m_HeatPoints = 0.0f;
                break;
        }
    }

    /// <summary>
    /// Sets the fire rate of the weapon based on weapon type.
    /// </summary>
    public void SetFireRate()
    {
        // Fire rate stays 0 unless the weapon is Plasma or Laser or the slot is Drone. A drone
        // counts whatever its weapon type.
        bool find = false;
        m_FireRate = 0;
        switch (m_WeaponType)
        {
            case EWeaponType.Plasma:
                find = true;
                break;
            case EWeaponType.Laser:
                find = true;
                break;
        }

        if (m_SlotType == EShipSlot.Drone)
        {
            find = true;
        }

        if (find)
        {
            // Simulates whole firing cycles until at least one second has passed, then takes
            // bullets per second. It reads bullets, rotation, shoot, heat and cooldown values, so
            // set those first, with heat set through SetHeatPoints.
            int bullets = 0;
            float time = 0;
            float heat = 0f;

            // The loop always runs at least once. With no heat, 2 bullets and 0.1 + 0.15 per cycle
            // give 4 cycles, a time of 1.0 and 8 bullets, so the rate is 8.
            while (time < 1f)
            {
                bullets += m_Bullets;
                time += m_RotationTime + m_ShootTime;
                heat += m_HeatPoints;
                // Heat is never lowered, so once it reaches 1 every later cycle also adds the
                // cooldown. With heat 1, 1 bullet, 0.2 per cycle and a 0.3 cooldown give 2 cycles,
                // a time of 1.0 and a rate of 2.
                if (heat >= 1.0f)
                {
                    time += m_OverheatCoolDownTime;
                }
            }
            float efficiency = time / bullets;
            float rate = 1 / efficiency;
            // Rounded half away from zero to two decimals, so 7.125 gives 7.13.
            m_FireRate = (float) Math.Round(rate, 2, MidpointRounding.AwayFromZero);
        }
    }
}
