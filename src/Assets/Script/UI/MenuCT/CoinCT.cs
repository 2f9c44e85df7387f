using UnityEngine;

public class CoinCT : MonoBehaviour {
	
	private int coinNumber;
	
	// Use this for initialization
	void Start () {
		
		coinNumber = int.Parse(transform.parent.name);
		
		UIEventListener.Get(gameObject).onClick = myCoinButtonClick;
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void myCoinButtonClick(GameObject button){
		Platform.Billing((int)coinNumber - 1);
	}
}
