/*
 * Samples an animation curve with a timer that starts at Start or Reset and grows every frame
 * without limit, storing the sample in m_Value for subclasses.
 */
using UnityEngine;

public class CurveProgress : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve alphaCurve;

    protected float m_Value;

    // internal
    private float m_Timer;

    private void Start()
    {
        Reset();
    }

    public virtual void Reset()
    {
        m_Timer = 0;
        // Sampling at 0 right away gives m_Value a valid value before the first Update.
        m_Value = alphaCurve.Evaluate(m_Timer);
    }

    protected virtual void Update()
    {

        // update timer
        m_Timer += Time.deltaTime;

        // update alpha
        m_Value = alphaCurve.Evaluate(m_Timer);
    }
}
