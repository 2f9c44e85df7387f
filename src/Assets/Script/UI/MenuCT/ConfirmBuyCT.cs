/*
 * Confirmation dialog: RegisterConfirmBuy sets its text and queues a callback, the Yes button
 * hides the dialog and runs the callbacks once, and closeConfirmUI hides it and drops them without
 * running them.
 */
using UnityEngine;

public class ConfirmBuyCT : MonoBehaviour {
	
	public GameObject confirmButton;
	private ConfirmBuyListener confirmClickFun;
	// Use this for initialization
	void Awake () {
	
	}
	
	void Start(){
		
		Debug.Log("ConfirmBuyStart");
		
		if(confirmButton != null){
			UIEventListener.Get(confirmButton).onClick = confirmButtonClick;
		}
		
	}
	public delegate void ConfirmBuyListener();
	public void RegisterConfirmBuy(ConfirmBuyListener listener,string typppe){
		// Listeners build up with +=, so registering twice before a click runs both.
		confirmClickFun += listener;
		this.transform.Find("BJ/Yes/Label").GetComponent<UILabel>().text = "OK";
		// typppe picks the body text; any other value leaves the previous text in place.
		if(typppe.Equals("222")){
			this.transform.Find("BJ/Label").GetComponent<UILabel>().text = "Coins Shortage!";
		}
		if(typppe.Equals("111")){
			this.transform.Find("BJ/Label").GetComponent<UILabel>().text = "Are you sure to buy this item?";
		}
		if(typppe.Equals("333")){
			this.transform.Find("BJ/Label").GetComponent<UILabel>().text = "Diamond Shortage";
		}
		if(typppe.Equals("444")){
			this.transform.Find("BJ/Label").GetComponent<UILabel>().text = "Are you sure to exit the game?";
			this.transform.Find("BJ/Yes/Label").GetComponent<UILabel>().text = "YES";
		}
	}
	
	void confirmButtonClick(GameObject button){
		
		gameObject.SetActiveRecursively(false);
		//执行要按确认后执行的事情
		if(confirmClickFun != null){
			confirmClickFun();
			// Removing the delegate from itself leaves it null, so the next RegisterConfirmBuy
			// starts fresh.
			confirmClickFun -= confirmClickFun;
		}
	}
	
	public void closeConfirmUI(){
		gameObject.SetActiveRecursively(false);
		confirmClickFun = null;
		Debug.Log("ConfirmBuyClose");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable(){
		Debug.Log("ConfirmBuyOnenable");
	}
}
