using UnityEngine;

public class ScoreTweener : TweenNumberText {
	

	// Use this for initialization
	protected override void Start () {
		duration = 0.5f;
		tweenGroup = 1;
	}
	
	
}
