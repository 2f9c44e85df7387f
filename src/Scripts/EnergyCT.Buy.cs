/*
 * A refill costs one diamond per missing energy point plus one (max 10, current 7 gives 4). When
 * diamonds fall short, the dialog gets closeConfirmBuy instead of buyConfirmFun.
 */
using UnityEngine;

public partial class EnergyCT : MonoBehaviour {
	//能量加号按钮：用宝石补满能量，先确认
	private void energyPlusButtonClick(GameObject button){
		int dimondCost = (int)(EnergyCT.maxEnergy - currentEnergyNum) + 1;
		ChooseMenuRoot.instance.myConfirmBuyCT.gameObject.SetActiveRecursively(true);
		if(PlayingData.getMyDiamond() < dimondCost){
			ChooseMenuRoot.instance.myConfirmBuyCT.RegisterConfirmBuy(closeConfirmBuy, "333");
		}else{
			ChooseMenuRoot.instance.myConfirmBuyCT.RegisterConfirmBuy(buyConfirmFun, "111");
		}
	}
}
