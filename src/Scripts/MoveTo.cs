/*
 * Moves a player in a straight line from their position at init to a destination over a planned
 * time, optionally after a delay. init computes the plan and returns its total length.
 * updateMovingTo must then be called each frame: it starts the run animation once the delay
 * passes, places the player along an easing curve, and calls moveToEnd at full progress. moveToEnd
 * snaps to the destination and fires the callback once; stopMoving ends a move without firing it.
 */
using UnityEngine;

public class MoveTo {

	public Vector3 fromPos = Vector3.zero;
	public Vector3 dest = Vector3.zero;
	public float planRunTime = 0;

	public float startTimeStamp;

	// 角色奔跑开始的时间
	public float runTimeStamp;
	public MoveCallBack moveCallBack = null;
	public Player movePlayer = null;
	
	
	public float aniPlaySpeed = 1;
	
	public bool arriveDest = true;

	private Interpolation.InterFun fun = null;
	private bool playAni = true;
	private bool runStarted = false;
	
	private static Interpolation.InterFun defaultFun = null;

	public void reset() {
		this.fromPos = Vector3.zero;
		this.dest = Vector3.zero;
		this.planRunTime = 0;
		this.arriveDest = true;
		this.startTimeStamp = -1;
		this.runTimeStamp = -1;
		this.moveCallBack = null;
		this.movePlayer = null;
		this.fun = null;
		this.playAni = true;
		this.runStarted = false;
	}
	
	// 播放移动动画
	public float init (Player player, float speed, Vector3 dest, MoveCallBack callBack, bool playRunAni, Interpolation.InterFun fun) {
		return init(player, speed, dest, callBack, playRunAni, fun, -1);
	}

	// return the time needs to run
	public float init (Player player, float speed, Vector3 dest, MoveCallBack callBack, bool playRunAni, Interpolation.InterFun fun, float delayTime) {
		
		fromPos = player.transform.position;
		this.dest = dest;

		float length = (dest - fromPos).magnitude;
		
		if (MathU.fEqual (length, 0)) {
			planRunTime = 0;
		} else {
			// For example, 6 m at speed 3 plans 2 s; with the default delay of -1 clamped to 0,
			// init returns 2.
			planRunTime = (dest - fromPos).magnitude / speed;
		}
		
		// Animation speed is run speed relative to the standing run speed. Speeds below
		// MIN_RAW_RUN_SPEED play at that floor's rate.
		aniPlaySpeed = Mathf.Max (speed, Player.MIN_RAW_RUN_SPEED) / Player.ANI_STAND_RUN_SPEED;
		
		movePlayer = player;
		this.moveCallBack = callBack;
		arriveDest = false;
		
		delayTime = Mathf.Clamp(delayTime, 0, float.MaxValue);
		startTimeStamp = Time.time;
		runTimeStamp = startTimeStamp + delayTime;

		this.fun = fun;
		this.playAni = playRunAni;
		this.runStarted = false;
		
		if (playRunAni) {
			AniProxy ani = player.getAnimation ();
			if (!ani.IsPlaying (IdleBreath.ANI_BREATH) && !ani.IsPlaying(IdleBreath.ANI_STANDBREATH)) {
				ani.CrossFade(IdleBreath.ANI_BREATH);
			}
		}
		
		// camera move
		if (player.allowCameraFollow()) {
			Vector3 camDest = dest;
			// Keeps the camera target's z at 3.5 or more.
			camDest.z = Mathf.Clamp(camDest.z, 3.5f, float.MaxValue);
			player.tellCameraPlayerGoto(camDest);
		}


		
		return planRunTime + delayTime;
	}

	public void stopMoving() {
		if (!arriveDest) {

			AniProxy ani = movePlayer.getAnimation();
			if (ani.IsPlaying(Player.ani_run)) {
				ani.CrossFade(IdleBreath.ANI_BREATH);
			}
			else {
				Debug.LogError("player is not playing running animation when run end:");
			}
			arriveDest = true;
			this.moveCallBack = null;
		}
	}

	public void updateMovingTo() {
		if (arriveDest) {
			return;
		}
		
		// is player end moving
		bool moveend = false;

		if (Time.time >= runTimeStamp) {
			if(!runStarted){
				runStarted = true;
				beginRun();
			}
			if (!MathU.fEqual (planRunTime, 0)) {
				
				// Progress is clamped to 0..1 and passed through the easing function, or through
				// runInter when none was given; reaching 1 ends the move.
				float runprogress = (Time.time - runTimeStamp) / planRunTime;
				
				runprogress = Mathf.Clamp01 (runprogress);
				Interpolation.InterFun f = this.fun;
				if(f == null){
					f = runInter;
				}
				float r = f(runprogress);
				Vector3 position = (dest - fromPos) * r + fromPos;
				movePlayer.setPlayerPosition(position);
				
				if (runprogress >= 1) {
					moveend = true;
				}
			} else {
				// A zero-length plan ends on the first frame after the delay.
				moveend = true;
			}
		}
		
		// move to end
		if (moveend) {
			moveToEnd ();
		}
	}
	
	void beginRun() {
		if (playAni) {
			AniProxy ani = movePlayer.getAnimation ();
			ani[Player.ani_run].speed = aniPlaySpeed;
			ani.CrossFade(Player.ani_run);
		}
	}
	
	// play no-animation move end
	public void moveToEnd () {
		AniProxy ani = movePlayer.getAnimation ();

		if (playAni) {
			ani.CrossFade (IdleBreath.ANI_BREATH);
		}
		
		Transform trans = movePlayer.transform;
		trans.position = dest;
		arriveDest = true;
		
		
		if (moveCallBack != null) {
			float timeUsed = Time.time - runTimeStamp;
			// The callback is cleared before it is invoked, so a new init made from inside it
			// keeps its own callback.
			MoveCallBack callBack = this.moveCallBack;
			this.moveCallBack = null;
			callBack(dest, timeUsed, runTimeStamp - startTimeStamp);			
		}

	}
	
	public float getMoveTimeLeft () {
		if (arriveDest) {
			return -1;
		}
		// For example, a 0.5 s delay and a 2 s run, checked 1 s after init, leave 1.5 s. Returns
		// -1 once the player has arrived.
		float timeUsed = Time.time - startTimeStamp;
		float delayTime = runTimeStamp - startTimeStamp;
		float totalTime = planRunTime + delayTime;
		return totalTime - timeUsed;
	}

	/// <summary>
	/// Builds the default easing once and reuses it.
	/// </summary>
	private static float runInter(float progress) {
		if (defaultFun == null) {
			defaultFun = Interpolation.getPhasePower2(0.5714286f, 2);
		}
		return defaultFun(progress);
	}


	public delegate void MoveCallBack(Vector3 dest, float timeUsed, float delayTime);
}
