/*
 * A set to the partner, built on the shared click-ball machinery: gender picks the timing, the run
 * delay is shortened, and the touch aims the ball at the partner's x. Afterwards it caches who
 * stands left and right and goes to TeamPrepare. getRecommendWeight offers it only at team click
 * count 1, and only when the player arrives in time.
 */
using UnityEngine;
using System;

public class SetUpBall : AbstractClickBall , PlayerStates.CandidateClickState {

	public static readonly string ANI_SETUPBALL = "tuoqiu";


	/// <summary>
	/// Male clip: 23 frames at 24 per second (about 0.96 s), touching at frame 14 (about 0.58 s);
	/// the female clip has 21 frames and touches at frame 12.
	/// </summary>
	public static AbstractClickBall.ClickData maleData = new AbstractClickBall.ClickData(){
		clickPos = new Vector3(0f, 2.08312f, 0.1801f),
		frameNum = 23,
		clickFid = 14,
		sampleRate = 24
	};

	public static AbstractClickBall.ClickData femaleData = new AbstractClickBall.ClickData(){
		clickPos = new Vector3(0f, 2.160555f, 0.117486f),
		frameNum = 21,
		clickFid = 12,
		sampleRate = 24
	};

	private AbstractClickBall.ClickData setUpData;

	public SetUpBall(PlayerStates m) : base(m, 1.0f, 1.5f){
		this.setUpData = AbstractClickBall.getClickData(maleData, femaleData, m.getPlayer().getGender());
		base.init(ANI_SETUPBALL, setUpData.aniDura, setUpData.clickPreTime, setUpData.clickPos, PlayerClickBall.SETUP);
	}

	protected override bool allowRunDelay(){
		return true;
	}

	protected override float getRunDelayTime(float maxDelayTime){
		// This is a third of the base delay, capped at 0.15 s: a base of 0.9 gives 0.15, and a
		// base of 0.3 gives 0.1.
		float delayTime = base.getRunDelayTime(maxDelayTime) / 3;
		delayTime = Mathf.Min(0.15f, delayTime);
		return delayTime;
	}

	protected override float runTo()
	{
		fixRunSpeedInNextRun(0.3f);
		return base.runTo();
	}

	protected override Quaternion getPersonRotationAtClick (Vector3 clickPos) {
		var p = getPlayer().transform.position;
		clickPos.y = p.y;
		return Quaternion.LookRotation(clickPos - p);
	}

	protected override Vector3 checkClickEnd (PlayerClickBall e, DragDetector.DragLog userOp)
	{
        base.checkClickEnd(e, userOp);
		Player player = getPlayer();
		Player otherPlayer = getPlayer().getFriendPlayer();
		Vector3 otherPos = otherPlayer.transform.position;
		Vector3 ourPos = player.transform.position;
		Vector3 finalVel = new Vector3();
		// Fly time is 2.6 to 3.1 s. It gains 1.9 unless team click type 1 is DIG, and 2 more when
		// the partner's run exceeds 3. It loses 1.4 if the two stand under 1.5 apart and it tops
		// 4. Example: 2.8 after a dig, run 3.5, players 1.2 apart gives 4.8, then 3.4.
		float flyTime = 2.6f + MathU.randF(0f, 0.5f);
		const int RECEIVE = 1;
		if (player.team.getClickType(RECEIVE) != PlayerClickBall.DIG)
			flyTime += 1.9f;

		float tx = otherPos.x;
		float tz = MathU.randF(0.3f, 0.7f) * player.getWhichPartGround();
		var otherRunDis = (otherPos - new Vector3(tx, 0, tz));//真实需要跑的距离
		var otherRunTimeReal = otherRunDis.magnitude;
		if (otherRunTimeReal > 5f)
		{
			tz--;
			Debug.Log("after setup, partner need run : " + otherRunTimeReal + "  self:" + player.name);
		}
		if (otherRunTimeReal > 3f)
		{
			flyTime += 2f;
		}
		const float flyTimeSim = 1.5f;
		var dis = (otherPos - ourPos);
		float ballflyTime = dis.magnitude;//用人之间的距离来模拟传球的距离

		if ((ballflyTime < flyTimeSim)
			&& (flyTime > 4f))
		{
			flyTime -= 1.4f;
		}
		// The horizontal offset from the setter to the target is passed with the fly time to
		// VolleyBall.getFlyVel; the base call's result is not used.
		finalVel.x = tx - ourPos.x;
		finalVel.z = tz - ourPos.z;
		return VolleyBall.getFlyVel(flyTime, finalVel.x, finalVel.z);
	}


	protected override void waitEndBegin (float waitEndDuration)
	{
		base.waitEndBegin (waitEndDuration);

		putTeamPrepareDecision();
		setWaitEndGoto(PlayerStates.TeamPrepare);
	}

	private void putTeamPrepareDecision(){
		TeamPrepare.TeamPrepareDecision decision = new TeamPrepare.TeamPrepareDecision();
		Player player = this.getPlayer();
		Player partner = player.getFriendPlayer();
		decision.atWhichRA = player.team.getRACount();
		decision.putterName = player.name;
		decision.stateWhenPut = PlayerStates.SetUpBall;
		// If the ball's forecast x at 1.5 is positive, the partner takes the left and the setter
		// the right; otherwise the reverse.
		if(player.forCastBallPos(1.5f).x > 0f){
			decision.leftPlayerName = partner.name;
			decision.rightPlayerName = player.name;
		}else{
			decision.leftPlayerName = player.name;
			decision.rightPlayerName = partner.name;
		}
		player.team.addCacheValue(TeamPrepare.DECISION_KEY, decision);
	}


	public int getRecommendWeight(){
		Player player = getPlayer();
		
		if(player.team.getClickCount() == 1){
			float ballTime;
			var ballPos = forCastBallPos(out ballTime);
			var r = getPersonRotationAtClick(ballPos);
			var p = getStandPosition(ballPos, r, setUpData.clickPos);
			var personTime = maxTimeOfRunRotate(p, r);
			// Example: ball due in 1.2, run and turn 0.6, animation lead 0.5, so 1.2 > 1.1 gives
			// weight 100; any other click count gives 0.
			if(ballTime > personTime + getAniPreTime()){
				return 100;
			}else{
				Debug.LogError("bunengtuoqiu");
			}
		}
		
		return 0;
	}
}
