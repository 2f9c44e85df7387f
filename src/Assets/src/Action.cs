using UnityEngine;

public class Action : Pools.Poolable
{ 
	// main update func
	// update is completed when returns true
	// still updateing when return false
	public  string name = "defaultName";
	protected ActionHolder holder;
    public virtual void actionAdded( ActionHolder holder) { this.holder = holder; }
	public virtual bool update(){ return true; }
	public virtual void actionRemoved( bool completed){}
	
	public virtual void init( bool isPooled){}
	public virtual void recycled(){}
}
