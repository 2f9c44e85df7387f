/*
 * Moves child trail renderers so they follow touch points across the whole screen. Start finds a
 * camera by path, places this object at a fixed depth in front of it and works out the world-space
 * size the screen covers at that depth. It then builds one track per child and registers press and
 * drag callbacks with the drag detector, so the tracks exist only after Start. Each event is
 * offered to the tracks in child order, and the first track that returns true ends the search, so
 * one touch drives one trail.
 */
using UnityEngine;

public class ScreenTrails : MonoBehaviour {
	public static readonly string path="/Stage/Main Camera";

	private float disFromCamera; // 在屏幕这个距离才能投影到整个屏幕

	private Rect viewPortRec;  // 屏幕对应的真实世界的投影

	public DragDetector dragDetector; // 检测拖拽，由于UI系统没有运作必须手动指定这个对象

	// Use this for initialization
	void Start () {
		GameObject camera=GameObject.Find(path);

		if(camera!=null){

			Camera cameraComp=camera.GetComponent<Camera>();
			disFromCamera=cameraComp.near+6;

			float fov = cameraComp.fieldOfView;
			float fovRad=fov/2*Mathf.Deg2Rad;
			// Half-height is tan(fov/2) times depth and half-width scales it by aspect; with fov
			// 60, depth 7 and 1920x1080, h is about 4.04 and w about 7.18.
			float h=Mathf.Tan(fovRad)*disFromCamera;
			float w= h*Screen.width/Screen.height;
			viewPortRec.Set(-w,h,2*w,2*h);


			transform.localPosition=new Vector3(0,0,disFromCamera);
		}else{
			Debug.LogError("can not find main camera by path:"+path);
		}

		if(dragDetector!=null){
			dragDetector.registe(onPressed,onDrag);
		}else{
			Debug.LogError("dragDetector is null.....");
		}

		// Tracks match the children present at Start; children added later get none.
		tracks=new DragTrack[transform.childCount];
		for(int i=0;i<tracks.Length;i++){
			tracks[i]=new DragTrack(this,i);
		}
	}

	public void onPressed(GameObject go, bool isPressed){

		bool used=false;
		for(int i=0;i<tracks.Length;i++){
			DragTrack track=tracks[i];
			used=track.onPressed(go,isPressed);
			if(used){
				break;
			}
		}

	}



	public void onDrag(GameObject go, Vector2 delta){

		bool used=false;
		for(int i=0;i<tracks.Length;i++){
			DragTrack track=tracks[i];

			used=track.onDrag(go,delta);
			if(used){
				break;
			}
		}
	}

	private DragTrack[] tracks;

	public class DragTrack{


		/// <summary>
		/// Touch id that owns this track while pressed; releases and drags from other ids are
		/// ignored.
		/// </summary>
		private int caredTouchId;

		private bool pressed;

		private Vector2 dragStartPoint;

		private float lastUseTime;

		private readonly ScreenTrails trails;

		public readonly int index;

		private float trailRenderTime;

		public DragTrack(ScreenTrails trails,int index){
			this.trails=trails;
			this.index=index;
		}

		private TrailRenderer getTrailRender(){
			return trails.transform.GetChild(index).GetComponent<TrailRenderer>();
		}


		public bool onPressed(GameObject go, bool isPressed){

			if(!pressed && isPressed){ //刚发生按下事件,  且这个trail依然在发挥作用
				// A track moved within the last 0.5 s counts as busy, so returning false lets the
				// next track take the touch.
				if(Time.time-lastUseTime<0.5f){
					return false;
				}
				pressed=true;
				caredTouchId=UICamera.currentTouchID;
				dragStartPoint=UICamera.currentTouch.pos;
				setScreenPosition(dragStartPoint);
				TrailRenderer renderer= getTrailRender();
				trailRenderTime=renderer.time;
				renderer.enabled=true;

				// Trail time is zeroed so the jump to the press point leaves no streak; onDrag
				// restores the saved value.
				renderer.time=0;
				return true;
			}else if(pressed && !isPressed && caredTouchId==UICamera.currentTouchID){
				pressed=false;
				setScreenPosition(UICamera.currentTouch.pos);
				// The renderer is switched off by a callback given to Match.addDelayTask with 0.3.
				Match.addDelayTask((Object)=>{
					getTrailRender().enabled=false;

				},.3f);

				return true;
			}
			return false;
		}

		public bool onDrag(GameObject go, Vector2 delta){

			if(pressed && caredTouchId==UICamera.currentTouchID){
				setScreenPosition(UICamera.currentTouch.pos);
				getTrailRender().time=trailRenderTime;
				return true;
			}
			return false;	
		}

		private void setScreenPosition(Vector2 screenPos){
			setScreenPosition(screenPos.x,screenPos.y);
		}
			
		private void setScreenPosition(float screenX, float screenY){

			Transform trans=trails.transform.GetChild(index);

			// Pixels are shifted to a centred origin and scaled to world units; on a 1920-wide
			// screen, x=1440 becomes 480 px, about 3.59 units.
			screenX-=Screen.width*.5f;
			screenY-=Screen.height*.5f;

			float x=screenX*(trails.viewPortRec.width/Screen.width);
			float y=screenY*(trails.viewPortRec.height/Screen.height);
		
			trans.localPosition=new Vector3(x,y,0);

			// Every position update refreshes this, which keeps a just-released track busy for 0.5
			// s.
			lastUseTime=Time.time;
		}

	}

}
