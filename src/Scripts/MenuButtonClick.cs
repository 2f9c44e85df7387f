/*
 * Choose-screen header: Awake publishes instance, and Start fills the coin and diamond labels from
 * PlayingData, then plays the menu-back sound when an Audio instance exists; updateCoin_Dia can
 * refresh the labels later.
 */
using UnityEngine;
/// <summary>
/// 选择界面的按钮绑定UI（对应主界面的MainButtonClick）
/// </summary>
public class MenuButtonClick : MonoBehaviour
{
	public static MenuButtonClick instance;
	
	/**  币的商店界面  **/
	public GameObject coinStoreUI;
	/** 宝石的商店界面  **/
	public GameObject diamondStoreUI;
	
	public UILabel coinNumber;
	public UILabel diamondNumber;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		updateCoin_Dia();
		if(Audio.instance)
			Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MAIN_UI_BACK);
	}
	
	public void updateCoin_Dia()
	{
		coinNumber.text = PlayingData.getMyCoin().ToString();
		diamondNumber.text = PlayingData.getMyDiamond().ToString();
	}
}
