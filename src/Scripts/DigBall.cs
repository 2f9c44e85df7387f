/*
 * Implements the dig-ball player state. Gender-specific contact data from the static constructor
 * sets two distances: how far short of the stand point the player stops (minJumpDis) and how far
 * the contact point lies horizontally from the body (ballPersonDis). runTo waits with a delayed
 * task while there is spare time before the ball falls to contact height, then runs to the
 * shortened stand point. runToEnd covers the last stretch, timed to the animation's pre-contact
 * time. getStandPosition and getPersonRotationAtClick write standPos and standRotation, which
 * runToEnd reads and checkCanDig also overwrites. checkClickEnd returns the ball's new velocity,
 * and getRecommendWeight scores the state as 0 or 100.
 */
using UnityEngine;

public class DigBall : AbstractClickBall, PlayerStates.CandidateClickState {
	public static readonly string ANI_DIG = "jiuqiu";

	public static ClickData maleData;
	public static ClickData femaleData;

	private ClickData digBallData;
	private float ballPersonDis;
	private float minJumpDis;
	private float prepareRunSpeed;


	/// <summary>
	/// Derives the distances from the gender's click data. For example, move speed 3 and
	/// clickPreTime 0.25 give prepareRunSpeed 6.6 and minJumpDis 1.65. The male clickPos gives
	/// ballPersonDis of about 0.95, since y is zeroed first.
	/// </summary>
	public DigBall (PlayerStates m) : base (m, 10, 1) {
		digBallData = getClickData (maleData, femaleData, m.getPlayer ().getGender ());

		this.prepareRunSpeed = this.getMoveSpeed () * 2.2f;
		this.minJumpDis = this.prepareRunSpeed * digBallData.clickPreTime;

		Vector3 digBallPos = this.digBallData.clickPos;
		digBallPos.y = 0;
		ballPersonDis = digBallPos.magnitude;
		
		this.init (ANI_DIG, digBallData.aniDura, digBallData.clickPreTime, digBallData.clickPos, PlayerClickBall.DIG, 1);


		// The static cache is overwritten by every constructed instance, so minDigDisFromBall
		// reports the most recently built one and stays -1 before any exists.
		minDigDisFromBallCache = getMinDigDisFromBall ();
	}

	static DigBall () {
		femaleData =new ClickData();
		maleData =new ClickData();

		femaleData.clickPos =new Vector3 (0.011f, 0.3016f, 0.9258f);
		femaleData.frameNum =24;
		femaleData.clickFid =7;
		femaleData.sampleRate =24;

		maleData.clickPos =new Vector3 (0.000f, 0.3090f, 0.9502f);
		maleData.frameNum =26;
		maleData.clickFid =7;
		maleData.sampleRate =24;
	}

	/// <summary>
	/// Horizontal distance from the body to the contact point, with the y component dropped: about
	/// 0.950 for male data and about 0.926 for female.
	/// </summary>
	public static float getClickRelGroundDis(int gender) {
		Vector3 clickPos = gender == Player.MALE ? maleData.clickPos : femaleData.clickPos;
		clickPos.y = 0;
		return clickPos.magnitude;
	}

	public static float getDigHeight(int gender) {
		ClickData clickData = getClickData(maleData, femaleData, gender);
		return clickData.clickPos.y;
	}

	public float getMinDigDisFromBall() {
		return this.minJumpDis + ballPersonDis;
	}

	public static float minDigDisFromBall {
		get {
			return minDigDisFromBallCache;
		}
	}
	private static float minDigDisFromBallCache = -1;

	protected override float runTo() {
		Player player = this.getPlayer ();

		VolleyBall volleyBall = player.getMatch ().volleyBall;

		// Time until the ball falls to this gender's contact height.
		float timeLeftSeconds = player.estimateTimeLeft (volleyBall, digBallData.clickPos.y);

		Vector3 forCastBallPos = base.forCastBallPos ();
		Quaternion r = this.getPersonRotationAtClick (forCastBallPos);
		Vector3 standPos = this.getStandPosition (forCastBallPos, r, digBallData.clickPos);
		
		
		Quaternion currentRotation = player.transform.rotation;
		Quaternion clickRotation = this.getPersonRotationAtClick (forCastBallPos);
		float rotationEular = Quaternion.Angle (currentRotation, clickRotation);
		// Within 5 degrees the player is snapped straight to the click rotation, so no turning
		// time is counted.
		if (Mathf.Abs (rotationEular) < 5) {
			player.transform.rotation = clickRotation;
			rotationEular = 0.0f;
		}
		
		
		float timeRotate = this.maxTimeOfRunRotate (standPos, clickRotation);

		
		float aniPreTime = getAniPreTime();
		// Spare time is waited out. For example, 1.2 s left, 0.3 s of turning and a 0.4 s
		// animation lead schedule base.runTo after 0.5 s, and it runs only if the player is still
		// in the dig state then. Meanwhile the breathing animation plays and -1 is returned.
		if (timeLeftSeconds > (timeRotate + aniPreTime)) {
			Match.addDelayTask(delegate(System.Object thiz){
				if(this.getPlayerStates().getCurrentStateIndex() == PlayerStates.DigBall){
					base.runTo();
				}
			}, timeLeftSeconds - (timeRotate+aniPreTime));
			
			player.getAnimation().CrossFade(IdleBreath.ANI_BREATH);
			return -1;
		}


		return base.runTo();
	}

	/// <summary>
	/// Faces the player horizontally toward the point by copying the player's own y, and stores the
	/// result for runToEnd.
	/// </summary>
	protected override Quaternion getPersonRotationAtClick (Vector3 clickPos) {
		Vector3 playerPos = this.getPlayer().transform.position;
		clickPos.y = playerPos.y;
		Vector3 selfToBall = clickPos - playerPos;
		standRotation = Quaternion.LookRotation(selfToBall);
		return standRotation;
	}

	Vector3 standPos;
	Quaternion standRotation;
	/// <summary>
	/// Pulls the base stand point back toward the player by minJumpDis, leaving that distance for
	/// runToEnd's final approach. With minJumpDis 1.65, a stand point 5 m away becomes one 3.35 m
	/// away, and one nearer than 1.65 m leaves the player where they are.
	/// </summary>
	protected override Vector3 getStandPosition (Vector3 clickPos, Quaternion r, Vector3 relPos) {
		standPos = base.getStandPosition (clickPos, r, relPos);

		Vector3 playerPos = this.getPlayer ().transform.position;
		Vector3 lastRunPos = standPos - playerPos;
		Vector3 dir = lastRunPos.normalized;

		
		if (lastRunPos.magnitude < minJumpDis) {
			return playerPos;
		}
		else {
			return lastRunPos - dir * minJumpDis + playerPos;
		}
	}


	protected override void runToEnd () {
		
		var player = this.getPlayer ();
		if (!judgeOutOfBounds()) {
			float timeForRun = getAniPreTime ();

			// Speed is chosen so the remaining distance is covered in exactly the animation's
			// pre-contact time.
			var speed = (standPos - player.transform.position).magnitude / timeForRun;
			float rSpeed = player.getRawRotateSpeed ();

			this.runTo (player, speed, rSpeed, standPos, this.standRotation, null, false,null);
		}
		else{
			// Out of bounds, a controlled player's camera is sent to z = 8 and to x = -5 or 5 by
			// the side of the stand point, and stops following at the next move.
			if (player.isControlledRole ()) // it's controlled
			{
				Vector3 destPos = standPos;
				if(destPos.x < 0){
					destPos.x =-5;
				}
				else{
					destPos.x =5;
				}
				destPos.z =8;
				player.tellCameraPlayerGoto (destPos, 2.3333333f);
				player.disableCamFollowAtNext();
				Debug.Log ("tell camera goto:"+destPos);
			}
		}

		base.runToEnd ();
	}

	/// <summary>
	/// Always ends the wait after running the base logic.
	/// </summary>
	protected override bool waitChanceShouldEnd (float alreadyWaitTime) {
		base.waitChanceShouldEnd (alreadyWaitTime);
		return true;
	}

	// click ball's chance must be decided very quickly.
	protected override bool checkChancePassed () {
		Match.MatchState matchState = this.getPlayer ().getMatch ().getMatchState ();
		return !(matchState == Match.MatchState.IsPlaying);
	}

	/// <summary>
	/// Always returns false after the base check. The only extra work is showing the dig tutorial
	/// hint to a controlled player who has not seen it.
	/// </summary>
	protected override bool checkClickBegin(PlayerClickBall e) {
		base.checkClickBegin(e);
		//auto hint
		if(getPlayer().isControlledRole() && this.isAutoSetDragHint() && PlayingData.getTeachState((int)PlayingData.teachKey.digTeach)==PlayingData.NO_TEACH){
			getPlayer().team.getMatch ().stage.gameUI.tipToChoose.show((int)PlayingData.teachKey.digTeach);
		}
		return false;
	}

	protected override Vector3 checkClickEnd(PlayerClickBall e, DragDetector.DragLog userOp) {
		base.checkClickEnd (e, userOp);

		Player player = this.getPlayer ();
		Match match = player.getMatch ();
		VolleyBall volleyBall = match.volleyBall;

		Vector3 resultForce = new Vector3 ();
		
		// The first dig marks both the dig and the receive tutorials as seen.
		if(PlayingData.getTeachState((int)PlayingData.teachKey.digTeach)==PlayingData.NO_TEACH){
			PlayingData.saveTeachState((int)PlayingData.teachKey.digTeach);
			PlayingData.saveTeachState((int)PlayingData.teachKey.receiveTeach);
		}

		float digPro = this.getDigPro ();
		// With probability digPro the ball goes up at a fixed 5.5, with a sideways force of 1–2
		// toward the partner's x side and a forward force scaled by getWhichPartGround. Otherwise
		// the incoming velocity is reflected and damped, so (2, -6, 3) becomes (1.2, 2.52, 1.8).
		if (MathU.randProbability (digPro)) {
			Player otherPlayer = player.getFriendPlayer ();
			float xoffset = otherPlayer.transform.position.x - player.transform.position.x;
			float xForce = MathU.randF (1f, 2f) * Mathf.Sign (xoffset);
			float zForce = MathU.randF (0f, 1f) * player.getWhichPartGround ();
			resultForce = VolleyBall.getFlyVel (MathU.randF (5.5f, 5.5f), xForce, zForce);
		} else {
			Vector3 force = volleyBall.rigidbody.velocity;
			force.y = force.y * (-0.7f);
			force = force * 0.6f;
			resultForce = force;
		}
		



		if(player.isControlledRole() && userOp!= null){
			PlayingData.setAchievementCount((int)PlayingData.achievementKey.defenceMaster);
		}
		
		// For a computer player in the first-level spike tutorial, the ball keeps its current
		// velocity and no effect or sound plays. The tutorial and achievement updates above still
		// happen.
		if (!player.isControlledRole () && PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == 1 && PlayingData.levelNumber == 0 && PlayingData.getFinishLevel() == 0) {
			return volleyBall.rigidbody.velocity;
		}

		/* 
		 * Sand Anim
		 * 
		 */
		Vector3 ballPlayerPos = volleyBall.transform.position;
		// The sand effect plays at the midpoint between ball and player, and only when PhoneLevel
		// is above 0.
		ballPlayerPos += this.getPlayer().transform.position;
		ballPlayerPos /= 2f;
		if(GlobalDefine.PhoneLevel > 0)
			SandEffect.playSandEffect(ballPlayerPos);
		
		if (Audio.instance) {
			if (player.isRedTeam()) {
				Audio.instance.playSound (Audio.STATE_AUDIO_NAME.DIG_BALL_OUR);
			} else {
				Audio.instance.playSound (Audio.STATE_AUDIO_NAME.DIG_BALL_OTHER);
			}
			
			// Picks one of two voice clips per gender at even odds.
			float pr = MathU.randF (0f, 1f);
			if (player.getGender () == Player.MALE) {
				if (pr > 0.5) {
					Audio.instance.playSound (Audio.STATE_AUDIO_NAME.MALE_SPIKE);
				} else {
					Audio.instance.playSound (Audio.STATE_AUDIO_NAME.MALE_DIG);
				}
			} else {
				if (pr > 0.5) {
					Audio.instance.playSound (Audio.STATE_AUDIO_NAME.FEMALE_SPIKE);
				} else {
					Audio.instance.playSound (Audio.STATE_AUDIO_NAME.FEMALE_DIG);
				}
			}
		}
		
		return resultForce;
	}

	/// <summary>
	/// Clamped from below, so the good-dig chance is never under 0.9.
	/// </summary>
	private float getDigPro () {
		float catchPro = getDefenseOkPro (0.6f, false);
		catchPro = Mathf.Max(catchPro, 0.9f);
		return catchPro;
	}

	protected override void waitEndBegin(float waitEndDuration) {
		base.waitEndBegin (waitEndDuration);

		// After the wait ends, the player goes to WaitPassBall.
		this.setWaitEndGoto (PlayerStates.WaitPassBall);
	}

	public override void update () {
		base.update ();
	}

	/// <summary>
	/// A ball fall during the click check or the final wait sends the player back to idle instead
	/// of using the base handling.
	/// </summary>
	protected override void handleBallFall(BallHitBarrier e) {
		StatePhaseEnum phase = getStatePhaseEnum ();

		switch (phase) {
		case StatePhaseEnum.CheckClick: {
			setCheckTimeOutGoto(PlayerStates.IdleBreathInt);
		} break;
		case StatePhaseEnum.WaitEnd:
			{
				setWaitEndGoto(PlayerStates.IdleBreathInt);
			}
			break;
		default:{
			base.handleBallFall(e);
		} break;
		}
	}

	protected override void mainPlayerPreHandleEvent(MatchEvent e) {
		base.mainPlayerPreHandleEvent(e);

		Player player = getPlayer ();
		PlayerClickBall clickBallEvent = e as PlayerClickBall;
		if (clickBallEvent != null) {
			
			bool isSelfClick = clickBallEvent.clicker.team == player.team;
			// A block by the player's own team switches this player to WaitReturn.
			if(isSelfClick && clickBallEvent.clickType == PlayerClickBall.BLOCK){
				this.getPlayerStates().switchState(PlayerStates.WaitReturn);
			}
		}
	}

	public int getRecommendWeight(){
		return checkCanDig ();
	}

	/// <summary>
	/// Simulates the ball down to contact height and scores 100 only when the player can turn and
	/// start the animation in time. For example, 0.6 s left against 0.3 s of turning plus a 0.4 s
	/// lead scores 0. Calling getStandPosition here overwrites standPos and standRotation.
	/// </summary>
	private int checkCanDig(){
		Player player = this.getPlayer();
		VolleyBall ball = player.getMatch().volleyBall;
		
		PosVelSim posVelSim = player.getPosVelSim();
		posVelSim.reset(ball.rigidbody.position, ball.rigidbody.velocity, 0);
		posVelSim.setY(digBallData.clickPos.y);
		float remainTime = posVelSim.getTime();
		Vector3 catchBallPos = posVelSim.getPos();
		Vector3 myPos = player.transform.position;
		float dis = (catchBallPos - myPos).magnitude;
		
		// Computer players never dig in the first-level spike tutorial.
		if(!this.getPlayer().isControlledRole() && PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == 1 && PlayingData.levelNumber == 0){
			return 0;
		}
		
		// too short distance
		if (dis < this.ballPersonDis) {
			if(player.isControlledRole()){
				Debug.Log ("dis < minDigDisFromBall  dis:" + dis + " minDig:" + getMinDigDisFromBall () + " clickPos:" + catchBallPos + " playerPos:" + myPos);
			}
			return 0;
		}
		
		Quaternion digRotation = this.getPersonRotationAtClick (catchBallPos); // rotation that will run in a moment
		Vector3 standPos = this.getStandPosition(catchBallPos, digRotation, this.digBallData.clickPos);
		Quaternion currentRotation = player.transform.rotation;
		float rotationEular = Quaternion.Angle (digRotation, currentRotation);
		// A near-aligned rotation is treated as no turn, but unlike in runTo the transform is left
		// untouched.
		if (Mathf.Abs (rotationEular) < 5) {
			digRotation = currentRotation;
		}
		
		float timeRotate = this.maxTimeOfRunRotate (standPos, digRotation);
		// could not reach in time.
		if (remainTime < (timeRotate + getAniPreTime())) {
			return 0;
		}
		return 100;
	}
}
