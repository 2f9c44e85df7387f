/*
 * Back button handler: hides the choose menu and its children, then shows the main menu.
 */
using UnityEngine;
public class ChooseBack : MonoBehaviour
{
	public GameObject chooseMenu;	//选择菜单
	public GameObject mainMenu;	//主菜单
	public void backPressed()
	{
		chooseMenu.SetActiveRecursively(false);
		mainMenu.SetActiveRecursively(true);
	}
}
