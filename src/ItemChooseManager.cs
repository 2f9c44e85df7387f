/*
 * Tracks which country item is selected in the country scroll view. Each CountryItem registers
 * itself by index and gets a flag sprite from the country list. setChooseIndex checks the index,
 * notifies the old and new items, refreshes the four-property display, stores the choice in
 * PlayingData and loads the matching cloth textures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ItemChooseManager : MonoBehaviour
{
    CountryItem []items;
    int chooseIndex = -1;
    public UILabel currentCountry;
    public List<String> countryList = new List<String> ();
    void Awake(){
        // ResetPosition runs one fixed timestep after Awake, through Invoke by method name.
        Invoke("LaterInit", Time.fixedDeltaTime);
    }
    
    void LaterInit(){
        GetComponent<UIScrollView>().ResetPosition();
    }
    
    void Update ()
    {
        
    }
    
    public void regiestCountryItem(int index,CountryItem item){
        if(items == null){
            // The capacity is fixed at 100 slots, so any index outside 0 to 99 throws
            // IndexOutOfRangeException.
            items = new CountryItem[100];
        }
        items[index] = item;
        // The sprite name is the part of the country entry before the first separator.
        items[index].content.spriteName = PlayingData.countryList[index].Split(GlobalDefine.Data_Little_Symbol)[0];
    }
    
    public int getChoosedIndex(){
        return chooseIndex;
    }
    
    public void setChooseIndex(int index){
        if(items == null){
            return;
        }
        if(index < 0 || index >= items.Length){
            return;
        }
        if(items[index] == null){
            return;
        }
        // Reselecting the current item returns early, so no callbacks fire for it.
        if(index == chooseIndex){
            return;
        }
        
        int oldIndex = chooseIndex;
        int newIndex = index;
        
        chooseIndex = index;
        
        // chooseIndex starts at -1, so the first selection skips the old-item notification.
        if(oldIndex >=0 && items[oldIndex] != null){
            items[oldIndex].chooseIndexChanged(oldIndex, newIndex);
        }
        
        FourProperty.instance.setAllValue(index);
         
        items[newIndex].chooseIndexChanged(oldIndex,newIndex);
        
        PlayingData.setChooseCountry(index);
        
        
        // Textures come from the ManCloth and WomanCloth resource folders, keyed like the flag
        // sprite; a missing asset leaves a null texture.
        ChooseMenuRoot.instance.manClothObj.material.mainTexture= Resources.Load("ManCloth/" + PlayingData.countryList [index].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
            ChooseMenuRoot.instance.womanClothObj.material.mainTexture= Resources.Load("WomanCloth/" + PlayingData.countryList [index].Split(GlobalDefine.Data_Little_Symbol)[0]) as Texture;
        
    }
        

}
