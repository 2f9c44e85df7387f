/*
 * On click, restarts the match with the red team only when it is over or is preparing the next
 * round with a round count of zero.
 */
using UnityEngine;

//用于测试的按钮，可以点击后重新开始比赛。
public class TestButton : MatchBehavior
{
	public UILabel debugLabel;

	public void OkButtonClicked()
	{
		int roundCount = match.getRoundCount();
		Match.MatchState state = match.getMatchState();
		bool nextRound = (state == Match.MatchState.PrepareNextRound
		                  && roundCount == 0);
		bool isOver = (state == Match.MatchState.MatchIsOver);
		if (isOver || nextRound )
		{
			match.beginMatch(Match.RedTeamName);
		}
	}


}
