/*
 * Flies reward coins from a point to target. addAction queues one pooled FlyAction per whole coin,
 * Update steps them through the holder, and each moves its object linearly over flyTime. Objects
 * come from a free list, or are a new flyPrefab child when the list is empty, and go back
 * deactivated when an action is removed.
 */
using UnityEngine;
using System.Collections.Generic;

//领取奖励时金币从按钮飞到金币数上
public class MoneyFlyAction : MonoBehaviour {
	public static MoneyFlyAction Instance;
	
	public GameObject flyPrefab;	//飞的币
	public Transform target;		//币数的位置
	public float flyTime = 0.5f;
	
	private ActionHolder holder = new ActionHolder();
	private List<GameObject> freeObjs = new List<GameObject>();
	
	protected virtual void Awake () {
		Instance = this;
	}
	
	protected void Update () {
		holder.update();
	}
	
	//count个币依次飞出
	public void addAction(Vector3 from, float count){
		// Starts are spread flyTime/count apart: 5 coins over 0.5 s start 0.1 apart, while a count
		// of 2.5 flies 2 coins spaced 0.2 apart.
		for(int i = 0; i < (int)count; i++){
			FlyAction fly = (FlyAction)Pools.obtain(typeof(FlyAction));
			fly.owner = this;
			fly.from = from;
			fly.startTime = Time.time + i * flyTime / count;
			holder.addAction(fly);
		}
	}
	
	public class FlyAction : Action {
		public MoneyFlyAction owner;
		public Vector3 from;
		public float startTime;
		private GameObject obj;
		
		public override bool update(){
			float t = (Time.time - startTime) / owner.flyTime;
			if(t < 0){
				return false;
			}
			if(obj == null){
				obj = owner.getObj();
			}
			if(t >= 1){
				return true;
			}
			obj.transform.position = from + (owner.target.position - from) * t;
			return false;
		}
		
		public override void actionRemoved(bool completed){
			obj.SetActiveRecursively(false);
			owner.freeObjs.Add(obj);
			obj = null;
		}
	}
	
	private GameObject getObj(){
		if(freeObjs.Count == 0){
			return NGUITools.AddChild(gameObject, flyPrefab);
		}
		GameObject obj = freeObjs[freeObjs.Count - 1];
		freeObjs.RemoveAt(freeObjs.Count - 1);
		obj.SetActiveRecursively(true);
		return obj;
	}
}
