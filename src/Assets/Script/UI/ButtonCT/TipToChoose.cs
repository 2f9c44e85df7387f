/*
 * Shows a tutorial hint and freezes the game with timeScale 0 until the player drags. show picks
 * the hint for the teaching step and, after a 2-second delay, registers onDrag on the
 * DragDetector. The first drag unregisters it, and hide restores normal time.
 */
using UnityEngine;

public class TipToChoose : MonoBehaviour {

	public DragDetector dragDetector;
	public GameObject  defenceShow;
	public GameObject  spikeShow;
	public GameObject  downHand;
	public UIPlayTween  upHandShow;

	// Use this for initialization
	void Start () {
	
	}

	public void show(int teachState){
		Match.addDelayTask(Object =>{
			dragDetector.registe(null,onDrag);
		},2.0f,true);
		Time.timeScale = 0.0f;
		switch(teachState){
			case (int)PlayingData.teachKey.digTeach:
				defenceShow.SetActiveRecursively(true);
				break;
			case (int)PlayingData.teachKey.spikeTeach:
				spikeShow.SetActiveRecursively(true);
				downHand.SetActiveRecursively(false);
				upHandShow.Play(true);
				break;
			// Receiving uses the same hint object as digging.
			case (int)PlayingData.teachKey.receiveTeach:
				defenceShow.SetActiveRecursively(true);
				break;
			default:
				break;
		}
	}
	
	
	public void onDrag(GameObject go, Vector2 delta){
		dragDetector.unRegiste(null,onDrag);
		hide();
	}
	
	private void hide(){
		Time.timeScale = 1.0f;
		defenceShow.SetActiveRecursively(false);
		spikeShow.SetActiveRecursively(false);
	}
	
	
}
