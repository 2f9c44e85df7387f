using UnityEngine;

public class BackButtonCT : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Escape hides this panel only while it is active.
		if(Input.GetKeyUp(KeyCode.Escape) && gameObject.active){
			gameObject.SetActiveRecursively(false);
		}
	}
	
	public void hideUIPanel(){
		gameObject.SetActiveRecursively(false);	
	}
    public void saleBuy()
    {
        FlurryMap.flurrySwitch(FlurryMap.flurryState.Store_sale, 0);
        Platform.Billing(12);
    }
}
