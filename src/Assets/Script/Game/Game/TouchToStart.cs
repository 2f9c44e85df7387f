/*
 * Shows or hides its own object by setting its active flag.
 */
using UnityEngine;

public class TouchToStart : MonoBehaviour {

	public void show(){
		gameObject.active = true;
	}

	public void hide(){
		gameObject.active = false;
	}
}
