using UnityEngine;

public class PauseButton : MonoBehaviour {
	
	public BoxCollider collider;

	// Use this for initialization
	void Start () {
		collider = gameObject.GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void disableFor(float duration,bool useRealTime){
		if(collider != null){
			collider.enabled = false;
			Match.addDelayTask((Object)=>{
				collider.enabled = true;
			},duration,useRealTime);
		}
	}
}
