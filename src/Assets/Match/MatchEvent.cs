/*
 * Event raised by player actions; it is bound to a Match when added, and afterHandle marks it
 * notified and clears its references.
 */
using UnityEngine;

/**
* 比赛事件,球员的动作会产生比赛事件
*/
public class MatchEvent
{
	public Match match;
	public MatchBehavior sender;
	
	public bool notified;
	public bool handled;
	public object tag;

	public virtual void addedCallBack(Match match){
		this.match = match;
	}

	public virtual void beforeHandle() {
		
	}
	
	public virtual void afterHandle() {
		notified = true;
		match = null;
		sender = null;
		tag = null;
	}
}
