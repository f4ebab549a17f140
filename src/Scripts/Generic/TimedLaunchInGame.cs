/*
 * Waits waitTime seconds, and on mobile until the target frame rate is set, then runs one fade
 * transition into the asynchronously loaded InGame scene. The transition fades to black, sets
 * Game.Intro, shows the loading screen once it is ready and hands it the serialized SceneLoader,
 * fades back in, then asks the loading screen to start loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimedLaunchInGame : MonoBehaviour {
	
	// -----------------------------------------------------
	// SerializeField
	
	[SerializeField]
	private SceneLoader sceneLoader;
	
	[SerializeField]
	private float waitTime;
	
	[SerializeField]
	private bool showIntro;

	// -----------------------------------------------------
	// private
	
	// timer
	private float m_WaitTimer;
	
	// target frame rate
	private bool m_SetFrameRate;
	
	// active
	private bool m_Active;
	
	void Start() {
		GameAnalyticsCache.Init();
		
		this.m_WaitTimer = this.waitTime;
	
		VectorUtils.Init();
		
		// set target framerate
		if(GameSettings.MobileDevice) {
			this.m_SetFrameRate = true;
			
			this.StartCoroutine("ChangeFramerate");
		} else {
			this.m_SetFrameRate = false;
		}

        this.m_Active = true;
	}
	
	void Update() {
        if(this.m_Active) {
    		// update timer
    		this.m_WaitTimer -= Time.deltaTime;

    		// change scene
    		if(this.m_WaitTimer <= 0.0f && !this.m_SetFrameRate) {
    			this.StartCoroutine(this.FadeToGameWithTransition());
                // Clearing m_Active makes the transition coroutine start only once.
                this.m_Active = false;
            }
        }
	}
	
	private IEnumerator FadeToGameWithTransition() {
		// IG LOADING WRITER DEBUG PROCESS
		if(Tuner.DebugInGameLoading) {
			InGameLoadingWriter.Instance.Activate();
		}
		
		// FIRST LOADING SCREEN
		BlackScreenFader1.SceneLoadFadeDuration();
		yield return this.StartCoroutine(BlackScreenFader1.Fade(EFade.Out, true));
		yield return new WaitForFixedUpdate();

		// pass the intro value
		Game.Intro = this.showIntro;
        
        // Decrese the flag for Kaiku Swoop
        SaveManager.DecreseKaikuSwoopSessions();
		
		// LOADING ASYNC SCENE
		LoadingScreen.Instance.Enable();
		// Polled once per fixed update until the loading screen reports ready.
		while(!LoadingScreen.Instance.IsReady()) {
			yield return new WaitForFixedUpdate();
		}
		
		// This loader's operation holds the new scene back until its StartScene is called.
		LoadingScreen.SceneLoader = this.sceneLoader;
		LoadingScreen.ShowProgress(true);
		
		LoadingScreen.Instance.Show();
		yield return new WaitForFixedUpdate();

		// SECOND LOADING SCREEN
		BlackScreenFader1.SceneLoadFadeDuration();
		yield return this.StartCoroutine(BlackScreenFader1.Fade(EFade.In, true));
		yield return new WaitForFixedUpdate();

		// IG LOADING WRITER DEBUG PROCESS
		if(Tuner.DebugInGameLoading) {
			// The timestamp is taken after the second fade, just before loading starts.
			InGameLoadingWriter.Instance.StartTime = System.DateTime.UtcNow;
		}

		// START LOADING CHUNKS
		LoadingScreen.Instance.StartLoading("InGame");
	}
	
	private IEnumerator ChangeFramerate() {
		// Update waits for this flag before fading, so on mobile the transition starts no earlier
		// than half a second in.
		yield return new WaitForSeconds(0.5f);
		Application.targetFrameRate = Tuner.TargetFPS;
		this.m_SetFrameRate = false;
	}
}
