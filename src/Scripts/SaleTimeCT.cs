/*
 * Each frame writes the sale's remaining seconds as hh:mm:ss (3725 gives 01:02:05), and
 * deactivates its own object once time is up or the sale was bought.
 */
using UnityEngine;

//限时特价按钮和倒计时
public class SaleTimeCT : MonoBehaviour {
	public static SaleTimeCT instance;
	
	public UILabel saleTimeLabel;
	
	void Awake () {
		instance = this;
		DoodlePreferences.init();
	}
	
	void Update () {
		long timeLeft = DoodlePreferences.GetTimeOnSaleLeft();
		//时间到了或已经买过就不再显示
		if(timeLeft <= 0 || PlayingData.getSaleDone() > 0){
			hideSaleTime();
			return;
		}
		saleTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft / 3600, timeLeft / 60 % 60, timeLeft % 60);
	}
	
	public void hideSaleTime(){
		gameObject.SetActiveRecursively(false);
	}
}
