/*
 * Publishes itself as instance; showNoEnergyUI activates the low-energy box and its children.
 */
using UnityEngine;

public class NoEnergyUI : MonoBehaviour {
	public static NoEnergyUI instance;
	
	//能量不足的提示框
	public GameObject noEnergyUI;
	
	void Awake () {
		instance = this;
	}
	
	public void showNoEnergyUI(){
		noEnergyUI.SetActiveRecursively(true);
	}
}
