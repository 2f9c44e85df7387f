/*
 * Builds the achievement list. Awake loads the achievement table once and reads the 30 claimed
 * flags from PlayerPrefs; Start then adds one row per group of three tiers and sorts the grid by
 * number.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchieveCT : MonoBehaviour {
	
	public static AchieveCT instance;
	
	List<string> achievementData = new List<string>();
	
	public GameObject myPrefab;
	public GameObject myGrid;
	
	//每个成就分三档，每档数据为名称，描述，数量，奖品类型，奖品数量
	private const int achievementNumber = 3;
	
	private string isAchieveKey = "achievementGetKey";
	public static int[] isAchieveGet = new int[30];

	// Use this for initialization
	void Awake () {
		instance = this;
		
		if(PlayingData.achievementData.Count == 0){
			PlayingData.achievementData = GamingData.FileCSV("achievement");
		}
		
		// Each flag is 0 (unclaimed) when its key has never been saved.
		for(int iTemp = 0;iTemp < 3 * 10;iTemp ++){
			isAchieveGet[iTemp] = PlayerPrefs.GetInt(isAchieveKey + iTemp.ToString(),0);
		}
	}
	
	void Start () {
		
		for(int achieveIndex = 0; achieveIndex < PlayingData.achievementData.Count;achieveIndex++){
			string[] achieveComponent = PlayingData.achievementData[achieveIndex].Split(GlobalDefine.Data_Little_Symbol);
			
			// The first unclaimed tier in a group gets a row, then the index jumps to the group's
			// last tier so the loop moves on to the next group; for example index 4 becomes 5,
			// then 6. A group whose tiers are all claimed shows its last tier instead.
			if(isAchieveGet[achieveIndex] == 0){
				// The key passed is the index when the target in field 2 is reached, index + 30
				// when it isn't, and index + 200 for a fully claimed group, so the three kinds
				// fall into separate number ranges.
				if((int.Parse(achieveComponent[2])) > PlayingData.getAchievementCount(achieveIndex/3)){
					GameObject achieveObject = NGUITools.AddChild(myGrid,myPrefab);
					achieveObject.GetComponent<AchieveShow>().resetMessage(achieveComponent[0],achieveComponent[1],achieveComponent[2],
						achieveComponent[3],achieveComponent[4],(achieveIndex + 30).ToString(),achieveIndex);
				}else{
					GameObject achieveObject = NGUITools.AddChild(myGrid,myPrefab);
					achieveObject.GetComponent<AchieveShow>().resetMessage(achieveComponent[0],achieveComponent[1],achieveComponent[2],
						achieveComponent[3],achieveComponent[4],achieveIndex.ToString(),achieveIndex);
				}
				achieveIndex = (achieveIndex/3 + 1) * 3 - 1;
				
			}else if((achieveIndex + 1) % 3 == 0){
				GameObject achieveObject = NGUITools.AddChild(myGrid,myPrefab);
				achieveObject.GetComponent<AchieveShow>().resetMessage(achieveComponent[0],achieveComponent[1],achieveComponent[2],
						achieveComponent[3],achieveComponent[4],(achieveIndex + 200).ToString(),achieveIndex);
			}
			
		}
		
		resetSort();
	}
	
	public void resetSort(){
		myGrid.GetComponent<UIGrid>().sorting = UIGrid.Sorting.ByNumber;
		myGrid.GetComponent<UIGrid>().Reposition();
	}
	
	public enum achieveState{
		name = 0,
		description = 1,
		number = 2,
		rewardType = 3,
		rewardNum = 4
	}
	
	/// <summary>
	/// Writes only PlayerPrefs; isAchieveGet is reloaded from it on the next Awake.
	/// </summary>
	public void saveAchieveGet(int num){
		PlayerPrefs.SetInt(isAchieveKey + num.ToString(),1);
	}
	

	// Update is called once per frame
	void Update () {
	
	}
}
