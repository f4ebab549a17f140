/*
 * Initializes analytics and vector helpers, and on mobile reads the Android DPI on the first
 * Update and sets the target frame rate after one second. Each Update quits the app if SaveManager
 * reports a time limit, otherwise loads splash_EN once the frame rate is set and SaveManager is
 * initialized.
 */
using UnityEngine;
using System.Collections;

public class SplashSelection : MonoBehaviour {

	[SerializeField]
    private string splash_EN;
    
    [SerializeField]
    private string splash_CHS;
	
	private bool m_SetDPI;
	private bool m_SetFrameRate;
	private bool m_Initialize = true;
	
	private DisplayMetricsAndroid androidMetrics;
	
	void Awake() {
		// Only used on mobile, where Update reads the DPI from it.
		this.androidMetrics = this.GetComponent<DisplayMetricsAndroid>();
	}
	
	// Use this for initialization
	void Start() {
		GameAnalyticsCache.Init();
		VectorUtils.Init();
		
		if(GameSettings.MobileDevice) {
			this.m_SetDPI = true;
			this.m_SetFrameRate = true;
			
			this.StartCoroutine("ChangeFramerate");
		} else {
			this.m_SetDPI = false;
			this.m_SetFrameRate = false;
		}
	}
	
	private IEnumerator ChangeFramerate() {
		yield return new WaitForSeconds(1.0f);
		Application.targetFrameRate = Tuner.TargetFPS;
		this.m_SetFrameRate = false;
	}
	
	// Update is called once per frame
	void Update() {
		if(this.m_SetDPI) {
			GameSettings.AndroidDPI = this.androidMetrics.GetDPI();
			this.m_SetDPI = false;
		}
		
		if(this.m_Initialize) {
			this.m_Initialize = false;
		}
		
		// time / version / device experation
		if(SaveManager.IsTimeLimit()) {
			Application.Quit();
		
		} else if(!this.m_SetFrameRate && SaveManager.Initialized) {
			Application.LoadLevel(this.splash_EN);
		}
	}
}
