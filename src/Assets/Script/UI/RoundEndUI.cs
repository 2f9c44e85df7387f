/*
 * Shows each side's rounds won for showTime seconds between rounds. Awake publishes the instance
 * and Start hides the panel. RoundShow fills the labels, shows the panel and schedules hide
 * through Invoke.
 */
using UnityEngine;

public class RoundEndUI : MonoBehaviour {

	public static RoundEndUI instance;

	public UISprite myTeamFlag;
	public UISprite oppoTeamFlag;
	public UILabel myRoundLabel;
	public UILabel oppoRoundLabel;
	public float showTime = 2.0f;

	void Awake () {
		instance = this;
	}

	void Start () {
		gameObject.SetActiveRecursively(false);
	}

	//between rounds: both flags and the rounds won, shown for a moment
	public void RoundShow(int myRounds, int oppoRounds){
		myRoundLabel.text = myRounds.ToString();
		oppoRoundLabel.text = oppoRounds.ToString();
		gameObject.SetActiveRecursively(true);
		Invoke("hide", showTime);
	}

	private void hide(){
		gameObject.SetActiveRecursively(false);
	}
}
