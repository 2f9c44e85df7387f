/*
 * Holds the scene names that the host registers its builders under. Loads a scene by name and
 * swaps one UI for another, where either may be null.
 */
using UnityEngine;
public class SceneSwitch : MonoBehaviour
{
	//场景名
	public static string mainMenu = "MainMenu";
	public static string chooseMenu = "ChooseMenu";
	public static string gameScene = "GameScene";
	
	//切换场景
	public void switchToScene(string sceneName)
	{
		Application.LoadLevel(sceneName);
	}
	
	//隐藏一个界面，显示另一个（可为空）
	public void switchToUI(GameObject hideUI, GameObject showUI)
	{
		if(hideUI != null){
			hideUI.SetActiveRecursively(false);
		}
		if(showUI != null){
			showUI.SetActiveRecursively(true);
		}
	}
}
