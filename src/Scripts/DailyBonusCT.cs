/*
 * Drives a seven-button daily login reward panel. Start reads the number of claimed days from
 * PlayerPrefs and reconciles it with Platform.GetBonusCount. It then wires each button's click and
 * shows or hides each button's "Done" and "TodayReward" children. Each button's GameObject name is
 * parsed as its day number, so day n is handled at array index n-1. buttonClick pays out only when
 * the clicked day is the platform count plus one, then advances the count, stores the day and
 * shows that day's Done marker.
 */
using UnityEngine;

public class DailyBonusCT : MonoBehaviour
{	
	public GameObject[] bonusButton = new GameObject[buttonNum];
	private int finishDays;
	private string doneName = "Done";
	/// <summary>
	/// Filled in Start by array position i, but buttonClick reads it by parsed name minus one, so
	/// bonusButton[i] must be named i+1 for both to hit the same marker.
	/// </summary>
	private GameObject[] childDone = new GameObject[buttonNum];
	private string todayRewardHint = "TodayReward";
	private GameObject[] todayRewardObj = new GameObject[buttonNum];
	/// <summary>
	/// Static initializers run before instance field initializers, so the three arrays above are
	/// created with length 7.
	/// </summary>
	private static int buttonNum = 7;//奖励的个数
	private string dailyBonusNumber = "dailyBonusNumber";
	
	// Use this for initialization
	void Start ()
	{
		//取出保存在本地的已完成的奖励的天数，默认值为-1
		finishDays = PlayerPrefs.GetInt(dailyBonusNumber, -1);
		//其中在platform脚本中SetBonusCount时有限制不能超过7，所以在这里需要判断是否为0为0时置为-1
		//否则会使第一天可点击两遍
		if(Platform.GetBonusCount() == 0){
			// Writing -1 back keeps the stored progress in step with the platform count, so the
			// next Start also sees no claimed days.
			finishDays = -1;
			PlayerPrefs.SetInt(dailyBonusNumber, finishDays);	
		}
		for(int i = 0; i < buttonNum; i++){
			//设置按钮点击事件
			if(bonusButton[i]!=null){
			UIEventListener.Get(bonusButton[i]).onClick = buttonClick;
			
			//获取每个按钮上的done以及“今天的奖励”
			//并根据已完成的每天任务显示
			Transform[] allChildren = bonusButton[i].GetComponentsInChildren<Transform>();
				foreach(Transform child in allChildren){
					if(child.name.Equals(doneName)){
						childDone[i] = child.gameObject;
						
						// Example: finishDays 3 shows Done and removes the collider on buttons
						// named 1, 2 and 3, while 4 to 7 stay clickable with Done hidden; with -1
						// no button is marked.
						if(finishDays >= int.Parse(bonusButton[i].name)){
							childDone[i].SetActiveRecursively(true);
							
							//在done显示出来时需要把该天的按钮置为不能点击
							bonusButton[i].collider.enabled = false;
						}else{
							childDone[i].SetActiveRecursively(false);	
						}
					}else if(child.name.Equals(todayRewardHint)){
						todayRewardObj[i] = child.gameObject;
						// Every hint starts hidden; at most one is turned back on after the loop.
						todayRewardObj[i].active = false;
					}
				}
			}
		}
		//当没有网时，不让玩家点击
		if(Application.internetReachability == NetworkReachability.NotReachable){
			// Offline, every button is made unclickable and every Done marker is shown, so the
			// whole panel looks already claimed.
			for(int i = 0; i < buttonNum; i++){
				bonusButton[i].collider.enabled = false;
				childDone[i].active = true;
			}
		}else if(Platform.GetBonusCount() + 1 > finishDays && Platform.GetBonusCount() != -1){
			//如果今天的奖励还没有领取，并且奖励数不是“-1”，则显示提示
			todayRewardObj[Platform.GetBonusCount()].active = true;
			// Also lights the main menu's indicator that something can be claimed.
			MainButtonClick.instance.targetPoint.enabled = true;	
		}
	}
	
	/// <summary>
	/// Example: with platform count 2 only the button named "3" passes; any other button, or no
	/// network, falls through to the error log.
	/// </summary>
	private void buttonClick(GameObject button){
		//判断为击打的按钮与现在的奖励的按钮是否对应
		if(Application.internetReachability != NetworkReachability.NotReachable && Platform.GetBonusCount() == int.Parse(button.name) - 1){
			//当击打的按钮相应的done的显示状态为true时不能对其操作
			if(childDone[int.Parse(button.name) - 1].active){
				// A day already marked Done pays nothing and only suppresses the click sound flag.
				PlayingData.isButtonSound = false;
			}else{
				// The platform count is advanced and the day number saved before paying, so the
				// next Start computes finishDays equal to this day.
				Platform.SetBonusCount();
				
				PlayerPrefs.SetInt(dailyBonusNumber, int.Parse(button.name));
				
				//看点击哪个按钮奖励不同
				switch(int.Parse(button.name)){
					// Odd days pay coins and even days diamonds, each with a fly animation
					// starting at the button; day 7 pays both.
					case 1:
						//加200金币
						PlayingData.addMyCoin(200);
						MoneyFlyAction.Instance.addAction(button.transform.position, 50);
						break;
					case 2:
						//加30宝石
						PlayingData.addMyDiamond(30);
						DiamondFlyAction.Instance.addAction(button.transform.position, 50);
						break;
					case 3:
						//加500金币
						PlayingData.addMyCoin(500);
						MoneyFlyAction.Instance.addAction(button.transform.position, 50);
						break;
					case 4:
						//加50宝石
						PlayingData.addMyDiamond(50);
						DiamondFlyAction.Instance.addAction(button.transform.position, 50);
						break;
					case 5:
						//加1000金币
						PlayingData.addMyCoin(1000);
						MoneyFlyAction.Instance.addAction(button.transform.position, 50);
						break;
					case 6:
						//加100宝石
						PlayingData.addMyDiamond(100);
						DiamondFlyAction.Instance.addAction(button.transform.position, 50);
						break;
					case 7:
						//加2000金币 200宝石
						PlayingData.addMyCoin(2000);
						PlayingData.addMyDiamond(200);
						MoneyFlyAction.Instance.addAction(button.transform.position, 50);
						DiamondFlyAction.Instance.addAction(button.transform.position, 50);
						break;
					default:
						break;
				}
				
				//显示出该天的done
				childDone[int.Parse(button.name) - 1].SetActiveRecursively(true);
			}
		}else{
			Debug.LogError(Platform.GetBonusCount());	
		}
	}
	
	//用来打开daily任务时重置所有的done
	public void stateSet(){
        // childDone is filled only in Start, so calling this before Start has run dereferences
        // null entries.
        for(int i = 0; i < buttonNum; i++){
            childDone[i].SetActiveRecursively(false);
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
