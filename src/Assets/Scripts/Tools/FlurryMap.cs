using UnityEngine;

public class FlurryMap : MonoBehaviour {

	public enum flurryState{
		Guide_challenge,	// 引导-cha升级  (17)
		Guide_firstCome,    // 引导-firt来  (16)
		Guide_quickGame,    // 引导-快速游戏  (15)
		Guide_chooseCountry_1,	// 引导-选国家1  (19)
		Guide_chooseCountry_2,	// 引导-选国家2  (19)
		Guide_chooseCountry_3,	// 引导-选国家3  (19)
		Guide_chooseCountry_4,	// 引导-选国家4  (19)
		Guide_LevelChoose,	// 引导-选模式  (19)
		Guide_Game_serveTeach, // 引导游戏-发球教学  (17)
		Guide_Game_digTeach,	// 引导游戏-垫球教学  (17)
		Guide_Game_spikeTeach,	// 引导游戏-扣球教学  (16)
		
		Quick_easy,	// 快速游戏-简单 (16)
		Quick_normal,	// 快速游戏-普通 (17)
		Quick_difficult,	// 快速游戏-难  (17)
		Quick_legend,	// 快速游戏-传奇  (17)
		
		Train_male,	// 训练-男  (16)
		Train_female,	// 训练-女  (16)
		
		Challenge_firstwin, // 排位赛-第一场胜利  (16)
		Challenge_firstenter, // 排位赛-第一次进入  (17)
		Challenge_enter,	// 排位赛-进入  (13)
		Challenge_win,	// 排位赛-胜利  (16)
		Challenge_lose,	// 排位赛-失败  (16)
		
		Buy_dress_1,	// 淘宝-衣装1  (14)
		Buy_dress_2,	// 淘宝-衣装2  (14)
		Buy_dress_3,	// 淘宝-衣装3  (14)
		Buy_dress_4,	// 淘宝-衣装4  (14)
		Buy_dress_5,	// 淘宝-衣装5  (14)
		Buy_dress_6,	// 淘宝-衣装6  (14)
		Buy_dress_7,	// 淘宝-衣装7  (14)
		Buy_dress_8,	// 淘宝-衣装8  (14)
		Buy_dress_9,	// 淘宝-衣装9  (14)
		Buy_dress_10,	// 淘宝-衣装10  (15)
		Buy_haircut_1,	// 淘宝-发型1  (15)
		Buy_haircut_2,	// 淘宝-发型2  (15)
		Buy_haircut_3,	// 淘宝-发型3  (15)
		Buy_haircut_4,	// 淘宝-发型4  (15)
		Buy_haircut_5,	// 淘宝-发型5  (15)
		
		Buy_attack,	// 淘宝-extra拍子  (14)
		Buy_defense,	// 淘宝-extra-抢断  (14)
		Buy_speed,	// 淘宝-extra速度  (14)
		Buy_accurate,	// 淘宝-extra-准确度  (15)
		Buy_time,	// 淘宝-extra-时间  (13)
		Buy_power_bottle,	// 淘宝-能量瓶  (16)
		
		Store_power_buy,	// 淘宝-购物车-1元  (18)
		Store_gold_buy1,	// 淘宝-购物车-0.99  (18)
		Store_gold_buy2,	// 淘宝-购物车-4.99  (18)
		Store_gold_buy3,	// 淘宝-购物车-9.99  (18)
		Store_gold_buy4,	// 淘宝-购物车-19.99  (19)
		Store_gold_buy5,	// 淘宝-购物车-49.99  (19)
		Store_gold_buy6,	// 淘宝-购物车-99.99  (19)
		Store_gem_buy1,	// 淘宝-购物车potato  (17)
		Store_gem_buy2,	// 淘宝-购物车potato  (17)
		Store_gem_buy3,	// 淘宝-购物车potato  (17)
		Store_gem_buy4,	// 淘宝-购物车potato  (17)
		Store_gem_buy5,	// 淘宝-购物车potato  (17)
		Store_gem_buy6,	// 淘宝-购物车potato  (17)
		
		Store_sale,	// 淘宝-特惠时间  (12)
		
		Main_more_game,	// 主界面-更多  (13)
		Main_daily_land,	// 主界面-每日落地  (16)
		
		Land_land_game,	// 落地页面-落地  (14)
		Land_rate,	// 落地页面-评价  (12)
		item_fashionShoes = Buy_dress_1,
	};
	
	static int flurryFirstEnter;
	
	public static int getFlurryFirstEnterLevel(){
		return flurryFirstEnter;
	}

	static string flurryFirstEnterKey="flurryFirstEnterKey";
	
	// Use this for initialization
	void Start () {
		
		flurryFirstEnter = PlayerPrefs.GetInt(flurryFirstEnterKey,1);
	}
	
	public static void flurrySwitch(flurryState switchState){
		flurrySwitch(switchState,0);
	}

	public static void flurrySwitch(flurryState switchState,int levelNumber){
		
		switch(switchState){

		}
	}

	private const string guideKey="Guide";
	private const string guideGameKey="GuideGame";
	private const string quickKey="Quick";
	private const string trainKey="Train";
	private const string challengeKey="Challenge";
	private const string buyKey="Buy";
	private const string storeKey="Store";
	private const string mainKey="Main";
	private const string landKey="Land";
	private const string testKey="Store_gold_buy";
	
}
