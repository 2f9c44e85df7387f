using UnityEngine;

/// <summary>
/// An index-based state machine. Subclasses implement init() and call the protected init with their
/// state array. A switch runs the callback, then exitState on the old state, then enterState on the
/// new one. Requests marked byManager are stored and applied in update after the current state's
/// update.
/// </summary>
public abstract class StateManager  {
	public delegate void StateSwitchCallBack( int oldIndex, int newIndex);	
	
	StateSwitchCallBack stateSwitchCallBack;
	
	public void setStateSwitchCallBack( StateSwitchCallBack callBack){
		stateSwitchCallBack = callBack;
	}
	
	AbstractState[] states;
	
	public abstract void init();
	
	/// <summary>
	/// State is cleared first, so the old indices are gone. A negative initState leaves no state
	/// active.
	/// </summary>
	protected void init( AbstractState[] states, int initState){
		clearAllState();

		this.states = states;
		
		if ( initState >= 0) { 
			switchState( initState);
		} 
	}	
	
	public virtual void clearAllState(){
		states = null;
		currentIndex = -1;
		lastIndex = -1;
	}
	
	protected int currentIndex = -1;
	protected int lastIndex = -1;
	
	public virtual void switchState( int stateIndex){
		switchState(stateIndex,false);
	}
	
	/// <summary>
	/// -1 means no switch is pending. Only one can wait; a later request overwrites it.
	/// </summary>
	int stateSwitchTask = -1;
	public void switchState( int stateIndex, bool byManager)
	{
		if ( byManager){
			stateSwitchTask = stateIndex;
		} else {

			// Asking for the current state is ignored, so the callback, exit and enter do not run
			// again.
			if ( stateIndex == currentIndex) { return; }
			if ( stateIndex >= 0 && stateIndex < states.Length) {

				if ( stateSwitchCallBack != null) { 
					stateSwitchCallBack.Invoke( currentIndex, stateIndex);
				}
				lastIndex = currentIndex;
				currentIndex = stateIndex;
				
				AbstractState last = getLastState();
				AbstractState current = getCurrentState();

				if ( last != null) { last.exitState(); }
				current.enterState();
			} else {
				Debug.LogError( "attemp to enter invalid state, stateIndex:" + stateIndex);
			}
		}
	}
	
	void updateState(){
		// Only states derived from UpdatableState get per-frame updates.
		UpdatableState current = getCurrentState() as UpdatableState;
		if ( current != null) { current.update(); }
	}
	
	void checkAndDoStateSwitch(){
		if ( stateSwitchTask >= 0) {
			int taskRecord = stateSwitchTask;
			// The pending index is cleared before switching. A deferred request made inside
			// enterState therefore survives until the next update.
			stateSwitchTask = -1;
			switchState( taskRecord);
		}
	}
	
	public void update(){
		updateState();
		checkAndDoStateSwitch();
	}
	
	protected AbstractState getState( int stateIndex){
		if ( stateIndex >= 0 && stateIndex < states.Length) { return states[stateIndex]; }
		return null;
	}
	
	public int indexOf( AbstractState state){
		for ( int i = 0; i < states.Length; i++) {
			if ( state == states[i]) { return i;}
		}
		return -1;
	}
	
	public int getStateNum(){
		// With no state array, the count is 0.
		if ( states == null) { return 0; }
		return states.Length; 
	}
	public int getCurrentStateIndex(){ return currentIndex; }
	public AbstractState getCurrentState() { return getState(currentIndex); } 

	public int getLastStateIndex(){ return lastIndex; }	
	public AbstractState getLastState() { return getState(lastIndex); } 
}
