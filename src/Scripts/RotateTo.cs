/*
 * Turns a player from their rotation at init to a target by spherical interpolation, after an
 * optional delay. updateRotateTo must be called each frame. The turn ends once the rotation
 * matches the target, firing the callback once.
 */
using UnityEngine;


public class RotateTo {
	public Player rotatePlayer = null;
	public float rotateSpeed;
	public Quaternion toRotation;
	public Quaternion fromRotation;
	public RotateCallBack rotateCallBack = null;
	public float startTimeStamp;
	public float rotateTimeStamp;

	public bool arriveDestAngle = true;
	public delegate void RotateCallBack(Quaternion target, float timeUsed, float delayTime);

	public void reset() {
		rotatePlayer = null;
		rotateSpeed = 1;
		toRotation = Quaternion.identity;
		fromRotation = Quaternion.identity;
		rotateCallBack = null;
		arriveDestAngle = true;
		startTimeStamp = -1;
		rotateTimeStamp = -1;
	}

	public float init (Player player, Quaternion target, RotateCallBack callBack, float rSpeed) {
		return init(player, target, callBack, rSpeed, -1);
	}

	public float init (Player player, Quaternion target, RotateCallBack callBack, float rSpeed, float delayTime) {
		
		delayTime = Mathf.Clamp(delayTime, 0, float.MaxValue);
		
		rotatePlayer = player;
		fromRotation = player.transform.rotation;
		this.toRotation = target;
		
		rotateSpeed = rSpeed;
		// A negative speed falls back to the player's raw rotate speed.
		if(rotateSpeed < 0){
			rotateSpeed = player.getRawRotateSpeed();
		}
		
		rotateCallBack = callBack;
		arriveDestAngle = false;
		startTimeStamp = Time.time;
		rotateTimeStamp = Time.time + delayTime;


		float angle = Quaternion.Angle (fromRotation, toRotation);
		return MathU.getSlerpTime (angle, rotateSpeed) + delayTime;
	}

	public void updateRotateTo() {
		
		if (this.arriveDestAngle) {
			return;
		}
		
		float timeUsed = Time.time - rotateTimeStamp;

		if (timeUsed >= 0) {
			Transform trans = rotatePlayer.transform;
			float angleSpeed = this.rotateSpeed / 180f;
			// The interpolation parameter grows by rotateSpeed/180 per second regardless of the
			// angle, so speed 360 completes any turn in 0.5 s.
			trans.rotation = Quaternion.Slerp (fromRotation, toRotation, timeUsed * angleSpeed);
			float dot = Quaternion.Dot (trans.rotation, toRotation);
			// q and -q are the same rotation, so the sign of the dot product is ignored.
			dot = dot < 0 ? -dot:dot;
			if (MathU.fEqual (dot, 1)) {
				rotatedToEnd ();
			}
		}
	}

	private void rotatedToEnd() {
		this.arriveDestAngle = true;
		if (this.rotateCallBack != null) {
			this.rotatePlayer.transform.rotation = toRotation;
			RotateCallBack callBack = this.rotateCallBack;
			// Cleared before invocation, so a new init made from inside the callback keeps its own
			// callback.
			rotateCallBack = null;
			callBack(toRotation, (Time.time - rotateTimeStamp), (rotateTimeStamp - startTimeStamp));
		}
	}
}
