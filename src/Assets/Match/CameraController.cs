using UnityEngine;

public class CameraController : MonoBehaviour {

	public float followSpeed = 2.0f;

	private bool hasOffset = false;
	private Vector3 offset;
	private Vector3 destination;
	private float moveBoost = 1.0f;

	void Awake () {
		destination = transform.position;
	}

	void LateUpdate () {
		transform.position = Vector3.Lerp(transform.position, destination, followSpeed * moveBoost * Time.deltaTime);
	}

	//follows where the controlled player goes, keeping the offset it had at the first call
	public void notifyCameraMove(Vector3 playerGoto, float moveBoost){
		if(!hasOffset){
			offset = transform.position - playerGoto;
			hasOffset = true;
		}
		destination = playerGoto + offset;
		this.moveBoost = moveBoost;
	}
}
