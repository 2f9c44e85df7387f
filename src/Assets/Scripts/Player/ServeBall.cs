/*
 * Runs a serve. The player stands behind the end line and waits for a drag, then holds the ball in
 * the hand during the toss animation. The ball is released on a computed arc, and the hit velocity
 * is chosen at the click. Per-gender ServeData turns animation frame indices into seconds, which
 * fix the release time, the click time and the release velocity. checkClickBegin arms the hand
 * hold, and shouldAttachHand keeps the ball with the player until timeToFree has passed, then
 * frees it once. Only after that can the click happen, and the state moves to WaitReturn after a
 * short delay.
 */
using UnityEngine;
using System;



public class ServeBall : AbstractClickBall {

	/// <summary>
	/// Serve spot for the positive court side; getStandPosition negates it for the negative side
	/// and replaces x.
	/// </summary>
	public static readonly Vector3 SERVE_POS = new Vector3(0f, 0f, 9f);

	public static readonly string ANI_SERVEBALL = "faqiu";



	/// <summary>
	/// At 24 frames per second the ball is released at frame 12 (0.5 s), the click is at frame 37
	/// (about 1.54 s) and the animation lasts 52 frames (about 2.17 s).
	/// </summary>
	private static ServeData maleData = new ServeData(){
		freePos = new Vector3(-0.29f, 1.403f, 8.26f),
		freeFid = 12, 
		clickPos = new Vector3(-0.17f, 2.943f, 8.625f),
		clickFid = 37,
		frameNum = 52,
		sampleRate = 24
	};

	/// <summary>
	/// Positions are divided by 80 to bring them to the same units as the male data; release is at
	/// about 0.54 s and the click at 1.25 s.
	/// </summary>
	private static ServeData femaleData = new ServeData(){ 
		freePos = new Vector3(4.199997f, 137.5f, -28.5f) / 80f,
		freeFid = 13, 
		clickPos = new Vector3(-9.5f, 181.2f, 4.200012f)/ 80f,
		clickFid = 30,
		frameNum = 44,
		sampleRate = 24
	};



	/// <summary>
	/// Chosen once in the constructor from the gender and read by the hold timer and the
	/// release-velocity math.
	/// </summary>
	private ServeData serveData;


	public ServeBall(PlayerStates m) : base(m, 1.0f, 1.0f){
		this.serveData = getServeData(m.getPlayer().getGender());
		base.init(ANI_SERVEBALL, this.serveData.aniDuration, this.serveData.timeToClick, this.serveData.clickPos, PlayerClickBall.SERVE);
	}


	/// <summary>
	/// Any gender value other than Player.MALE gets the female data.
	/// </summary>
	public static ServeData getServeData(int gender){
		if(gender == Player.MALE){
			return maleData;
		}
		else{
			return femaleData;
		}
	}


	protected override Vector3 forCastBallPos(){
		return Vector3.zero;
	}


	/// <summary>
	/// Ignores clickPos: the server faces the direction set for its court side.
	/// </summary>
	protected override Quaternion getPersonRotationAtClick (Vector3 clickPos)
	{
		return Team.getFaceTo(getPlayer().getWhichPartGround());
	}

	/// <summary>
	/// Example: on a negative side SERVE_POS becomes (0, 0, -9), and a player at x = -2 gets x in
	/// -3..-1. Mathf.Sign returns 1 for 0, so a player at x = 0 goes to positive x.
	/// </summary>
	protected override Vector3 getStandPosition (Vector3 clickPos, Quaternion r, Vector3 relPos)
	{
		int whichPart = getPlayer().getWhichPartGround();
		Vector3 p = SERVE_POS;
		if(whichPart < 0){
			p *= -1;
		}
		var playerPos = getPlayer().transform.position;
		p.x = MathU.randF(1f, 3f) * Mathf.Sign(playerPos.x);

		return p;
	}
		


	protected override void waitChanceBegin ()
	{
		// For the red team any leftover drag is removed first, so only a drag made after this
		// point can end the wait in waitChanceShouldEnd.
		base.waitChanceBegin ();

		var player = getPlayer ();
		if (player.isRedTeam ()) {
			var gameUI = player.getMatch ().stage.gameUI;
			gameUI.getDragDetector ().deleteDrag ();
		}
	}

	/// <summary>
	/// Ends the wait on the first recorded drag and consumes it. Until then the touch prompt is
	/// re-shown on every check.
	/// </summary>
	protected override bool waitChanceShouldEnd (float alreadyWaitTime){
		var player = getPlayer();
		var gameUI = player.getMatch().stage.gameUI;
		DragDetector.DragLog dragLog = gameUI.getDragDetector().getLatestDragLog();
		if (dragLog != null) {
			getPlayer().getMatch().touchToStart.hide();
			gameUI.getDragDetector().deleteDrag();
			return true;
		}else{
			getPlayer().getMatch().touchToStart.show();
		}

		return false;
	}

	/// <summary>
	/// The serve chance never lapses; only a drag ends the wait.
	/// </summary>
	protected override bool checkChancePassed(){
		return false;
	}


	private bool shouldAttach = false;




	protected override bool checkClickBegin (PlayerClickBall clickE)
	{
		// Armed before the base click check begins, so updateCheckClick holds the ball from its
		// first update.
		shouldAttach = true;

		return base.checkClickBegin (clickE);
	}


	/// <summary>
	/// This is also the only place the ball is freed. When the time since the click check began
	/// reaches timeToFree, the flag is cleared before ballFreedByHand runs. That keeps the release
	/// to one call, even though both updateCheckClick and isClickShouldHappen call this.
	/// </summary>
	private bool shouldAttachHand(){
		
		if(shouldAttach){
			var checkClickStartTS = getCheckClickStartTS();
			var timePast = Time.time - checkClickStartTS;
			if(timePast >= serveData.timeToFree){
				shouldAttach = false;
				ballFreedByHand();
			}
		}
		return shouldAttach;
	}

	private void ballFreedByHand(){
		var vel = getFreeBallVel();
		var match = getPlayer().getMatch();
		var ball = match.volleyBall;
		ball.freeByHand(vel);

		// The serve tip is shown only while the serve tutorial is untaken.
		if(PlayingData.getTeachState(PlayingData.TEACH_STATE_SERVE) == PlayingData.NO_TEACH){
			match.stage.gameUI.tipToServe.showIfNeed();
		}
			
	}

	/// <summary>
	/// The vertical part is the average rise Δy/dt minus half of ACCEL·dt: the launch speed that
	/// covers Δy in dt under constant acceleration ACCEL. Male example: dt = 1.5417 − 0.5 = 1.0417
	/// s and Δy = 2.943 − 1.403 = 1.54, so Δy/dt ≈ 1.478 before the gravity term. x and z are
	/// multiplied by the court-side value, so a negative side flips them.
	/// </summary>
	private Vector3 getFreeBallVel(){
		Vector3 freePos = serveData.freePos ;
		Vector3 clickPos = serveData.clickPos;
		float dt = serveData.timeToClick - serveData.timeToFree;
		Vector3 vel = (clickPos - freePos) / dt;
		float vY = (clickPos.y - freePos.y) / dt;
		float accel = Consts.ACCEL * dt;
		int whichPart = getPlayer().getWhichPartGround();
		vel.y = vY - 0.5f * accel;
		vel.x *= whichPart;
		vel.z *= whichPart;
		return vel;
	}
		

	/// <summary>
	/// The hold check runs before the base update, so the ball follows the player's hand until
	/// release.
	/// </summary>
	protected override void updateCheckClick(){
		if(shouldAttachHand()){
			var player = getPlayer();
			VolleyBall ball = player.getMatch().volleyBall;
			ball.riseByHand(player);
		}

		base.updateCheckClick();
	}
		

	protected override bool isClickShouldHappen (DragDetector.DragLog userOp, float phaseTimePast)
	{
		// Blocks the click while the ball is held; the left operand is evaluated first, so the
		// release check also runs here.
		return !shouldAttachHand() && base.isClickShouldHappen(userOp, phaseTimePast);
	}

	protected override Vector3 checkClickEnd (PlayerClickBall e, DragDetector.DragLog userOp)
	{
		base.checkClickEnd(e , userOp);
        var player = getPlayer();

		// a, b and c feed VolleyBall.getFlyVel. a is the gender base value with ±0.1 jitter, c is
		// 11 or 13 times the negated court side, and b starts at 0 and is set per branch.
		float a = 0f;
		float b = 0f;
		float c = 0f;

		if(player.getGender() == Player.MALE){
			a = 1.2f + MathU.randF(-0.1f, 0.1f);
			c = 11f * -player.getWhichPartGround();
		}else{
			a = 2.6f + MathU.randF(-0.1f, 0.1f);
			c = 13f * -player.getWhichPartGround();
		}

		if(userOp != null && userOp.hasDragDir()){
			Vector3 pureFlyVel = VolleyBall.getFlyVel(a, b, c);

			// First drag serve while the tutorial is untaken: the tutorial is marked done and b
			// becomes the x offset to the blue team's player1. The drag direction is not applied.
			if(PlayingData.getTeachState(PlayingData.TEACH_STATE_SERVE) == PlayingData.NO_TEACH){
				PlayingData.saveTeachState(PlayingData.TEACH_STATE_SERVE);
				float ourX = player.transform.position.x;
				float otherX = player.getMatch().blueTeam.player1.transform.position.x;
				b = otherX - ourX;
				// Plays the hit sound, then a male or female voice line, spike or dig at 50/50.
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
				return VolleyBall.getFlyVel(a, b, c);
			}

			Vector2 dragV = userOp.getDragDir();
			// A zero-length drag becomes a nearly straight-forward direction with a small random
			// sideways part.
			if(MathU.fEqual(dragV.sqrMagnitude, 0f)){
				dragV.Set(MathU.randF(-0.2f, 0.2f), 1f);
			}
			// Good timing sets the short operate level and perfect timing the long one; other
			// timings leave it unchanged.
			if(this.resultDragHint (userOp.dragStartTime) == AbstractClickBall.GOOD_TIMING){
				player.setOperateLevel(Player.OPERATE_SHORT);
			}
			else if(this.resultDragHint (userOp.dragStartTime) == AbstractClickBall.PERFECT_TIMING){
				player.setOperateLevel(Player.OPERATE_LONG);
			}
			if(Audio.instance){
				if(player.isRedTeam()){
					Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OUR);
				}else{
					Audio.instance.playSound(Audio.STATE_AUDIO_NAME.SPIKE_OTHER);
				}
				var rand = MathU.randF(0f, 1f);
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
			// The base flight velocity is bent toward the drag direction, limited by 22 and the
			// player's drag scale.
			Vector3 finalVel = MathU.fixVelAlongDrag(pureFlyVel, dragV, 
                22f, player.getDragScale());
			return finalVel;

		}else{
			// With no drag, b is drawn so that ourX + b lies in [PLAYER_MIN_X + 1, PLAYER_MAX_X −
			// 1].
			float ourX = player.transform.position.x;
			float minOffsetX = Consts.PLAYER_MIN_X - ourX + 1f;
			float maxOffsetX = Consts.PLAYER_MAX_X - ourX - 1f;
			b += MathU.randF(minOffsetX, maxOffsetX);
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
			return VolleyBall.getFlyVel(a, b, c);
		}

	}


	/// <summary>
	/// The requested state is discarded: the base gets invalidState, and 0.1 s later the player
	/// switches to WaitReturn.
	/// </summary>
	protected override void waitEndStateSwitch (int toState)
	{
		base.waitEndStateSwitch (PlayerStates.invalidState);

		Match.addDelayTask(delegate(object Object) {
			getPlayerStates().switchState(PlayerStates.WaitReturn);
		}, 0.1f);
	}

	public class ServeData{
		public Vector3 freePos;
		public int freeFid;
		public Vector3 clickPos;
		public int clickFid;
		public int frameNum;
		public int sampleRate = 24;

		/// <summary>
		/// Frame-to-seconds factor; the properties below multiply a frame index or count by it.
		/// </summary>
		public float frameTime{
			get{
				return 1.0f / sampleRate;
			}
		}

		public float aniDuration{
			get{
				return frameTime * frameNum;
			}
		}

		public float timeToClick{
			get{
				return frameTime * clickFid;
			}
		}

		public float timeToFree{
			get{
				return frameTime * freeFid;
			}
		}
	}
}
