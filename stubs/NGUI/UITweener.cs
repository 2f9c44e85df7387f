// Replaces NGUI's UITweener, TweenScale and UIPlayTween: nothing is animated, a played tween jumps to its end state.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public int tweenGroup;
	public float tweenFactor;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	// Runs to the end (forward: factor 1, reverse: 0), then stops (disabled, as a finished NGUI tween) and runs onFinished.
	public void Play(bool forward)
	{
		tweenFactor = forward ? 1f : 0f;
		OnUpdate(tweenFactor, true);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected virtual void OnUpdate(float factor, bool isFinished) { }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public Trigger trigger = Trigger.OnClick;	// only OnClick is acted on here
	public bool includeChildren;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mForward = true;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Play(true); }

	// plays again the way it last played (forward the first time)
	public void PlayCurrentTween() { Play(mForward); }

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			Activate(go.transform);
		}
		mForward = forward;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens) if (tw.tweenGroup == tweenGroup) tw.Play(forward);
		if (disableWhenFinished == (forward ? DisableCondition.DisableAfterForward : DisableCondition.DisableAfterReverse)) go.active = false;
		// Runs at once, as the tweens have already jumped to their end; NGUI waits for them to
		// finish.
		EventDelegate.Execute(onFinished);
	}

	// NGUI's way of switching on: the object itself, and its children as well when none of them is on
	static void Activate(Transform t)
	{
		t.gameObject.active = true;
		for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
	}
}
