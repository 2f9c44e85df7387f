/*
 * Shows one row of the daily task list. DailyTaskCT calls resetMessage right after creating the
 * row; it fills the labels, sets the GameObject name used as the sort key, picks the coin or
 * diamond sprite and hides the collect button unless the reward is ready. Clicking collect saves
 * the claim through DailyTaskCT.instance, pays the amount read back from the label, adds 20 to the
 * name and re-sorts the parent grid. Update keeps the row's sprite width tied to the panel's clip
 * width.
 */
using UnityEngine;

public class DailyTaskShow : MonoBehaviour {
	private int registNumber;
	private string jinbi = "jinbi";
	private string baoshi = "baoshi";
	private UISprite currentSprite;
	private UIPanel myParentPanel;
	//测试希望达到的宽度和当父级达到宽度比例
	private float widthRatio = 0.98f;

	public GameObject collectButton;
	
	public UILabel childName;
	public UILabel dailyTaskShowNumber;
	public UISprite rewardType;
	public UILabel rewardNumber;
	
	// Use this for initialization
	void Start () {
		// Assumes the row sits under the grid, which sits under the UIPanel.
		myParentPanel = transform.parent.parent.GetComponent<UIPanel>();
		currentSprite = GetComponent<UISprite>();
		
		if(collectButton != null){
			UIEventListener.Get(collectButton).onClick = collectButtonClick;
		}
	}
	
	private void collectButtonClick(GameObject button){
		DailyTaskCT.instance.saveDailyTaskGet(registNumber);
		// The reward type is read back from the sprite that resetMessage chose from the CSV
		// column, where "1" means coins.
		if(rewardType.spriteName == jinbi){
			PlayingData.addMyCoin(float.Parse(rewardNumber.text));
			MoneyFlyAction.Instance.addAction(button.transform.position , 50);
		}else{
			PlayingData.addMyDiamond(float.Parse(rewardNumber.text));
			DiamondFlyAction.Instance.addAction(button.transform.position , 50);
		}
		// Example: name "2" becomes "22", which moves the claimed row after the unfinished rows
		// named 10–15.
		name = (int.Parse(name) + 20).ToString();
		collectButton.SetActiveRecursively(false);
		rewardType.gameObject.SetActiveRecursively(false);
		//过程中要重复调用REPOSTION， 超过4个时需要重新计算微调
		transform.parent.GetComponent<UIGrid>().sorting = UIGrid.Sorting.ByNumber;
		transform.parent.GetComponent<UIGrid>().Reposition();
	}
	
	// Update is called once per frame
	void Update () {
		if(currentSprite != null){
			// Example: a clip width of 500 gives a sprite width of 490.
			currentSprite.width = (int)(myParentPanel.baseClipRegion.z * widthRatio);
		}
	}
	
	public void resetMessage(
	string nameString
	, string number
	, string rewardTypeString
	, string rewardNum
	, string gameObjName
	, int registNum
	){
		childName.text = nameString;
		dailyTaskShowNumber.text = PlayingData.getDailyTaskCount(registNum) + "/" + number;
		rewardNumber.text = rewardNum;
		name = gameObjName;
		//设置图片
		if( rewardTypeString == "1"){
			rewardType.spriteName = jinbi;
		}else{
			rewardType.spriteName = baoshi;
		}
		//显示是否可收取
		if(PlayingData.getDailyTaskCount(registNum) < int.Parse(number) || DailyTaskCT.isDailyTaskGet[registNum] == 1){
			collectButton.SetActiveRecursively(false);
		}else{
			MainButtonClick.instance.targetPoint.enabled = true;
		}
		// Saved last; the collect click uses it as the PlayerPrefs index of the claim.
		registNumber = registNum;
	}
}
