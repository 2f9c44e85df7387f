using UnityEngine;

public class TweenNumberText : UITweener {

	public int from;
	public int to;

	protected virtual void Start () {
	}

	//counts the number of the UILabel on this object from 'from' to 'to'
	protected override void OnUpdate (float factor, bool isFinished) {
		GetComponent<UILabel>().text = Mathf.RoundToInt(Mathf.Lerp(from, to, factor)).ToString();
	}
}
