/*
 * Keeps a list of actions, ticks each one per update call, and drops those whose update returns
 * true. Dropped actions are told whether they completed and are handed back to Pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionHolder
{
	List<Action> actions = new List<Action>();
	
	public void addAction( Action action) {
		if ( action != null && ! actions.Contains( action))
		{
			actions.Add( action);
			action.actionAdded( this);
		}
	}
	
	public void removeAction( string name) {
		for ( int i = 0; i < actions.Count; i++) {
			Action current = actions[i];
			// Only the first action with a matching name is removed, and it is reported as not
			// completed.
			if ( string.Equals( current.name, name)) {
				removeAction( current, false);
				break;
			}
		}
	}
	
	private void removeAction( Action action, bool completed) {
		actions.Remove( action);
		action.actionRemoved( completed);
		System.Type poolableType = typeof( Pools.Poolable);
		if ( poolableType.IsInstanceOfType( action)){
			Pools.recycle( action as Pools.Poolable);
		}
	}
	List<Action> tempActions = new List<Action>();
	public void update(){
		tempActions.Clear();

		for ( int i = 0; i < actions.Count; i++) {
			Action current = actions[i];
			if ( current.update()){
				tempActions.Add( current);
			}
		}		
		// Removal is a second pass so the list is not changed while it is being looped over.
		for ( int i = 0; i < tempActions.Count; i++) {
			Action current = tempActions[i];
			removeAction( current, true);
		}
		
	}
}
