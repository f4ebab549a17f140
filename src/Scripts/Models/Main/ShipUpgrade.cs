/*
 * Ship upgrade tier data: level, effect value, price, fire rate and description.
 */
using UnityEngine;

public struct ShipUpgrade
{
	public int Level;
	public int EffectValue;
	public int Price;
	public float FireRate;
	public string Description;
}
