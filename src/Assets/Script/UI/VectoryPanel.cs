/*
 * Victory screen. Start sets the player's flag and the opponent's flag from the first field of
 * country and level data entries. show activates the panel and plays the win sound. It fills the
 * score and reward labels, credits the reward as coins or diamonds while hiding the other icon,
 * and opens the feature view. It then plays the panel tween and, after 4.5 seconds, plays the
 * button area tween if that area is still inactive.
 */
using UnityEngine;

public class VectoryPanel : MonoBehaviour {
	
	
	public UISprite myTeamFlag;
	public UISprite oppoTeamFlag;
	public GameObject buttonArea;
	public UILabel myScore;
	public UILabel oppoScore;
	public UILabel rewardNumber;
	public GameObject coinReward;
	public GameObject diamondReward;
	
	
	
	
	// Use this for initialization
	void Start () {
		
		
		myTeamFlag.spriteName = PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0];
		// Levels 25 and up take the opponent from levelOrder[quickNumber], and lower levels from
		// levelOrder[levelNumber].
		if(PlayingData.levelNumber >= 25){
			if(PlayingData.levelOrder[PlayingData.quickNumber].Split(GlobalDefine.Data_Little_Symbol)[0].Equals(
						PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0])){
				// If that opponent matches the player's chosen country, entry 25 of levelOrder is
				// used instead.
				oppoTeamFlag.spriteName = PlayingData.levelOrder[25].Split(GlobalDefine.Data_Little_Symbol)[0];
			}
			else{
				oppoTeamFlag.spriteName = PlayingData.levelOrder[PlayingData.quickNumber].Split(GlobalDefine.Data_Little_Symbol)[0];
			}
		}else{
			if(PlayingData.levelOrder[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol)[0].Equals(
						PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0])){
				oppoTeamFlag.spriteName = PlayingData.levelOrder[25].Split(GlobalDefine.Data_Little_Symbol)[0];
			}
			else{
				oppoTeamFlag.spriteName = PlayingData.levelOrder[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol)[0];
			}
		}
		
	}

	void finishGame(int myScoreNum,int oppoScoreNum,int rewardNumberText,bool isCoin){
		myScore.text = myScoreNum.ToString();
		oppoScore.text = oppoScoreNum.ToString();
		rewardNumber.text = "x"+rewardNumberText;
		if(isCoin){
			diamondReward.GetComponent<UITexture>().enabled = false;
			PlayingData.addMyCoin(rewardNumberText);
		}else{
			coinReward.GetComponent<UITexture>().enabled = false;
			PlayingData.addMyDiamond(rewardNumberText);
		}
		Platform.ShowFeatureView();
	}

	public void show(int myScoreNum,int oppoScoreNum,int rewardNumberText,bool isCoin){
		gameObject.active = true;
		UIPlayTween uiTween = gameObject.GetComponent<UIPlayTween>();
		if (Audio.instance)
        {
			Audio.instance.playSound(Audio.STATE_AUDIO_NAME.WIN);
		}
		finishGame(myScoreNum,oppoScoreNum,rewardNumberText,isCoin);
		uiTween.Play(true);
		// Invoke calls checkButtonPos by name after 4.5 seconds of scaled time, and it plays the
		// tween only if nothing activated buttonArea in the meantime.
		Invoke("checkButtonPos",4.50f);
	}
	
	public void showCallBack(){
		Debug.Log("show call back.....");
	}
	
	private void checkButtonPos(){
		if(!buttonArea.active){
			UIPlayTween uiTween = buttonArea.GetComponent<UIPlayTween>();
			uiTween.Play(true);
		}
	}

    public void hideCallBack()
    {
        
    }
}
