/*
 * Keeps a non-clicking player in support. On entry the player picks a nearby spot and runs there
 * facing the teammate after a short random delay, then breathes. A same-team click then switches
 * to spiking on a bonus, setting when the click is meant for the partner, or blocking otherwise.
 */
using UnityEngine;


public class AssistReceiveBall : PlayerState {
	public AssistReceiveBall(PlayerStates m):base(m){
		this.playAcciIdleEnable = true;
	}
	public override void enterState (){
		base.enterState ();
		
		
		
		Player p = getPlayer();
		
		Player friend = p.getFriendPlayer();
		
		Vector3 friendPos = friend.transform.position;
		
		Vector3 myPos = p.transform.position;
		
		Vector3 toFriend = friendPos - myPos;
		
		Vector3 toFriendDir = toFriend.normalized;
		
		
		
		
		
		Vector3 targetP = new Vector3();
		// Coming from IdleBreath, only z changes, to 1–2 times getWhichPartGround(). Otherwise the
		// player steps 5–6 units toward the friend, stopping 0.4 short, so a friend 3 units away
		// gives 2.6.
		if(getPlayerStates().getLastStateIndex() == PlayerStates.IdleBreathInt){
			targetP = myPos;
			targetP.z = MathU.randF(1f, 2f)*p.getWhichPartGround();
		}else{
			float passDistance = MathU.randF(5f, 6f);
			passDistance = Mathf.Clamp(passDistance, -1f, toFriend.magnitude - 0.4f);			
			targetP = myPos + toFriendDir*passDistance;
		}
		
		Quaternion lookQ = Quaternion.LookRotation(friendPos - targetP);

		float moveSpeed  = p.getRawRunSpeed();
		float rotSpeed = p.getRawRotateSpeed();
		 
		float delayTime = MathU.randF(0.1f, 0.3f);
		
		
		fixRunSpeedInNextRun(0.35f);
		
		runTo(p, moveSpeed, rotSpeed, targetP, lookQ, new RunTo.RunEndCallBack(runToCallBack), true, null, delayTime);	
		
		
	}
	public override void update ()
	{
		base.update ();
	}
	
	protected override void assistPlayerPreHandleEvent (MatchEvent e)
	{
		PlayerClickBall pe = e as PlayerClickBall;
		if( pe!=null && pe.clicker.team == getPlayer().team){
			PlayerStates myStates = this.getPlayerStates();
			if(pe.intentForPartner()){	
				if(pe.getIsBonus()){
					myStates.switchState(PlayerStates.SpikeBall);
				}else{
					myStates.switchState(PlayerStates.SetUpBall);
				}				
			}else{
				myStates.switchState(PlayerStates.BlockBall);				
			}			
		}		
	}
	private void runToCallBack(){
				
		getPlayer().getAnimation().CrossFade(IdleBreath.ANI_BREATH);				
	}
}
