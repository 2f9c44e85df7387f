/*
 * Restart control on the pause panel: Start reads the current level's energy cost and shows it, a
 * press spends that energy and starts the Stage's restart tween, and restartGameTweenEnd hides the
 * pause panel and lets the Stage finish the restart.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour {
	
	public GameObject pausePanel;
	
	public UIPlayTween myUIPlayTween;
	
	public Stage stage;

    public UILabel energyCost;

    private float energyNumber;

   // Use this for initialization
    void Start()
    {
        string[] totalPlayProperty = PlayingData.playerPropertyData[PlayingData.levelNumber].Split(GlobalDefine.Data_Little_Symbol);
        // The cost is read once in Start, so it follows the levelNumber set when this button
        // started.
        energyNumber = float.Parse(totalPlayProperty[(int)PlayingData.levelTerm.cost]);
        energyCost.text = energyNumber.ToString();

    }
	
	
	public void restartGameTweenBegin() {
        
        // When the energy cannot be spent, nothing is saved and the Stage is left alone; the
        // no-energy UI opens instead.
        if (EnergyCT.useEnergy(energyNumber))
        {
            EnergyCT.saveEnergyNum();
            stage.restartGameTweenBegin();
            myUIPlayTween.Play(false);
        }
        else
        {
            NoEnergyUI.instance.showNoEnergyUI();
        }

	}
	
	public void restartGameTweenEnd(){
		if(pausePanel != null){
			pausePanel.SetActiveRecursively(false);
		}
		stage.restartGameTweenEnd();
	}
	
}
