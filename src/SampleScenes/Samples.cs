/*
 * Three small iTween demo behaviours: two loop a tween on their own object and one draws an info
 * panel.
 */
using UnityEngine;

public class MoveSample : MonoBehaviour {
	void Start(){
		// pingPong plays the 2-unit x move forward, then back, over and over.
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
	}
}
public class RotateSample : MonoBehaviour {
	void Start(){
		// iTween's RotateBy reads amounts as fractions of a full turn, so 0.25 is a quarter turn
		// about x.
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}
public class SampleInfo : MonoBehaviour {
	void OnGUI(){
		GUILayout.Label ("iTween can spin, shake, punch, move, handle audio, fade color and transparency \nand much more with each task needing only one line of code.");
		GUILayout.BeginHorizontal ();
		GUILayout.Label ("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
		if(GUILayout.Button("http://itween.pixelplacement.com")) {
			Application.OpenURL("http://itween.pixelplacement.com");
		}
		GUILayout.EndHorizontal (); 
	}
}
