/*
 * Marks the play menu initialized right after the base start-up, with no setup of its own.
 */
using UnityEngine;

public class MenuPlay : MenuBase
{
	protected override void Start()
	{
		base.Start();
		m_Initialized = true;
	}
}
