/*
 * Runs the in-match HUD. Start clears the score and round labels, shows the start tip, fills both
 * teams' flags and names from PlayingData tables and reads the level's retry energy cost.
 * initButton wires each assigned button: pause goes to Stage and the platform feature view, retry
 * charges energy and restarts Stage, and menu or continue switch scenes through the loading scene.
 * Public methods let other code update scores and rounds, drive the drag hint and show the win or
 * lose panels.
 */
using UnityEngine;

public class GameUI : MonoBehaviour {
	//用于获得场景，并调用里面各个组件的方法
	public Stage stage;
	public UILabel myScoreLabel;
	public UILabel oppoScoreLabel;
	public UILabel myRoundLabel;
	public UILabel oppoRoundLabel;
	public DragDetector dragDetector;
	public DragHint dragHint;
	public VectoryPanel myVector;
	public FailPanel myFail;
	public SceneSwitch sceneSwitch;
	public PauseButton pauseButton;
	public TipToChoose tipToChoose;
	public GameObject failRetryButton;
	public GameObject failMenuButton;
	public GameObject vectoryMenuButton;
	public GameObject vectoryContinueButton;
	public UIPlayTween pauseTweenPlay;
	public UIPlayTween pauseHideTween;
	public GameObject pausePanelUI;
	public GameObject rateUI;
	public TipToServe tipToServe;
	public TouchToStart tipToStart;
	public UISprite myTeamFlag;
	public UISprite oppoTeamFlag;
	public UILabel myTeamCountryName;
	public UILabel oppoTeamCountryName;
	public UILabel retryEnergyCost;
	/// <summary>
	/// Energy that a retry costs, read in Start.
	/// </summary>
	private float energyNumber;
	private int isRateShow;
	private string isRateKey = "isRateShow";
	void Start()
	{
		myScoreLabel.text = "0";
		oppoScoreLabel.text = "0";
		myRoundLabel.text = "0";
		oppoRoundLabel.text = "0";
		tipToServe.gameObject.active = false;
		tipToStart.gameObject.active = true;
		initButton ();
		// Country rows are split on GlobalDefine.Data_Little_Symbol; field 0 is the flag sprite
		// name and field 7 the displayed name.
		myTeamFlag.spriteName = PlayingData.countryList [PlayingData.getChooseCountry ()].Split (GlobalDefine.Data_Little_Symbol) [0];
		myTeamCountryName.text = PlayingData.countryList [PlayingData.getChooseCountry ()].Split (GlobalDefine.Data_Little_Symbol) [7];
		// From level 25 up the opponent row comes from quickNumber, below it from levelNumber; if
		// that row's flag equals the player's, row 25 of levelOrder is shown instead.
		if (PlayingData.levelNumber >= 25) {
			if(PlayingData.levelOrder[PlayingData.quickNumber].Split(GlobalDefine.Data_Little_Symbol)[0].Equals(
				PlayingData.countryList [PlayingData.getChooseCountry ()].Split (GlobalDefine.Data_Little_Symbol) [0]))
			{
				oppoTeamFlag.spriteName = PlayingData.levelOrder[25].Split(GlobalDefine.Data_Little_Symbol)[0];
				oppoTeamCountryName.text = PlayingData.levelOrder[25].Split(GlobalDefine.Data_Little_Symbol)[1];
			}else
			{
				oppoTeamFlag.spriteName = PlayingData.levelOrder[PlayingData.quickNumber].Split(GlobalDefine.Data_Little_Symbol)[0];
				oppoTeamCountryName.text = PlayingData.levelOrder[PlayingData.quickNumber].Split(GlobalDefine.Data_Little_Symbol)[1];
			}
		} else {
			if (PlayingData.levelOrder [PlayingData.levelNumber].Split (GlobalDefine.Data_Little_Symbol) [0].Equals (
				    PlayingData.countryList [PlayingData.getChooseCountry ()].Split (GlobalDefine.Data_Little_Symbol) [0])) {
				oppoTeamFlag.spriteName = PlayingData.levelOrder [25].Split (GlobalDefine.Data_Little_Symbol) [0];
				oppoTeamCountryName.text = PlayingData.levelOrder [25].Split (GlobalDefine.Data_Little_Symbol) [1];
			} else {
				oppoTeamFlag.spriteName = PlayingData.levelOrder [PlayingData.levelNumber].Split (GlobalDefine.Data_Little_Symbol) [0];
				oppoTeamCountryName.text = PlayingData.levelOrder [PlayingData.levelNumber].Split (GlobalDefine.Data_Little_Symbol) [1];
			}
		}
		// Column cost (index 1) of the level's PropertyData row is the retry cost; float.Parse
		// throws if that field is not numeric.
		string[] levelData = PlayingData.playerPropertyData[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol);
		energyNumber = float.Parse(levelData[(int)PlayingData.levelTerm.cost]);
		retryEnergyCost.text = energyNumber.ToString();
		isRateShow = 1;
	}
	private void initButton()
	{
		//暂停按钮添加点击事件
		if (pauseButton != null) {
			UIEventListener.Get (pauseButton.gameObject).onClick = pauseButtonClick;
		}
		
		//失败返回主菜单按钮添加点击事件
		if(failMenuButton != null)
		{
			UIEventListener.Get (failMenuButton.gameObject).onClick = failMenuButtonClick;
		}
		
		//失败再试一次按钮添加点击事件
		if(failRetryButton != null)
		{
			UIEventListener.Get (failRetryButton.gameObject).onClick = failRetryButtonClick;
		}
		
		//胜利返回主菜单按钮添加点击事件
		if(vectoryMenuButton != null)
		{
			UIEventListener.Get (vectoryMenuButton.gameObject).onClick = vectoryMenuButtonClick;
		}
		
		//胜利继续按钮添加点击事件
		if(vectoryContinueButton != null)
		{
			UIEventListener.Get (vectoryContinueButton.gameObject).onClick = vectoryContinueButtonClick;
		}	
	}
	private void failMenuButtonClick(GameObject button)
	{
		// Levels above 24 go to the main menu and the rest to the level choice menu; the target
		// goes into PlayingData.toScene while the switch itself loads PlayingData.loadingScene.
		if (PlayingData.levelNumber > 24) {
			PlayingData.toScene = SceneSwitch.mainMenu;
		}else{
			PlayingData.toScene = SceneSwitch.chooseMenu;
		}
		sceneSwitch.switchToScene(PlayingData.loadingScene);
		Platform.HideFeatureView();
	}
	private void failRetryButtonClick(GameObject button)
	{
		// The restart runs only when useEnergy returns true; otherwise the no-energy panel opens
		// and the match is left as it is.
		if(EnergyCT.useEnergy(energyNumber))
		{
			stage.restartGameTweenBegin();
			stage.restartGameTweenEnd();
			Platform.HideFeatureView();
		}else
		{
			NoEnergyUI.instance.showNoEnergyUI();
		}
	}
	private void vectoryMenuButtonClick(GameObject button)
	{
		if (PlayingData.levelNumber > 24) {
			PlayingData.toScene = SceneSwitch.mainMenu;
		}else{
			PlayingData.toScene = SceneSwitch.chooseMenu;
		}
		sceneSwitch.switchToScene(PlayingData.loadingScene);
		Platform.HideFeatureView();
	}
	public void vectoryContinueButtonClick(GameObject button)
	{
		if (PlayingData.levelNumber > 24) {
			PlayingData.toScene = SceneSwitch.mainMenu;
		}else{
			PlayingData.toScene = SceneSwitch.chooseMenu;
			// Only this handler clears isChooseLevel, and only for levels 0 to 24.
			PlayingData.isChooseLevel=false;
		}
		sceneSwitch.switchToScene(PlayingData.loadingScene);
		Platform.HideFeatureView();
	}

	private void pauseButtonClick(GameObject button)
	{
		stage.pauseGame ();
		// Pausing shows the platform feature view; the leave handlers and a successful retry hide
		// it again.
		Platform.ShowFeatureView();
	}


	public void updateScore(int scoreLeft, int scoreRight)
	{
		myScoreLabel.text = "" + scoreLeft;
		oppoScoreLabel.text = "" + scoreRight;
	}
	public void updateRound(int roundLeft, int roundRight)
	{
		myRoundLabel.text = "" + roundLeft;
		oppoRoundLabel.text = "" + roundRight;
	}

	void Update()
	{
		//退出游戏界面的询问显示
		if(Input.GetKeyUp(KeyCode.Escape)) 
		{
			// Escape does nothing once the match is over; otherwise it pauses through
			// pauseButtonClick and plays the show tween, or plays the hide tween if the panel is
			// already active.
			if(stage.match.getMatchState()!=Match.MatchState.MatchIsOver)
			{
				if (!pausePanelUI.active)
				{
					pauseButtonClick(gameObject);
					pauseTweenPlay.Play(true);
				}else
				{
					pauseHideTween.Play(true);
				}
			}
		}
	}
	void OnApplicationPause()
	{
		// Same check as Escape, but this path only opens the pause panel and never hides it.
		if(stage.match.getMatchState()!=Match.MatchState.MatchIsOver)
		{
			if (!pausePanelUI.active)
			{
				pauseButtonClick(gameObject);
				pauseTweenPlay.Play(true);
			}
		}
	}
	//返回拖放目标
	public DragDetector getDragDetector()
	{
		return dragDetector;
	}

	public void startDragHint(float halfTime)
	{
		dragHint.startHint(halfTime);
	}

	public float timeDragHint(float pressTime)
	{
		return dragHint.getSliderValue(pressTime);
	}
	
	public void failShow(int myScoreNum,int oppoScoreNum,int rewardNumberText,bool isCoin)
	{
		myFail.show(myScoreNum,oppoScoreNum,rewardNumberText,isCoin);
		// The lose sound plays only when an Audio instance exists; vectorShow plays no sound.
		if(Audio.instance)
		{
			Audio.instance.playSound(Audio.STATE_AUDIO_NAME.LOSE);
		}
	}
	
	public void vectorShow(int myScoreNum,int oppoScoreNum,int rewardNumberText,bool isCoin)
	{
		myVector.show (myScoreNum,oppoScoreNum,rewardNumberText,isCoin);
	}

	public void testShow()
	{
		// Shows the victory panel with fixed values and a coin reward, without a finished match.
		myVector.show (1,1,1,true);
	}

	public void showRate()
	{
	}
	public void showAdSmall()
	{
	}
	private void saveRateShow()
	{
		isRateShow = 1;
		// Persists the flag as 1 under the "isRateShow" PlayerPrefs key.
		PlayerPrefs.SetInt(isRateKey, isRateShow);
	}
}
