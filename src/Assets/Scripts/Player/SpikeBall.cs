/*
 * Runs a spike: the player runs under the ball, jumps, faces the planned shot and at contact
 * returns the ball's new velocity. The constructor picks per-gender click data and builds
 * standSpikeVel, a steep downward spike at a fixed speed. getPersonRotationAtClick calls
 * genSpikePlan, which stores the contact point and planned velocity that checkClickBegin copies
 * into the click event. checkClickEnd then picks the outgoing velocity. Computer players get the
 * plan, and the controlled player gets a spike or soft shot shaped by drag and timing, with
 * accurateChange adding sideways error. getRecommendWeight scores 0 or 100 by whether the player
 * arrives in time.
 */
using UnityEngine;
using System;

public class SpikeBall : AbstractClickBall , PlayerStates.CandidateClickState{


	public static readonly string ANI_SPIKE = "kouqiu";

	private static AbstractClickBall.ClickData maleData = new AbstractClickBall.ClickData(){
		clickPos = new Vector3(0.14f, 3.4513f, 0.2591f),
		clickFid = 18,
		frameNum = 29,
		sampleRate = 24
	};

	private static AbstractClickBall.ClickData femaleData = new AbstractClickBall.ClickData(){
		clickPos = new Vector3(0.0999f, 3.05f, 0.34621f),
		clickFid = 18,
		frameNum = 27,
		sampleRate = 24
	};

	private AbstractClickBall.ClickData spikeData;

	/// <summary>
	/// Speed is 18, or 20 when the court-side value is positive.
	/// </summary>
	public SpikeBall(PlayerStates m) : base(m){
		this.spikeData = AbstractClickBall.getClickData(maleData, femaleData, m.getPlayer().getGender());
		float speed = 18f;
		if(getPlayer().getWhichPartGround() > 0)
		{
			speed = 20f;
		}
		init(speed);
		setPlaySandEffectWhenAniEnd(true);
	}

	/// <summary>
	/// Any gender other than Player.FEMALE reads the male contact height.
	/// </summary>
	public static float getSpikeHeight(int gender){
		if(gender == Player.FEMALE){
			return femaleData.clickPos.y;
		}else{
			return maleData.clickPos.y;
		}
	}


	/// <summary>
	/// Last contact point planned by genSpikePlan; a later call with the same point keeps the
	/// stored plan.
	/// </summary>
	private Vector3 spikeBallPos;
	/// <summary>
	/// Planned outgoing velocity, returned for computer players in checkClickEnd.
	/// </summary>
	private Vector3 spikeBallVel;


	private float spikeTowardsZ;
	/// <summary>
	/// Fixed-speed direction from contact height down to a point shMax_bz away in z on the other
	/// side.
	/// </summary>
	private Vector3 standSpikeVel;
	public static readonly float shMax_bz = 10.588f;

	private void init(float spikeSpeed){
	

		standSpikeVel = new Vector3();

		spikeTowardsZ = shMax_bz * -getPlayer().getWhichPartGround();

		// Male example on a negative side with speed 18: (0, -3.4513, 10.588) has length about
		// 11.136, so the result is about (0, -5.578, 17.113).
		standSpikeVel.Set(0, -spikeData.clickPos.y, spikeTowardsZ);
		standSpikeVel = standSpikeVel.normalized * spikeSpeed;
		base.init(ANI_SPIKE, spikeData.aniDura, spikeData.clickPreTime, spikeData.clickPos, PlayerClickBall.SPIKE, 0.85f);
	}

	/// <summary>
	/// Only computer players, or any player under AUTOPLAY, may delay the run.
	/// </summary>
	protected override bool allowRunDelay(){
		return !getPlayer().isControlledRole() || AUTOPLAY;
	}

	protected override float getRunDelayTime(float maxDelayTime){
		float delayTime = base.getRunDelayTime(maxDelayTime);
		return delayTime / 2f;
	}




	private void genSpikePlan(Vector3 clickPos){
        Vector3 flyVel = standSpikeVel;

        // Same point as the last plan: returning here keeps the stored plan. Repeated rotation
        // queries, such as the two in checkCanSpike, therefore don't reroll the random choices.
        if (MathU.fEqual((clickPos - spikeBallPos).sqrMagnitude, 0f))
        {
            return;
        }
		
        Player player = getPlayer();

        // The controlled player without AUTOPLAY keeps standSpikeVel; checkClickEnd reshapes it by
        // the drag.
        if (getPlayer().isControlledRole() && !AUTOPLAY)
        {

        }
        else
        {
            Vector3 towardsDes = new Vector3();//扣球后的飞行方向


            float absPz = Mathf.Abs(player.transform.position.z);
            if (absPz <= 3f)//靠近球网，不打线路，而是打扣球
            {
                float ballPz = player.getMatch().volleyBall.transform.position.z;
                // Aims at three times the ball's z mirrored across the net, plus 0.4 to 1 further.
                // For example, ballPz 0.5 gives -1.5, then -1.9 to -2.5.
                float towardsDesZ = -ballPz * 3f;
                towardsDesZ += Mathf.Sign(towardsDesZ) * MathU.randF(0.4f, 1f);
                towardsDes = VolleyBall.getFlyVelOverNet(ballPz, 1f, 0f, towardsDesZ);
            }
            else
            {
                // The sideways part runs from -0.5 to 2, pointed away from the sign of the
                // player's x. The forward part is 9 to 11, with z then flipped to the opponent
                // side.
                float xDir = MathU.randF(-0.5f, 2f) * -Mathf.Sign(player.transform.position.x);
                towardsDes = VolleyBall.getFlyVel(3f, xDir, 10f + MathU.randF(-1f, 1f));
                towardsDes.z *= -player.getWhichPartGround();
            }


            // With probability equal to the hanging-ball property the spike becomes a soft shot of
            // speed 5; otherwise it stays standSpikeVel.
            float r = UnityEngine.Random.Range(0f, 1f);
            if (r <= player.getHangingBallProperty())//挂球：方向跟扣球方向一致
            {
                flyVel = towardsDes.normalized * 5f;
            }

            
        }
        spikeBallPos = clickPos;
        spikeBallVel = flyVel;
		
        // Simulates the planned flight down to y = 0 to get the time to the ground, dt.
        PosVelSim posVelSim = getPlayer().getPosVelSim();
		posVelSim.reset(clickPos, this.spikeBallVel, 0f);
		posVelSim.setY(0f);
		float dt = posVelSim.getTime();
		float placeX = 0f;
		float openRatio = MathU.randF(0f, 1f);
		float RightBoundX = -Consts.GROUND_WIDTH / 2f;
		float LeftBoundX = Consts.GROUND_WIDTH / 2f;
		// openRatio 0 lands at +GROUND_WIDTH/2, 1 at −GROUND_WIDTH/2 and 0.5 at the center.
		placeX = RightBoundX * openRatio + LeftBoundX * (1f - openRatio);
		// The error shrinks with accuracy: accuracy 80 with radius 2 gives ±0.4.
		float accurateCritical = (1f - player.getAccurateProperty(0) / 100f) * player.getAccurateRadius();
		placeX += MathU.randF(-accurateCritical, accurateCritical);
        // Only when the spike tutorial state equals 1 is x replaced so the ball reaches placeX
        // after dt.
        if (PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == 1)
        {
            spikeBallVel.x = (placeX - clickPos.x) / dt;
        }
    }


	protected override float runTo ()
	{
		// Set before base.runTo so the speed adjustment applies to this run.
		fixRunSpeedInNextRun(0.250f);
		float runTimePlan = base.runTo();
		Player player = getPlayer();
		VolleyBall ball = player.getMatch().volleyBall;

		float ballClickHeight = spikeData.clickPos.y;
		// When the ball would reach contact height before the run and pre-contact animation
		// finish, this only logs; the plan is returned unchanged.
		float ballFallDownTime = player.estimateTimeLeft(ball, ballClickHeight);
		float preAniTime = getAniPreTime();
		if(ballFallDownTime <= runTimePlan + preAniTime)
		{
			Debug.Log("forcastTime:" + ballFallDownTime + " planTime:" + runTimePlan + " preAniTime:" + preAniTime);
		}
		return runTimePlan;
	}

	protected override void runToEnd ()
	{
		base.runToEnd();
	}


	/// <summary>
	/// Side effect: genSpikePlan here sets the contact point and velocity later copied in
	/// checkClickBegin.
	/// </summary>
	protected override Quaternion getPersonRotationAtClick (Vector3 clickPos) {
		genSpikePlan(clickPos);

		Vector3 rv;
		if(getPlayer().isControlledRole() && !AUTOPLAY){
			rv = standSpikeVel;
		}else{
			rv = spikeBallVel;
		}
		// The vertical part is removed so the player turns only about the vertical axis.
		rv.y = 0; 
		return Quaternion.LookRotation(rv);
	}

	protected override bool checkClickBegin (PlayerClickBall e)
	{
		// The base result is ignored; the spike click always begins.
		base.checkClickBegin (e);

		if(getPlayer().isControlledRole() && isAutoSetDragHint() && PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == PlayingData.NO_TEACH){
			getPlayer().team.getMatch().stage.gameUI.tipToChoose.show(PlayingData.TEACH_STATE_SPIKE);
		}

		e.clickPos = this.spikeBallPos;
		e.clickVel = this.spikeBallVel;
		return true;
	}

	/// <summary>
	/// Shifts only x, so the landing point moves by at most the error radius. t is the fall time
	/// from the current height h with vertical speed Vy, the root of h + Vy·t − ½|a|·t² = 0.
	/// Example with |accel| 10, h 3 and Vy −5: √(60 + 25) ≈ 9.22 and t ≈ 0.42 s, so an error of 0.4
	/// changes Vx by up to about 0.95.
	/// </summary>
	private Vector3 accurateChange(Vector3 finalVel, int floatLevel)
	{
		Player player = getPlayer();
		float accel = Consts.ACCEL;
		float Vx = finalVel.x,
			  Vy = finalVel.y;
		float betweenTopBall = getPlayer().getMatch().volleyBall.transform.position.y;
		float Vtotal = Mathf.Sqrt(2 * Mathf.Abs(accel) * betweenTopBall + Mathf.Pow(Vy, 2));
		float t = (Vtotal + Vy) / Mathf.Abs(accel);
		// floatLevel is the timing constant handed to getAccurateProperty.
		float floatValue = (1f - player.getAccurateProperty(floatLevel) / 100f) * player.getAccurateRadius();
		Vx += MathU.randF(-floatValue, floatValue) / t;
		return new Vector3(Vx, finalVel.y, finalVel.z);
	}
	protected override Vector3 checkClickEnd (PlayerClickBall e, DragDetector.DragLog userOp)
	{
        base.checkClickEnd(e, userOp);
        Player player = getPlayer();
		
		if(player.isControlledRole() && !AUTOPLAY)
		{
			// First controlled spike while the tutorial is untaken: the tutorial is marked done
			// and the drag is read only for whether it points up. Both outcomes use a straight-up
			// drag and perfect-timing accuracy.
			if(PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == PlayingData.NO_TEACH){
				PlayingData.saveTeachState(PlayingData.TEACH_STATE_SPIKE);

				if(userOp.getDragDir().y > 0f)
				{
					Vector3 towardsDes = new Vector3();//扣球后的飞行方向
					float absPz = Mathf.Abs(player.transform.position.z);
					if(absPz <= 3f){//靠近球网，不打线路，而是打扣球
						float ballPz = player.getMatch().volleyBall.transform.position.z;
						float towardsDesZ = -ballPz * 3f;
						towardsDesZ += Mathf.Sign(towardsDesZ) * MathU.randF(0.4f, 1f);
						towardsDes = VolleyBall.getFlyVelOverNet(ballPz, 0.1f, 0f, towardsDesZ);
					}else{
						float xDir = MathU.randF(-0.5f, 2f) * -Mathf.Sign(player.transform.position.x);
						towardsDes = VolleyBall.getFlyVel(3f, xDir, 10f + MathU.randF(-1f, 1f));
						towardsDes.z *= -player.getWhichPartGround();
					}
					towardsDes = towardsDes.normalized * 5f;
					// 40 limits how far the drag bends the velocity.
					Vector3 finalVel = MathU.fixVelAlongDrag(towardsDes, new Vector2(0f, 1f), 40f, player.getDragScale());
					if(Audio.instance){
						Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OTHER);
					}
					return accurateChange(finalVel, AbstractClickBall.PERFECT_TIMING);
					
				}

				Vector3 finalVel1 = MathU.fixVelAlongDrag(standSpikeVel, new Vector2(0f, 1f), 
                    40f, player.getDragScale());
				if(Audio.instance){
					if(player.isRedTeam()){
						if(player.getOperateLevel() == Player.OPERATE_LONG){
							Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OUR);
						}else{
							Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OTHER);
						}
					}else{
						if(player.getOperateLevel() == Player.OPERATE_LONG){
							Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OTHER);
						}
					}
					float rand = MathU.randF(0f, 1f);
					if(player.getGender() == Player.MALE){
						if(rand > 0.5f){
							Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MALE_SPIKE);
						}else{
							Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MALE_DIG);
						}
					}else{
						if(rand > 0.5f){
							Audio.instance.playSound(Audio.STATE_AUDIO_NAME.FEMALE_SPIKE);
						}else{
							Audio.instance.playSound(Audio.STATE_AUDIO_NAME.FEMALE_DIG);
						}
					}
				}
				return accurateChange(finalVel1, AbstractClickBall.PERFECT_TIMING);
			}else{
				if(userOp != null && userOp.hasDragDir())
				{
					
					// A drag with normal timing leaves the ball's current velocity unchanged.
					if(resultDragHint(userOp.dragStartTime) == AbstractClickBall.NORMAL_TIMING){
	
						return player.getMatch().volleyBall.rigidbody.velocity;
					}
					else
					{
						// An upward drag plays the soft shot counted toward lobMaster; any other
						// drag plays the spike counted toward aceSpiker.
						if(userOp.getDragDir().y > 0f)
						{
							Vector3 towardsDes = new Vector3();//扣球后的飞行方向
							float absPz = Mathf.Abs(player.transform.position.z);
							if(absPz <= 3f){//靠近球网，不打线路，而是打扣球
								float ballPz = player.getMatch().volleyBall.transform.position.z;
								float towardsDesZ = -ballPz * 3f;
							
								towardsDesZ += Mathf.Sign(towardsDesZ) * MathU.randF(0.4f, 1f);
					
								towardsDes = VolleyBall.getFlyVelOverNet(ballPz, 0.1f, 0f, towardsDesZ);
							}else{
								float xDir = MathU.randF(-0.5f, 2f) * -Mathf.Sign(player.transform.position.x);
								towardsDes = VolleyBall.getFlyVel(3f, xDir, 10f + MathU.randF(-1f, 1f));
								towardsDes.z *= -player.getWhichPartGround();
							}
							// Timing starts at NORMAL and is raised to GOOD or PERFECT, which also
							// sets the operate level and the accuracy used by accurateChange.
							int timing = AbstractClickBall.NORMAL_TIMING;
							if(resultDragHint(userOp.dragStartTime) == AbstractClickBall.GOOD_TIMING){
								player.setOperateLevel(Player.OPERATE_SHORT);
								timing = AbstractClickBall.GOOD_TIMING;
							}else if(resultDragHint(userOp.dragStartTime) == AbstractClickBall.PERFECT_TIMING){
								player.setOperateLevel(Player.OPERATE_LONG);
								timing = AbstractClickBall.PERFECT_TIMING;
							}

							towardsDes = towardsDes.normalized * 5f;
							Vector3 finalVel = MathU.fixVelAlongDrag(towardsDes, userOp.getDragDir(), 
                                40f, player.getDragScale());
							if(Audio.instance){
								Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OTHER);

							}
							PlayingData.setAchievementCount((int)PlayingData.achievementKey.lobMaster);
							return accurateChange(finalVel, timing);
						}
						else
						{


							int timing = AbstractClickBall.NORMAL_TIMING;
							if(resultDragHint(userOp.dragStartTime) == AbstractClickBall.GOOD_TIMING){
								player.setOperateLevel (Player.OPERATE_SHORT);
								timing = AbstractClickBall.GOOD_TIMING;
							}else if(resultDragHint(userOp.dragStartTime) == AbstractClickBall.PERFECT_TIMING){
								player.setOperateLevel (Player.OPERATE_LONG);
								timing = AbstractClickBall.PERFECT_TIMING;

								// The hit effect plays only on perfect timing and when PhoneLevel
								// is at least 0.
								Vector3 ballPos = player.getMatch().volleyBall.transform.position;
								if(GlobalDefine.PhoneLevel >= 0)
								    SandEffect.playHitEffect(ballPos);
							}
							

							Vector3 finalVel = MathU.fixVelAlongDrag(standSpikeVel, userOp.getDragDir(), 
                                40f, player.getDragScale());
							if(Audio.instance){
								if(player.isRedTeam()){
									if(player.getOperateLevel() == Player.OPERATE_LONG){
										Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OUR);
									}else{
										Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OTHER);
									}
								}else{
									if(player.getOperateLevel() == Player.OPERATE_LONG){
										Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OTHER);
									}
								}
								float rand = MathU.randF(0f, 1f);
								if(player.getGender() == Player.MALE){
									if(rand > 0.5f){
										Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MALE_SPIKE);
									}else{
										Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MALE_DIG);
									}
								}else{
									if(rand > 0.5f){
										Audio.instance.playSound(Audio.STATE_AUDIO_NAME.FEMALE_SPIKE);
									}else{
										Audio.instance.playSound(Audio.STATE_AUDIO_NAME.FEMALE_DIG);
									}
								}
							}
							//开启成就

							PlayingData.setAchievementCount((int)PlayingData.achievementKey.aceSpiker);

							return accurateChange(finalVel, timing);
						}
						
					}
				}

				// With no drag the ball keeps its current velocity.
				return player.getMatch().volleyBall.rigidbody.velocity;
			}
		}
		else
		{
			// Computer or AUTOPLAY players get the velocity planned by genSpikePlan after the
			// sounds.
			if(Audio.instance){
				Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OTHER);
				float rand = MathU.randF(0f, 1f);
				if(player.getGender() == Player.MALE){
					if(rand > 0.5f){
						Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MALE_SPIKE);
					}else{
						Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MALE_DIG);
					}
				}else{
					if(rand > 0.5f){
						Audio.instance.playSound(Audio.STATE_AUDIO_NAME.FEMALE_SPIKE);
					}else{
						Audio.instance.playSound(Audio.STATE_AUDIO_NAME.FEMALE_DIG);
					}
				}
			}
			return this.spikeBallVel;
		}
	}


	protected override void waitEndBegin (float waitEndDuration)
	{
		base.waitEndBegin (waitEndDuration);
		setWaitEndGoto (PlayerStates.TeamPrepare);
	}

	/// <summary>
	/// Returns 0 when the player cannot reach the contact in time and 100 otherwise;
	/// getRecommendWeight passes this on.
	/// </summary>
	private int checkCanSpike(){
		Player player = getPlayer();
		PosVelSim posVelSim = player.getPosVelSim();
		var ball = player.getMatch().volleyBall;
		// Forecasts where and when the current ball reaches the contact height.
		posVelSim.reset(ball.rigidbody.position, ball.rigidbody.velocity, 0f);
		posVelSim.setY(spikeData.clickPos.y);
		Vector3 forecastPoint = posVelSim.getPos();
		float forcastTime = posVelSim.getTime();
		posVelSim.reset(forecastPoint, standSpikeVel, 0f);
		posVelSim.pushZ(0f);


		// These rotation queries also run genSpikePlan for the forecast point, so this check
		// replaces the stored plan.
		var r = getPersonRotationAtClick(forecastPoint);
		var p = getStandPosition(forecastPoint, r, spikeData.clickPos);
		var personTime = maxTimeOfRunRotate(p, getPersonRotationAtClick(forecastPoint));
		// Too late when the ball arrives before the run and turn plus the pre-contact animation
		// are done.
		if(forcastTime < personTime + getAniPreTime())
		{
			return 0;
		}

		return 100;
	}

	public int getRecommendWeight(){
		return checkCanSpike();
	}
}
