/*
 * Drives the choose menu scene. It wires the confirm and gender buttons and shows the male or
 * female model with a hair prefab loaded from Resources. It textures the clothing from the fashion
 * item or the chosen country, and it steps between the country picker, the confirm dialog and the
 * level picker. Back and next clicks are handled by the open panel first and otherwise go to
 * currentHandler, which Start sets to chooseCountry. Confirming a country saves the choice and
 * copies that country's four stats to both the man and woman properties.
 */
using System;
using UnityEngine;
public partial class ChooseMenuRoot : MonoBehaviour
{
    
	/// <summary>
	/// Name of the bone that hair prefabs are parented under. findChild searches the whole model
	/// hierarchy for it.
	/// </summary>
	private static readonly string HAIRPARENT = "Head_M";
	 
	 /// <summary>
	 /// Both hair arrays are indexed by PlayingData.getHairNum(), so that value must stay between 0
	 /// and 5.
	 /// </summary>
	 public static readonly string[] womanHairs = new string[]{"womenHair/nvren_toufa_1","womenHair/nvren_toufa_2","womenHair/nvren_toufa_3","womenHair/nvren_toufa_4","womenHair/nvren_toufa_5", "womenHair/nvren_toufa_6"};
	
	public static readonly string[] manHairs = new string[]{ 
	 "manHair/nan_toufa_1","manHair/nan_toufa_2","manHair/nan_toufa_3","manHair/nan_toufa_4","manHair/nan_toufa_5", "manHair/nan_toufa_6"};
	 
	 /// <summary>
	 /// These clothing renderers have their material texture replaced by name from the ManCloth/ or
	 /// WomanCloth/ resource folders.
	 /// </summary>
	 public SkinnedMeshRenderer manClothObj;
	public SkinnedMeshRenderer womanClothObj;
	/// <summary>
	/// Current hair instances. addHair destroys the one passed in and, when it creates new hair,
	/// stores the new instance in the matching field.
	/// </summary>
	public GameObject manHairObj;
	public GameObject womanHairObj;
	
	public UILabel startEnergyNum;
	
	public PersonRotatePanel myPersonPanel;
    void Awake(){
		instance = this;
	}
	// Use this for initialization
	void Start ()
	{
		// currentHandler is set before any click can arrive, so back and next clicks fall through
		// to the country handler.
		currentHandler = chooseCountry;
		if(confirmYesButton != null){
			UIEventListener.Get(confirmYesButton).onClick = confirmYseButtonClick;
		}
		if(confirmNoButton != null){
			UIEventListener.Get(confirmNoButton).onClick = confirmNoButtonClick;
		}
		if(maleButton != null){
			UIEventListener.Get(maleButton).onClick = maleButtonClick;
		}
		if(femaleButton != null){
			UIEventListener.Get(femaleButton).onClick = femaleButtonClick;
		}
		// Both models are activated before addHair is called, because findChild uses
		// GetComponentsInChildren, which skips inactive objects.
		P1.SetActiveRecursively(true);
		P2.SetActiveRecursively(true);
		addHair(manHairs[PlayingData.getHairNum()], P1 , manHairObj);
		addHair(womanHairs[PlayingData.getHairNum()],P2, womanHairObj);
		
		// isChooseLevel works as a visited flag. On the first visit it is set and the level picker
		// is left as it is; on later visits the level picker is hidden.
		if(PlayingData.isChooseLevel){
			chooseLevel.SetActiveRecursively(false);
			
		}else{
			PlayingData.isChooseLevel = true;
		}
		
		//第一次若没有进入关卡那么就初始化为男子横版的状态
		if(!chooseLevel.active ){
			P1.SetActiveRecursively(true);
			P2.SetActiveRecursively(false);
		
		    chooseMaleSprite.SetActiveRecursively(true);
		    chooseFemaleSprite.SetActiveRecursively(false);
		
		    currentPerson = P1;
			
		}else{

			// When the level picker is showing, both models are hidden and every ChooseLevel child
			// is initialised.
			currentPerson = P1;
			P1.SetActiveRecursively(false);
			P2.SetActiveRecursively(false);
			
			chooseMaleSprite.SetActiveRecursively(true);
		    chooseFemaleSprite.SetActiveRecursively(false);
			
			foreach(ChooseLevel cl in GetComponentsInChildren<ChooseLevel>()){
			    cl.chooseLevelInit();
			}
		}
		
		// A saved chooseedCountry key means a country was confirmed earlier, so the country picker
		// and the confirm dialog stay hidden.
		if(PlayerPrefs.HasKey("chooseedCountry")){
			
			chooseCountryObj.SetActiveRecursively(false);	
			confirmCountry.SetActiveRecursively(false);
		}else{
			
			chooseCountryObj.SetActiveRecursively(true);	
		}
		
		if(PlayingData.getChooseCountry() >= 0){
			
			// A fashion item above 0 overrides the country kit. Otherwise the texture name is the
			// first field of the country's row, so a first field of X loads ManCloth/X and
			// WomanCloth/X.
			if(PlayingData.getFashionCloth() > 0)
			    {
					manClothObj.material.mainTexture= Resources.Load("ManCloth/" + PlayingData.getFashionCloth().ToString()) as Texture;
					womanClothObj.material.mainTexture= Resources.Load("WomanCloth/" + PlayingData.getFashionCloth().ToString()) as Texture;
			    }else{
						
				    manClothObj.material.mainTexture= Resources.Load("ManCloth/" + PlayingData.countryList [PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
				    womanClothObj.material.mainTexture= Resources.Load("WomanCloth/" + PlayingData.countryList [PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
			    }
			
		}
		
	}
	/// <summary>
	/// Both models are activated briefly so addHair can find the hair bone, then both are hidden
	/// and only currentPerson is shown again.
	/// </summary>
	public void changeToTrain(){
		
		P1.SetActiveRecursively(true);
		P2.SetActiveRecursively(true);
		addHair(manHairs[PlayingData.getHairNum()], P1, manHairObj);
		addHair(womanHairs[PlayingData.getHairNum()],P2, womanHairObj);
		
		P1.SetActiveRecursively(false);
		P2.SetActiveRecursively(false);
		currentPerson .SetActiveRecursively(true);
		
		// Unlike Start, this applies the fashion texture even when no country has been chosen.
		if(PlayingData.getFashionCloth() > 0)
			    {
					manClothObj.material.mainTexture= Resources.Load("ManCloth/" + PlayingData.getFashionCloth().ToString()) as Texture;
					womanClothObj.material.mainTexture= Resources.Load("WomanCloth/" + PlayingData.getFashionCloth().ToString()) as Texture;
			    }else
			if(PlayingData.getChooseCountry() >= 0){
				
				    manClothObj.material.mainTexture= Resources.Load("ManCloth/" + PlayingData.countryList [PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
				    womanClothObj.material.mainTexture= Resources.Load("WomanCloth/" + PlayingData.countryList [PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
			}
        
	}
	
	//添加发型
	public void addHair(string hairName,GameObject model , GameObject addressObj){
		
	
		
		// Any addressObj other than manHairObj counts as the woman slot. The current hair is
		// destroyed before the lookup, and the slot field is only reassigned when a new instance
		// is created.
		if(addressObj == manHairObj){
			Destroy(manHairObj);
		}else{
			Destroy(womanHairObj);
		}
		
		GameObject hairParent = findChild(model, HAIRPARENT);
		
		if(hairParent != null ){
			
			Transform hairChild = hairParent.transform.FindChild(hairName);
			
			if(hairChild == null){
			    UnityEngine.Object hairPrefab = Resources.Load(hairName,typeof(GameObject));
			    
			    GameObject hair = Instantiate(hairPrefab) as GameObject;
			    
			    hair.transform.parent = hairParent.transform;
			    // Zero local position and rotation place the hair exactly on the head bone.
			    hair.transform.localPosition = new Vector3(0,0,0);
			    hair.transform.localRotation = Quaternion.Euler(0,0,0);
			    if(addressObj == manHairObj){
			    	manHairObj = hair;
			    }else{
			    	womanHairObj = hair;
			    }
			}
		}
		
	}
	/// <summary>
	/// Returns the first transform, in GetComponentsInChildren order, whose name matches; gameObj
	/// itself is included. Returns null if there is no match or if either argument is null.
	/// </summary>
	private GameObject findChild(GameObject gameObj,string name){
		
		if(gameObj == null || name == null){
			return null;
		}
		foreach(Transform v in gameObj.GetComponentsInChildren<Transform>()){
			if(v.name.Equals(name)){
				return v.gameObject;
			}
		}
		return null;
	}
		
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	/// <summary>
	/// Does nothing if the male view is already shown. Otherwise it switches the team panels and
	/// the model, and FourProperty shows the male values only once the country picker is closed.
	/// </summary>
	public void maleButtonClick(GameObject button)
	{
		
		if(!chooseMaleSprite.active)
		{
			TeamTraning.instance.chooseMaleTeam.SetActiveRecursively(true);
			TeamTraning.instance.chooseFemaleTeam.SetActiveRecursively(false);
		if(!chooseCountryObj.active)	
		{
		FourProperty.instance.setMyValue(true);
		}
		
		P1.SetActiveRecursively(true);
		P2.SetActiveRecursively(false);
		
		chooseMaleSprite.SetActiveRecursively(true);
		chooseFemaleSprite.SetActiveRecursively(false);
		
		currentPerson = P1;
		myPersonPanel.resetManArrow();
		
		}
	}
	/// <summary>
	/// Mirror of maleButtonClick: it shows P2, the female team and the woman's arrows.
	/// </summary>
	public void femaleButtonClick(GameObject button){
		
		if(!chooseFemaleSprite.active)
		{	TeamTraning.instance.chooseMaleTeam.SetActiveRecursively(false);
			TeamTraning.instance.chooseFemaleTeam.SetActiveRecursively(true);
		if(!chooseCountryObj.active)	
		{
		FourProperty.instance.setMyValue(false);
		}
		
		P1.SetActiveRecursively(false);
		P2.SetActiveRecursively(true);
		
		chooseMaleSprite.SetActiveRecursively(false);
		chooseFemaleSprite.SetActiveRecursively(true);
		
		currentPerson = P2;
		myPersonPanel.resetWomanArrow();
		}
	}
	/// <summary>
	/// Hides the picker and the rotation arrows and saves the skin and country. It then sets both
	/// genders' attack, defence, speed and accuracy from fields 3 to 6 of the country's row.
	/// </summary>
	private void confirmYseButtonClick(GameObject button){
		
		chooseCountryObj.SetActiveRecursively(false);	
		confirmCountry.SetActiveRecursively(false);
		
		myPersonRotate.leftArrowButton.SetActiveRecursively(false);
        myPersonRotate.rightArrowButton.SetActiveRecursively(false);

        PlayingData.saveSkinNum();
		PlayingData.saveChooseCountry();
		// The row is split again for each stat. For example, if fields 3 to 6 are 7, 5, 6 and 8,
		// both genders get attack 7, defence 5, speed 6 and accuracy 8; a non-numeric field makes
		// float.Parse throw.
		PlayingData.savePropertyNum((int)PlayingData.playerProperty.attackMan,float.Parse(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[3]));
		PlayingData.savePropertyNum((int)PlayingData.playerProperty.attackWoman,float.Parse(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[3]));
		PlayingData.savePropertyNum((int)PlayingData.playerProperty.defenceMan,float.Parse(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[4]));
		PlayingData.savePropertyNum((int)PlayingData.playerProperty.defenceWoman,float.Parse(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[4]));
		PlayingData.savePropertyNum((int)PlayingData.playerProperty.speedMan,float.Parse(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[5]));
		PlayingData.savePropertyNum((int)PlayingData.playerProperty.speedWoman,float.Parse(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[5]));
		PlayingData.savePropertyNum((int)PlayingData.playerProperty.accurateMan,float.Parse(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[6]));
		PlayingData.savePropertyNum((int)PlayingData.playerProperty.accurateWoman,float.Parse(PlayingData.countryList[PlayingData.getChooseCountry()].Split(GlobalDefine.Data_Little_Symbol)[6]));
		
	}
	private void confirmNoButtonClick(GameObject button){
		confirmCountry.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Ignored while the serve tutorial state is NO_TEACH. Otherwise it closes the level picker and
	/// shows the model again, or passes the click to currentHandler when the level picker is not
	/// open.
	/// </summary>
	public void backClicked(GameObject button){
		if(PlayingData.getTeachState(PlayingData.TEACH_STATE_SERVE) == PlayingData.NO_TEACH){
			return;
		}
		if(chooseLevel.active){
			Platform.HideFeatureView();
			chooseLevel.SetActiveRecursively(false);
			currentPerson.SetActiveRecursively(true);
		}else{
			if(currentHandler !=null ){
				currentHandler.backButtonClicked();
			}
		}
	}
	/// <summary>
	/// Panels are checked in order. With the level picker open, the click goes to the handler's
	/// next. With the country picker open, the confirm dialog is shown. With the world cup panel
	/// open, the level picker is opened.
	/// </summary>
	public void nextClicked(GameObject button){
		
		if(chooseLevel.active){
			if(currentHandler !=null ){
				currentHandler.nextButtonClicked();
			}
		}else if(chooseCountryObj.active){
			
			confirmCountry.SetActiveRecursively(true);
		}else if(worldCupObj.active){
			currentPerson.SetActiveRecursively(false);
			chooseLevel.SetActiveRecursively(true);
			Platform.ShowFeatureView();
			foreach(ChooseLevel sl in GetComponentsInChildren<ChooseLevel>()){
				sl.chooseLevelInit();
			}
			
			// The level choice tutorial is shown only in the choose menu scene and only while that
			// tutorial step is still 0.
			if(Application.loadedLevelName.Equals(SceneSwitch.chooseMenu) && TeachCT.instance.levelChooseCT != null){
				if(TeachCT.teachState[(int)TeachCT.teachItem.LevelChooseCT] == 0){
				    TeachCT.instance.levelChooseCT.SetActiveRecursively(true);
				}
			    TeachCT.instance.chooseCountryHand.SetActiveRecursively(false);
			}
		}
	}

}
