/*
 * Gives this object's world origin and logs it raised on y by the ball radius.
 */
using UnityEngine;

public class PositionTracker : MonoBehaviour {

	public Vector3 getWorldPos() {
		return transform.TransformPoint (0, 0, 0);
	}

	public void logPosition() {
		// 计算球的中心轴的世界坐标
		Vector3 p = getWorldPos ();
		p.y += VolleyBall.BALL_RADIS;
		Debug.Log ("log " + name + " finger position. " + p);
	}
}
