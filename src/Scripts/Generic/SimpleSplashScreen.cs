/*
 * Draws a texture scaled to fit the whole screen for waitTime seconds, then loads nextScene;
 * without a texture it loads nextScene on the first Update.
 */
using UnityEngine;

public class SimpleSplashScreen : MonoBehaviour {

	[SerializeField]
	private float waitTime;
	
	[SerializeField]
	private string nextScene;
	
	[SerializeField]
	private Texture texture;
	
	// timer
	private float m_WaitTimer;
	
	// skip waiting
	private bool m_Skip;
	
	// Use this for initialization
	void Start() {
		this.m_Skip = false;
		
		this.m_WaitTimer = this.waitTime;
		
		// With no texture there is nothing to show, so the wait is skipped.
		if(this.texture == null) {
			this.m_Skip = true;
		}
	}
	
	// Update is called once per frame
	void Update() {
		if(this.m_Skip) {
			Application.LoadLevel(this.nextScene);
		
		} else {
			this.m_WaitTimer -= Time.deltaTime;
		
			if(this.m_WaitTimer <= 0.0f) {
				Application.LoadLevel(this.nextScene);
			}
		}
	}
	
	private void OnGUI() {
		if(this.texture != null) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.texture, ScaleMode.ScaleToFit, true);
		}
	}
}
