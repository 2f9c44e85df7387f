/*
 * Idle state that returns a player to a home spot on their half of the court. getPreparePosition
 * picks the spot from the half and from whether the game object's name ends in "1". On a player's
 * first state, a looping standing animation plays and the player is placed there directly. Later
 * entries run there after a random delay and ask the referee to home the player. While idle, an
 * opponent's serve contact makes the teammate nearer the forecast ball the main player and the
 * other the assistant, and each switches state accordingly.
 */
using UnityEngine;

public class IdleBreath : PlayerState {
	public static readonly string ANI_BREATH = "huxi";
	public static readonly string ANI_STANDBREATH = "zhanlihuxi";

	public IdleBreath (PlayerStates m) : base (m, 1f, 0.8f){
	}

	private static Vector3 getPreparePosition(Player player) {
		int whichPartGround = player.getWhichPartGround ();

		bool isSingle = player.gameObject.name.EndsWith ("1");
		// While the serve tutorial is unseen, the spots are fixed. Afterwards x varies by up to 1
		// and z by up to 3 around ±4, so z falls between 1 and 7 on the positive half.
		if(PlayingData.getTeachState(PlayingData.TEACH_STATE_SERVE) == PlayingData.NO_TEACH){
			if (whichPartGround > 0) {
				if(isSingle)
					return new Vector3 (-2f , 0, 6);
				else
					return new Vector3 (2f , 0, 6);
			} else {
				if(isSingle)
					return new Vector3 (-1.5f, 0, -6);
				else
					return new Vector3 (1.5f, 0, -6);
			}
		}
		else{
			if (whichPartGround > 0) {
				if(isSingle)
					return new Vector3 (-2f + MathU.randF(-1,1), 0, 4 + MathU.randF(-1,1) * 3);
				else
					return new Vector3 (2f + MathU.randF(-1,1), 0, 4 + MathU.randF(-1,1) * 3);
			} else {
				if(isSingle)
					return new Vector3 (-2f + MathU.randF(-1,1), 0, -4 + MathU.randF(-1,1) * 3);
				else
					return new Vector3 (2f + MathU.randF(-1,1), 0, -4 + MathU.randF(-1,1) * 3);
			}
		}
	}
	
	public override void enterState () {
		base.enterState ();
		Player player = getPlayer ();
		AniProxy ani = player.getAnimation ();

		AbstractState lastState = getPlayerStates ().getLastState ();
		// No previous state means the match is starting, so the player is placed rather than run.
		if (lastState == null) { // begin state, situp
			ani.wrapMode = WrapMode.Loop;
			ani.Play (ANI_STANDBREATH);

			Vector3 pos = getPreparePosition(player);
			player.setPlayerPosition(pos);
			if (player.isControlledRole()) {
				player.tellCameraPlayerGoto(pos);
			}
		}
		else {
			ani.CrossFade(ANI_BREATH);

			int partGround = player.getWhichPartGround();
			float runSpeed = player.getRawRunSpeed();
			float rotateSpeed = player.getRawRotateSpeed();

			Vector3 targetpos = getPreparePosition(player);

			Quaternion targetRotate = Team.getFaceTo(partGround);

			// A delay of 0.1–0.6 s, plus another 0.1–0.3 s at even odds, gives 0.1–0.9 s in all.
			float delayTime = MathU.randF(0.1f, 0.6f);
			if(MathU.randBoolean()){
				delayTime += MathU.randF(0.1f, 0.3f);
			}

			fixRunSpeedInNextRun(0.35f);
			// The referee homing call runs 0.1 s later as a delayed task.
			Match.addDelayTask(delegate(System.Object thiz){
				player.getMatch().referee.playerHoming(player);
			},0.1f);
			this.runTo(player, runSpeed, rotateSpeed, targetpos, targetRotate, new RunTo.RunEndCallBack(runToEnd), true, null, delayTime);
		}

		playAcciAnimation (null, null, 0.5f, 40, false);
	}

	private void runToEnd () {
		
		Player player = getPlayer ();
		player.getAnimation().CrossFade (ANI_BREATH);
	}


	protected override void handleBallFall(BallHitBarrier e) {
		base.handleBallFall (e);
		Player player = getPlayer();
		// A ball fall during idle also triggers referee homing after 0.1 s.
		Match.addDelayTask(delegate(System.Object thiz){
			player.getMatch().referee.playerHoming(player);
		},0.1f);
	}

	protected override void toBeDecidedPlayerPreHandleEvent(MatchEvent e) {
		base.toBeDecidedPlayerPreHandleEvent(e);

		PlayerClickBall clickBallEvent = e as PlayerClickBall;
		if (clickBallEvent != null) {
			Player player = getPlayer ();
			Player friendPlayer = player.getFriendPlayer ();

			bool isServeClick = clickBallEvent.clickType == PlayerClickBall.SERVE;
			bool isContact = clickBallEvent.phase == PlayerClickBall.CONTACT;
			bool isOtherTeamClick = clickBallEvent.clicker.team != player.team;

			// Roles are decided by distance to the forecast from forCastBallPos(1). The nearer
			// teammate becomes main player; on a tie, this player becomes the assistant.
			if (isServeClick && isContact && isOtherTeamClick) {
				Vector3 clickPos = player.forCastBallPos (1);
				Vector3 playerPos = player.transform.position;
				Vector3 friendPos = friendPlayer.transform.position;
				float dis1 = (clickPos - playerPos).magnitude;
				float dis2 = (clickPos - friendPos).magnitude;
				if (dis1 < dis2) {
					player.setPlayerRole (Player.PlayerRole.MainPlayer);
					friendPlayer.setPlayerRole (Player.PlayerRole.AssistPlayer);
					mainPlayerPreHandleEvent (e);
				} else {
					player.setPlayerRole (Player.PlayerRole.AssistPlayer);
					friendPlayer.setPlayerRole (Player.PlayerRole.MainPlayer);
					assistPlayerPreHandleEvent (e);
				}
			}
		}
	}

	protected override void mainPlayerPreHandleEvent(MatchEvent e) {
		PlayerClickBall clickBallEvent = e as PlayerClickBall; 
		Player player = getPlayer ();

		bool forPartner = clickBallEvent.intentForPartner ();
		bool isContact = clickBallEvent.phase == PlayerClickBall.CONTACT;
		bool isOtherTeamClick = clickBallEvent.clicker.team != player.team;

		// Only a contact by the other team that is not meant for its partner sends the main player
		// to receive.
		if (isOtherTeamClick && isContact && !forPartner) {
			playerStateM.switchState (PlayerStates.RecevieBall);
		}
	}

	protected override void assistPlayerPreHandleEvent(MatchEvent e){
		Player player = getPlayer ();
		PlayerClickBall clickBallEvent = e as PlayerClickBall;
		if (clickBallEvent != null) {
			int clickType = clickBallEvent.clickType;
			int phase = clickBallEvent.phase;
			// On a serve contact, the assistant blocks when its own team served and helps receive
			// otherwise.
			if (clickType == PlayerClickBall.SERVE && phase == PlayerClickBall.CONTACT) {
				if (clickBallEvent.clicker.team == player.team) {//Serve is friend's team
					playerStateM.switchState (PlayerStates.BlockBall);
				}
				else{//Serve is other team
					playerStateM.switchState(PlayerStates.AssistReceiveBall);
					
				}
			}
		}
	}
}
