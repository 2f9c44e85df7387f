/*
 * Moves a point with constant x and z velocity and constant ACCEL on y, and adds up elapsed time.
 * pushX, pushZ and setY each solve for the time needed to reach a target coordinate, then hand it
 * to pushTime, which alone changes position, velocity and time.
 */
using UnityEngine;

public class PosVelSim {
	Vector3 pos;
	Vector3 vel;
	float time;
	Player player;

	public PosVelSim(Player player) {
		this.player = player;
	}

	public Player getPlayer() {
		return player;
	}

	public void reset(Vector3 pos, Vector3 vel) {
		reset(pos, vel, 0);
	}

	public void reset(Vector3 pos, Vector3 vel, float initTime) {
		this.pos = pos;
		this.vel = vel;
		this.time = initTime;
	}

	public void pushTime(float duration) {
		// 计算运动之后的位置
		float prev_vel_y = vel.y;
		float cur_vel_y = prev_vel_y + Consts.ACCEL * duration;
		// Average of start and end velocity gives the exact y shift under constant acceleration.
		float delta_pos_y = (cur_vel_y + prev_vel_y)/2 * duration;
		pos.x += vel.x * duration;
		pos.y += delta_pos_y;
		pos.z += vel.z * duration;
		vel.y = cur_vel_y;

		// 末了添加上时间
		time += duration;
	}

	public void pushZ(float z) {
		// 判断速度符号是否和距离符号不同向
		float delta_z = z - pos.z;
		// A product of zero or less means zero velocity or a target behind the motion, so nothing
		// moves and no division by zero occurs.
		if (delta_z * vel.z <= 0) {
			return ;
		}
		
		float time = delta_z / vel.z;
		pushTime(time);
	}

	public void pushX(float x) {
		// 判断速度符号是否和距离符号不同向
		float delta_x = x - pos.x;
		if (delta_x * vel.x <= 0) {
			return ;
		}

		float time = delta_x / vel.x;
		pushTime(time);
	}

	public bool setY(float y) {
		return setY(y, true);
	}

	// 推得y坐标数值,可选最值索引
	public bool setY(float y, bool needMaxTimeStamp) {
		float u = vel.y;
		float s1 = pos.y;
		float s2 = y;
		float a = Consts.ACCEL;

		float ds = s2 - s1;
		float da = a;
		float db = 2 * u;
		float dc = -2 * ds;

		// Discriminant of a t² + 2u t − 2ds = 0, which is ds = ut + at²/2 doubled; a negative
		// value means y is never reached and state stays unchanged.
		float t = db * db - 4 * da * dc;
		if (t < 0) {
			return false;
		} 
		float t_ = 0;
		// This picks the +sqrt root; when ACCEL is negative that is the later crossing. A negative
		// root makes pushTime rewind the state.
		if (needMaxTimeStamp) {
			t_ = (db + Mathf.Sqrt (t)) / (-2f * da);
		} else {
			t_ = (db - Mathf.Sqrt (t)) / (-2f * da);
		}

		pushTime (t_);
		return true;
	}

	public float getTime() {
		return time;
	}

	public Vector3 getPos() {
		return pos;
	}

	public Vector3 getVel() {
		return vel;
	}
}
