/*
 * Trains the shown team once per cooldown. Each of its four properties not yet full gains 1, the
 * stat bars refresh and a daily task counts. The cooldown's end is stored in PlayerPrefs as whole
 * seconds, and Update shows the time left as mm:ss.
 */
using UnityEngine;
//球队训练界面：训练当前显示的队伍（四个属性各+1），之后进入冷却
public class TeamTraning : MonoBehaviour
{
	public static TeamTraning instance;
	
	public GameObject chooseMaleTeam;	//男队标志
	public GameObject chooseFemaleTeam;	//女队标志
	public UILabel trainTimeLabel;		//冷却倒计时
	
	private string trainTimeKey = "trainTime";
	private const long trainCoolTime = 30 * 60;	//冷却30分钟
	
	void Awake(){
		instance = this;
	}
	
	void Start(){
		chooseMaleTeam.SetActiveRecursively(true);
		chooseFemaleTeam.SetActiveRecursively(false);
	}
	
	void Update(){
		long timeLeft = getTimeLeft();
		// For example, 125 seconds left shows as 02:05, and no time left shows nothing.
		trainTimeLabel.text = timeLeft > 0 ? string.Format("{0:D2}:{1:D2}", timeLeft / 60, timeLeft % 60) : string.Empty;
	}
	
	//训练按钮
	public void trainButtonClick(){
		if(isCanDeleteTime()){
			return;
		}
		bool male = chooseMaleTeam.active;
		for(int i = 0; i < 4; i++){
			// Even indices are the male team's properties and odd indices the female team's.
			int num = i * 2 + (male ? 0 : 1);
			if(PlayingData.toPropertyFullCount(num) > 0){
				PlayingData.savePropertyNum(num, PlayingData.getPropertyNum(num) + 1);
			}
		}
		FourProperty.instance.setMyValue(male);
		FlurryMap.flurrySwitch(male ? FlurryMap.flurryState.Train_male : FlurryMap.flurryState.Train_female, 0);
		PlayingData.setDailyTaskCount((int)PlayingData.dailyTaskKey.trainingPlayer);
		PlayingData.saveDailyTaskCount();
		// Ticks / 10,000,000 gives seconds, and adding 1800 sets the end 30 minutes later.
		PlayerPrefs.SetString(trainTimeKey, (System.DateTime.Now.Ticks / 10000000 + trainCoolTime).ToString());
	}
	
	//是否在冷却中（可用计时道具消除）
	public bool isCanDeleteTime(){
		return getTimeLeft() > 0;
	}
	
	public void deleteTrainTime(){
		// With 0 stored, the time left is negative, so training is open at once.
		PlayerPrefs.SetString(trainTimeKey, "0");
	}
	
	private long getTimeLeft(){
		return long.Parse(PlayerPrefs.GetString(trainTimeKey, "0")) - System.DateTime.Now.Ticks / 10000000;
	}
}
