/*
 * Loads the scene named in PlayingData.toScene asynchronously from a coroutine and mirrors the
 * operation's progress on the slider every frame.
 */
using UnityEngine;
using System.Collections;

public class LoadingCT : MonoBehaviour {
	
	private float time;
	
	private int nowFram;
	
	AsyncOperation async;
	public UISlider loadingSlider;

	// Use this for initialization
	void Awake () {
		loadingSlider.value = 0;
	}
	void Start () {
		StartCoroutine(loadScene());
	}
	
	IEnumerator loadScene(){
		async = Application.LoadLevelAsync(PlayingData.toScene);
		yield return async;
	}
	
	// Update is called once per frame
	void Update () {
		loadingSlider.value = async.progress;
		if(async.isDone){
		}
	}
}
