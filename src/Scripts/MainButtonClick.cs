/*
 * Controls the main menu. Other scripts reach it through the static instance, for targetPoint and
 * updateCoin_Dia. Awake sets the instance and calls into the Android activity, and Start wires
 * every button, shows the balances and plays the menu sound. Update maps the Escape key to closing
 * the topmost open panel in a fixed priority order, ending with the exit flow. LateUpdate hides
 * the loading screen once. Difficulty buttons spend energy and load the loading scene with
 * PlayingData prepared. The remaining helpers walk UI hierarchies and hide or relabel children by
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 进入游戏后的主界面按钮绑定UI
/// 将主界面的显示分为几个大的UI
/// </summary>
public class MainButtonClick : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is ready before the Start of any object present when the scene loads.
	/// </summary>
	public static MainButtonClick instance;
	
	/*  主界面的钮们*/
	public GameObject mainUI;
	public GameObject shezhiUI;
	public GameObject tankuangUI;
	public GameObject targetUI;
	
	public SceneSwitch sceneswitch;
	
	/**  币的商店界面  **/
	public GameObject coinStoreUI;
	/** 宝石的商店界面  **/
	public GameObject diamondStoreUI;	
	/** 音效的按钮 *  */
	public GameObject optionButton;	
	/** 半价的商店按钮  */
	public GameObject saleButton;
	/* 更加游戏的UI按钮 **/
	public GameObject moreGameButton;
	/*  快速游戏按钮   */
	public GameObject quickGameButton;
	/*   挑战模式按钮  */
	public GameObject challengeButton;
	/** 目标按钮 */
	public GameObject targetButton;
	/* 目标界面按钮  */
	public GameObject targetReturnButton;
	/** 添加鱼币 币的UI   */
	public GameObject coinPlusButton;
	/* 添加鱼币 宝石的UI */
	public GameObject diamondPlusButton;
	/* 音效按钮操作  */
	public GameObject optionReturnButton;
	/*  信用按钮 */
	public GameObject creditsButton;
	
	
	
	public GameObject creditsUI;
	
	public GameObject saleUI;
	
	public GameObject exitUI;
	public GameObject exitHasAd;
	public GameObject exitNoAd;   
	
	public GameObject wifiLessUI;
	
	public GameObject easyButton;
	public GameObject normalButton;
	public GameObject difficultButton;
	public GameObject legendButton;
	
	//滑块
	public UISlider soundsEffect;
	public UISlider musicBackground;
	
	public UILabel coinNumber;
	public UILabel diamondNumber;
	
	/// <summary>
	/// Enabled by the daily bonus and daily task scripts when a reward can be collected; disabled
	/// when the target screen is opened.
	/// </summary>
	public UISprite targetPoint;
	
	public ConfirmBuyCT myConfirmBuyCT;
	
	#region ==================== Plugin 广告相关 ========================
	/// <summary>
	/// Both are filled in ShowXTAFSS from UnityPlayer and its static currentActivity.
	/// </summary>
	public AndroidJavaClass MJC;
	
	public AndroidJavaObject MJO;
	#endregion
  

	void Awake()
	{	
        instance = this;
    
		Debug.Log("MainButtonclick");
		ShowXTAFSS();
	}
	void Start()
	{
		UIEventListener.Get(optionButton).onClick = optionButtonClick;
		UIEventListener.Get(optionReturnButton).onClick = optionButtonReturn;
		UIEventListener.Get(saleButton).onClick = saleButtonClick;
		UIEventListener.Get(moreGameButton).onClick = moreGameButtonClick;
		UIEventListener.Get(quickGameButton).onClick = quickButtonClick;
		UIEventListener.Get(challengeButton).onClick = challengeButtonClick;
		UIEventListener.Get(targetButton).onClick = targetButtonClick;
		UIEventListener.Get(targetReturnButton).onClick = targetReturnButtonClick;
		UIEventListener.Get(coinPlusButton).onClick = coinPlusButtonClick;
		UIEventListener.Get(diamondPlusButton).onClick = diamondPlusButtonClick;
		UIEventListener.Get(creditsButton).onClick = creditsButtonClick;
		// All four difficulty buttons share one handler, which tells them apart by the last
		// character of their name.
		UIEventListener.Get(easyButton).onClick = toPlaySence;
		UIEventListener.Get(normalButton).onClick = toPlaySence;
		UIEventListener.Get(difficultButton).onClick = toPlaySence;
		UIEventListener.Get(legendButton).onClick = toPlaySence;
		updateCoin_Dia();
		if(Audio.instance)
			Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MAIN_UI_BACK);
	}
    public void updateCoin_Dia()
    {
		    coinNumber.text = PlayingData.getMyCoin().ToString();
		    diamondNumber.text = PlayingData.getMyDiamond().ToString();
    }
	private void closeHasAdUI()
    {
        if (exitHasAd.active==true)
        {
       exitHasAd.SetActiveRecursively(false);
        exitNoAd.SetActiveRecursively(true);
       }
    }
    void Update()
	{	
		// While any of the three tutorial panels is active, Escape is ignored.
		if (TeachCT.instance.challengeCT.active)
			return;
		if (TeachCT.instance.firstComeCT.active)
			return;
		if (TeachCT.instance.quickGameCT.active)
			return;
		
		// Only the first matching branch runs, so one press closes a single layer; with the coin
		// store open over the menu, only the store closes.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(Platform.IsFullScreenSmallShowing() && exitHasAd.active==false)
			{
				Platform.HideFullScreenSmall();
			}
			else if(wifiLessUI.active)
			{
				wifiLessReturn();
			}
			else if (coinStoreUI.active) 
			{
				coinStoreClose();
			}
			else if (diamondStoreUI.active) 
			{
				diamondStoreClose();
			}
			else if(!mainUI.active)
			{
				// Tested before credits, settings, sale and the quick-game popup, so Escape
				// reaches those branches only while the main UI is active.
				sceneswitch.switchToUI(null, mainUI);
			}
			else if(creditsUI.active)
			{
				creditsReturnButton();
			}
			else if(shezhiUI.active)
			{
				shezhiUI.SetActiveRecursively(false);
			}
			else if(saleUI.active)
			{
				saleUI.SetActiveRecursively(false);
			}
			else if (tankuangUI.active)
            {
				tankuangUI.SetActiveRecursively(false);
			}
			else if (exitHasAd.active)
            {

                Platform.HideFullScreenSmall();
                exitHasAd.SetActiveRecursively(false);                
                exitNoAd.SetActiveRecursively(true);


            }
			else if(exitNoAd.active)
			{			
				Application.Quit();
			}
			else
			{
                
				// Fallback when nothing else is open: toggles the quit confirm dialog, then shows
				// the exit ad if one is ready, otherwise hides exitHasAd.
				SendBackMsg();
				
				if(Platform.IsFullScreenSmallReady())
				{
                    
					Platform.ShowFullScreenExitSmall();
					exitNoAd.SetActiveRecursively(false);
				}
				else{
                    exitHasAd.SetActiveRecursively(false);
                }
			}
		}
	}
	
	void LateUpdate()
	{
		// Runs once: isLoaded is set below, so later frames skip this block.
		if(Platform.GetTimeLeft()<0 && !Platform.isLoaded)
		{	
			// Invoke looks the method up by this string, so renaming hideFakeLoading would stop
			// the call without an error at compile time.
			Invoke("hideFakeLoading", 0.5f);
			
			if(Platform.IsFullScreenSmallReady())
			{
				Platform.ShowFullScreenSmall();
			}
			
			Platform.isLoaded = true;
		}
	}
	
	void hideFakeLoading()
	{	
		Platform.HideFakeLoading();
	}
	
	//声音按钮的returnButton
	public void wifiLessReturn()
	{
		wifiLessUI.SetActiveRecursively(false);
	}
	
	private void saleButtonClick(GameObject button)
	{	
		saleUI.SetActiveRecursively(true);
	}
	
	public void creditsReturnButton()
	{
		creditsUI.SetActiveRecursively(false);
	}
	
	private void creditsButtonClick(GameObject button)
	{
		shezhiUI.SetActiveRecursively(false);
		creditsUI.SetActiveRecursively(true);
	}
	
	private void moreGameButtonClick(GameObject button)
	{}
	
	private void coinPlusButtonClick(GameObject button)
	{	
		//播放音效
		if(Audio.instance){
			Audio.instance.playSound(Audio.STATE_AUDIO_NAME.COIN);
		}
		coinStoreUI.SetActiveRecursively(true);
		// Runs the hierarchy walk over both stores every time a store opens.
		HideMoney();
	}

	public void coinStoreClose()
	{
		coinStoreUI.SetActiveRecursively(false);
	}
	
	private void diamondPlusButtonClick(GameObject button)
	{	
		//播放音效
		if(Audio.instance){
			Audio.instance.playSound(Audio.STATE_AUDIO_NAME.DIAMOND);
		}
		diamondStoreUI.SetActiveRecursively(true);
		HideMoney();
	}
	
	public void diamondStoreClose()
	{
		diamondStoreUI.SetActiveRecursively(false);
	}
	
	//目标界面的返回按钮
	private void targetReturnButtonClick(GameObject button)
	{
		sceneswitch.switchToUI(null,mainUI);
	}
	
	private void challengeButtonClick(GameObject button)
	{
		//判断是否是新手教学
		if(TeachCT.teachState[(int)TeachCT.teachItem.challengeCT] == 0){
			TeachCT.instance.firstComeClick();
		}
		
		// The destination is stored before switching, so the loading scene knows which scene to
		// load next.
		PlayingData.toScene = SceneSwitch.chooseMenu;
		sceneswitch.switchToScene(PlayingData.loadingScene);
	}
	
	//目标按钮
	private void targetButtonClick(GameObject button){
		// Reverses the arguments of targetReturnButtonClick's call.
		sceneswitch.switchToUI(mainUI , null);
		//取消提示标志
		targetPoint.enabled = false;
		
	}
	
	public void showWifiLessUI(){
	//添加网络判断语句提示wifi链接   wifiLessUI
		if(Application.internetReachability == NetworkReachability.NotReachable){
			wifiLessUI.SetActiveRecursively(true);
		}
    }
		
		private void optionButtonClick(GameObject button)
		{
			shezhiUI.SetActiveRecursively(true);
			
			// Settings always opens with the credits button hidden.
			creditsButton.SetActiveRecursively(false);
		}

		private void optionButtonReturn(GameObject button)
		{
			PlayingData.saveMusicSound();
			
			shezhiUI.SetActiveRecursively(false);
		}
		
	private void quickButtonClick(GameObject button){
		tankuangUI.SetActiveRecursively(true);
	}
	public void qucikButtonReturn()
	{
		tankuangUI.SetActiveRecursively(false);
	} 
	
	
	//点击按钮关卡显示与游戏关卡关联
	public void toPlaySence(GameObject button){
		
		string temp = button.gameObject.name;
		
		// Each difficulty costs 2 energy.
		float reduceEnerge = 2;
		
		if(EnergyCT.useEnergy(reduceEnerge)){
			EnergyCT.saveEnergyNum();
			// Char arithmetic: a name ending in '3' gives 3 + 24 = 27, and the analytics state
			// below becomes 27 − 14 = 13.
			PlayingData.levelNumber = temp[temp.Length-1] - '0' + 24;
			// The integer overload excludes the upper bound, so this yields 0 to 24.
			PlayingData.quickNumber = Random.Range(0, 25);
			PlayingData.toScene = SceneSwitch.gameScene;
			Application.LoadLevel(PlayingData.loadingScene);
			FlurryMap.flurrySwitch((FlurryMap.flurryState)(PlayingData.levelNumber - 14), 0);
		}else{
			// useEnergy leaves energy unchanged on failure, so nothing is spent here.
			NoEnergyUI.instance.showNoEnergyUI();
		}
	}
	
	//设置背景音乐和音效调节
	public void onChangeSound(){
		PlayingData.setSounds(soundsEffect.value);
		if(Audio.instance){
			Audio.instance.changeValume();
		}
	}
	
	//设置背景音乐和音效调节
	public void onChangeMusic(){
		PlayingData.setMusic(musicBackground.value);
		if(Audio.instance){
			Audio.instance.changeValume();
		}
	}

	public void HideButtons()
	{
		//从隐藏按钮入手
		moreGameButton.SetActiveRecursively(false);
		creditsButton.SetActiveRecursively(false);
		// Besides being deactivated, the button is shrunk and moved far off-screen.
		moreGameButton.transform.localScale = new Vector3(0.0000001f,0.0000001f,0.0000001f);
		moreGameButton.transform.localPosition = new Vector3(10000000,10000000,10000000);
	}
	
	public void PrintH()
	{
		// Walks the tree iteratively: the list acts as a stack, the last entry's children are
		// logged, those with children are pushed, and then the entry is removed by value.
		List<GameObject> tempList = new List<GameObject>();
		GameObject tempGame = diamondStoreUI;
		tempList.Add(tempGame);
		while (tempList.Count > 0)
		{
			tempGame = tempList[tempList.Count - 1];
			for (int i = 0; i < tempGame.transform.childCount; i++)
			{
				Transform tempTrans = tempGame.transform.GetChild(i);
				Debug.Log("FFFFFFFFFFFFFF ::: " + tempTrans.name);
				if (tempTrans.childCount > 0) { tempList.Add(tempTrans.gameObject); }
			}
			tempList.Remove(tempGame);
		}
		
		//DIAMOND FINISH
			Debug.Log("FFFFFFFFFFFFFF ::: ============");
		
		tempGame = coinStoreUI;
		tempList.Add(tempGame);
		while (tempList.Count > 0)
		{
			tempGame = tempList[tempList.Count - 1];
			for (int i = 0; i < tempGame.transform.childCount; i++)
			{
				Transform tempTrans = tempGame.transform.GetChild(i);
				Debug.Log("FFFFFFFFFFFFFF ::: " + tempTrans.name);
				if (tempTrans.childCount > 0) { tempList.Add(tempTrans.gameObject); }
			}
			tempList.Remove(tempGame);
		}
	}
	
	public void HideButton2()
	{
		List<GameObject> tempList = new List<GameObject>();
		GameObject tempGame = exitUI;
		tempList.Add(tempGame);
		while (tempList.Count > 0)
		{
			tempGame = tempList[tempList.Count - 1];
			for (int i = 0; i < tempGame.transform.childCount; i++)
			{
				Transform tempTrans = tempGame.transform.GetChild(i);
				Debug.Log("FFFFFFFFFFFFFF ::: " + tempTrans.name);
				// Matches a child named "MoreButton" at any depth under the exit UI.
				if(tempTrans.name == "MoreButton")
				{
					tempTrans.gameObject.SetActiveRecursively(false);
					tempTrans.gameObject.transform.localScale = new Vector3(0.0000001f,0.0000001f,0.0000001f);
					tempTrans.gameObject.transform.localPosition = new Vector3(1000000,1000000,1000000);
				}
				if (tempTrans.childCount > 0) { tempList.Add(tempTrans.gameObject); }
			}
			tempList.Remove(tempGame);
		}
	}	
	
	
	public void HideMoney()
	{
		//隐藏提供的钻石LABEL	 sprite LabelXXXXX
			List<GameObject> tempList = new List<GameObject>();
			GameObject tempGame = diamondStoreUI;
			tempList.Add(tempGame);
			while (tempList.Count > 0)
			{
				tempGame = tempList[tempList.Count - 1];
				for (int i = 0; i < tempGame.transform.childCount; i++)
				{
					Transform tempTrans = tempGame.transform.GetChild(i);
					Debug.Log("FFFFFFFFFFFFFF ::: " + tempTrans.name);
					// String == is case-sensitive, so this pass and the coin store pass below
					// match different label names.
					if (tempTrans.name == "ad" || tempTrans.name == "LabelXXXXX") 
					{
						tempTrans.gameObject.SetActiveRecursively(false);
						tempTrans.gameObject.transform.localScale = new Vector3(0.0000001f,0.0000001f,0.0000001f);
						tempTrans.gameObject.transform.localPosition = new Vector3(1000000,1000000,1000000);
					}
					if (tempTrans.name == "Label")
					{
						UILabel tempL = tempTrans.GetComponent<UILabel>();
						Debug.Log("FFFFFF OOO : " + tempL.text);
						// Every descendant named "Label" in either store gets the text "BUY".
						tempL.text = "BUY";
					}
					if (tempTrans.childCount > 0) { tempList.Add(tempTrans.gameObject); }
				}
				tempList.Remove(tempGame);
			}
			
			//DIAMOND FINISH
				Debug.Log("FFFFFFFFFFFFFF ::: ============");
			
			tempGame = coinStoreUI;
			tempList.Add(tempGame);
			while (tempList.Count > 0)
			{
				tempGame = tempList[tempList.Count - 1];
				for (int i = 0; i < tempGame.transform.childCount; i++)
				{
					Transform tempTrans = tempGame.transform.GetChild(i);
					Debug.Log("FFFFFFFFFFFFFF ::: " + tempTrans.name);
					if (tempTrans.name == "ad" || tempTrans.name == "Labelxxxx")
					{
						tempTrans.gameObject.SetActiveRecursively(false);
						tempTrans.gameObject.transform.localScale = new Vector3(0.0000001f,0.0000001f,0.0000001f);
						tempTrans.gameObject.transform.localPosition = new Vector3(1000000,1000000,1000000);
					}
					if (tempTrans.name == "Label")
					{
						UILabel tempL = tempTrans.GetComponent<UILabel>();
						Debug.Log("FFFFFF OOO : " + tempL.text);
						tempL.text = "BUY";
					}
					if (tempTrans.childCount > 0) { tempList.Add(tempTrans.gameObject); }
				}
				tempList.Remove(tempGame);
			}
	}
	
	
	public void SendBackMsg()
	{
		
		Debug.Log("SendBackMsgToJava");		
		// Toggles the dialog; when it opens, MyTrueQuit is registered as the confirm action.
		if(!myConfirmBuyCT.gameObject.active)
		{
			myConfirmBuyCT.gameObject.SetActiveRecursively(true);
			myConfirmBuyCT.RegisterConfirmBuy(MyTrueQuit,"444");
		}else{
			myConfirmBuyCT.gameObject.SetActiveRecursively(false);
		}
	}	
	public void ShowXTAFSS()
	{
		// Uses Unity's Android bridge to get the current activity and calls a Java method named
		// ShowXTADS with no arguments, only when the activity is non-null.
		MJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		MJO = MJC.GetStatic<AndroidJavaObject>("currentActivity");
		if(MJO != null)
{		MJO.Call("ShowXTADS");}
	}
	
	public void MyTrueQuit()
	{
		Application.Quit();
	}
}
