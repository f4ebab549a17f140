/*
 * CrateContent pairs a crate type with a probability and an amount.
 */
using UnityEngine;

[System.Serializable]
public struct CrateContent
{
	public ECrateType type;
	public float probability;
	public int value;
}
