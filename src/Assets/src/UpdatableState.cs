/*
 * A state whose update StateManager.update calls while it is current.
 */
using UnityEngine;

public class UpdatableState : AbstractState {
	

	public UpdatableState( StateManager m) : base(m) {
		
	}
	
	public virtual void update() {
		
	}
}	
