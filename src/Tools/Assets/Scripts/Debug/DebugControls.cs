/*
 * Shows the latest touch phase and logic phase as labels on two text meshes for debugging. Start
 * deactivates the whole object when the Tuner.DebugControls switch is off. Otherwise it fills the
 * label strings and marks the component ready. SetTouch and SetLogic ignore calls until then.
 */
using UnityEngine;

public class DebugControls : MonoBehaviour
{
    [SerializeField]
    tk2dTextMesh textTouch;

    [SerializeField]
    tk2dTextMesh textLogic;

    private string m_TouchDown;
    private string m_TouchMove;
    private string m_TouchRelease;

    private string m_LogicStart;
    private string m_LogicProcess;
    private string m_LogicEnd;

    private bool m_Initialized;

	void Start ()
	{
        if ( Tuner.DebugControls == false )
        {
            gameObject.SetActive(false);
            return;
        }

        m_TouchDown = "Down";
        m_TouchMove = "Move";
        m_TouchRelease = "Release";

        m_LogicStart = "Start";
        m_LogicProcess = "Process";
        m_LogicEnd = "End";

        m_Initialized = true;
	}
	
    public void SetTouch(EDebugControlsTouch touch)
    {
        // The setters stay callable on a deactivated object, so they repeat the switch check.
        if (Tuner.DebugControls == false)
        {
            return;
        }
        
        // Guards against calls that arrive before Start, while the label strings are still null.
        if (m_Initialized == false)
        {
            return;
        }

        // Enum values without a case leave the previous label in place.
        switch(touch)
        {
            case EDebugControlsTouch.Down:
                textTouch.text = m_TouchDown;
                break;

            case EDebugControlsTouch.Move:
                textTouch.text = m_TouchMove;
                break;

            case EDebugControlsTouch.Release:
                textTouch.text = m_TouchRelease;
                break;
        }
    }

    public void SetLogic(EDebugControlsLogic logic)
    {
        if (Tuner.DebugControls == false)
        {
            return;
        }

        if (m_Initialized == false)
        {
            return;
        }

        switch (logic)
        {
            case EDebugControlsLogic.Start:
                textLogic.text = m_LogicStart;
                break;

            case EDebugControlsLogic.Process:
                textLogic.text = m_LogicProcess;
                break;

            case EDebugControlsLogic.End:
                textLogic.text = m_LogicEnd;
                break;
        }
    }
}
