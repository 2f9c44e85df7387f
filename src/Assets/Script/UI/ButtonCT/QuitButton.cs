/*
 * Quitting hides the feature view, plays the button sound, picks the scene the loading scene will
 * open, then resets time scale and switches.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {
	
	public SceneSwitch sceneSwitch;
	public void quitPressed(){
		
		Platform.HideFeatureView();
		if (Audio.instance)
        {
			Audio.instance.playSound(Audio.STATE_AUDIO_NAME.BUTTON);
		}
		if(PlayingData.levelNumber > 24){
			PlayingData.toScene = SceneSwitch.mainMenu;
		}else{
			PlayingData.toScene = SceneSwitch.chooseMenu;
		}
		Time.timeScale = 1;
		sceneSwitch.switchToScene(PlayingData.loadingScene);
	}
}
