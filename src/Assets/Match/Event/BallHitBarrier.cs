/*
 * Match event recording how the ball struck a barrier, floor or net, and where.
 * Match.matchHandleEvent ends the round for either hit type. Afterwards the event is passed to
 * Pools.recycle, where recycled resets it to INVALID at the origin.
 */
using System;
using UnityEngine;

public class BallHitBarrier : MatchEvent, Pools.Poolable {
		
	public static readonly int INVALID = -1;
	public static readonly int HIT_NET = 1; //撞网
	public static readonly int HIT_FLOOR = 0;//排球撞地

	public int hitType = INVALID;
	public Vector3 hitPosition;

	public static string toTypeStr(int type) {
		
		if (type == INVALID) {
			return "INVALID";
		} else if (type == HIT_FLOOR) {
			return "HIT_FLOOR";
		} else if (type == HIT_NET) {
			return "HIT_NET";
		}
		// Any value other than the three constants, for example 5, falls through to here.
		return "Invalid String";
	}
	
	public override void beforeHandle() {
		base.beforeHandle ();
	}

	public override void afterHandle() {
		base.afterHandle ();
	}

	public virtual void init(bool isPooled) {
		
	}
	
	public virtual void recycled() {
		hitPosition.Set (0.0f, 0.0f, 0.0f);
		hitType = INVALID;
		
	}

	public override string ToString() {
		
		String output = "BallHitBarrier[" + toTypeStr (hitType) + "]" + hitPosition + " Time.time:"
							+ Time.time;
		return output;
	}
}
