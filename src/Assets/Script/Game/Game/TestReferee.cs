/*
 * Each click plays the referee's left- or right-hand lift animation, picked by a random boolean.
 */
using UnityEngine;

//用于测试裁判动画的按钮
public class TestReferee : MatchBehavior
{
	public TestReferee()
	{}

	public void buttonClicked()
	{
		if (MathU.randBoolean())
		{
			match.referee.playAnimation(Referee.liftLeftHand);
		}
		else
		{
			match.referee.playAnimation(Referee.liftRightHand);
		}
	}
}
