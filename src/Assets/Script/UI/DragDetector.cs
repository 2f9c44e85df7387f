/*
 * Records touch drags on this UI object so gameplay can read their direction. NGUI press and drag
 * events open, update and close a DragLog with screen positions and real-time timestamps, and
 * getLatestDragLog returns the newest one. Other scripts can hook extra handlers onto the same
 * listener through registe and unRegiste.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragDetector : MonoBehaviour {
	
	public Stage stage;


	private UIEventListener listener;

	private BoxCollider boxCollider;

	private List<DragLog> dragLogs;

	/// <summary>
	/// careTouchId and pressed follow the first touch that goes down until that same touch goes up;
	/// later touches don't replace it.
	/// </summary>
	private int careTouchId;

	private bool pressed;

	public class DragLog{

		public int touchId;
		public Vector2 dragStartPoint;
		/// <summary>
		/// A time of -1 means that stage hasn't happened yet; each time comes from
		/// Time.realtimeSinceStartup, so it keeps running while timeScale is 0.
		/// </summary>
		public float dragStartTime = -1;
		public Vector2 draggingPoint;
		public float draggingTime = -1;
		public Vector2 dragEndPoint;
		public float dragEndTime = -1;

		public bool hasDragDir(){
			if(dragStartTime < 0)
				return false;
			if(draggingTime < 0)
				return false;
			// A squared distance above 0.00001 counts as movement, so a press with no real motion
			// gives no direction.
			if((draggingPoint - dragStartPoint).sqrMagnitude > 0.00001f){
				return true;
			}else
				return false;
		}

		public Vector2 getDragDir(){
			Vector2 end = draggingPoint;
			// Uses the release point once the touch has ended, otherwise the latest drag point.
			if(dragEndTime > 0){
				end = dragEndPoint;
			}
			return (end - dragStartPoint).normalized;
		}

	}

	// Use this for initialization
	void Start () {

		listener = UIEventListener.Get(this.gameObject);
		listener.onPress += onPressed;
		listener.onDrag += onDrag;

		dragLogs = new List<DragLog>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void registe(UIEventListener.BoolDelegate pressDel,UIEventListener.VectorDelegate dragDel){
		if(listener == null){
			listener = UIEventListener.Get(this.gameObject);
		}
		if(pressDel != null){
			listener.onPress += pressDel;
		}
		if(dragDel != null){
			listener.onDrag += dragDel;
		}
	}
	
	public void unRegiste(UIEventListener.BoolDelegate pressDel,UIEventListener.VectorDelegate dragDel){
		if(pressDel != null){
			listener.onPress -= pressDel;
		}
		if(dragDel != null){
			listener.onDrag -= dragDel;
		}
	}

	public void onPressed(GameObject go, bool isPressed){
		if(!pressed && isPressed){
			pressed = true;
			careTouchId = UICamera.currentTouchID;
		}

		if(pressed && !isPressed && UICamera.currentTouchID == careTouchId){
			pressed = false;
		}

		if(isPressed){
			DragLog dragLog = new DragLog();
			dragLog.touchId = UICamera.currentTouchID;
			dragLog.dragStartPoint = UICamera.currentTouch.pos;
			dragLog.dragStartTime = Time.realtimeSinceStartup;
			dragLogs.Add(dragLog);

			stage.gameUI.dragHint.stopSlider();
			
			// The new log is already added, so the oldest is dropped when two exist; after each
			// press the list holds only the log just created.
			if(dragLogs.Count >= 2){
				dragLogs.RemoveAt(0);
			}
			
		}else{
			// On release, the open log for this touch gets its end point and time; a release with
			// no open log is ignored.
			DragLog dragLog = getDragLog(UICamera.currentTouchID);
			if(dragLog != null){
				dragLog.dragEndTime = Time.realtimeSinceStartup;
				dragLog.dragEndPoint = UICamera.currentTouch.pos;
			}
		}
	}
	
	public void onDrag(GameObject go, Vector2 delta){
		DragLog dragLog = getDragLog(UICamera.currentTouchID);
		if(dragLog != null){
			dragLog.draggingPoint = UICamera.currentTouch.pos;
			dragLog.draggingTime = Time.realtimeSinceStartup;
		}
		
	}
	
	public void deleteDrag(){
		while(dragLogs.Count > 0){
			dragLogs.RemoveAt(0);
		}
	}
	
	private DragLog getDragLog(int touchId){
		for(int i = 0;i < dragLogs.Count;i++){
			DragLog log = dragLogs[i];
			// Only logs not yet ended match, so a finished drag is never updated again.
			if(log.touchId == touchId && log.dragEndTime < 0){
				return log;
			}
		}
		return null;
	}
	
	private void debugDragLogs(){
		for(int i = 0;i < dragLogs.Count;i++){
			DragLog log = dragLogs[i];
			Debug.Log("dragLogs[" + i + "]-----------");
			Debug.Log("startPoint:" + log.dragStartPoint + " " + "startTime:" + log.dragStartTime);
			Debug.Log("ingPoint:" + log.draggingPoint + " " + "ingTime:" + log.draggingTime);
			Debug.Log("endPoint:" + log.dragEndPoint + " " + "endTime:" + log.dragEndTime);
		}
	}
	
	/**
	 * 获取最新的触屏移动信息。这个移动方向不应该被认为是移动终止时的方向。
	 */
	public DragLog getLatestDragLog(){
		if(dragLogs.Count > 0){
			return dragLogs[dragLogs.Count - 1];
		}
		return null;
	}
}
