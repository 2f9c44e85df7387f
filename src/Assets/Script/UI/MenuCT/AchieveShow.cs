/*
 * Shows one achievement row in a grid and lets the player collect its reward. resetMessage fills
 * the labels from split achievement data and stores the row's index. A collect click saves the
 * claim and credits coins or diamonds, chosen by the reward sprite. It then loads the next entry
 * of the same group of three or closes the row, and re-sorts the parent grid by numeric object
 * names.
 */
using UnityEngine;

public class AchieveShow : MonoBehaviour {
	
	public GameObject collectButton;
	
	public UILabel childName;
	public UILabel childDescription;
	public UILabel achieveNumber;
	public UISprite rewardType;
	public UILabel rewardNumber;
	
	

	
	/// <summary>
	/// Index into PlayingData.achievementData; index/3 selects the achievement counter and index%3
	/// the step within its group of three.
	/// </summary>
	private int registNumber;
	
	private string jinbi = "jinbi";
	private string baoshi = "baoshi";
	
	
	private UIPanel myParentPanel;
	
	private UISprite currentSprite;
	
	private float myScreenWidth = 0.98f;
	
	
	// Use this for initialization
	void Start () {
		
		myParentPanel = transform.parent.parent.GetComponent<UIPanel>();
		
		currentSprite = GetComponent<UISprite>();
		
		if(collectButton != null){
			UIEventListener.Get(collectButton).onClick = collectButtonClick;
		}
	}
	
	void collectButtonClick(GameObject button){
		
		AchieveCT.instance.saveAchieveGet(registNumber);
		
		if(rewardType.spriteName == jinbi){
			PlayingData.addMyCoin(float.Parse(rewardNumber.text));
			MoneyFlyAction.Instance.addAction(button.transform.position,50.0f);
		}else{
			PlayingData.addMyDiamond(float.Parse(rewardNumber.text));
			DiamondFlyAction.Instance.addAction(button.transform.position,50.0f);
		}
		
		// Steps 0 and 1 advance to the next entry, e.g. index 4 becomes 5 and still reads counter
		// 1; index 5 is the last of its group.
		if(registNumber % 3 < 2){
			registNumber ++;
			string[] achieveComponent = PlayingData.achievementData[registNumber].Split(GlobalDefine.Data_Little_Symbol);
			// A target the counter has not reached yet gets a name 60 higher, so ByNumber sorting
			// places that row after the others.
			if(int.Parse(achieveComponent[2]) > PlayingData.getAchievementCount(registNumber/3)){
				resetMessage(achieveComponent[0],achieveComponent[1],achieveComponent[2],
						achieveComponent[3],achieveComponent[4],(registNumber + 60).ToString(),registNumber);
			}else{
				resetMessage(achieveComponent[0],achieveComponent[1],achieveComponent[2],
						achieveComponent[3],achieveComponent[4],registNumber.ToString(),registNumber);
			}
		}else{
			gameObject.name = (int.Parse(gameObject.name) + 60).ToString();
			collectButton.SetActiveRecursively(false);
		}
		
		transform.parent.GetComponent<UIGrid>().sorting = UIGrid.Sorting.ByNumber;	
		transform.parent.GetComponent<UIGrid>().Reposition();
	}
	
	// Update is called once per frame
	void Update () {
		if(currentSprite != null){
			// baseClipRegion.z is the clip width, so the row takes 98% of it, e.g. 500 gives 490
			// pixels.
			currentSprite.width = (int)(myParentPanel.baseClipRegion.z * myScreenWidth);
		}
	}
	
	public void resetMessage(string nameString,string description,string number,string rewardTypeString,string rewardNum,string gameObjName,int registNum){
		childName.text = nameString;
		childDescription.text = description;
		achieveNumber.text = PlayingData.getAchievementCount(registNum/3).ToString() + "/"+number;
		rewardNumber.text = rewardNum;
		gameObject.name = gameObjName;
		if(rewardTypeString == "1"){
			rewardType.spriteName = jinbi;
		}else{
			rewardType.spriteName = baoshi;
		}
		if(PlayingData.getAchievementCount(registNum/3) < int.Parse(number) || AchieveCT.isAchieveGet[registNum] == 1){
			collectButton.SetActiveRecursively(false);	
		}else{
			MainButtonClick.instance.targetPoint.enabled = true;
		}
		registNumber = registNum;
	}

	
	
}
