using UnityEngine;

public class ExitUICT : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void moreGameButton(){
		Platform.ShowMoreGames();
	}
	
	public void exitGameButton(){
		Application.Quit();
	}
	
	public void noExitGameButton(){
		// A small full-screen ad that is still showing is closed before the dialog hides.
		if(Platform.IsFullScreenSmallShowing()){
			Platform.HideFullScreenSmall();
		}
		gameObject.SetActiveRecursively(false);
	}
}
