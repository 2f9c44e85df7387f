/*
 * Cycles the shown model's skin through six textures with two arrows. resetManArrow and
 * resetWomanArrow pick which model the arrows change, and each change saves both skin numbers
 * through PlayingData.
 */
using UnityEngine;
//选择国家时人物旁的左右箭头：切换当前显示人物的皮肤(0..5)
public class PersonRotatePanel : MonoBehaviour
{
	public GameObject leftArrowButton;
	public GameObject rightArrowButton;
	
	public SkinnedMeshRenderer manSkinObj;
	public SkinnedMeshRenderer womanSkinObj;
	public Texture[] manSkin = new Texture[6];
	public Texture[] womanSkin = new Texture[6];
	
	private bool isMan = true;
	
	void Start(){
		UIEventListener.Get(leftArrowButton).onClick = leftArrowClick;
		UIEventListener.Get(rightArrowButton).onClick = rightArrowClick;
		//已经选过国家就不再显示箭头
		if(PlayerPrefs.HasKey("chooseedCountry")){
			leftArrowButton.SetActiveRecursively(false);
			rightArrowButton.SetActiveRecursively(false);
		}
		// The saved skin numbers pick the textures at start.
		manSkinObj.material.mainTexture = manSkin[PlayingData.getManSkinNum()];
		womanSkinObj.material.mainTexture = womanSkin[PlayingData.getWomanSkinNum()];
	}
	
	public void resetManArrow(){
		isMan = true;
	}
	
	public void resetWomanArrow(){
		isMan = false;
	}
	
	void leftArrowClick(GameObject button){
		// Adding 5 modulo 6 steps back by one; for example, skin 0 goes to 5.
		changeSkin(5);
	}
	
	void rightArrowClick(GameObject button){
		changeSkin(1);
	}
	
	private void changeSkin(int step){
		int man = PlayingData.getManSkinNum();
		int woman = PlayingData.getWomanSkinNum();
		if(isMan){
			man = (man + step) % 6;
			manSkinObj.material.mainTexture = manSkin[man];
		}else{
			woman = (woman + step) % 6;
			womanSkinObj.material.mainTexture = womanSkin[woman];
		}
		// Both numbers are saved, and the one not changed is written back as it was read.
		PlayingData.setSkinNum(man, woman);
	}
}
