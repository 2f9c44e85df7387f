/*
 * The diamond twin of the coin flight; its Awake sets only this Instance.
 */
using UnityEngine;

//领取奖励时宝石从按钮飞到宝石数上
public class DiamondFlyAction : MoneyFlyAction {
	public static new DiamondFlyAction Instance;
	
	protected override void Awake () {
		Instance = this;
	}
}
