/*
 * Runs a player to a destination while turning. A MoveTo moves them while a RotateTo first faces
 * them along the travel direction. Near the end of the move, updateRunTo restarts the same
 * RotateTo toward the final target. The end callback fires once the move callback and this second
 * rotation's callback have both set their flags; the first rotation has no callback, so it never
 * counts. updateRunTo must be called each frame after init.
 */
using UnityEngine;

public class RunTo {
	private MoveTo moveToObj = null;
	private RotateTo rotateToObj = null;


	public bool runToIsExecuting = false;
	public RunEndCallBack runCallBack = null;
	public Player player = null;
	
	// 用于维护rungToEnd的状态，在移动和旋转都结束的情况下才调用callback
	public bool moveEnded;
	public bool rotateEnded;
	
	// 是否开始末端的旋转
	public bool secondRotateStarted = false;
	public float timeOfSecondRotate;
	
	// 目标角度
	public Quaternion secondTargetRotation = default(Quaternion);

	private float rSpeed = -1;

	public delegate void RunEndCallBack();

	public void reset() {
		runToIsExecuting = false;
		runCallBack = null;
		player = null;
		moveEnded = true;
		rotateEnded = true;
		secondRotateStarted = false;
		timeOfSecondRotate = -1;

		moveToObj.reset ();
		rotateToObj.reset ();
	}

	public float init(Player player, float speed, float rSpeed, Vector3 dest, Quaternion targetRotate,
	                  RunEndCallBack callBack, bool playAni, Interpolation.InterFun fun, float delayTime) {

		delayTime = Mathf.Clamp(delayTime, 0, float.MaxValue);
		this.rSpeed = rSpeed;
		// A non-positive rotate speed falls back to the player's raw rotate speed for both
		// rotations.
		if(rSpeed <= 0){
			rSpeed = this.rSpeed = player.getRawRotateSpeed();
		}
		// 开始执行
		runToIsExecuting = true;
		runCallBack = callBack;
		this.player = player;

		// 标志需要执行两件事情，并且记录结束
		moveEnded = false;
		rotateEnded = false;
		// 是否开始末端的旋转
		secondRotateStarted = false;

		float distance = (dest - player.transform.position).sqrMagnitude;
		Quaternion firstTargetRotate;
		// With no distance to cover, the first rotation keeps the current facing.
		if (MathU.fEqual (distance, 0)) {
			firstTargetRotate = player.transform.rotation;
		} else {
			firstTargetRotate = Quaternion.LookRotation (dest - player.transform.position);
		}
		float angle = Quaternion.Angle (firstTargetRotate, targetRotate);
		
		// 计算中途旋转的时间
		timeOfSecondRotate = MathU.getSlerpTime (angle, this.rSpeed);
		
		this.secondTargetRotation = targetRotate;

		moveToObj = new MoveTo ();			
		float moveTime = moveToObj.init (player, speed, dest, runToMoveEnd, playAni, fun, delayTime);

		rotateToObj = new RotateTo ();
		float rotateTime = rotateToObj.init (player, firstTargetRotate, null, rSpeed, delayTime);

		// When facing the travel direction takes longer than the whole move, the second rotation
		// is given the time of a 180-degree turn.
		if (rotateTime > moveTime) {
			timeOfSecondRotate = MathU.getSlerpTime (180, this.rSpeed);
		}

		// moveTime already includes the delay. For example, a 2 s move with a 0.5 s delay and a
		// 0.4 s second turn returns max(0.9, 2) = 2.
		return Mathf.Max (timeOfSecondRotate + delayTime, moveTime);
	}
	
	private void checkRunToEnded() {
		if (moveEnded && rotateEnded) {
			runToIsExecuting = false;
			if (this.runCallBack != null) { runCallBack(); }
		}
	}

	protected virtual void runToMoveEnd(Vector3 dest, float timeUsed, float delayTime) {
		moveEnded = true;
		checkRunToEnded();
	}
	
	protected virtual void runToRotateEnd(Quaternion target, float timeUsed, float delayTime) {
		rotateEnded = true;
		checkRunToEnded();
	}

	public bool isRunning () {
		return runToIsExecuting;
	}
	
	public void updateRunTo () {
		if (moveToObj != null) {
			this.moveToObj.updateMovingTo ();
		}
		if (rotateToObj != null) {
			this.rotateToObj.updateRotateTo ();

		}

		if (runToIsExecuting) {
			
			float delayTimeRotate = timeOfSecondRotate;
			delayTimeRotate = delayTimeRotate + Time.deltaTime;
			float timeLeftMove = moveToObj.getMoveTimeLeft ();
			
			// The second turn starts one frame early, once the move's remaining time is within its
			// duration. getMoveTimeLeft returns -1 after arrival, so the turn still starts if the
			// move ended first.
			if (!secondRotateStarted && timeLeftMove <= delayTimeRotate) {
				secondRotateStarted = true;
				rotateToObj.init (player, this.secondTargetRotation, this.runToRotateEnd, this.rSpeed);
			}
		}
	}
}
