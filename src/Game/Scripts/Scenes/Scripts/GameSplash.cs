/*
 * Shows a splash texture, scaled to the screen height and centred, until showTime seconds pass or
 * a tap is recognized. Either trigger starts one coroutine that fades to black, brings up the
 * persistent loading screen, fades back in and starts loading the next scene. Start must run first
 * so that the rectangle and countdown are set. m_FadingOut is the shared flag that stops the
 * countdown, the tap handler and the GUI drawing once the transition has begun.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameSplash : MonoBehaviour {

	[SerializeField] private SceneLoader sceneLoader;
	[SerializeField] private Texture2D splashImage;
	[SerializeField] private float showTime;

	private Rect m_Rect;
	private float m_Timer;
	private bool m_FadingOut;

	private void Start() {
		TKTapRecognizer tapRecognizer = new TKTapRecognizer();
		TouchKit.addGestureRecognizer(tapRecognizer);
		tapRecognizer.gestureRecognizedEvent += (TKTapRecognizer obj) => {
			// The guard keeps a tap that comes after the timer has already fired from starting a
			// second transition coroutine.
			if(!m_FadingOut) {
				SetFadeOut();
			}
		};

		ComputeRect();
		m_Timer = showTime;
		m_FadingOut = false;
	}

	private void Update() {
		if(!m_FadingOut) {
			m_Timer -= Time.deltaTime;
			if(m_Timer <= 0.0f) {
				SetFadeOut();
			}
		}
	}

	private void OnDestroy() {
		if(splashImage != null) {
			splashImage = null;
		}

		if(Tuner.EnableGarbageCollection) {
			GC.Collect();
		}
	}

	private void OnGUI() {
		// Drawing stops as soon as the fade-out starts, so the splash is not shown under the
		// fader.
		if(splashImage != null && !m_FadingOut) {
			GUIStyle temp = new GUIStyle();
			temp.normal.background = splashImage;
			GUI.Label(m_Rect, string.Empty, temp);
		}
	}

	private void ComputeRect() {
		if(splashImage == null) {
			return;
		}

		float yStart = 0.0f;
		float xStart = 0.0f;
		float width = (float)Screen.width;
		float height = (float)Screen.height;

		float tWidth = (float)splashImage.width;
		float tHeight = (float)splashImage.height;

		// The scale is set by height alone, so the image fills the screen height and may be
		// cropped or letterboxed sideways. For example, a 1920x1080 screen and a 1024x768 image
		// give a ratio of 1.40625, a 1440x1080 rect, xStart 240 and yStart 0.
		float ratio = height / tHeight;
		tWidth = tWidth * ratio;
		tHeight = tHeight * ratio;
		yStart = (height - tHeight) * 0.5f;
		xStart = (width - tWidth) * 0.5f;

		m_Rect = new Rect(xStart, yStart, tWidth, tHeight);
	}

	private void SetFadeOut() {
		StartCoroutine(FadeToGameWithTransition());
		m_FadingOut = true;
	}

	private IEnumerator FadeToGameWithTransition() {
		if(Tuner.DebugInGameLoading) {
			InGameLoadingWriter.Instance.Activate();
		}
		BlackScreenFader1.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFader1.Fade(EFade.Out, true));

		yield return new WaitForFixedUpdate();

		// Moving this object to the hidden layer stops it rendering while the loading screen takes
		// over.
		LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);	
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Enable();
		// The coroutine polls once per fixed step until the loading screen reports ready, and only
		// then hands over the scene loader.
		while (!MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.IsReady()) {
			yield return new WaitForFixedUpdate();
		}
		
		LoadingScreen.SceneLoader = sceneLoader;
		LoadingScreen.ShowProgress(true);
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.Show();

		yield return new WaitForFixedUpdate();

		BlackScreenFader1.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFader1.Fade(EFade.In, true));
		
		yield return new WaitForFixedUpdate();

		LoadingScreen.DestroySceneItems();
		
		//Check tutorial state
		if(SaveManager.IsTutorial())
		{
			// In tutorial state the game goes straight to InGame with Game.Intro cleared;
			// otherwise it loads Menus.
			Game.Intro = false;
			MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("InGame");
		}
		else
		{
		MonoBehaviourSingletonPersistent<LoadingScreen>.Instance.StartLoading("Menus");	
		}
	}
}
