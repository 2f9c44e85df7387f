/*
 * A poolable delayed callback that holds an action, its argument, a due time and a cancel flag;
 * recycled clears all four for reuse.
 */
using UnityEngine;

public class DelayTask : Pools.Poolable
{
	public static int seqId = 0;
	public  readonly int id; 

	public bool cancelled;
	public float executeTimeStamp;
	public object para;	
	public System.Action<object> action; 
	
	public DelayTask()
	{
		// Ids come from one static counter shared by all instances.
		id = seqId++;
	}
	public virtual void init( bool isPooled){}
	public virtual void recycled(){cancelled = false;executeTimeStamp = 0;para = null;action = null;}
}
