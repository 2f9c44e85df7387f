/*
 * Bridges the game and the Android activity through one persistent MonoBehaviour. The instance is
 * reached via Instance, and Awake resolves the current activity in Init before billing setup.
 * Static wrappers then forward billing, ads, toasts, sharing, notifications and time queries to
 * named Java methods, and most of them skip the call while currentActivity is null. Purchase
 * results come back into OnPurchaseSuccess with a SKU, which fires registered listeners and then
 * grants currency by matching the SKU's index across the parallel coinSkus and coinCount arrays.
 * TakeScreenshot writes a PNG to persistent storage and hands its path to a callback.
 */
using UnityEngine;
using System.Collections;
using System;


/// <summary>
/// Signature for listeners fired by HideFullScreenSmallFromAndroid; what the exit does is left to
/// whoever registers.
/// </summary>
public delegate void OnFullSCreenExitClosedListener();
/// <summary>
/// Signature for purchase listeners; they receive the raw SKU string before any currency is
/// granted.
/// </summary>
public delegate void OnPurcasePackageSuccess(string skuId);

public class Platform : MonoBehaviour {

	/// <summary>
	/// Index order is shared with coinCount and adsFree, so entries must be added or moved in all
	/// three together. Indexes 0–5 grant coins, 6–11 grant diamonds, and 12 is the bundle that
	/// OnPurchaseSuccess handles separately.
	/// </summary>
	public static string[] coinSkus = { 
		"coin_199", 		
		"coin_499", 		
		"coin_999", 		
		"coin_1999", 		
		"coin_4999",
		"coin_9999",		

		"gold_199", 		
		"gold_499", 		
		"gold_999", 		
		"gold_1999", 		
		"gold_4999",
		"gold_9999",

		"limit_sale"

	};

	/// <summary>
	/// Amount granted per SKU index; for example gold_999 at index 8 grants 300 diamonds. Entry 12
	/// is not read, because the bundle grants fixed amounts.
	/// </summary>
	public static int[] coinCount = {
		5000,
		13000,
		30000,
		65000,
		170000,
		350000,
		
		50,
		130,
		300,
		650,
		1700,
		3500,

		130


	};
	/// <summary>
	/// One flag per SKU index, 13 in all; InitAddFree sets every one to false during Awake of the
	/// kept instance, so these initial values do not last past startup.
	/// </summary>
	public static bool[] adsFree = {
		false,
		true,
		true,
		true,
		true,
		true,
		//
		false,
		true,
		true,
		true,
		true,
		true,
		true

	};
		


	//---------------------------------------------------------------
	// private:
	private OnPurcasePackageSuccess onPurcasePackageSuccess;
	private OnFullSCreenExitClosedListener onFullSCreenExitClosed;
	/// <summary>
	/// Singleton slot: set by the first Awake, read by Instance, cleared in OnApplicationQuit.
	/// </summary>
	private static Platform _instance;
	public static AndroidJavaClass jc;
	/// <summary>
	/// Stays null in development builds, which turns the guarded wrappers into no-ops.
	/// </summary>
	public static AndroidJavaObject currentActivity;
	public static bool isLoaded = false;

	/// <summary>
	/// Set by AddOffLineTime after integer division by 1000.
	/// </summary>
	public static long offLineTimeEnergy = 0;
	//---------------------------------------------------------------

	/**
	 * 注册一个购买成功之后的监听器
	 */
	public void RegisterOnPurchaseListener (OnPurcasePackageSuccess listener) {
		// Multicast add: registering the same delegate twice makes it fire twice per purchase.
		this.onPurcasePackageSuccess += listener;
	}
	
	/**
	 * 注册一个全屏滚动墙推出的监听器
	 * 当点击菜单上的退出按钮的时候会被调用
	 * 推出按钮在点击之后要做什么事情自定义
	 */
	public void RegisterFullScreenExitClosedListener (OnFullSCreenExitClosedListener action) {
		this.onFullSCreenExitClosed += action;
	}
	
	/**
	 * 购买成功回调
	 */
	public void OnPurchaseSuccess(string skuId) {
		Debug.Log("on purchase success: " + skuId);
		// A null SKU returns before listeners, grants and CallPurchaseOK.
		if (skuId == null) {
			return ;
		}

		// Listeners see every non-null SKU, including ones not in coinSkus, and they run before
		// the grant.
		if (onPurcasePackageSuccess != null) {
			onPurcasePackageSuccess(skuId);
		}
		// 处理发送金币和钻石
		for (int i = 0; i < coinSkus.Length; ++i) {
			if (skuId.Equals(coinSkus[i])) {

				// The reported state is offset by SKU index, so gold_499 (i = 7) maps to
				// Store_gold_buy1 + 7, which is Store_gem_buy2.
				FlurryMap.flurrySwitch(FlurryMap.flurryState.Store_gold_buy1 + i ,0);

				// Coin packs; for example coin_999 (i = 2) adds 30000 coins.
				if (i <= 5) {
					//实际上是金币
					PlayingData.addMyCoin(coinCount[i]);
				} else if (i == 12) { 	//限时特价
					// The bundle adds fixed amounts instead of coinCount[12], stores two tool
					// entries, marks the sale done and hides its countdown.
					PlayingData.addMyCoin(13000);	
					PlayingData.addMyDiamond(130);		
					PlayingData.saveStoreTools(1,8);
					PlayingData.saveStoreTools(1,17);
					PlayingData.saveSaleDone();
					SaleTimeCT.instance.hideSaleTime();	
				} else {
					// Indexes 6–11 add coinCount as diamonds; for example gold_199 (i = 6) adds
					// 50.
					PlayingData.addMyDiamond(coinCount[i]);
				}
				// Acknowledges and returns on the first match, so a SKU is granted once per
				// callback; an unmatched SKU falls through to the acknowledgement below with no
				// grant.
				CallPurchaseOK();
				return;
			}
		}
		//回调结束没有成功
		CallPurchaseOK ();
	}

	/**
	 * 全屏墙退出
	 */
	public void HideFullScreenSmallFromAndroid () {
		Debug.Log("hide fullScreen small");
		if (onFullSCreenExitClosed != null) {
			onFullSCreenExitClosed();
		}
	}

	/**
	 * 属性
	 * 获取instance
	 */
	public static Platform Instance {
		get {
			if (_instance == null) {
				// Uses a Platform already in the scene and creates a new GameObject only when none
				// exists.
				_instance = FindObjectOfType(typeof(Platform)) as Platform;

				if (_instance == null) {
					_instance = new GameObject ("Platform").AddComponent<Platform>();
					_instance.Awake();
					DontDestroyOnLoad (_instance.gameObject);
				}

			}

			return _instance;
		}
	}


	void Awake () {

		// The first instance claims the slot and survives scene loads. A later duplicate destroys
		// itself and returns before Init, CreateBilling and InitAddFree.
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (this.gameObject);
		} else if (_instance != this) {
			Debug.LogWarning ("There is already an instance created (" + _instance.name + "). Destroying new one.");
			Destroy (this.gameObject);
			return ;
		}
		Debug.Log ("Platform Awake========");
		// Init must resolve currentActivity first; CreateBilling does nothing while it is null.
		Init ();
		CreateBilling ();
		InitAddFree ();
	}

	void Start () {
		initNotification ();
	}

	void Update () {
		
	}
	
	/**
	 * 初始化
	 */
	private void Init () {
		Debug.Log ("**************Platform Unity Init:" + Debug.isDebugBuild);
		// Development builds leave currentActivity null, so no Java calls are made through it.
		if (Debug.isDebugBuild) {
			currentActivity = null;
			return ;
		}  
		// Resolved once and cached in statics that every wrapper reads.
		if (currentActivity == null) {
			jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		Debug.Log("**************Platform Unity InitX:" + currentActivity);
	}

	public void CreateBilling () {

		Debug.Log("Platform creteBilling");
		if (currentActivity != null) {
			currentActivity.Call("internalCreateBilling");
		}

	}


	/**
	 * 购买指定id的物品
	 */
	public static void Billing (int id) {
		Debug.Log("Platform Billing >_< id:[" + id + "]");
		if (currentActivity != null) {
			// The id goes straight to the Java side and is not checked against coinSkus here.
			currentActivity.Call("internalBilling", id);
				}
	}

	/**
	 * 显示内置的广告状态条
	 */
	public static void ShowFeatureView () {
	}

	/**
	 * 隐藏自制的广告状态条
	 */
	public static void HideFeatureView () {
		Debug.Log("Platform HideFeatureView >_<");
		if (currentActivity != null) {
			currentActivity.Call("ShowRRemove");
		}

	}

	/**
	 * adsFull
	 */
	public static bool IsFullScreenSmallReady () {
		return false;
	}

	public static bool IsFullScreenSmallShowing () {
		return false;
	}

	/**
	 * 显示全屏退出的小图
	 */
	public static void ShowFullScreenExitSmall () {
		Debug.Log("Platform ShowFullScreenExitSmall >_<");
		if (currentActivity != null) {
			currentActivity.Call("internalShowFullScreenExitSmall");
		}
	}

	/**
	 * 显示全屏小图
	 */
	public static void ShowFullScreenSmall () {
		Debug.Log("Platform ShowFullScreenSmall >_<");
		if (currentActivity != null) {
			currentActivity.Call("internalShowFullScreenSmall");
		}
	}

	/**
	 * 隐藏小图
	 */
	public static void HideFullScreenSmall () {
	}

	/**
	 * 看看游戏是否去广告了
	 */
	public static bool IsAdsFree () {
		return true;
	}

	/**
	 * 设置游戏为去广告的
	 */
	public static void SetAdsFree () {
		Debug.Log("Platform SetAdsFree >_<" + currentActivity);
		if (currentActivity != null) {
			currentActivity.Call("setAdsFree", true);
		}
	}

	/**
	 * 额外添加的time
	 */
	public static long GetTimeLeft () {
		if (currentActivity != null) {
			// Returns -1 when there is no activity, and GetServerTime and GetBonusCount do the
			// same, so callers must treat -1 as unavailable.
			return currentActivity.Call<long>("internalGetTimeLeft");
		}
		return -1;
	}

	public static void HideFakeLoading () {
		Debug.Log("Platform HideFaceLoading >_<" + currentActivity);
		if (currentActivity != null) {
			currentActivity.Call("internalHideFakeLoading");
		}
	}

	/**
	 * 获取服务器时间
	 */
	public static long GetServerTime () {
		Debug.Log("Platform GetServerTime >_<");
		if (currentActivity != null) {
			return currentActivity.Call<long>("internalGetServerTime");
		}
		return -1;
	}

	/**
	 * 显示开发者的更多游戏连接项
	 */
	public static void ShowMoreGames () {
		Debug.Log("Platform ShowMoreGames >_<");
		if (currentActivity != null) {
			currentActivity.Call("internalMoreGames");
		}
	}

	/**
	 * 评论
	 */
	public static void Rating () {
		Debug.Log("Platform Rating >_<");
		if (currentActivity != null) {
			currentActivity.Call("internalRating");
		}
	}

	/**
	 * 调用flurry接口之传入事件名
	 */
	public static void FlurryLogEvent(string eventName) {
		if (currentActivity != null) {
			currentActivity.Call("flurryLogEvent", eventName);
		}
	}

	/**
	 * 调用flurry接口之传入事件名和参数(key-value)
	 */
	public static void FlurryLogEventMap(string title, string name, string value) {
		if (currentActivity != null) {
			currentActivity.Call("flurryLogEventMap", title, name, value);
		}
	}

	/**
	 * 获取额外的奖励金币
	 */
	public static int GetBonusCount () {
		Debug.Log("Platform GetBonusCount >_<");
		if (currentActivity != null) {
			int bonusCount = currentActivity.Call<int>("internalGetBonusCount");
			return bonusCount;
		}
		return -1;
	}

	/**
	 * 设置额外的奖励金币为0
	 */
	public static void SetBonusCount () {
		Debug.Log("Platform SetBonusCount >_<");
		if (currentActivity != null) {
			currentActivity.Call("internalSetBonusCount");
		}
	}
	
	/**
	 * 获取手机型号
	 */
	public static string GetPhoneModel () {
		if (currentActivity != null) {
			return currentActivity.Call<string>("getModel");
		}
		return string.Empty;
	}

	public static void ShareImage (string imagePath, string text, int extraData) {
		if (currentActivity != null) {
			currentActivity.Call("shareImage", imagePath, text, extraData);
		}
	}

	public static void ToastLong (string toastString) {
		if (currentActivity != null) {
			currentActivity.Call("showToastLong", toastString);
		}
	}

	public static void ToastShort (string toastString) {
		if (currentActivity != null) {
			currentActivity.Call("showToastShort", toastString);
		}
	}

	public void AddOffLineTime(string OffLineTime)
	{
		Debug.LogError("offLineTime:" + OffLineTime);
		// long.Parse throws on non-numeric text, and the division truncates; for example "65432"
		// becomes 65.
		offLineTimeEnergy = long.Parse(OffLineTime) / 1000;
	}

	public static void showVideoAds(){
		if (currentActivity != null) {
			currentActivity.Call("internalVideoAds");
		}
	}

	public  void setVideoAdsNone() {
		setVideoNone = true;
	}

	public  void setVideoAdsShow() {
		videoCanShow = true;	
	}

	public void videoFinishReward() {
		videoClose = true;
	}

	public static bool setVideoNone=true;
	public static bool videoCanShow = true;
	public static bool videoClose = true;

	/// <summary>
	/// Must be run with StartCoroutine; onStart runs at once, and onFinish receives the saved PNG
	/// path.
	/// </summary>
	public IEnumerator TakeScreenshot (System.Action onStart, Action<string> onFinish) {
		// Notify start
		if (onStart != null) {
			onStart();
		}
		// Wait render the last frame
		yield return new WaitForEndOfFrame();
		// tell the player we start take screenshot
		Platform.ToastLong("Wait a moment, we are taking a photo..");
		// Create screenshot
		int width = Screen.width;
		int height = Screen.height;
		// ReadPixels copies the frame just rendered, which is why the end-of-frame wait comes
		// first; the texture matches the full screen size.
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		// Encode texture into PNG
		byte[] screenshot = tex.EncodeToPNG();
		// The texture is destroyed right after encoding, since only the PNG bytes are kept.
		Destroy(tex);
		// Write to a file in the persistent data folder
		string imagePath = Application.persistentDataPath + "/" + DateTime.Now.ToFileTime().ToString() + ".png";
		// The name comes from the current file time, so shots taken at different times get
		// different files; WriteAllBytes overwrites a file with the same name.
		System.IO.File.WriteAllBytes(imagePath, screenshot);
		// Notify finish
		if (onFinish != null) {
			onFinish(imagePath);
		}
	}

	public static void energyStopExit(){
		if (currentActivity != null) {
			currentActivity.Call ("internalEnergyStop");
		}
	}

	//-------------------------------------------道具回满通知相关--------------------------
	public void OnApplicationQuit() {
		// The native stop runs first, then the slot is cleared so Instance does not return the
		// destroyed object.
		energyStopExit ();
		Destroy (this.gameObject);
		_instance = null;
	}

	public static void initNotification(){
		if (currentActivity != null) {
			// Notification 2 is cancelled and rescheduled on every Start. Notifications 1 and 3
			// are set only while PlayingData.getNotification() returns 0, and saveNotification
			// records that they were set.
			cancleNotification_ID(2);
			setNotification (2, 0);
			if (PlayingData.getNotification() == 0) {
				Debug.LogError ("setNotification");
				setNotification (1, 0);
				setNotification (3, 0);
				PlayingData.saveNotification();
			}
		}
	}

	public static void setNotification(int id, long delayTime){
		if (currentActivity != null) {
			currentActivity.Call ("internalSetNotification", id, delayTime);
		}
	}

	public static void cancleNotification_ID(int id){
		if (currentActivity != null) {
			currentActivity.Call ("internalCancelNotification", id);
		}
	}


	//reset Ad
	public void InitAddFree() {
		Debug.Log ("nnnnnnnnnnnn init add free");
		// Clears all 13 flags, overriding the array initialiser.
		adsFree [0] = false;
		adsFree [1] = false;
		adsFree [2] = false;
		adsFree [3] = false;
		adsFree [4] = false;
		adsFree [5] = false;
		adsFree [6] = false;
		adsFree [7] = false;
		adsFree [8] = false;
		adsFree [9] = false;
		adsFree [10] = false;
		adsFree [11] = false;
		adsFree [12] = false;
	}

	public void CallPurchaseOK() {
		// Creates the Java class on each call and invokes a static method, rather than going
		// through currentActivity like the other wrappers.
		AndroidJavaClass myclass = new AndroidJavaClass ("com.packagesdk.MySdk");
		myclass.CallStatic("DeletSuccessInfo");
	}
}
