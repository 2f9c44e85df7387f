/*
 * Holds the choose menu's scene references: the country picker, the season and world cup objects,
 * the country confirm dialog with its yes and no buttons, the level choice, the left and right
 * player models with the gender buttons, and the buy-confirm object.
 */
using UnityEngine;
public partial class ChooseMenuRoot : MonoBehaviour
{
	public GameObject chooseCountryObj;		//选择国家的对象
	public GameObject seasonObj;			//赛季对象
	public GameObject worldCupObj;			//世界杯对象
	public GameObject confirmCountry;		//国家的确定信息
	public GameObject chooseLevel;			//选择关卡
	public PersonRotatePanel myPersonRotate;
	public GameObject leftGroup;

	public GameObject P1;			//左边玩家
	public GameObject P2;			//右边玩家
	public GameObject currentPerson ;	//当前显示玩家
	public GameObject chooseMaleSprite;	//修饰男子的
	public GameObject chooseFemaleSprite;	//修饰女性的
	
	public GameObject maleButton;
	public GameObject femaleButton;
	public GameObject confirmYesButton ;	//国家的确定信息上的Yse 按钮
	public GameObject confirmNoButton ;		//国家的确定信息上的no按钮
	
	/// <summary>
	/// Current handler for the back and next callbacks declared below.
	/// </summary>
	ChooseMenuRoot.ButtonClickHandler currentHandler;
	
	public ChooseCountry chooseCountry;
	
	public ConfirmBuyCT myConfirmBuyCT;			//确认购买的对象
	
	/// <summary>
	/// Shared static reference that ItemChooseManager dereferences for the cloth objects, so it
	/// must be assigned before any country is chosen.
	/// </summary>
	public static ChooseMenuRoot instance ;
	public interface ButtonClickHandler{
		void backButtonClicked();
		void nextButtonClicked();
	}
}
