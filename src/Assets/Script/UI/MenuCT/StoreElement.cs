/*
 * Drives one store entry whose GameObject name is its integer item index, which every method
 * parses with int.Parse. Start finds named child widgets, splits the item's record from
 * PlayingData.storeList, and shows either the owned state or the cost. Indices 0–5 are consumables
 * labelled "Use", 6–15 are outfits that swap cloth textures, and indices above 15 are hairstyles
 * swapped through ChooseMenuRoot.addHair. Buying goes through plusButtonClick, or through
 * coinButtonClick, a confirm dialog and then buyConfirmFun, and raises the owned count in
 * PlayingData. The static clothCurrent and hairCurrent labels are shared by all entries, so
 * equipping one item resets the previous item's label.
 */
using UnityEngine;

public class StoreElement : MonoBehaviour {
	private GameObject coinButton;
	private UILabel myLabel;
	public UISprite mySprite;
	private UILabel numberShow;
	private GameObject description;
	private UILabel desWords;
	private GameObject plusButton;
	private string[] des;
	/// <summary>
	/// Label of the entry whose outfit is currently equipped, shared by every StoreElement and null
	/// when nothing is equipped; equipping another outfit sets this label's text back to "Equip"
	/// before replacing it.
	/// </summary>
	public static UILabel clothCurrent;
	public static UILabel hairCurrent;
	/// <summary>
	/// Child names that Start matches exactly; if a child in the prefab is renamed, the matching
	/// field stays null.
	/// </summary>
	string coinStr = "coin";
	string labelStr = "Label";
	string spriteStr = "Sprite";
	string numberStr = "toolNum";
	string desStr = "description";
	string desWordsStr = "desWords";
	string plusButtonStr = "PlusItem";
	/// <summary>
	/// Sprite names put on mySprite to mark whether the cost shown is in coin or in diamond.
	/// </summary>
	string coinSprite = "jinbi";
	string diamondSprite = "baoshi";
	/// <summary>
	/// Label texts that double as state: coinButtonClick picks equip, unequip or use by comparing
	/// myLabel.text with these strings, so changing one string changes behaviour.
	/// </summary>
	string dopeUse = "Use";
	string clothEquip = "Equip";
	string clothEquiped = "Equiped";
	// Use this for initialization
	void Start () {
		// GetComponentsInChildren without includeInactive skips inactive children, so a child that
		// is inactive when Start runs leaves its field null.
		foreach (Transform child in GetComponentsInChildren<Transform>()) {
			if (child.name.Equals (labelStr)) {
				myLabel = child.GetComponent<UILabel> ();
			}
			else if (child.name.Equals (coinStr)) {
				coinButton = child.gameObject;
			}
			else if (child.name.Equals (spriteStr)) {
				mySprite = child.GetComponent<UISprite> ();
			}
			else if (child.name.Equals (numberStr)) {
				numberShow = child.GetComponent<UILabel> ();
			}
			else if (child.name.Equals (desStr)) {
				description = child.gameObject;
			}
			else if (child.name.Equals (desWordsStr)) {
				desWords = child.GetComponent<UILabel> ();
			}
			else if (child.name.Equals (plusButtonStr)) {
				plusButton = child.gameObject;
				// The plus button's click handler is wired only when that child exists.
				UIEventListener.Get (plusButton).onClick = plusButtonClick;
			}
				
		}
		// Splits the record on Data_Little_Symbol; this class reads field 9 as the coin cost,
		// field 10 as the diamond cost and field 11 as the description text.
		des = PlayingData.storeList [int.Parse (gameObject.name)].Split (GlobalDefine.Data_Little_Symbol);
		// Owned entry: the action label is shown and the cost sprite hidden. For example, name
		// "17" with count 1 shows "Equip", and if getHairNum() returns 2 (17 − 15) it shows
		// "Equiped" and becomes hairCurrent.
		if (PlayingData.getStoreTools (int.Parse (gameObject.name)) > 0) {
			if (int.Parse (gameObject.name) > 5) {
				myLabel.text = clothEquip;
				if (int.Parse (gameObject.name) > 15) {
					if (PlayingData.getHairNum () == int.Parse (gameObject.name) - 15) {
						myLabel.text = clothEquiped;
						hairCurrent = myLabel;
					}
				} else {
					if (PlayingData.getFashionCloth () == int.Parse (gameObject.name) - 5) {
						myLabel.text = clothEquiped;
						clothCurrent = myLabel;
					}
				}
			} else {
				myLabel.text = dopeUse;
			}
			mySprite.gameObject.SetActiveRecursively (false);
		}
		else if (float.Parse (des [9]) != 0) {
			mySprite.spriteName = coinSprite;
			myLabel.text = des [9];
		}
		else {
			mySprite.spriteName = diamondSprite;
			myLabel.text = des [10];
		}
		// The count badge reads like "x3" and is hidden when nothing is owned.
		if (numberShow != null) {
			if (PlayingData.getStoreTools (int.Parse (gameObject.name)) > 0) {
				numberShow.enabled = true;
				numberShow.text = "x" + PlayingData.getStoreTools (int.Parse (gameObject.name)).ToString ();
			}
			else {
				numberShow.enabled = false;
			}
		}
		// When the entry has a count label, the description text comes from field 11, and the
		// panel stays hidden until storeClick shows it on press.
		if (numberShow != null) {
			desWords.text = des [11];
			description.SetActiveRecursively (false);
		}
		
		// Pressing the entry itself gives a preview; clicking the coin button buys, equips,
		// unequips or uses the item.
		UIEventListener.Get (gameObject).onPress = storeClick;
		UIEventListener.Get (coinButton).onClick = coinButtonClick;
	}
	
	/// <summary>
	/// Called on press and on release. For names below 6, the description is shown while held
	/// (state is true) and hidden on release. For names above 15, the hair is previewed on both
	/// models. Other names get the cloth textures. Nothing is saved here.
	/// </summary>
	private void storeClick (GameObject button, bool state) {
		if (int.Parse (button.name) < 6) {
			if (state){
				description.SetActiveRecursively (true);
			} else {
				description.SetActiveRecursively (false);
			}
		}
		else if (int.Parse (button.name) > 15) {
			// P1 and P2 are both activated around the addHair calls and deactivated after them.
			// Then only currentPerson is reactivated, so the visible model stays the one already
			// selected.
			ChooseMenuRoot.instance.P1.SetActiveRecursively (true);
			ChooseMenuRoot.instance.P2.SetActiveRecursively (true);
			ChooseMenuRoot.instance.addHair (ChooseMenuRoot.manHairs [int.Parse (button.name) - 15], 
				ChooseMenuRoot.instance.P1, ChooseMenuRoot.instance.manHairObj);
			ChooseMenuRoot.instance.addHair (ChooseMenuRoot.womanHairs [int.Parse (button.name) - 15], 
				ChooseMenuRoot.instance.P2, ChooseMenuRoot.instance.womanHairObj);
			ChooseMenuRoot.instance.P1.SetActiveRecursively (false);
			ChooseMenuRoot.instance.P2.SetActiveRecursively (false);
			ChooseMenuRoot.instance.currentPerson.SetActiveRecursively (true);
		}
		else {
			// Texture path uses name − 5; for example, entry "8" loads "ManCloth/3" and
			// "WomanCloth/3". The "as Texture" cast yields null if the resource is missing.
			ChooseMenuRoot.instance.manClothObj.renderer.material.mainTexture = 
				Resources.Load ("ManCloth/" + (int.Parse (button.name) - 5).ToString ()) as Texture;
			ChooseMenuRoot.instance.womanClothObj.renderer.material.mainTexture = 
				Resources.Load ("WomanCloth/" + (int.Parse (button.name) - 5).ToString ()) as Texture;
		}
	}
	
	/// <summary>
	/// Buys one unit at once. When funds fall short, the store UI is hidden and the confirm dialog
	/// opens with MyShortage as its callback, and the method returns before any change.
	/// </summary>
	private void plusButtonClick (GameObject button) {
		if (float.Parse (des [9]) != 0) {
			if (PlayingData.getMyCoin () < float.Parse (des [9])) {
				MenuButtonClick.instance.coinStoreUI.SetActiveRecursively (false);
				ChooseMenuRoot.instance.myConfirmBuyCT.gameObject.SetActiveRecursively (true);
				ChooseMenuRoot.instance.myConfirmBuyCT.RegisterConfirmBuy (MyShortage, "222");
				return;
			}
			else {
				// FlurryMap receives name + 37; for example, entry "2" passes state 39.
				FlurryMap.flurrySwitch ((FlurryMap.flurryState)(int.Parse (gameObject.name) + 37));
				PlayingData.saveMyCoin (PlayingData.getMyCoin () - float.Parse (des [9]));
				PlayingData.saveStoreTools (PlayingData.getStoreTools (int.Parse (gameObject.name)) + 1, int.Parse (gameObject.name));
				myLabel.text = dopeUse;
			}
		}
		else {
			if (PlayingData.getMyDiamond () < float.Parse (des [10])) {
				MenuButtonClick.instance.diamondStoreUI.SetActiveRecursively (false);
				ChooseMenuRoot.instance.myConfirmBuyCT.gameObject.SetActiveRecursively (true);
				ChooseMenuRoot.instance.myConfirmBuyCT.RegisterConfirmBuy (MyShortage, "333");
				return;
			}
			else {
				FlurryMap.flurrySwitch ((FlurryMap.flurryState)(int.Parse (gameObject.name) + 37));
				PlayingData.saveMyDiamond (PlayingData.getMyDiamond () - float.Parse (des [10]));
				PlayingData.saveStoreTools (PlayingData.getStoreTools (int.Parse (gameObject.name)) + 1, int.Parse (gameObject.name));
				myLabel.text = dopeUse;
			}
		}
		// Refreshes the display the same way Start does; after a purchase the count is at least 1,
		// so the first branch runs.
		if (PlayingData.getStoreTools (int.Parse (gameObject.name)) > 0) {
			myLabel.text = dopeUse;
			mySprite.gameObject.SetActiveRecursively (false);
		}
		else if (float.Parse (des [9]) != 0) {
			mySprite.spriteName = coinSprite;
			myLabel.text = des [9];
		}
		else {
			mySprite.spriteName = diamondSprite;
			myLabel.text = des [10];
		}
		if (numberShow != null) {
			if (PlayingData.getStoreTools (int.Parse (gameObject.name)) > 0) {
				numberShow.enabled = true;
				numberShow.text = "x" + PlayingData.getStoreTools (int.Parse (gameObject.name)).ToString ();
			}
			else {
				numberShow.enabled = false;
			}
		}
		mySprite.gameObject.SetActiveRecursively (false); 
	}
	/// <summary>
	/// Confirm callback that coinButtonClick registers for unowned entries above 5. It uses the
	/// same coin-or-diamond rule as plusButtonClick but leaves the label at "Equip", so the item is
	/// owned but not yet worn.
	/// </summary>
	private void buyConfirmFun() {
		if (float.Parse (des [9]) != 0) {
			if (PlayingData.getMyCoin () < float.Parse (des [9])) {
				ChooseMenuRoot.instance.myConfirmBuyCT.gameObject.SetActiveRecursively (true);
				ChooseMenuRoot.instance.myConfirmBuyCT.RegisterConfirmBuy (MyShortage, "222");
				MenuButtonClick.instance.coinStoreUI.SetActiveRecursively (false);
				return;
			}
			else {
				// The state is offset from item_fashionShoes: entry "6" passes item_fashionShoes
				// itself, and entry "7" passes the value after it.
				FlurryMap.flurrySwitch ((FlurryMap.flurryState)(int.Parse (gameObject.name) - 6 + (int)FlurryMap.flurryState.item_fashionShoes));
				PlayingData.saveMyCoin (PlayingData.getMyCoin () - float.Parse (des [9]));
				PlayingData.saveStoreTools (PlayingData.getStoreTools (int.Parse (gameObject.name)) + 1, int.Parse (gameObject.name));
				myLabel.text = clothEquip;
				mySprite.gameObject.SetActiveRecursively (false);
			}
		}
		else {
			if (PlayingData.getMyDiamond () < float.Parse (des [10])) {
				MenuButtonClick.instance.diamondStoreUI.SetActiveRecursively (false);
				ChooseMenuRoot.instance.myConfirmBuyCT.gameObject.SetActiveRecursively (true);
				ChooseMenuRoot.instance.myConfirmBuyCT.RegisterConfirmBuy (MyShortage, "333");
				return;
			}
			else {
				FlurryMap.flurrySwitch ((FlurryMap.flurryState)(int.Parse (gameObject.name) - 6 + (int)FlurryMap.flurryState.item_fashionShoes));
				PlayingData.saveMyDiamond (PlayingData.getMyDiamond () - float.Parse (des [10]));
				PlayingData.saveStoreTools (PlayingData.getStoreTools (int.Parse (gameObject.name)) + 1, int.Parse (gameObject.name));
				myLabel.text = clothEquip;
				mySprite.gameObject.SetActiveRecursively (false);
			}
		}
	}
	
	private void coinButtonClick (GameObject button) {
		// With nothing owned, only outfit and hair entries (above 5) open the confirm dialog;
		// consumables do nothing here and are bought through the plus button.
		if (PlayingData.getStoreTools (int.Parse (gameObject.name)) == 0) {
			if (int.Parse (gameObject.name) > 5) {
				ChooseMenuRoot.instance.myConfirmBuyCT.gameObject.SetActiveRecursively (true);
				ChooseMenuRoot.instance.myConfirmBuyCT.RegisterConfirmBuy (buyConfirmFun, "111");
			}
		}
		else {
			// "Equip" means the item is owned but not worn. Equipping saves index name − 15 for
			// hair or name − 5 for cloth, so entry "16" saves hair 1 and entry "6" saves cloth 1.
			// The previous current label is reset and this entry becomes current.
			if (myLabel.text == clothEquip) {
				if (int.Parse (gameObject.name) > 15) {
					ChooseMenuRoot.instance.P1.SetActiveRecursively (true);
					ChooseMenuRoot.instance.P2.SetActiveRecursively (true);
					ChooseMenuRoot.instance.addHair (ChooseMenuRoot.manHairs [int.Parse (gameObject.name) - 15], 
					                                 ChooseMenuRoot.instance.P1, ChooseMenuRoot.instance.manHairObj);
					ChooseMenuRoot.instance.addHair (ChooseMenuRoot.womanHairs [int.Parse (gameObject.name) - 15], 
					                                 ChooseMenuRoot.instance.P2, ChooseMenuRoot.instance.womanHairObj);
					ChooseMenuRoot.instance.P1.SetActiveRecursively (false);
					ChooseMenuRoot.instance.P2.SetActiveRecursively (false);
					ChooseMenuRoot.instance.currentPerson.SetActiveRecursively (true);
					PlayingData.saveHairNum (int.Parse (gameObject.name) - 15);
					if (hairCurrent != null) {
						hairCurrent.text = clothEquip;
					}
					hairCurrent = myLabel;
				}
				else {
					ChooseMenuRoot.instance.manClothObj.renderer.material.mainTexture = 
						Resources.Load ("ManCloth/" + (int.Parse (gameObject.name) - 5).ToString ()) as Texture;
					ChooseMenuRoot.instance.womanClothObj.renderer.material.mainTexture = 
						Resources.Load ("WomanCloth/" + (int.Parse (gameObject.name) - 5).ToString ()) as Texture;
					PlayingData.saveFashionCloth (int.Parse (gameObject.name) - 5);
					if (clothCurrent != null) {
						clothCurrent.text = clothEquip;
					}
					clothCurrent = myLabel;
				}
				myLabel.text = clothEquiped;
			}
			else if (myLabel.text == clothEquiped) {
				// "Equiped" on an outfit entry unequips it. The textures go back to the chosen
				// country's outfit (first field of its countryList record), and 0 is saved, a
				// value that no outfit entry's name − 5 can equal.
				if (int.Parse (gameObject.name) <= 15) {
					ChooseMenuRoot.instance.manClothObj.renderer.material.mainTexture = 
						Resources.Load ("ManCloth/" + PlayingData.countryList [PlayingData.getChooseCountry ()].Split 
						               (GlobalDefine.Data_Little_Symbol) [0]) as Texture;
					ChooseMenuRoot.instance.womanClothObj.renderer.material.mainTexture = 
						Resources.Load ("WomanCloth/" + PlayingData.countryList [PlayingData.getChooseCountry ()].Split 
						               (GlobalDefine.Data_Little_Symbol) [0]) as Texture;
					PlayingData.saveFashionCloth (0);
					if (clothCurrent != null) {
						clothCurrent.text = clothEquip;
					}
					clothCurrent = null;
				}
				else {
					// Unequipping hair restores index 0 of manHairs and womanHairs and saves hair
					// number 0.
					ChooseMenuRoot.instance.P1.SetActiveRecursively (true);
					ChooseMenuRoot.instance.P2.SetActiveRecursively (true);
					ChooseMenuRoot.instance.addHair (ChooseMenuRoot.manHairs [0], 
					                                 ChooseMenuRoot.instance.P1, ChooseMenuRoot.instance.manHairObj);
					ChooseMenuRoot.instance.addHair (ChooseMenuRoot.womanHairs [0], 
					                                 ChooseMenuRoot.instance.P2, ChooseMenuRoot.instance.womanHairObj);
					ChooseMenuRoot.instance.P1.SetActiveRecursively (false);
					ChooseMenuRoot.instance.P2.SetActiveRecursively (false);
					ChooseMenuRoot.instance.currentPerson.SetActiveRecursively (true);
					PlayingData.saveHairNum (0);
					if (hairCurrent != null) {
						hairCurrent.text = clothEquip;
					}
					hairCurrent = null;
				}
			}
			else if (myLabel.text == dopeUse && PlayingData.getStoreTools (int.Parse (gameObject.name)) > 0) {
				switch (int.Parse(gameObject.name)) {
				// The first showEffect argument runs 0–3 over attack, defence, speed and accurate
				// in case order; setMyValue gets true for P1 and false for P2.
				case (int)PlayingData.toolTerm.attackTool:
					if (ChooseMenuRoot.instance.currentPerson == ChooseMenuRoot.instance.P1) {
						if (PlayingData.toPropertyFullCount((int)PlayingData.playerProperty.attackMan) > 0) {
							PlayingData.savePropertyNum((int)PlayingData.playerProperty.attackMan, PlayingData.getPropertyNum((int)PlayingData.playerProperty.attackMan) + 1);
							FourProperty.instance.showEffect(0, 1);
							FourProperty.instance.setMyValue(true);
						} else {
							break;
						}
					}
					else if (ChooseMenuRoot.instance.currentPerson == ChooseMenuRoot.instance.P2) {
						if (PlayingData.toPropertyFullCount((int)PlayingData.playerProperty.attackWoman) > 0) {
							
							PlayingData.savePropertyNum((int)PlayingData.playerProperty.attackWoman, PlayingData.getPropertyNum((int)PlayingData.playerProperty.attackWoman) + 1);
							FourProperty.instance.showEffect(0, 1);
							FourProperty.instance.setMyValue(false);
						} else {
							break;
						}
					}
					PlayingData.saveStoreTools(PlayingData.getStoreTools(int.Parse(gameObject.name)) - 1, int.Parse(gameObject.name));
					break;
				case (int)PlayingData.toolTerm.defenceTool:
					if (ChooseMenuRoot.instance.currentPerson == ChooseMenuRoot.instance.P1) {
						if (PlayingData.toPropertyFullCount((int)PlayingData.playerProperty.defenceMan) > 0) {
							
							PlayingData.savePropertyNum((int)PlayingData.playerProperty.defenceMan, PlayingData.getPropertyNum((int)PlayingData.playerProperty.defenceMan) + 1);
							FourProperty.instance.showEffect(1, 1);
							FourProperty.instance.setMyValue(true);
						} else {
							break;
						}
					}
					else if (ChooseMenuRoot.instance.currentPerson == ChooseMenuRoot.instance.P2) {
						if (PlayingData.toPropertyFullCount((int)PlayingData.playerProperty.defenceWoman) > 0) {
							
							PlayingData.savePropertyNum((int)PlayingData.playerProperty.defenceWoman, PlayingData.getPropertyNum((int)PlayingData.playerProperty.defenceWoman) + 1);
							FourProperty.instance.showEffect(1, 1);
							FourProperty.instance.setMyValue(false);
						} else {
							break;
						}
					}
					PlayingData.saveStoreTools(PlayingData.getStoreTools(int.Parse(gameObject.name)) - 1, int.Parse(gameObject.name));
					break;
				case (int)PlayingData.toolTerm.speedTool:
					if (ChooseMenuRoot.instance.currentPerson == ChooseMenuRoot.instance.P1) {
						if (PlayingData.toPropertyFullCount((int)PlayingData.playerProperty.speedMan) > 0) {
							
							PlayingData.savePropertyNum((int)PlayingData.playerProperty.speedMan, PlayingData.getPropertyNum((int)PlayingData.playerProperty.speedMan) + 1);
							FourProperty.instance.showEffect(2, 1);
							FourProperty.instance.setMyValue(true);
						} else {
							break;
						}
					}
					else if (ChooseMenuRoot.instance.currentPerson == ChooseMenuRoot.instance.P2) {
						if (PlayingData.toPropertyFullCount((int)PlayingData.playerProperty.speedWoman) > 0) {
							
							PlayingData.savePropertyNum((int)PlayingData.playerProperty.speedWoman, PlayingData.getPropertyNum((int)PlayingData.playerProperty.speedWoman) + 1);
							FourProperty.instance.showEffect(2, 1);
							FourProperty.instance.setMyValue(false);
						} else {
							break;
						}
					}
					PlayingData.saveStoreTools(PlayingData.getStoreTools(int.Parse(gameObject.name)) - 1, int.Parse(gameObject.name));
					break;
				case (int)PlayingData.toolTerm.accurateTool:
					if (ChooseMenuRoot.instance.currentPerson == ChooseMenuRoot.instance.P1) {
						if (PlayingData.toPropertyFullCount((int)PlayingData.playerProperty.accurateMan) > 0) {
							
							PlayingData.savePropertyNum((int)PlayingData.playerProperty.accurateMan, PlayingData.getPropertyNum((int)PlayingData.playerProperty.accurateMan) + 1);
							FourProperty.instance.showEffect(3, 1);
							FourProperty.instance.setMyValue(true);
						} else {
							break;
						}
					}
					else if (ChooseMenuRoot.instance.currentPerson == ChooseMenuRoot.instance.P2) {
						if (PlayingData.toPropertyFullCount((int)PlayingData.playerProperty.accurateWoman) > 0) {
							
							PlayingData.savePropertyNum((int)PlayingData.playerProperty.accurateWoman, PlayingData.getPropertyNum((int)PlayingData.playerProperty.accurateWoman) + 1);
							FourProperty.instance.showEffect(3, 1);
							FourProperty.instance.setMyValue(false);
						} else {
							break;
						}
					}
					PlayingData.saveStoreTools(PlayingData.getStoreTools(int.Parse(gameObject.name)) - 1, int.Parse(gameObject.name));
					break;
				// The timer tool is spent only when isCanDeleteTime allows it. Using it also
				// records and saves the coolingTime daily task count.
				case (int)PlayingData.toolTerm.timerTool:
					if (TeamTraning.instance.isCanDeleteTime()) {
					TeamTraning.instance.deleteTrainTime();
					PlayingData.saveStoreTools(PlayingData.getStoreTools(int.Parse(gameObject.name)) - 1, int.Parse(gameObject.name));
					
					PlayingData.setDailyTaskCount((int)PlayingData.dailyTaskKey.coolingTime);
					PlayingData.saveDailyTaskCount();
					}
					break;
				// The bottle is spent only when addOneEnergy(1) returns true, and the energy is
				// saved first.
				case (int)PlayingData.toolTerm.bottleTool:
					if (EnergyCT.addOneEnergy(1)) {
					EnergyCT.saveEnergyNum();
					PlayingData.saveStoreTools(PlayingData.getStoreTools(int.Parse(gameObject.name)) - 1, int.Parse(gameObject.name));
					}
					break;
				default:
					break;
				}
				// Refreshes after use. For example, a count of 1 drops to 0, so the cost and its
				// sprite come back; otherwise the action label stays and the new count is shown.
				if (PlayingData.getStoreTools(int.Parse(gameObject.name)) > 0) {
					if (int.Parse(gameObject.name) > 5) {
						myLabel.text = clothEquip;
					}
					else {
						myLabel.text = dopeUse;
					}
					mySprite.gameObject.SetActiveRecursively(false);
				}
				else {
					if (float.Parse (des [9]) != 0) {
						mySprite.spriteName = coinSprite;
						myLabel.text = des [9];
					}
					else {
						mySprite.spriteName = diamondSprite;
						myLabel.text = des [10];
					}
					mySprite.gameObject.SetActiveRecursively(true);
				}
				if (numberShow != null) {
					if (PlayingData.getStoreTools (int.Parse (gameObject.name)) > 0) {
						numberShow.enabled = true;
						numberShow.text = "x" + PlayingData.getStoreTools (int.Parse (gameObject.name)).ToString ();
					}
					else {
						numberShow.enabled = false;
					}
				}
			}
		}	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Callback for the shortage dialog; it only closes the dialog.
	/// </summary>
	public void MyShortage() {
		ChooseMenuRoot.instance.myConfirmBuyCT.gameObject.SetActiveRecursively (false);
	}
}
