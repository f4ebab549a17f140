/*
 * Samples the spectrum of whichever music source is playing into one of two 128-bin buffers,
 * chosen by BeatType, for other code to read through GetSpectrum. A coroutine started in Start
 * refreshes the selected buffer once per fixed update. BandVol separately averages a frequency
 * band taken from a 512-bin spectrum of the main source. Only zeros come out until a SoundManager
 * has been assigned and Tuner.EnableBeatVisualizer is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicBeatData : MonoBehaviourSingletonPersistent<MusicBeatData>
{
	public const int NUM_OF_SAMPLES_INGAME = 128;
	public const int NUM_OF_SAMPLES_CREDITS = 128;
	//--------- Private
	private SoundManager 	m_SoundManager;
	private float[] 		m_SpectrumInGame;
	private float[] 		m_SpectrumCredits;
	private	float[]			m_FreqData;
	private int				m_NSamples;
	private float			m_FreqMax;
	private EBeatType		m_BeatType;

	public static SoundManager		SoundManager { set { Instance.m_SoundManager = value; } }

	public static EBeatType		BeatType { 
		get { return Instance.m_BeatType; } 
		set { Instance.m_BeatType = value; }
	}

	/// <summary>
	/// Returns the live buffer array for the current beat type, so its contents keep changing as
	/// UpdateBeat runs; any other beat type gives null.
	/// </summary>
	public static float[] GetSpectrum()
	{
		if (Instance.m_BeatType == EBeatType.InGame)
		{
			return Instance.m_SpectrumInGame;
		}
		else if (Instance.m_BeatType == EBeatType.Credits)
		{
			return Instance.m_SpectrumCredits;
		}

		return null;
	}

	/// <summary>
	/// Returns -1 for a beat type with no buffer; the index must be below 128.
	/// </summary>
	public static float GetSpectrum(int index)
	{
		float[] spectrum = null;

		if (Instance.m_BeatType == EBeatType.InGame)
		{
			spectrum = Instance.m_SpectrumInGame;
		}
		else if (Instance.m_BeatType == EBeatType.Credits)
		{
			spectrum = Instance.m_SpectrumCredits;
		}

		if(spectrum == null)
			return -1f;
		else
			return spectrum[index];
	}

	void Start () 
	{
		m_SpectrumInGame = new float[NUM_OF_SAMPLES_INGAME];
		m_SpectrumCredits = new float[NUM_OF_SAMPLES_CREDITS];
		// Unity's GetSpectrumData accepts power-of-two lengths from 64 to 8192.
		m_NSamples = 512; // Should be a power of 2
		m_FreqData = new float[m_NSamples];
		// Half the output sample rate, the highest frequency the spectrum covers.
		m_FreqMax = AudioSettings.outputSampleRate / 2;
		StartCoroutine("UpdateBeat");
	}

	/// <summary>
	/// Averages the bins between two frequencies, with bin = frequency × 512 / maximum frequency,
	/// floored. At a 48000 Hz output rate the maximum is 24000, so 100 to 200 Hz maps to bins 2
	/// through 4, and their sum is divided by 3. Clamping keeps the low edge at 20 Hz or above and
	/// the range at least one bin wide.
	/// </summary>
	public static float BandVol (float fLow, float fHigh) 
	{
		if(Instance.m_SoundManager == null || Tuner.EnableBeatVisualizer == false)
			return 0.0f;

		fLow = Mathf.Clamp (fLow, 20, Instance.m_FreqMax);
		fHigh = Mathf.Clamp (fHigh, fLow, Instance.m_FreqMax);
		
		AudioSource audioSrc = Instance.m_SoundManager.GetAudioSourceMain();
		
		audioSrc.GetSpectrumData(Instance.m_FreqData, 0, FFTWindow.Rectangular);
		
		// v = k * n / (samplingRate / 2), where n = frequency spectrum array index, k = max frequency
		
		float fLowF =  Mathf.Floor (fLow * Instance.m_NSamples / (Instance.m_FreqMax));
		int nLowF = (int)System.Math.Round(fLowF,0,System.MidpointRounding.AwayFromZero);
		float fHighF = Mathf.Floor (fHigh * Instance.m_NSamples / (Instance.m_FreqMax));
		int nHighF = (int)System.Math.Round(fHighF,0,System.MidpointRounding.AwayFromZero);
		if(nHighF > Instance.m_NSamples - 1)
			nHighF = Instance.m_NSamples - 1;
		if(nLowF > nHighF)
			nLowF = nHighF;
		
		float fVolume = 0f;
		for (int i = nLowF; i <= nHighF; i++) 
		{
			fVolume += Instance.m_FreqData[i];
		}
		
		return fVolume / (nHighF - nLowF + 1);
	}

	/// <summary>
	/// In promo mode only the in-game buffer is filled: from the main source unless it is fading
	/// out, otherwise from the secondary source, or with zeros when neither applies. Outside promo
	/// mode the secondary source wins whenever it is playing. The buffer not selected by BeatType
	/// keeps its last values.
	/// </summary>
	IEnumerator UpdateBeat()
	{
		while(true)
		{
			if(m_SoundManager != null && Tuner.EnableBeatVisualizer)
			{
				// Promo
				if(Tuner.PromoMode == true)
				{
					AudioSource audioSrc = null;
					// Playing main music clip
					if(m_SoundManager.IsPlayingMusicMain == true && m_SoundManager.IsFadingOutMusicMain() == false)
					{
						audioSrc = m_SoundManager.GetAudioSourceMain();
					}
					else if(m_SoundManager.IsPlayingMusicSecondary == true && m_SoundManager.IsFadingOutMusicSecondary() == false)
					{
						audioSrc = m_SoundManager.GetAudioSourceSecondary();
					}
					
					if(audioSrc != null)
					{
						audioSrc.GetSpectrumData(m_SpectrumInGame, 0, FFTWindow.Rectangular);
					}
					else
					{
						for (int i = 0; i < m_SpectrumInGame.Length; i++) 
						{
							m_SpectrumInGame[i] = 0.0f;
						}
					}
              	}
				else if(m_SoundManager.IsPlayingMusicMain || m_SoundManager.IsPlayingMusicSecondary)
				{
					AudioSource audioSrc = m_SoundManager.GetAudioSourceMain();
					if(m_SoundManager.IsPlayingMusicSecondary)
						audioSrc = m_SoundManager.GetAudioSourceSecondary();

					if(m_BeatType == EBeatType.InGame)
					{
						audioSrc.GetSpectrumData(m_SpectrumInGame, 0, FFTWindow.Rectangular);
					}
					else if(m_BeatType == EBeatType.Credits)
					{
						audioSrc.GetSpectrumData(m_SpectrumCredits, 0, FFTWindow.Rectangular);
					}
				}
				else
				{
					if(m_BeatType == EBeatType.InGame)
					{
						for (int i = 0; i < m_SpectrumInGame.Length; i++) 
						{
							m_SpectrumInGame[i] = 0.0f;
						}
					}
					else if(m_BeatType == EBeatType.Credits)
					{
						for (int i = 0; i < m_SpectrumCredits.Length; i++) 
						{
							m_SpectrumCredits[i] = 0.0f;
						}
					}
				}
			}
			else
			{
				if(m_BeatType == EBeatType.InGame)
				{
					for (int i = 0; i < m_SpectrumInGame.Length; i++) 
					{
						m_SpectrumInGame[i] = 0.0f;
					}
				}
				else if(m_BeatType == EBeatType.Credits)
				{
					for (int i = 0; i < m_SpectrumCredits.Length; i++) 
					{
						m_SpectrumCredits[i] = 0.0f;
					}
				}
			}

			// Refreshes once per physics step rather than once per rendered frame.
			yield return new WaitForFixedUpdate();
		}
	}
}
