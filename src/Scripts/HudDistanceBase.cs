/*
 * Base for distance HUD widgets whose state sets the layer: Invalid moves the whole hierarchy to
 * the hidden layer, and any other state moves it to the HUD layer. Update does nothing while
 * Invalid and otherwise calls UpdateDistance, which subclasses extend. UpdateDistance returns
 * false while Invalid or while the game is entering or exiting. Activate zeroes the counter,
 * enters Active, then calls the empty Hide hook.
 */
using UnityEngine;

public class HudDistanceBase : MonoBehaviour
{
	[SerializeField] protected EDistanceType distanceType;
	[SerializeField] protected tk2dTextMesh textMeters;
	[SerializeField] protected HudCounter counter;
	[SerializeField] protected HudDistanceGroup distanceGroup;
	protected EDistanceState m_State;
	protected bool m_Init = true;
	public EDistanceState State
	{
		get
		{
			return m_State;
		}
	}
	public virtual void Activate()
	{
		LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HUD);
		counter.SetValue(0);
		SwitchState(EDistanceState.Active);
		Hide();
	}
	public virtual void Init()
	{
		// The localised label is set and registered with TextVault only on the first call.
		if (m_Init)
		{
			textMeters.text = TextData.GetText("TID_METERS_HUD");
			TextVault.AddText("TID_METERS_HUD", textMeters);
			m_Init = false;
		}
	}
	public virtual void Clear()
	{
		SwitchState(EDistanceState.Invalid);
	}
	public virtual void Hide()
	{
		
	}
	protected virtual bool Update()
	{
		if (m_State == EDistanceState.Invalid)
		{
			return (false);
		}
		UpdateDistance();
		return (true);
	}
	protected virtual bool UpdateDistance()
	{
		if ((m_State == EDistanceState.Invalid) || Game.Entering || Game.Exiting)
		{
			return (false);
		}
		return (true);
	}
	protected virtual void SwitchState(EDistanceState state)
	{
		if (state == EDistanceState.Invalid)
		{
			LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);
		}
		else
		{
			LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HUD);
		}
		m_State = state;
	}
}
