/*
 * Base behaviour that, in Awake, finds the game object at the fixed scene path and caches its
 * Match component for subclasses, and that offers lookup of descendant objects by name.
 */
using UnityEngine;

public class MatchBehavior : MonoBehaviour {
	
	public static readonly string MatchName = "/Stage/Match";
	
	protected GameObject matchGO;
	
	protected Match match;
	
	
	protected virtual void Awake() {
		
		//获取匹配go对应的match脚本
		matchGO = GameObject.Find (MatchName);
		match = matchGO.GetComponent<Match>();
		 
	}
	
	

	protected virtual void LateUpdate() {

	}
	
	public Match getMatch() {return match;}
	
	protected GameObject findChild(string name) {
		return findChild (this.gameObject, name);
	}

	public static GameObject findChild(GameObject gameObj, string name) {
		if (gameObj == null || name == null) {
			
			return null;
		}

		// Searches gameObj itself and its active descendants, skipping inactive ones, and returns
		// the first whose name matches exactly and case-sensitively.
		foreach (Transform trans in gameObj.GetComponentsInChildren<Transform>()) {

			if(trans.name.Equals(name)) {
				return trans.gameObject;
			}
		}
		return null;
	}
	
}
