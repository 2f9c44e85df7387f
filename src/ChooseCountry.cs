/*
 * Back and next handler for the country and level flow, called through
 * ChooseMenuRoot.ButtonClickHandler. Back returns to the main menu through the loading scene. Next
 * charges the level's energy cost, and if the player can afford it, logs analytics and loads the
 * game scene through the loading scene; otherwise it opens the no-energy dialog.
 */
using System;
using UnityEngine;
public class ChooseCountry : MonoBehaviour,ChooseMenuRoot.ButtonClickHandler
{
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	public virtual void backButtonClicked()
	{
		// Back is ignored while getChooseCountry is negative.
		if (PlayingData.getChooseCountry() < 0)
		{
			return;
		}
		PlayingData.toScene = SceneSwitch.mainMenu;
		Application.LoadLevel(PlayingData.loadingScene);
		Debug.Log("backButtonClicked.");
	}
	
	public virtual void nextButtonClicked()
	{
		Debug.Log("nextButtonClicked.");
		
		float consume;
		// The cost is the cost field of the current level's row after splitting on the data
		// separator. For example, levelNumber 0 reads row 0.
		string[] value = PlayingData.playerPropertyData[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol);
		consume = float.Parse(value[(int)PlayingData.levelTerm.cost]);
		if(EnergyCT.useEnergy(consume)){
			// Analytics receive level numbers counted from 1, so levelNumber 0 is reported as 1.
			FlurryMap.flurrySwitch(FlurryMap.flurryState.Challenge_enter, PlayingData.levelNumber + 1);
			if(FlurryMap.getFlurryFirstEnterLevel() == PlayingData.levelNumber + 1){
				FlurryMap.flurrySwitch(FlurryMap.flurryState.Challenge_firstenter, PlayingData.levelNumber + 1);
			}
		    EnergyCT.saveEnergyNum();
			Platform.HideFeatureView();
			PlayingData.toScene = SceneSwitch.gameScene;
			Application.LoadLevel(PlayingData.loadingScene);
		}else{
			NoEnergyUI.instance.showNoEnergyUI();
		}
	}
	
}
