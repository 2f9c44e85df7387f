/*
 * Spins the object around its up axis at 30 degrees per second and, while GlobalDefine.PhoneLevel
 * is not negative, pulses its x and z scale between 0.8 and 1 at 0.2 per second.
 */
using UnityEngine;

public class ShadowRotate : MonoBehaviour {
	private const float rotateSpeed = 30.0f;
	private const float scaleSpeed = 0.2f;
	private const float scaleRangeMin = 0.8f;
	private const float scaleRangeMax = 1f;
	private float tempScaleSpeed;
	void Start()
	{
		tempScaleSpeed = -scaleSpeed;
	}
	void Update () {
		transform.Rotate (Vector3.up*Time.deltaTime*rotateSpeed);
		if(GlobalDefine.PhoneLevel >= 0)
		{
			transform.localScale = new Vector3(transform.localScale.x+tempScaleSpeed*Time.deltaTime
			                                   ,transform.localScale.y,transform.localScale.z+
			                                   tempScaleSpeed*Time.deltaTime);
			// Only x is checked, so the direction flips after x passes a bound and can overshoot
			// it by one frame's step.
			if(transform.localScale.x >= scaleRangeMax)
			{
				tempScaleSpeed = -scaleSpeed;
			}else if(transform.localScale.x <= scaleRangeMin)
			{
				tempScaleSpeed = scaleSpeed;
			}
		}

	}
}
