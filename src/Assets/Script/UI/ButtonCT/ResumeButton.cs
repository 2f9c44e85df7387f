/*
 * Plays the button click sound on request, and hides the pause panel before resuming the stage
 * after a short delay.
 */
using UnityEngine;

public class ResumeButton : MonoBehaviour {
	
	public GameObject pausePanel;
	public PauseButton pauseButton;
	
	public Stage stage;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void playSound(){
		if (Audio.instance)
        {
			Audio.instance.playSound(Audio.STATE_AUDIO_NAME.BUTTON);
		}
	}
	
	public void pauseGroupHide(){
		if(pausePanel != null){
			pausePanel.SetActiveRecursively(false);
		}
		
		// The delay is 0.40 seconds, and the final true is the same useRealTime flag PauseButton
		// passes to this call.
		float delayTime = 0.40f;
		Match.addDelayTask(Object=>{
			stage.resumeGame();
		},delayTime,true);
	}
	
}
