/*
 * Holds shared game state in static fields: CSV tables loaded from Resources, plus progress,
 * currency, settings, store purchases, tutorials, achievements and daily tasks mirrored in
 * PlayerPrefs. Awake calls GlobalDefine.property and then initData, which loads each table only
 * while it is empty and reads every saved value, so the getters return field defaults until an
 * instance has awakened. Some setters write PlayerPrefs at once, while country, sound, skin, task
 * and achievement changes stay in memory until their save method runs. Coin and diamond changes
 * also refresh the display of whichever menu class has an instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayingData : MonoBehaviour 
{
	/// <summary>
	/// Destination scene name, which GameUI stores before switching to loadingScene.
	/// </summary>
	public static string toScene = null;

	/// <summary>
	/// achievementData and dailyTaskData are not filled by initData, yet setAchievementCount and
	/// setDailyTaskCount index into them, so they must hold rows before those calls.
	/// </summary>
	public static List<string> achievementData = new List<string>();
	public static List<string> dailyTaskData = new List<string>();
	public static List<string> countryList = new List<string>();
	public static List<string> storeList = new List<string>();
	public static List<string> levelOrder = new List<string>();
	
	/// <summary>
	/// Positions index propertyNum and the names are the PlayerPrefs keys; toPropertyFullCount caps
	/// positions 0 to 3 at 200 and 4 to 7 at 100.
	/// </summary>
	public enum playerProperty
	{
		attackMan,attackWoman,defenceMan,defenceWoman,speedMan,speedWoman,accurateMan,accurateWoman
	};

	/// <summary>
	/// The 21 members match toolsCount and serve both as storeTools indices and as PlayerPrefs key
	/// names, so renaming or reordering them changes which saved value is read.
	/// </summary>
	public enum toolTerm
	{
		attackTool,defenceTool,speedTool,accurateTool,timerTool,bottleTool,
		cloth1Tool,cloth2Tool,cloth3Tool,cloth4Tool,cloth5Tool,cloth6Tool,
		cloth7Tool,cloth8Tool,cloth9Tool,cloth10Tool,haircut1Tool,haircut2Tool,
		haircut3Tool,haircut4Tool,haircut5Tool
	};

	public enum teachKey
	{
		serveTeach,digTeach,spikeTeach,receiveTeach
	};

	public enum dailyTaskKey
	{
		finishChallenge,winChallenge,winQuick,finishQuick,trainingPlayer,coolingTime
	};
	public enum achievementKey
	{
		gameMaster,challenger,aceSpiker,lobMaster,losePoints,MVP,defenceMaster,
		intractableBall,fashionGuy,changeHairStyle
		
	};
	/// <summary>
	/// Column positions in a PropertyData row, so cost is column 1, which is what GameUI reads.
	/// </summary>
	public enum levelTerm
	{
		sex,cost, attack,defence,speed,accurate,hangingBall,rewardGold,rewardGoldType,
		rewardDiamond,rewardDiaType, skinMan, skinWoman, score, round
	};
	private static int[] teachState = new int[4];
	/// <summary>
	/// Serve is 0 and spike is 2, the teachKey positions; NO_TEACH is also 0, the same value as
	/// TEACH_STATE_SERVE.
	/// </summary>
	public static readonly int TEACH_STATE_SERVE = (int)teachKey.serveTeach;
	public static readonly int TEACH_STATE_SPIKE = (int)teachKey.spikeTeach;
	public static readonly int NO_TEACH = 0;
	public static bool isButtonSound = true;
	public static string loadingScene = "LoadingScene";
	public static bool isChooseLevel = true;
	public static List<string> playerPropertyData = new List<string>();
	/// <summary>
	/// Row index into playerPropertyData and levelOrder; GameUI treats values above 24 separately
	/// and then uses quickNumber to pick the opponent.
	/// </summary>
	public static int levelNumber = 0;
	public static int quickNumber = 0;
	private static float[] propertyNum = new float[8];
	private static string chooseCountryKey = "chooseedCountry";
	private static string soundsEffectKey = "soundsEffect";
	private static string musicBackgroundKey = "musicBackground";
	private static string finishLevelKey = "finishLevel";
	private static string fashionClothKey = "fashionCloth";
	public static string manSkinNumKey = "manSkinNum";
	public static string womanSkinNumKey = "womanSkinNum";
	private static string hairNumKey = "hairNum";
	/// <summary>
	/// -1 after initData when no country has been saved.
	/// </summary>
	private static int chooseCountry;
	private static float soundsEffect;
	private static float musicBackground;
	private static int finishLevel;
	private static int fashionCloth;
	private static int manSkinNum;
	private static int womanSkinNum;
	private static int hairNum;
	// 装备数量key 和 数量
	private static int toolsCount = 21;
	private static int[] storeTools = new int[toolsCount];
	

	private static string myCoinKey = "mycoin";
	private static string myDiamondKey = "mydiamond";
	private static float myCoin;
	private static float myDiamond;
	//有没有接收过推送
	private static string onceInitNotificationKey = "onceInitNotificationKey";
	private static int onceInitNotification;
	private static string hasSaleDoneKey = "hasSaleDoneKey";
	private static int hasSaleDone;
	void Awake()
	{
		GlobalDefine.property ();
		initData ();
	}
	/// <summary>
	/// Tables load only while their static list is empty, so a later Awake reuses them, but every
	/// saved value is read again each time.
	/// </summary>
	private void initData()
	{
		if (playerPropertyData.Count == 0) 
		{
			playerPropertyData = GamingData.FileCSV ("PropertyData");
		}
		if (storeList.Count == 0) 
		{
			storeList = GamingData.FileCSV ("item");
		}
		if (countryList.Count == 0) 
		{
			countryList = GamingData.FileCSV ("CountryList");
		}
		if (levelOrder.Count == 0) 
		{
			levelOrder = GamingData.FileCSV ("LevelOrder");
		}
		// A missing coin key marks a first run, which is reported through FlurryMap before any
		// value is read.
		if (!PlayerPrefs.HasKey (myCoinKey)) 
		{
			FlurryMap.flurrySwitch(FlurryMap.flurryState.Land_land_game,0);
		}
		chooseCountry = PlayerPrefs.GetInt(chooseCountryKey,-1);
		soundsEffect = PlayerPrefs.GetFloat(soundsEffectKey,1f);
		musicBackground = PlayerPrefs.GetFloat (musicBackgroundKey, 1f);
		finishLevel = PlayerPrefs.GetInt (finishLevelKey, 0);
		manSkinNum = PlayerPrefs.GetInt(manSkinNumKey,0);
		womanSkinNum = PlayerPrefs.GetInt(womanSkinNumKey,0);
		hairNum = PlayerPrefs.GetInt(hairNumKey ,0);
		myCoin = PlayerPrefs.GetFloat(myCoinKey,0);
		myDiamond = PlayerPrefs.GetFloat(myDiamondKey,0);
		fashionCloth = PlayerPrefs.GetInt(fashionClothKey,0);
		onceInitNotification = PlayerPrefs.GetInt (onceInitNotificationKey, 0);
		hasSaleDone = PlayerPrefs.GetInt (hasSaleDoneKey, 0);
		// Each entry loads under its enum member's name, e.g. storeTools[6] from the key
		// cloth1Tool.
		for (int i = 0; i < toolsCount; i++) 
		{
			storeTools[i] = PlayerPrefs.GetInt(((toolTerm)i).ToString(),0);
		}
		for (int i = 0; i < 8; i++) 
		{
			propertyNum[i] = PlayerPrefs.GetFloat(((playerProperty)i).ToString(),0f);
		}
		for (int i = 0; i < 4; i++) 
		{
			teachState[i] = PlayerPrefs.GetInt(((teachKey)i).ToString(),0);
		}
		for (int i = 0; i < achievementNumber; i++) 
		{
			achievementCount[i] = PlayerPrefs.GetInt(((achievementKey)i).ToString(),0);
		}
		for (int i = 0; i < dailyTaskNumber; i++) 
		{
			dailyTaskCount[i] = PlayerPrefs.GetInt(((dailyTaskKey)i).ToString(),0);
		}
	}
	void Start () 
	{
	}
	void Update () 
	{
	}
	/// <summary>
	/// 0 until saveSaleDone runs, then 1, and the 1 persists across runs.
	/// </summary>
	public static int getSaleDone()
	{
		return hasSaleDone;
	}
	public static void saveSaleDone()
	{
		hasSaleDone = 1;
		PlayerPrefs.SetInt (hasSaleDoneKey, hasSaleDone);
	}
	public static int getNotification()
	{
		return onceInitNotification;
	}
	public static void saveNotification()
	{
		onceInitNotification = 1;
		PlayerPrefs.SetInt (onceInitNotificationKey, 1);
	}
	//任务数据
	private static int dailyTaskNumber = 6;
	private static int[] dailyTaskCount = new int[dailyTaskNumber];
	/// <summary>
	/// Zeroes every daily task counter and saves them at once, unlike setDailyTaskCount.
	/// </summary>
	public static void resetDailyTask()
	{
		FlurryMap.flurrySwitch(FlurryMap.flurryState.Main_daily_land,0);
		for (int i = 0; i < dailyTaskNumber; i++) 
		{
			dailyTaskCount[i] = 0;
			PlayerPrefs.SetInt(((dailyTaskKey)i).ToString(),dailyTaskCount[i]);
		}
	}
	public static int getDailyTaskCount(int num)
	{
		return dailyTaskCount[num];
	}
	/// <summary>
	/// Increments in memory only and stops at the target in field 1 of dailyTaskData[num]; with a
	/// target of 3 the count goes 0, 1, 2, 3 and then stays. saveDailyTaskCount must run for it to
	/// persist.
	/// </summary>
	public static void setDailyTaskCount(int num)
	{
		if(dailyTaskCount[num]<int.Parse(dailyTaskData[num].Split(GlobalDefine.Data_Little_Symbol)[1]))
		{
			dailyTaskCount[num]++;
		}
	}
//	在任务结算的时候保存
	public static void saveDailyTaskCount()
	{
		for (int i = 0; i < dailyTaskNumber; i++) 
		{
			PlayerPrefs.SetInt(((dailyTaskKey)i).ToString(),dailyTaskCount[i]);
		}
	}
	//成就数据
	private static int achievementNumber = 10;
	private static int[] achievementCount = new int[achievementNumber];
	public static int getAchievementCount(int num)
	{
		return achievementCount[num];
	}
	/// <summary>
	/// Each achievement takes three rows of achievementData, and its cap is in field 2 of the
	/// third: num 0 reads row 2, num 8 (fashionGuy) reads row 26. The count stays in memory until
	/// saveAchievementCount.
	/// </summary>
	public static void setAchievementCount(int num)
	{
		if(achievementCount[num]<int.Parse(achievementData[(num+1)*3-1].Split(GlobalDefine.Data_Little_Symbol)[2]))
		{
			achievementCount[num]++;
		}
	}
//	在成就结算的时候保存
	public static void saveAchievementCount()
	{
		for (int i = 0; i < achievementNumber; i++) 
		{
			PlayerPrefs.SetInt(((achievementKey)i).ToString(),achievementCount[i]);
		}
	}
	
	//教程状态
	public static int getTeachState(int num)
	{
		return teachState[num];
	}
	/// <summary>
	/// Marks the tutorial done and saves it at once; analytics events are sent for serve, spike and
	/// dig but not for receive.
	/// </summary>
	public static void saveTeachState(int num)
	{
		teachState[num] = 1;
		PlayerPrefs.SetInt(((teachKey)num).ToString(),1);
		switch(num)
		{
		case (int)teachKey.serveTeach:
			FlurryMap.flurrySwitch(FlurryMap.flurryState.Guide_Game_serveTeach,0);
			break;
		case (int)teachKey.spikeTeach:
			FlurryMap.flurrySwitch(FlurryMap.flurryState.Guide_Game_spikeTeach,0);
			break;
		case (int)teachKey.digTeach:
			FlurryMap.flurrySwitch(FlurryMap.flurryState.Guide_Game_digTeach,0);
			break;
		}
	}
	
	//道具购买状态
	public static int getStoreTools(int data)
	{
		return storeTools[data];
	}
	/// <summary>
	/// Takes the value first and the index second. Indices 6 to 15 (cloth) add one to fashionGuy
	/// and indices from 16 (haircut) add one to changeHairStyle, up to each cap on every call, and
	/// achievements save at once; e.g. saveStoreTools(1, 8) stores 1 under cloth3Tool and counts
	/// toward fashionGuy.
	/// </summary>
	public static void saveStoreTools(int data,int num)
	{
		if(num<toolsCount)
		{
			storeTools[num] = data;
			PlayerPrefs.SetInt(((toolTerm)num).ToString(),data);
		}
		if(num>=(int)toolTerm.cloth1Tool && num<=(int)toolTerm.cloth10Tool)
		{
			setAchievementCount((int)achievementKey.fashionGuy);
			saveAchievementCount();
		}else if(num>=(int)toolTerm.haircut1Tool)
		{
			setAchievementCount((int)achievementKey.changeHairStyle);
			saveAchievementCount();
		}
	}

	//金币数
	public static float getMyCoin()
	{
		return myCoin;
	}
	/// <summary>
	/// Replaces the balance, whereas addMyCoin adds to it; both refresh MainButtonClick if it has
	/// an instance, otherwise MenuButtonClick, and save at once.
	/// </summary>
	public static void saveMyCoin(float data)
	{
		myCoin = data;
		if (MainButtonClick.instance) 
		{
			MainButtonClick.instance.updateCoin_Dia();
		}else if(MenuButtonClick.instance)
		{
			MenuButtonClick.instance.updateCoin_Dia();
		}
		PlayerPrefs.SetFloat(myCoinKey, myCoin);
	}
	public static void addMyCoin(float data)
	{
		myCoin += data;
		if (MainButtonClick.instance) 
		{
			MainButtonClick.instance.updateCoin_Dia();
		}else if(MenuButtonClick.instance)
		{
			MenuButtonClick.instance.updateCoin_Dia();
		}
		PlayerPrefs.SetFloat(myCoinKey, myCoin);
	}

	//钻石数
	public static  float getMyDiamond()
	{
		return myDiamond;
	}
	/// <summary>
	/// Works the same way as the coin methods, but for diamonds.
	/// </summary>
	public static void saveMyDiamond(float data)
	{
		myDiamond = data;
		if (MainButtonClick.instance) 
		{
			MainButtonClick.instance.updateCoin_Dia();
		}else if(MenuButtonClick.instance)
		{
			MenuButtonClick.instance.updateCoin_Dia();
		}
		PlayerPrefs.SetFloat(myDiamondKey, myDiamond);
	}
	public static void addMyDiamond(float data)
	{
		myDiamond += data;
		if (MainButtonClick.instance) 
		{
			MainButtonClick.instance.updateCoin_Dia();
		}else if(MenuButtonClick.instance)
		{
			MenuButtonClick.instance.updateCoin_Dia();
		}
		PlayerPrefs.SetFloat(myDiamondKey, myDiamond);
	}
	
	//属性数值
	public static  float getPropertyNum(int data)
	{
		return propertyNum[data];
	}
	//升级到上限所需属性
	public static  float toPropertyFullCount(int data)
	{
		// Points left to the cap: indices 0 to 3 cap at 200 and 4 to 7 at 100, so defenceMan (2)
		// at 150 returns 50 and speedWoman (5) at 40 returns 60.
		if(data > 3)
		{
			return 100 -  propertyNum[data];
		}
		else
		{
			return 200 - propertyNum[data];
		}
	}
	public static void savePropertyNum(int num,float data)
	{
		propertyNum[num] = data;
		PlayerPrefs.SetFloat(((playerProperty)num).ToString(),data);
	}
	//记录选择的国家
	public static void setChooseCountry(int data)
	{
		chooseCountry = data;
	}
	public static void saveChooseCountry()
	{
		PlayerPrefs.SetInt(chooseCountryKey, chooseCountry);
	}
	public static int getChooseCountry()
	{
		return chooseCountry ;
	}
	//声音设置
	public static void setSounds(float data)
	{
		if(data<=1f)
		{
			soundsEffect = data;
		}
	}
	public static float getSounds()
	{
		return soundsEffect;
	}
	public static void setMusic(float data)
	{
		if(data<=1f)
		{
			musicBackground = data;
		}
	}
	public static float getMusic()
	{
		return musicBackground;
	}
	public static void saveMusicSound()
	{
		PlayerPrefs.SetFloat(soundsEffectKey, soundsEffect);
		PlayerPrefs.SetFloat(musicBackgroundKey, musicBackground);
	}
	//完成可以解锁的关卡
	public static void setFinishLevel(int data)
	{
		if(data<=24)
		{
			finishLevel = data;
		}
		PlayerPrefs.SetInt (finishLevelKey, finishLevel);

	}
	public static int getFinishLevel()
	{
		return finishLevel;
	}
	//设置皮肤
	public static void setSkinNum(int man,int woman)
	{
		manSkinNum = man;
		womanSkinNum = woman;
	}
	public static int getManSkinNum()
	{
		return manSkinNum;
		
	}
	public static int getWomanSkinNum()
	{
		return womanSkinNum;
	}
	public static void saveSkinNum()
	{
		PlayerPrefs.SetInt(manSkinNumKey, manSkinNum);
		PlayerPrefs.SetInt(womanSkinNumKey, womanSkinNum);
	}
	//头发样式
	public static int getHairNum()
	{
		return hairNum;
	}
	public static void saveHairNum(int data)
	{
		hairNum = data;
		PlayerPrefs.SetInt(hairNumKey, hairNum);
	}
	//服装样式
	public static int getFashionCloth()
	{
		return fashionCloth;
	}
	public static void saveFashionCloth(int data)
	{
		// Values outside 0 to 10 are ignored and nothing is saved.
		if(data<=10 && data>=0)
		{
			fashionCloth = data;
			PlayerPrefs.SetInt (fashionClothKey, fashionCloth);
		}
	}
}
