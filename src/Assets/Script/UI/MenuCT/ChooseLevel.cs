/*
 * Drives one page of five level buttons. chooseLevelInit wires each button, greys out locked
 * levels and selects the latest finished level. A click on an unlocked level makes it the current
 * level, shows its energy cost and moves the highlight away from the previous choice.
 */
using UnityEngine;

public class ChooseLevel : MonoBehaviour {
	
	/// <summary>
	/// Static, so the highlighted label and tip are shared by every page, and a choice on one page
	/// clears the one on another.
	/// </summary>
	public static TweenScale currentTween;
	
	public static GameObject currentChooseTip;
	
	public GameObject[] CLButton = new GameObject[5];
	
	public GameObject[] CLButtonBlack = new GameObject[5];
	
	public GameObject[] chooseLabel = new GameObject[5];
	
	public GameObject[] chooseedTip = new GameObject[5];
	// Use this for initialization
	void Awake () {

	}
	
	public void chooseLevelInit(){
		for(int chooseButton = 0;chooseButton < 5;chooseButton ++){//遍历出所有按钮，并且添加监听函数
			if(CLButton[chooseButton] != null){

				string buttonName = CLButton[chooseButton].name;
				string pageName = gameObject.name;

				// Level numbers are zero-based and come from the last digit of the page and button
				// names (48 is '0'): a page ending in 2 with a button ending in 3 gives (2-1)*5 +
				// 3-1 = 7.
				int levelNumber = (pageName[pageName.Length-1]-48-1)*5 + (buttonName[buttonName.Length-1]-48)-1;
				UIEventListener.Get(CLButton[chooseButton]).onClick = chooseLevelButtonClick;
				chooseedTip[chooseButton].SetActiveRecursively(false);
				if(PlayingData.getFinishLevel() >= levelNumber){

					CLButtonBlack[chooseButton].SetActiveRecursively(false);
					
					// The level equal to getFinishLevel is selected automatically, and its page,
					// getFinishLevel / 5, is centred; for example 7 gives page 1.
					if(PlayingData.getFinishLevel() == (levelNumber)){
						
						chooseLevelButtonClick(CLButton[chooseButton]);
						
						ChooseLevelArrow.instance.clickChild(PlayingData.getFinishLevel()/5);
					}
					
				}else{
					
					CLButtonBlack[chooseButton].SetActiveRecursively(true);
					
				}
			}
		}
	}
	
	void chooseLevelButtonClick(GameObject button){
		
		string buttonName = button.name;//由按钮名称末位1-5取得关卡号
		
		string pageName = gameObject.name;

		int levelNumber = (pageName[pageName.Length-1]-48-1)*5 + (buttonName[buttonName.Length-1]-48)-1;

		if(PlayingData.getFinishLevel() >= levelNumber){
			
			PlayingData.levelNumber = (pageName[pageName.Length-1]-48-1)*5+(buttonName[buttonName.Length-1]-48)-1;
			
			if(currentTween != null){
				currentTween.GetComponent<UISprite>().depth = 8;
				currentTween.PlayReverse();
			}
			
			if(currentChooseTip != null){
				currentChooseTip.SetActiveRecursively(false);
			}
			
			string[] totalPlayProperty = PlayingData.playerPropertyData[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol);
			
			ChooseMenuRoot.instance.startEnergyNum.text = totalPlayProperty[(int)PlayingData.levelTerm.cost];
			
			currentChooseTip = chooseedTip[int.Parse(button.name.Substring(button.name.Length-1,1))-1];
			currentChooseTip.SetActiveRecursively(true);
			
			currentTween = chooseLabel[int.Parse(button.name.Substring(button.name.Length-1,1))-1].GetComponent<TweenScale>();
			currentTween.GetComponent<UISprite>().depth = 9;
			currentTween.PlayForward();
			
		}else{
			// A click on a locked level only clears isButtonSound.
			PlayingData.isButtonSound = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
