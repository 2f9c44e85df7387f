/*
 * Pauses the game and shows the serve tip once. A delayed task then hooks onDrag, and the first
 * drag unhooks it, hides the tip and resumes time.
 */
using UnityEngine;

public class TipToServe : MonoBehaviour {

	public DragDetector dragDetector;

	public void showIfNeed(){
		if(gameObject.active)
			return;
		Match.addDelayTask(Object =>{
			dragDetector.registe(null,onDrag);
		},2.0f,true);
		Time.timeScale = 0.0f;
		gameObject.SetActiveRecursively(true);
	}

	public void onDrag(GameObject go, Vector2 delta){
		dragDetector.unRegiste(null,onDrag);
		hide();
	}

	private void hide(){
		Time.timeScale = 1.0f;
		gameObject.SetActiveRecursively(false);
	}
}
