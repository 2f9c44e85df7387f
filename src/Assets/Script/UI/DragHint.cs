/*
 * Fills a hint slider with game time after startHint and reports its value at a press. After
 * stopSlider, later presses get the frozen value.
 */
using UnityEngine;

public class DragHint : MonoBehaviour {

	public UISlider slider;

	private float halfTime = 1.0f;
	private float startTime;
	private float startRealTime;
	private float value;
	private bool running;

	//the bar runs from 0 to 1 in 2 * halfTime: 0.5 is the moment to hit
	public void startHint(float halfTime){
		this.halfTime = halfTime;
		startTime = Time.time;
		startRealTime = Time.realtimeSinceStartup;
		value = 0.0f;
		running = true;
		slider.value = value;
	}

	void Update () {
		if(running){
			slider.value = currentValue();
		}
	}

	private float currentValue(){
		// With halfTime 1, the bar is at 0.75 after 1.5 s and stops at 1.
		return Mathf.Min((Time.time - startTime) / (2 * halfTime), 1.0f);
	}

	//pressTime: Time.realtimeSinceStartup of the press
	public float getSliderValue(float pressTime){
		// A press made before the start, in real time, gives 0.
		if(pressTime < startRealTime)
			return 0.0f;
		return running ? currentValue() : value;
	}

	public void stopSlider(){
		if(running){
			value = currentValue();
			running = false;
			slider.value = value;
		}
	}
}
