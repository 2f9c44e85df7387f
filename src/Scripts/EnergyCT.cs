/*
 * Tracks energy through static fields shared across scenes. currentEnergyNum starts at -1, meaning
 * not loaded, and is read from PlayerPrefs on the first Start. It is topped up from
 * Platform.offLineTimeEnergy and regenerates one point per oneEnergyTime seconds in Update, capped
 * at maxEnergy. Other screens spend or add energy through useEnergy and addOneEnergy and persist
 * it with saveEnergyNum; pause and quit also save, and quit schedules a notification for when the
 * meter will be full. The slider and labels are optional.
 */
using UnityEngine;

public partial class EnergyCT : MonoBehaviour {
	public static EnergyCT instance;
	
	public UISlider energySlider;
	public UILabel energyTimeLabel;
	public UILabel energyNumLabel;
	public GameObject energyPlusButton;

	/// <summary>
	/// Seconds per energy point: 300 s, so refilling from 0 to 15 takes 75 minutes.
	/// </summary>
	private float oneEnergyTime = 300;
	public static float maxEnergy = 15;
	public static float currentEnergyNum = -1;
	
	private static string energyNumKey = "energyNumber";
	
	void Awake(){
	}
	// Use this for initialization
	void Start () {
		if(currentEnergyNum == -1){
			currentEnergyNum = PlayerPrefs.GetFloat(energyNumKey, EnergyCT.maxEnergy);
		}

		if(currentEnergyNum < maxEnergy){
			
			// Example: 900 s offline gives 3 points; 13 + 3 is capped at 15.
			float timeLoad = Platform.offLineTimeEnergy/oneEnergyTime;
			
			currentEnergyNum = currentEnergyNum + timeLoad > maxEnergy ? maxEnergy : currentEnergyNum + timeLoad;

			Platform.offLineTimeEnergy = 0;
		}

		if(energySlider != null){
			energySlider.value = currentEnergyNum/EnergyCT.maxEnergy;
				
			energyNumLabel.text = ((int)currentEnergyNum).ToString() + "/" + EnergyCT.maxEnergy.ToString();
		}
		
		if(energyPlusButton != null){
			UIEventListener.Get(energyPlusButton).onClick = energyPlusButtonClick;
		
		// The plus button is shown, then hidden again whenever a main menu controller exists in
		// the scene.
		energyPlusButton.SetActiveRecursively(true);
		
		if(MainButtonClick.instance){
			energyPlusButton.SetActiveRecursively(false);
		}
		}
	}
	
	// Update is called once per frame
	void Update () {
		updateEnergy();
	}
	
	void updateEnergy(){
		if(Platform.offLineTimeEnergy!=0){
			if(currentEnergyNum < maxEnergy){
			
			float timeLoad = Platform.offLineTimeEnergy/oneEnergyTime;
			
			currentEnergyNum = currentEnergyNum + timeLoad > maxEnergy ? maxEnergy : currentEnergyNum + timeLoad;
		}
		}
		// Cleared every frame, so offline time is applied at most once, on the frame it is set.
		Platform.offLineTimeEnergy = 0;
		if(currentEnergyNum < EnergyCT.maxEnergy){
			
			float missingEnergy = EnergyCT.maxEnergy - currentEnergyNum;
			// Seconds until the next whole point: 2.4 missing gives (720 − dt) mod 300, about 120
			// s.
			float showTime = (missingEnergy*oneEnergyTime - Time.deltaTime) % oneEnergyTime;
			currentEnergyNum += Time.deltaTime/oneEnergyTime;
			if(energySlider != null){
				displayTime(showTime);
			}
		}else if(energySlider != null){
			displayTime(0);
		}
	}
	
	//购买确认按钮操作
	private void buyConfirmFun(){
		// Example: 2.4 missing gives (int)2.4 + 1 = 3 diamonds; a full meter still costs 1.
		int dimondCost = (int)(EnergyCT.maxEnergy - currentEnergyNum) + 1;
		FlurryMap.flurrySwitch(FlurryMap.flurryState.Store_power_buy, 0);
		PlayingData.saveMyDiamond(PlayingData.getMyDiamond() - dimondCost);
		currentEnergyNum = EnergyCT.maxEnergy;
		
		EnergyCT.saveEnergyNum();
	}
	
	//计算精灵数
	public static bool useEnergy(float data){
		
		// Only a positive amount no larger than the current energy is taken; otherwise energy is
		// unchanged and false is returned.
		if(currentEnergyNum >= data && data > 0){
			currentEnergyNum = currentEnergyNum - data;
			return true;
		}else{
			return false;
		}
	}
	
	//计算精灵数
	public static bool addOneEnergy(float data){
		
		// Example: 14.5 + 1 = 15.5 is below 16, so it is accepted and clamped to 15; at 15, adding
		// 1 reaches 16 and is refused.
		if(currentEnergyNum + data < (EnergyCT.maxEnergy + 1) && data > 0){
			currentEnergyNum = currentEnergyNum + data;
			if(currentEnergyNum > EnergyCT.maxEnergy){
				currentEnergyNum = EnergyCT.maxEnergy;
			}
			return true;
		}else{
			return false;
		}
	}
	
	public static void saveEnergyNum(){
		PlayerPrefs.SetFloat(energyNumKey, currentEnergyNum);
	}

	void OnApplicationPause(){
		// If Start never ran, the stored value is reloaded first so -1 is not written to
		// PlayerPrefs.
		if(currentEnergyNum == -1){
			currentEnergyNum = PlayerPrefs.GetFloat(energyNumKey, EnergyCT.maxEnergy);
		}
		EnergyCT.saveEnergyNum();
	}
	
	void OnApplicationQuit(){
		if(currentEnergyNum == -1){
			currentEnergyNum = PlayerPrefs.GetFloat(energyNumKey, EnergyCT.maxEnergy);
		}
		EnergyCT.saveEnergyNum();
		
		Platform.cancleNotification_ID(4);
		// Delay in milliseconds until full: 3 points missing gives 900 s, so 900000.
		long pushDelay = (long)(((EnergyCT.maxEnergy - currentEnergyNum)*oneEnergyTime)
			* 1000);
		Platform.setNotification(0, pushDelay);
	}
	
	//显示时间
	private void displayTime(float showTime){
			energySlider.value = currentEnergyNum/EnergyCT.maxEnergy;
				
			energyNumLabel.text = ((int)currentEnergyNum).ToString() + "/" + EnergyCT.maxEnergy.ToString();
		if(showTime <= 0){
			energyTimeLabel.text = string.Empty;
			return;
		}
		string displayString;
		// Formatted as zero-padded mm:ss; 125 s shows "02:05".
		int minutes = (int)(showTime/60);
		int seconds = (int)(showTime%60);
		if(minutes < 10){
			if(seconds < 10){
				displayString = "0" + minutes + ":" + "0" + seconds;
			}else{
				displayString = "0" + minutes + ":" + seconds;
			}
		}else{
			if(seconds < 10){
				displayString = minutes + ":" + "0" + seconds;
			}else{
				displayString = minutes + ":" + seconds;
			}
		}
		energyTimeLabel.text = displayString;
	}
	
	//用来调试
	public void closeConfirmBuy (){
		ChooseMenuRoot.instance.myConfirmBuyCT.gameObject.SetActiveRecursively(false);
	}
}
