/*
 * One selectable country tile, whose index comes from its GameObject name. It registers with an
 * ItemChooseManager three parents up and turns its ChooseBox highlight on or off when the manager
 * reports a selection change. Clicking the tile plays the button sound and asks the manager to
 * select it.
 */
using System;
using UnityEngine;
public class CountryItem : MonoBehaviour
{
    public int itemIndex;
    
    UISprite chooseBox;
    public UISprite content;
    
    ItemChooseManager itemManager;
    
    public static int itemCount = 0;
    
    
    // Use this for initialization
    void Start ()
    {
        // Once a country has been saved, the tile skips all setup, so chooseBox and itemManager
        // stay unset.
        if(PlayerPrefs.HasKey("chooseedCountry")){
            return;
        }
        // The object name must be an integer such as "3"; int.Parse throws otherwise.
        itemIndex = int.Parse(gameObject.name);
        UISprite []sprites = GetComponentsInChildren<UISprite>();
        foreach(UISprite sp in sprites){
            string name = sp.gameObject.name;
            
            if("ChooseBox".Equals(name)){
                chooseBox = sp;
                chooseBox.enabled = false;
            }
            if("Sprite".Equals(name)){
                content = sp;
            }
        }
        
        itemManager = transform.parent.parent.parent.GetComponent<ItemChooseManager>();
        itemManager.regiestCountryItem(itemIndex, this);
        // Each tile resets the selection to 0 as it registers, so index 0 is selected after
        // startup.
        itemManager.setChooseIndex(0);
        GetComponent<UIButton>().onClick.Add(new EventDelegate(buttonClicked));
    }
    
    public void chooseIndexChanged(int oldIndex, int newIndex){
        // Both checks run, so when the old and new index both equal this item, the highlight ends
        // up on.
        if(oldIndex == itemIndex){
            chooseBox.enabled = false;
        }
        if(newIndex == itemIndex){
            chooseBox.enabled = true;
        }
    }
    
    
    // Update is called once per frame
    void Update ()
    {
        
    }
    
    
     public void buttonClicked(){
        if(Audio.instance){
		Audio.instance.playSound(Audio.STATE_AUDIO_NAME.BUTTON);
		}
		itemManager.setChooseIndex(itemIndex);
        Debug.Log("item id:" + itemIndex + "  clicked....");
    }
    
    
    
    
}
