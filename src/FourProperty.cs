/*
 * Fills four stat bars, either from the player's saved team properties or from a country's row.
 * The static instance lets other panels refresh the bars and flash a +N label.
 */
using UnityEngine;
//选择界面的四个属性条：攻击、防守、速度、准确
public class FourProperty : MonoBehaviour
{
	public static FourProperty instance;
	
	public UISlider[] propertySlider = new UISlider[4];
	public UILabel[] propertyLabel = new UILabel[4];
	public UILabel[] effectLabel = new UILabel[4];	//"+1"的提示
	
	void Awake(){
		instance = this;
	}
	
	void Start(){
		if(PlayerPrefs.HasKey("chooseedCountry")){
			setMyValue(true);
		}
	}
	
	//自己队伍的属性，男子为偶数下标，女子为奇数下标
	public void setMyValue(bool male){
		for(int i = 0; i < 4; i++){
			// For example, female speed (i = 2) reads property 5.
			showValue(i, PlayingData.getPropertyNum(i * 2 + (male ? 0 : 1)));
		}
	}
	
	//选择国家时显示国家的属性
	public void setAllValue(int countryIndex){
		string[] value = PlayingData.countryList[countryIndex].Split(GlobalDefine.Data_Little_Symbol);
		for(int i = 0; i < 4; i++){
			// Fields 3 to 6 of the row are the four stats.
			showValue(i, float.Parse(value[i + 3]));
		}
	}
	
	public void showEffect(int property, int amount){
		effectLabel[property].text = "+" + amount;
		effectLabel[property].gameObject.SetActiveRecursively(true);
		// One call, a second later, hides all four labels, not just this one.
		Invoke("hideEffect", 1f);
	}
	
	void hideEffect(){
		foreach(UILabel label in effectLabel){
			label.gameObject.SetActiveRecursively(false);
		}
	}
	
	//攻击防守上限200，速度准确上限100
	void showValue(int i, float num){
		propertySlider[i].value = num / (i < 2 ? 200f : 100f);
		propertyLabel[i].text = ((int)num).ToString();
	}
}
