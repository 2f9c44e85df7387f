/*
 * Small math helpers: tolerant float and quaternion comparison, random values from one shared
 * System.Random, and a velocity adjustment that steers a velocity's horizontal part along a drag
 * direction within an angle window.
 */
using UnityEngine;
using System;

public class MathU
{
    public static System.Random rand = new System.Random();

	public static bool qEqual( Quaternion value1, Quaternion value2)
	{
		// q and -q give the same rotation, so the absolute dot product near 1 counts as equal.
		float d = Quaternion.Dot(value1, value2);
		d = d<0? -d:d;
		return fEqual( d, 1f);
	}
	
	public static float getSlerpTime( float angle, float angleSpeed)
	{
		angle = Mathf.Clamp( angle, 0, 180);
		if ( fEqual( angle, 0)) { return 0;}
		// The time is angle/10, capped at 180/angleSpeed. For example, 90° at speed 30 gives
		// min(9, 6) = 6.
		float n = 10f;
		float r = angle/n;
		return Mathf.Min(r, 180f/angleSpeed);
	}
	
	
	public static float getAvgSlerpTime( float angleSpeed){
		return 180f/ angleSpeed;
	}
	
	
    public static bool fEqual(float value1, float value2)
    {
		float d = value1 - value2;
		d = d<0? -d:d;
		// Uses a fixed absolute tolerance of 0.00001, with no scaling to the size of the values.
		return d < 0.00001f;
    }
	
    public static float randF()
    {
		return randF(0f, 1f);
    }
	
    public static float randF(float min, float max)
    {
		// Reversed bounds are swapped, so randF(5, 2) returns a value in [2, 5).
		float start = Mathf.Min( min, max);
		float end = Mathf.Max( min, max);
        return (float)(rand.NextDouble() * (end - start) + start);
    }
	
    public static float angle(Vector2 v)
    { 
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }  
	
    public static bool randProbability(float probability)
    {
        // NextDouble is in [0,1), so a probability of 0 never succeeds and 1 always does.
        return ( rand.NextDouble() < probability);
    }	
	
	public static bool randBoolean(){
		return randProbability( 0.5f);
	}
	

    public static Vector3 rotateARoundY( Vector3 v, float angle)
    {
		Quaternion quat = Quaternion.Euler( 0, angle, 0);
		Matrix4x4 m = new Matrix4x4();
		m.SetTRS( Vector3.zero, quat, Vector3.one);
		return m.MultiplyVector( v);
    }
	 
	public static Vector3 fixVelAlongDrag( Vector3 defaultVel, Vector2 dragDir, float deltaAngle, float angleScale)
    {   
		dragDir = scaleDragDir( dragDir, angleScale);

        // A zero velocity or a zero drag direction leaves the velocity unchanged.
        if ( fEqual( defaultVel.sqrMagnitude, 0f)) { return defaultVel;}
		if ( fEqual( dragDir.sqrMagnitude, 0f)) { return defaultVel;}

        if (dragDir.y < 0)
            dragDir.y *= -1;
   
        // The horizontal velocity is negated into the XY plane, and the return line negates it
        // back. The vertical component passes through unchanged.
        Vector2 v1 = new Vector2(-defaultVel.x, -defaultVel.z);
        dragDir = dragDir.normalized * v1.magnitude;
        
        float angle2 = angle(dragDir);
        float minAngle = 90 - deltaAngle;
        float maxAngle = 90 + deltaAngle;
		Vector2 target = new Vector2( dragDir.x, dragDir.y);
        // Directions outside 90±deltaAngle degrees are replaced by the nearest window edge at the
        // same length.
        if (angle2 > maxAngle || angle2 < minAngle)
        {
            if (angle2 > maxAngle)
                target = new Vector2(1, Mathf.Tan(maxAngle*Mathf.Deg2Rad));
            if (angle2 < minAngle)
                target = new Vector2(1, Mathf.Tan(minAngle * Mathf.Deg2Rad));
			
			target.Normalize();
			target *= dragDir.magnitude * Mathf.Sign( dragDir.x);
        }
		
        return new Vector3(-target.x, defaultVel.y, -target.y);
    }
	
	static Vector2 scaleDragDir( Vector2 dragDir, float angleScale)
	{
		// The direction is folded to y ≥ 0 and its deviation from 90° is scaled. For example,
		// (1,1) is 45°, a deviation of -45; with scale 0.5 that gives 67.5°, so (1, tan 67.5°).
		dragDir.y =Mathf.Abs( dragDir.y);
        float da = angle(dragDir);
        float sa = da-90;		
		sa *= angleScale;
		da  = 90 + sa;
		da = Mathf.Clamp( da, 0f, 180f);
		if ( sa < 0){
        	dragDir.Set(1, Mathf.Tan( da * Mathf.Deg2Rad));
		} else {
        	dragDir.Set(-1, -Mathf.Tan( da * Mathf.Deg2Rad));
		}
		return dragDir;
	}
}
