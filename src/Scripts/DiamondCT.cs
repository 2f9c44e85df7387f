using UnityEngine;

public class DiamondCT : MonoBehaviour {
	private int diamondNumber;
	// Use this for initialization
	void Start () {
		// The parent name must parse as an integer, so a parent named 1 bills item 6.
		diamondNumber = int.Parse(transform.parent.name);
		UIEventListener.Get(this.gameObject).onClick = myDiamondButtonClick;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void myDiamondButtonClick(GameObject button){
		Platform.Billing(diamondNumber + 5);
	}
}
