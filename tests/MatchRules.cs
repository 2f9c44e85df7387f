// Rule tests of what a match rests on: scoring, flight prediction, touches, click states, timing, odds, swipes, curves, pools.
using Host;
using UnityEngine;
using Xunit;

public class MatchRules : GameTest
{
	// the game scene of the first level (Brazil against Egypt), not yet touched to start
	Match Game()
	{
		// an empty level name means nothing has loaded yet, so only the first call starts the
		// program; later calls reload the game scene on the saved prefs, which makes the first
		// level a replay.
		if (Application.loadedLevelName == "")
			Start(() => PlayerPrefs.SetInt("chooseedCountry", 0));
		Application.LoadLevel(SceneSwitch.gameScene);
		Do("wait 1");
		return (Match)Object.FindObjectOfType(typeof(Match));
	}

	// the next rally's ball lands at (x, z) as the ball reports it; then the score shown, the player's (red) first
	void Land(Match m, float x, float z, string score)
	{
		// waits up to 600 frames of 0.033 s (about 20 s) for the rally to run, then injects a
		// floor hit instead of playing it out.
		for (int i = 0; i < 600 && m.getMatchState() != Match.MatchState.IsPlaying; i++)
			Do("wait 0.033");
		BallHitBarrier hit = (BallHitBarrier)Pools.obtain(typeof(BallHitBarrier));
		hit.hitType = BallHitBarrier.HIT_FLOOR;
		// y at the ball's radius: the ball resting on the floor.
		hit.hitPosition = new Vector3(x, VolleyBall.BALL_RADIS, z);
		m.addMatchEvent(hit);
		Do("wait 0.033");
		Assert.Equal(score, Text("myScoreLabel") + "-" + Text("oppoScoreLabel"));
	}

	[Fact]
	public void Referee_OutOfBoundsScoresForTheOtherSide_FirstLevelEndsAtThreeOnFirstPlayOnly()
	{
		// the court as these points show it: x within ±4 and z within ±8 are in, lines included;
		// the net is at z = 0, red's side at positive z.
		Match m = Game();
		Do("press DragDetector", "release DragDetector");
		Land(m, 4, -8, "1-0");         // red's serve on the far corner lines: in
		Land(m, 4.1f, -5, "1-1");      // wide: blue's point, blue serves
		Land(m, -4, 0, "1-2");         // blue's ball on red's side of the centre line: in
		Land(m, 0, 8.1f, "2-2");       // blue's ball long
		// a round needs its point target and a two-point lead.
		Land(m, -3.9f, -0.1f, "3-2");  // three, but one ahead only: the round goes on
		Assert.Equal("0", Text("myRoundLabel"));
		Land(m, 0, -3, "4-2");         // two ahead at 3+: the round, and the match (one round on the first play)
		Assert.Equal("1-0", Text("myRoundLabel") + "-" + Text("oppoRoundLabel"));
		Do("wait 2");
		Assert.Equal(Match.MatchState.MatchIsOver, m.getMatchState());
		Assert.True(Shown("VectoryPanel"));
		Assert.Equal(1, PlayingData.getFinishLevel());

		// a replay of the first level plays to 5
		m = Game();
		Do("press DragDetector", "release DragDetector");
		Land(m, 0, -3, "1-0");
		Land(m, 0, -3, "2-0");
		Land(m, 0, -3, "3-0");
		Assert.Equal("0", Text("myRoundLabel"));
		Land(m, 0.5f, 0.5f, "3-1");    // red's ball in red's own half
		Land(m, -4.1f, 5, "4-1");      // blue's ball wide
		Land(m, 0, -3, "5-1");
		Assert.Equal("1", Text("myRoundLabel"));
		Do("wait 2");
		Assert.Equal(Match.MatchState.MatchIsOver, m.getMatchState());
		Assert.Equal(1, PlayingData.getFinishLevel()); // a replay unlocks nothing more
	}

	[Fact]
	public void PosVelSim_PredictsTheBallFallingUnderTheEnginesGravity()
	{
		Time.fixedDeltaTime = 0.002f; // fine steps: the engine's own step error stays under 2 cm
		Vector3 p0 = new Vector3(1, 1, 6), v0 = new Vector3(-1, 7, -9); // a serve from the player's side over the net
		Rigidbody ball = new GameObject("ball").AddComponent<Rigidbody>();
		ball.position = p0;
		ball.velocity = v0;
		Vector3[] flight = new Vector3[801];
		flight[0] = p0;
		PosVelSim sim = new PosVelSim(null);
		for (int step = 1; step <= 800; step++)
		{
			EngineHost.Frame(0.002f);
			flight[step] = ball.position;
			// reset each step and pushed the whole time from the start, so every step checks the
			// closed form against the engine, not an accumulated sum.
			sim.reset(p0, v0);
			sim.pushTime(step * 0.002f);
			// within 2 cm of the position and 1 mm/s of the velocity.
			Assert.True((sim.getPos() - ball.position).magnitude < 0.02f && (sim.getVel() - ball.velocity).magnitude < 0.001f, "step " + step);
		}
		void At(float y, bool falling, float time)
		{
			sim.reset(p0, v0);
			Assert.True(sim.setY(y, falling));
			Assert.Equal(time, sim.getTime(), 2);
			// compared with the engine's flight at the nearest 0.002 s step.
			Assert.True((sim.getPos() - flight[Mathf.RoundToInt(sim.getTime() / 0.002f)]).magnitude < 0.03f);
		}
		// with g = 9.81, 1 + 7t − 4.905t² = 3 gives t = (7 ± 3.124) / 9.81: 0.395 s rising, 1.032
		// s falling; 2 × 7 / 9.81 = 1.427 s.
		At(3, false, 0.395f); // rising through 3 m
		At(3, true, 1.032f);  // falling through it
		At(1, true, 1.427f);  // back at the start's height: 2 v / g
		sim.reset(p0, v0);
		Assert.False(sim.setY(4)); // above the top (3.5 m)
		sim.pushZ(0); // over the net after 6/9 s
		// 6 m at 9 m/s is 0.667 s, step 333 of the recorded flight.
		Assert.Equal(0.667f, sim.getTime(), 3);
		Assert.True((sim.getPos() - flight[333]).magnitude < 0.03f);
		sim.pushZ(6); // behind the ball: no move
		Assert.Equal(0.667f, sim.getTime(), 3);
	}

	/// <summary>
	/// phase defaults to 1, the phase the counts take as a contact.
	/// </summary>
	static void Touch(Match m, Player p, int type, int phase = 1)
	{
		PlayerClickBall e = (PlayerClickBall)Pools.obtain(typeof(PlayerClickBall));
		e.sender = e.clicker = p;
		e.clickType = type;
		e.phase = phase;
		m.addMatchEvent(e);
	}

	[Fact]
	public void Team_CountsItsTouchesUntilTheOtherSideTouches()
	{
		Match m = Game();
		Team red = m.redTeam, blue = m.blueTeam;
		Touch(m, red.player1, PlayerClickBall.SERVE);
		Touch(m, blue.player1, PlayerClickBall.RECEIVE, PlayerClickBall.BEGIN); // only contacts count
		Assert.Equal((1, 0, PlayerClickBall.SERVE), (red.getClickCount(), blue.getClickCount(), red.getClickType(1)));
		Assert.Same(red.player1, red.getLastHitPlayer());
		Touch(m, blue.player1, PlayerClickBall.RECEIVE);
		Touch(m, blue.player2, PlayerClickBall.SETUP);
		Touch(m, blue.player1, PlayerClickBall.SPIKE);
		Assert.Null(red.getLastHitPlayer());
		// the other side's touch clears red's count to 0 and its types to -1.
		Assert.Equal((0, -1, 3), (red.getClickCount(), red.getClickType(1), blue.getClickCount()));
		// a type past the count reads -1.
		Assert.Equal((PlayerClickBall.SETUP, -1), (blue.getClickType(2), blue.getClickType(4)));
		Assert.Equal(1, blue.getRACount()); // one possession
		Touch(m, red.player2, PlayerClickBall.DIG);
		// red's second possession: its count restarts at 1 and its possession count reaches 2.
		Assert.Equal((1, 0, 2), (red.getClickCount(), blue.getClickCount(), red.getRACount()));
		Assert.Same(red, m.getLastClickTeam());
		Assert.Equal(3, m.getLastClickChangeCount());
		BallHitBarrier down = (BallHitBarrier)Pools.obtain(typeof(BallHitBarrier));
		down.hitType = BallHitBarrier.HIT_FLOOR;
		m.addMatchEvent(down); // the ball down ends the exchanges
		// one frame lets the match handle the event.
		Do("wait 0.033");
		Assert.Equal((0, 0), (red.getRACount(), blue.getRACount()));
	}

	/// <summary>
	/// a state counted as a click candidate, with a weight set by hand.
	/// </summary>
	class Weighted : AbstractState, PlayerStates.CandidateClickState
	{
		public int weight;
		public Weighted() : base(null) { }
		public int getRecommendWeight() { return weight; }
	}

	class States : PlayerStates
	{
		/// <summary>
		/// the plain AbstractStates in the other slots are not candidates.
		/// </summary>
		public States(AbstractState[] states) : base(null) { init(states, -1); }
	}

	[Fact]
	public void PlayerStates_NextClickPrefersSpikeThenReceiveThenDig()
	{
		// twelve slots, so every index used exists.
		AbstractState[] all = new AbstractState[12];
		for (int i = 0; i < all.Length; i++)
			all[i] = new AbstractState(null);
		Weighted spike = new Weighted(), receive = new Weighted(), dig = new Weighted();
		all[PlayerStates.SpikeBall] = spike;
		all[PlayerStates.RecevieBall] = receive;
		all[PlayerStates.DigBall] = dig;
		States states = new States(all);
		Assert.Equal(PlayerStates.RecevieBall, states.getNextClickState()); // none can: receive
		// at equal weight spike comes before receive and receive before dig; a weight of 0 or less
		// is passed over.
		dig.weight = 100;
		Assert.Equal(PlayerStates.DigBall, states.getNextClickState());
		receive.weight = 100;
		Assert.Equal(PlayerStates.RecevieBall, states.getNextClickState());
		spike.weight = 100;
		Assert.Equal(PlayerStates.SpikeBall, states.getNextClickState());
		spike.weight = -1;
		Assert.Equal(PlayerStates.RecevieBall, states.getNextClickState());
		// no candidate among a plain state and no state: the default
		Assert.Equal(PlayerStates.WaitPassBall, states.getNextClickState(new[] { PlayerStates.IdleBreathInt, 20 }, PlayerStates.WaitPassBall));
	}

	class Probe : PlayerState
	{
		public Probe(PlayerStates m) : base(m) { }
		/// <summary>
		/// exposes the protected band check: 2 perfect, 1 good, 0 normal.
		/// </summary>
		public int Band(float pressTime) { return resultDragHint(pressTime); }
	}

	[Fact]
	public void DragHint_PerfectWithin022OfTheMiddle_GoodWithin044()
	{
		Match m = Game();
		Probe probe = new Probe(new PlayerStates(m.redTeam.player1));
		DragHint bar = m.stage.gameUI.dragHint;
		int At(float value)
		{
			bar.startHint(1); // the bar runs 0 to 1 in 2 s
			EngineHost.Frame(2 * value);
			// a press now, 2 × value seconds in, with the bar at value.
			return probe.Band(Time.realtimeSinceStartup);
		}
		// 0.29 and 0.71 lie within 0.5 ± 0.22, 0.07 and 0.93 within 0.5 ± 0.44; 1.2, past the end,
		// is normal.
		Assert.Equal(new[] { 2, 2, 2, 1, 1, 1, 1, 0, 0, 0 },
			new[] { At(0.5f), At(0.29f), At(0.71f), At(0.27f), At(0.73f), At(0.07f), At(0.93f), At(0.05f), At(0.95f), At(1.2f) });
		float early = Time.realtimeSinceStartup; // a press before the bar starts: normal
		EngineHost.Frame(0.1f);
		Assert.Equal(2, At(0.5f));
		Assert.Equal(0, probe.Band(early));
	}

	[Fact]
	public void AttackPro_ComparesAttackWithDefenceWithinTheRange_OperateLevelsClearedAfterUse()
	{
		Match m = Game();
		PlayingData.savePropertyNum(0, 18); // the player's team: attack (man, woman) 18, defence 10
		PlayingData.savePropertyNum(1, 18);
		PlayingData.savePropertyNum(2, 10);
		PlayingData.savePropertyNum(3, 10);
		Player red = m.redTeam.player1, blue = m.blueTeam.player1; // the first level's team: attack and defence 20
		// the figures fit 0.5 + (attack − defence) / (200 × range): 0.5 − 2 / 200 = 0.49; at range
		// 0.05, 0.5 − 2 / 10 = 0.3.
		Assert.Equal(0.49f, Player.getAttackPro(red, blue, 1, false), 4);
		Assert.Equal(0.3f, Player.getAttackPro(red, blue, 0.01f, false), 4); // the range is at least 0.05
		// blue's 20 against defence 10 at range 1 gives 0.55; at 0.05 the 1.5 comes back as 1.
		Assert.Equal(0.55f, Player.getAttackPro(blue, red, 2, false), 4);    // and at most 1
		Assert.Equal(1f, Player.getAttackPro(blue, red, 0.05f, false), 4);
		red.setOperateLevel(Player.OPERATE_SHORT); // a good touch: attack 18 + 10 %; a perfect one: + 20 %
		// 18 × 1.1 = 19.8 gives 0.499; 18 × 1.2 = 21.6 gives 0.508.
		Assert.Equal(0.499f, Player.getAttackPro(red, blue, 1, false), 4);
		red.setOperateLevel(Player.OPERATE_LONG);
		Assert.Equal(0.508f, Player.getAttackPro(red, blue, 1, false), 4);
		blue.setOperateLevel(Player.OPERATE_SHORT);
		// true clears both players' levels after the reckoning.
		Player.getAttackPro(red, blue, 1, true);
		Assert.Equal(0, red.getOperateLevel() + blue.getOperateLevel()); // cleared after use
	}

	[Fact]
	public void RunTo_TurnsAtThePlayersSpeedWhenGivenNone_EndsWithOrWithoutACallBack()
	{
		Player p = Game().redTeam.player1;
		Quaternion turned = p.transform.rotation * Quaternion.Euler(0, 90, 0);
		int ended = 0;
		RunTo run = new RunTo();
		run.init(p, 2, 0, p.transform.position + p.transform.rotation * Vector3.forward, turned, () => ended++, false, null, 0); // no turn speed: the player's
		// at most 90 frames of 1/30 s, 3 s of game time.
		for (int i = 0; i < 90 && ended == 0; i++)
			Frame(run);
		Assert.Equal(1, ended);
		Assert.True(Quaternion.Angle(turned, p.transform.rotation) < 0.1f);
		run = new RunTo();
		run.init(p, 2, -1, p.transform.position - p.transform.rotation * Vector3.forward, p.transform.rotation, null, false, null, 0);
		for (int i = 0; i < 90; i++)
			Frame(run);
		Assert.False(run.isRunning()); // ended, with nobody to call back

		static void Frame(RunTo run)
		{
			run.updateRunTo();
			EngineHost.Frame(1 / 30f);
		}
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// a 1 mm tolerance.
		Assert.True((expected - actual).magnitude < 0.001f, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void FixVelAlongDrag_TurnsTheBallWithTheSwipeWithinTheLimit()
	{
		Vector3 ball = new Vector3(0, 5, -10); // over the net from the player's side; the camera looks down -z
		// a straight swipe keeps the ball: horizontal speed 10 straight ahead.
		Near(ball, MathU.fixVelAlongDrag(ball, new Vector2(0, 1), 30, 1));
		Near(new Vector3(0, 5, -5), MathU.fixVelAlongDrag(new Vector3(3, 5, -4), new Vector2(0, 1), 30, 1)); // speed kept
		// the swipe's 26.57° (atan 1/2) is under the 30° limit: 10 × (sin, cos) gives 4.472 and
		// 8.944.
		Near(new Vector3(4.472f, 5, -8.944f), MathU.fixVelAlongDrag(ball, new Vector2(-1, 2), 30, 1)); // left: +x
		Near(new Vector3(4.472f, 5, -8.944f), MathU.fixVelAlongDrag(ball, new Vector2(-1, -2), 30, 1)); // down as up
		// 10 × sin 30° = 5, 10 × cos 30° = 8.660.
		Near(new Vector3(-5, 5, -8.660f), MathU.fixVelAlongDrag(ball, new Vector2(1, 1), 30, 1)); // 45° held at 30°
		// 10 × sin 22.5° = 3.827, 10 × cos 22.5° = 9.239.
		Near(new Vector3(-3.827f, 5, -9.239f), MathU.fixVelAlongDrag(ball, new Vector2(1, 1), 30, 0.5f)); // scaled to 22.5°
		// a zero velocity stays zero.
		Near(Vector3.zero, MathU.fixVelAlongDrag(Vector3.zero, new Vector2(1, 1), 30, 1));
	}

	[Fact]
	public void Interpolation_CurvesRunFromZeroToOneThroughTheirJoins()
	{
		Assert.Equal(0.25f, Interpolation.power2(0.5f));
		Interpolation.InterFun run = Interpolation.getPhasePower2(4 / 7f, 2); // the players' runs: fastest at 4/7
		// the first phase speeds up as t²: at 2/7, half its time, it covers a quarter of 4/7,
		// which is 1/7.
		float[] at = { 0, 2 / 7f, 4 / 7f, 11 / 14f, 1 };
		float[] expected = { 0, 1 / 7f, 4 / 7f, 75 / 84f, 1 };
		for (int i = 0; i < at.Length; i++)
			Assert.Equal(expected[i], run(at[i]), 4);
		Assert.True(run(0.01f) < 0.001f && run(0.99f) > 0.999f); // starts and ends at rest
		Assert.Equal(1 / 7f, Interpolation.getPhasePower2(4f, 3f, 2f)(2 / 7f), 4); // the same from run times
		Assert.Equal(0.75f, Interpolation.getPhasePower2(0f, 1f, 0f)(0.5f), 4); // one phase, at rest at its end
		Interpolation.InterFun idleRun = Interpolation.getPhasePower2(1f, 1f, 2f, 0.1f); // 10 % moved while idle
		at = new float[] { 0, 0.25f, 0.5f, 1 };
		expected = new float[] { 0, 0.1f, 0.4f, 1 };
		for (int i = 0; i < at.Length; i++)
		{
			Assert.Equal(expected[i], idleRun(at[i]), 4);
			// a point 1e-4 short of each lands within 0.005 of it.
			Assert.Equal(expected[i], idleRun(at[i] - 1e-4f), 2); // no jump at the joins
		}
	}

	[Fact]
	public void Pools_RecycledInstanceIsReusedCleared()
	{
		BallHitBarrier hit = (BallHitBarrier)Pools.obtain(typeof(BallHitBarrier));
		hit.hitType = BallHitBarrier.HIT_FLOOR;
		hit.hitPosition = Vector3.one;
		Pools.recycle(hit);
		BallHitBarrier again = (BallHitBarrier)Pools.obtain(typeof(BallHitBarrier));
		Assert.Same(hit, again);
		// a recycled instance comes back reset: INVALID and zero.
		Assert.Equal(BallHitBarrier.INVALID, again.hitType);
		Assert.Equal(Vector3.zero, again.hitPosition);
		Assert.NotSame(again, Pools.obtain(typeof(BallHitBarrier))); // taken out: a new one
		// a pool of its own, holding one type only.
		Pools.Pool pool = new Pools.Pool(typeof(BallHitBarrier));
		pool.recycle(new PlayerClickBall()); // not of the pool's type: not kept
		hit = (BallHitBarrier)pool.obtain();
		pool.recycle(hit);
		Assert.Same(hit, pool.obtain()); // the only one kept
		Assert.NotSame(hit, pool.obtain());
	}
}
