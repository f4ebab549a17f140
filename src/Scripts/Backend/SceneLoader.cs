/*
 * Loads a named scene asynchronously but holds its activation back, so a caller can watch Progress
 * and then switch scenes with StartScene.
 */
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour {
	
	private string levelName;
	
	private AsyncOperation async = null;
	
	public bool IsLoading {
		get { return async != null; }
	}
	
	/// <summary>
	/// Needs Activate first, since async is null before; with activation held, Unity reports
	/// progress only up to 0.9.
	/// </summary>
	public float Progress {
		get { return async.progress; }
	}
	
	// Something else calls these to load new levels
	public void Activate(string name) {
		this.levelName = name;
		StartCoroutine("Load");
	}
	
	public void StartScene() {
		this.async.allowSceneActivation = true;
	}
	
	IEnumerator Load()
	{
	    async = Application.LoadLevelAsync(levelName);
		async.allowSceneActivation = false;
	    yield return async;
	}
}
