/*
 * Drives the countdown shown when play resumes. The text meshes are shown one at a time, each
 * animated by the SpriteScale at the same index, while the music comes back in with a fade. Reset
 * fills in the texts, initialises the scalers and hides everything. Activate spreads the fade time
 * over the steps and starts the sequence. Update moves to the next step when the current scaler is
 * no longer active, and switches to Continue after the last step. textScalers needs at least as
 * many entries as textCountDown, and SetText needs at least four texts.
 */
using UnityEngine;

/////////////////////////////////////////////////////
/// Provides methods to activate and disable the unpause countdown
/////////////////////////////////////////////////////
public class UnPauseMechanic : MonoBehaviour
{
    [SerializeField] tk2dTextMesh[] textCountDown = null;
    [SerializeField] SpriteScale[] textScalers = null;

	public enum EState { Invalid = 0, FadingIn, Continue }
	EState m_State;
	public EState State { get { return m_State; }}

    /// <summary>
    /// Index of the shown step in both arrays. It is set to 0 on entering FadingIn.
    /// </summary>
    int m_CurrentStep;

	/// <summary>
	/// Initialization
	/// </summary>
    void Start()
    {   
    }

	/// <summary>
	/// Mechanics in each frame
	/// </summary>
    void Update()
    {
		// Invalid means hidden and idle. Continue also does nothing here, because the switch only
		// handles FadingIn.
		if(m_State == EState.Invalid)
            return;

        switch (m_State)
        {
            case EState.FadingIn:
            {
                // A scaler that is no longer Active has finished its animation, which ends the
                // current step.
                if (!textScalers[m_CurrentStep].Active)
                {
                    m_CurrentStep++;

                    if (m_CurrentStep == textCountDown.Length)
                        ChangeState(EState.Continue);
                    else
                        SetStepScale();
                }

                break;
            }
        }
    }

	/// <summary>
	/// Reset the values, being called when the game ends
	/// </summary>
	public void Reset()
	{
        SetText();
        Disable();
    }

    /// <summary>
    /// Activate the logic and visuals
    /// </summary>
	public void Activate(EMusicFadeTime fadeTime)
	{   
        // Calculate time between steps
        float singleTime = SoundManager.GetFadeTime(fadeTime) / textCountDown.Length;

        // Set time in all the scalers
        for (int i = 0; i < textScalers.Length; i++)
        {
            textScalers[i].scaleTime = singleTime * 0.5f;
        }
        
        ChangeState(EState.FadingIn);

        // Unmute music and resume it
        Game.SoundManager.SetSilentMusic(false);
        Game.SoundManager.ResumeLevelMusic(true, fadeTime);
    }

    /// <summary>
    /// Disable logic and visuals
    /// </summary>
	public void Disable()
	{
        ChangeState(EState.Invalid);
    }
    
    void ChangeState(EState state)
    {
        switch (state)
        {
            case EState.Invalid:
            {
                for (int i = 0; i < textCountDown.Length; i++)
                {
                    textCountDown[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
                }

                break;
            }
            case EState.FadingIn:
            {
                m_CurrentStep = 0;
                SetStepScale();

                break;
            }
        }

        // The state is stored after the switch, so the setup above also runs when the new state
        // equals the current one.
        m_State = state;
    }

    void SetText()
    {
        textCountDown[0].text = "3";
        textCountDown[1].text = "2";
        textCountDown[2].text = "1";
        textCountDown[3].text = TextData.GetText("TID_COUNTDOWN_GO");

        TextVault.AddText("TID_COUNTDOWN_GO", textCountDown[3]);

        for (int i = 0; i < textScalers.Length; i++)
        {
            textScalers[i].Init();
        }
    }

    /// <summary>
    /// Hides every text, then starts the scaler for the current step and moves that step's text to
    /// the HUD layer, so it is the only one off the hidden layer.
    /// </summary>
    void SetStepScale()
    {
        for (int i = 0; i < textCountDown.Length; i++)
        {
            textCountDown[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
        }

        textScalers[m_CurrentStep].Activate();
        textCountDown[m_CurrentStep].gameObject.layer = LayerUtils.LAYER_ID_HUD;
    }
}
