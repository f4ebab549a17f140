/*
 * Six colour slots of one palette, each stored as a serializable Vector3.
 */
using System;
using UnityEngine;

[Serializable]
public struct ColorPocket
{
	public Vector3 background;
	public Vector3 foreground;
	public Vector3 structure;
	public Vector3 effect;
	public Vector3 text1;
	public Vector3 text2;
}
