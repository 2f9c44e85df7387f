/*
 * Builds the daily task list. Awake loads the task rows from a CSV into PlayingData.dailyTaskData
 * once, restores six per-task claimed flags from PlayerPrefs, and clears progress and flags when
 * the stored timestamp is missing or more than a day old. Start then adds one DailyTaskShow row
 * under myGrid per task and names each row so the grid's numeric sort groups ready, unfinished and
 * claimed tasks. The static instance is what DailyTaskShow calls to save a claim.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyTaskCT : MonoBehaviour {
	public static DailyTaskCT instance;
	public GameObject myPrefab;
	public GameObject myGrid;
		
	//临时保存的日常任务数
	//这个数量只在一天之类重置，与关卡的临时数据级任务完成次数不重叠
	private List<string> dailyTaskData = new List<string>();
	/// <summary>
	/// Column indices into each split CSV row: task name 0, target count 1, reward type 2, reward
	/// amount 3.
	/// </summary>
	public enum dailyTaskState{
		name,
		number,
		rewardType,
		rewardNum,
	}
	
	private long dailyTaskTimeTip;
	private string timeTipKey = "dailyTaskTimeTip";
	/// <summary>
	/// Seconds in a day; compared against DateTime.Now.Ticks/10000000, which is whole seconds
	/// because one tick is 100 ns.
	/// </summary>
	private const long dayTimeCount = 60 * 60 * 24;//一天
		
	private string isDailyTaskKey = "dailyTaskGetKey";
	/// <summary>
	/// One flag per task, 1 meaning claimed; Start indexes it by row, so the CSV may hold at most
	/// six rows.
	/// </summary>
	public static int[] isDailyTaskGet = new int[6];
	
	
	// Use this for initialization
	void Awake () {
		instance = this;
		
		// Loaded only while the shared list is empty, so later scene loads reuse the parsed rows.
		if(PlayingData.dailyTaskData.Count == 0){
			PlayingData.dailyTaskData = GamingData.FileCSV("dailyTask");
		}
		
		//将最近领取状态读取
		for(int k = 0; k < 6; k++){
			isDailyTaskGet[k] = PlayerPrefs.GetInt(isDailyTaskKey + k.ToString(), 0);
		}
		
		dailyTaskTimeTip = long.Parse(PlayerPrefs.GetString(timeTipKey, "0"));
		
		// Example: stored 1000 and now 87401 gives 86401 > 86400, so the day rolls over; exactly
		// 86400 does not.
		if(dailyTaskTimeTip == 0 || System.DateTime.Now.Ticks/10000000 - dailyTaskTimeTip > dayTimeCount){
			saveDailyTimeTip();
			//如果时间超过24小时，就会重新读取数据
			PlayingData.resetDailyTask();
			resetDailyTaskGet();
		}
		
	}
	
	//将时间TIP保存下来
	private void saveDailyTimeTip(){
		dailyTaskTimeTip = System.DateTime.Now.Ticks/10000000;
		PlayerPrefs.SetString(timeTipKey, dailyTaskTimeTip.ToString());
	}
	
	// Use this for initialization
	void Start () {
		for(int p = 0; p < PlayingData.dailyTaskData.Count; p++){
			string[] temp = PlayingData.dailyTaskData[p].Split(GlobalDefine.Data_Little_Symbol);
			if(isDailyTaskGet[p] == 0){
				// Names 0–5 mark a reached target that can be collected, 10–15 an unfinished task
				// and 100–105 a claimed one; DailyTaskShow adds 20 after collecting.
				if(int.Parse(temp[(int)dailyTaskState.number]) > PlayingData.getDailyTaskCount(p)){
					NGUITools.AddChild(myGrid, myPrefab).GetComponent<DailyTaskShow>().resetMessage(
						temp[(int)dailyTaskState.name] 
						, temp[(int)dailyTaskState.number]
						, temp[(int)dailyTaskState.rewardType] 
						, temp[(int)dailyTaskState.rewardNum]
						, (p + 10).ToString()//区别是否可按
						, p//对应的是INT数组的数
						);
				}else{
					NGUITools.AddChild(myGrid, myPrefab).GetComponent<DailyTaskShow>().resetMessage(
						temp[(int)dailyTaskState.name] 
						, temp[(int)dailyTaskState.number]
						, temp[(int)dailyTaskState.rewardType] 
						, temp[(int)dailyTaskState.rewardNum]
						, (p).ToString()//区别是否可按
						, p//对应的是INT数组的数
						);
				}
				
			}else{
				NGUITools.AddChild(myGrid, myPrefab).GetComponent<DailyTaskShow>().resetMessage(
						temp[(int)dailyTaskState.name] 
						, temp[(int)dailyTaskState.number]
						, temp[(int)dailyTaskState.rewardType] 
						, temp[(int)dailyTaskState.rewardNum]
						, (p + 100).ToString()//区别是否可按
						, p//对应的是INT数组的数
						);
			}			
		}
		resetSort();
	}
	
	public void resetDailyTaskGet(){
		for(int k = 0; k < 6; k++){
			isDailyTaskGet[k] = 0;
			//更新保存
			PlayerPrefs.SetInt(isDailyTaskKey + k.ToString(), 0);
		}
	}
	
	/// <summary>
	/// Writes only PlayerPrefs; the static isDailyTaskGet array keeps its value until the next
	/// Awake reads it back.
	/// </summary>
	public void saveDailyTaskGet(int num){
		//更新保存
		PlayerPrefs.SetInt(isDailyTaskKey + num.ToString(), 1);
	}
	
	/// <summary>
	/// Must run after the rows are added, because the sort order comes from the row names set in
	/// resetMessage.
	/// </summary>
	public void resetSort(){
		myGrid.GetComponent<UIGrid>().sorting = UIGrid.Sorting.ByNumber;
		myGrid.GetComponent<UIGrid>().Reposition();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
