// Loading and matches, entered from the main menu as a player: challenge (the tutorial level) or quick game.
// MathU.rand (the game's AI, the players' runs, the ball's paths) and Random (the opponent, the AI's tips) are seeded before the game starts, so each run repeats.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class MatchJobs : GameTest
{
	/// <summary>
	/// the one swipe used for every hit and for passing the serve tip.
	/// </summary>
	const string Hit = "swipe DragDetector 0 -150";

	// the first challenge level (the tutorial: 3 points, one round), Brazil against Egypt
	void Challenge()
	{
		// the seeds go in the presets, which run after the statics are reset; set before Start
		// they would be overwritten.
		Start(() => { MathU.rand = new System.Random(1); Random.seed = 1; });
		Do("click challengeButton", "wait 1", "click Next", "click ConfirmCountry/Yes", "click Next", "click Next", "wait 1");
	}

	// a quick game, easy (level 25: 5 points, one round, 2 energy), the tutorials done
	void Quick(System.Action presets = null)
	{
		Start(() =>
		{
			MathU.rand = new System.Random(1);
			Random.seed = 1;
			// country 0 plays as Brazil.
			PlayerPrefs.SetInt("chooseedCountry", 0);
			// every tutorial marked done, so no teaching hint halts the match.
			foreach (string key in new[] { "challengeCT", "firstComeCT", "quickGameCT", "serveTeach", "digTeach", "spikeTeach", "receiveTeach" })
				PlayerPrefs.SetInt(key, 1);
			presets?.Invoke();
		});
		Do("click quickGameButton", "click easy1", "wait 1");
	}

	void Until(System.Func<bool> done, params string[] steps)
	{
		// at most 300 rounds; a state never reached fails the assert instead of hanging.
		for (int i = 0; i < 300 && !done(); i++)
			Do(steps);
		Assert.True(done());
	}

	// a swipe every 0.83 s hits nearly every ball of ours
	void Rally(System.Func<bool> done) => Until(done, Hit, "wait 0.7");

	// touches only to let a server serve (or past a tip), never in time for a hit: the computer takes the points
	void Lose()
	{
		// capped at 3000 steps; the swipe only answers a prompt, so the player never reaches a
		// ball in play.
		for (int i = 0; i < 3000 && !Shown("FailPanel/Board"); i++)
			Do(new[] { "TouchToStart", "TipToServe", "DefenceShow", "SpikeShow" }.Any(Shown) ? "swipe DragDetector 0 100" : "wait 0.1");
		Assert.True(Shown("FailPanel/Board"));
	}

	// what the game logs (Debug.Log goes to standard error) while act runs
	static string Heard(System.Action act)
	{
		// standard error is put back in finally, so a failing act does not keep swallowing later
		// logs.
		TextWriter stderr = System.Console.Error;
		StringWriter log = new StringWriter();
		System.Console.SetError(log);
		try { act(); } finally { System.Console.SetError(stderr); }
		return log.ToString();
	}

	/// <summary>
	/// looked up on each use rather than kept, as scenes load and reload.
	/// </summary>
	static Match Game => (Match)Object.FindObjectOfType(typeof(Match));
	static T Get<T>(string name) where T : Component => Commands.Find(name).GetComponent<T>();
	static AnimationState Arm(string clip) => Get<Animation>("Referee/caipan")[clip];
	string Score() => Text("myScoreLabel") + "-" + Text("oppoScoreLabel");

	[Fact]
	public void LoadingBarFillsThenChosenSceneOpens()
	{
		Start();
		Do("click challengeButton");
		Loads(SceneSwitch.chooseMenu);
		Do("click Next", "click ConfirmCountry/Yes", "click Next", "click Next");
		Loads(SceneSwitch.gameScene);
		Do("wait 0.1");
		Assert.Contains("UI Root/myTeamFlag: [BRA]", Show());

		void Loads(string scene)
		{
			// the loading scene comes first; the bar is sampled every 0.0333 s, at most 60 times
			// (about 2 s), until the chosen scene takes over.
			Assert.Equal(PlayingData.loadingScene, Application.loadedLevelName);
			UISlider bar = Get<UISlider>("Loading/loadingSlider");
			List<float> values = new List<float>();
			for (int i = 0; i < 60 && Application.loadedLevelName == PlayingData.loadingScene; i++)
			{
				values.Add(bar.value);
				Do("wait 0.0333");
			}
			Assert.Equal(scene, Application.loadedLevelName);
			// from empty, step by step, never back, to nearly full
			string seen = string.Join(" ", values);
			// the first sample is 0, the last at least 0.8, with at least five different values.
			Assert.True(values[0] == 0 && values[values.Count - 1] >= 0.8f && values.Distinct().Count() >= 5, seen);
			for (int i = 1; i < values.Count; i++)
				Assert.True(values[i] >= values[i - 1], seen);
		}
	}

	[Fact]
	public void MatchTouchServeTipRallyScoreRefereeCameraTrails()
	{
		Challenge();
		Assert.Equal("0-0", Score());
		Assert.Equal("Egypt", Text("oppoTeamCountryName"));
		Assert.True(Shown("TouchToStart"));
		TrailRenderer trail = Get<TrailRenderer>("ScreenTrails/Trail0");
		Transform camera = Commands.Find("Stage/Main Camera").transform;
		Assert.Equal(new Vector3(0, 6, 16), camera.position);

		// touch to start: a trail follows the finger; the server walks behind the line, the camera after him
		Do("press DragDetector");
		Assert.True(trail.enabled);
		Do("release DragDetector");
		Assert.False(Shown("TouchToStart"));
		Do("wait 0.5");
		Assert.False(trail.enabled);
		Do("wait 1");
		Assert.True(Shown("TouchToStart"));
		Assert.True(camera.position.z > 18, camera.position.ToString());

		// the first serve: a tip stops the game until the next swipe; then the serve flies to the computer's side
		Do(Hit, "wait 0.5");
		Assert.True(Shown("TipToServe"));
		float stood = Time.time;
		Do("wait 2");
		Assert.Equal(stood, Time.time);
		Do(Hit);
		Assert.False(Shown("TipToServe"));
		Transform ball = Commands.Find("VolleyBall").transform, shadow = Commands.Find("BallShadow").transform;
		// up to 300 steps of 0.033 s for the ball to rise above 3 m before the shadow is checked.
		Until(() => ball.position.y > 3, "wait 0.033");
		Assert.True(shadow.localScale.x < 1.3f, shadow.localScale.ToString()); // the higher the ball, the smaller its shadow
		Do("wait 1");
		// negative z is the computer's side.
		Assert.True(Get<Rigidbody>("VolleyBall").velocity.z < -5);
		// the serve tip is remembered once shown.
		Assert.Equal(1, PlayerPrefs.GetInt("serveTeach"));

		// the computer answers; our point: the score, the whistle, the referee's left arm
		string heard = Heard(() => Rally(() => Score() != "0-0"));
		Assert.Equal("1-0", Score());
		Assert.Contains("Audio: DigBallOther", heard);
		Assert.Contains("Audio: WhistlingScore", heard);
		Do("wait 0.5");
		Assert.True(Arm(Referee.liftLeftHand).enabled);

		// a later serve: the timing bar runs from the toss; a swipe at its middle stops it, a perfect serve
		Until(() => Shown("TouchToStart"), "wait 0.1");
		Do(Hit);
		Until(() => Shown("TouchToStart"), "wait 0.1");
		UISlider bar = Get<UISlider>("DragHint/slider");
		Do("swipe DragDetector 0 150", "wait 0.5");
		float early = bar.value;
		// the bar runs 0 to 1 in 2 s, so 0.5 s after the toss it reads about 0.25, and the stop at
		// about 1.2 s reads about 0.6, within 0.22 of the middle.
		Do("wait 0.7", "swipe DragDetector 0 150");
		float stopped = bar.value;
		Do("wait 0.5");
		Assert.InRange(early, 0.1f, 0.3f);
		Assert.InRange(stopped, 0.5f - 0.22f, 0.5f + 0.22f);
		// the stopped bar keeps its value.
		Assert.Equal(stopped, bar.value);
		// either red player may have served, so the higher of their operate levels is checked.
		Assert.Equal(Player.OPERATE_LONG, System.Math.Max(Game.redTeam.player1.getOperateLevel(), Game.redTeam.player2.getOperateLevel()));
	}

	[Fact]
	public void WinUnlocksAndPaysLosePaysThirtyPercentRetryMenuContinue()
	{
		Challenge();
		// stops on either panel, so a lost match fails at the assert below instead of rallying on.
		string heard = Heard(() => Rally(() => Shown("VectoryPanel") || Shown("FailPanel/Board")));
		Assert.True(Shown("VectoryPanel"));
		Assert.Contains("Audio: Win", heard);
		// the panel shows rounds (1-0) while the score labels keep the points (3-0).
		Assert.Equal("x500", Text("VectoryPanel/rewardNumber"));
		Assert.Equal("1-0", Text("VectoryPanel/myScore") + "-" + Text("VectoryPanel/oppoScore"));
		Assert.Equal("3-0", Score());
		Assert.Equal(1, PlayingData.getFinishLevel());
		Assert.Equal(500f, PlayerPrefs.GetFloat("mycoin"));
		Assert.Equal(new[] { 1, 1, 3 }, new[] { "finishChallenge", "winChallenge", "MVP" }.Select(k => PlayerPrefs.GetInt(k)));
		Do("wait 4.5", "click ContinueButton", "wait 1");
		Assert.Equal(SceneSwitch.chooseMenu, Application.loadedLevelName);
		Assert.True(Shown("Page1/Level2/Tip"));
		Assert.False(Shown("Page1/Level2/Lock"));
		Assert.Equal("500", Text("Top/coinNumber"));

		// the second level (5 points, 120 coins, 1 energy), lost: 30 % of its reward; retry pays again
		Do("click Next", "wait 1");
		// to 1 decimal place, as energy keeps refilling while the game runs.
		Assert.Equal(13f, PlayerPrefs.GetFloat("energyNumber"), 1);
		Lose();
		// 30 % of the level's 120 coins is 36; 500 + 36 = 536.
		Assert.Equal("x36", Text("FailPanel/Board/rewardNumber"));
		Assert.Equal("0-1", Text("FailPanel/Board/myScore") + "-" + Text("FailPanel/Board/oppoScore"));
		Assert.Equal(536f, PlayerPrefs.GetFloat("mycoin"));
		Do("wait 1.5", "click RetryButton");
		Assert.False(Shown("FailPanel/Board"));
		Assert.True(Shown("TouchToStart"));
		Assert.Equal("0-0", Score());
		// the retry takes one more energy: 13 to 12.
		Assert.Equal(12f, EnergyCT.currentEnergyNum, 1);
		Lose();
		Do("wait 1.5", "click MenuButton", "wait 1");
		Assert.Equal(SceneSwitch.chooseMenu, Application.loadedLevelName);
		// the menu button returns to the level chooser with the level list closed.
		Assert.False(Shown("ChooseLevel/Scroll"));
		// the second loss pays 36 again: 536 + 36 = 572.
		Assert.Equal("572", Text("Top/coinNumber"));
		Assert.Equal("12/15", Text("Top/energyNumLabel"));
	}

	[Fact]
	public void PauseStopsTimeResumeLateRestartPaysQuitToMenu()
	{
		Quick();
		Assert.Equal(13f, PlayerPrefs.GetFloat("energyNumber"), 1);
		Do("swipe DragDetector 0 100", "wait 1", "click PauseButton", "wait 0.1");
		Assert.True(Shown("PausePanel"));
		// a restart costs the quick game's 2 energy.
		Assert.Equal("2", Text("PausePanel/RestartButton/EnergyCost"));
		Assert.Equal(0f, Time.timeScale);
		float stood = Time.time;
		Do("wait 1");
		Assert.Equal(stood, Time.time);
		string heard = Heard(() => Do("click ResumeButton", "wait 0.2"));
		Assert.Contains("Audio: Button", heard);
		Assert.False(Shown("PausePanel"));
		// resume keeps time stopped for a short delay: still 0 after 0.2 s, 1 by 0.5 s.
		Assert.Equal(0f, Time.timeScale);
		Do("wait 0.3");
		Assert.Equal(1f, Time.timeScale);

		// escape opens and closes the pause panel like the buttons, with the same delayed resume.
		Do("key escape");
		Assert.True(Shown("PausePanel"));
		Assert.Equal(0f, Time.timeScale);
		Do("key escape", "wait 0.2");
		Assert.False(Shown("PausePanel"));
		Assert.Equal(0f, Time.timeScale);
		Do("wait 0.3");
		Assert.Equal(1f, Time.timeScale);

		Do("click PauseButton", "click RestartButton");
		Assert.False(Shown("PausePanel"));
		Assert.True(Shown("TouchToStart"));
		Assert.Equal(1f, Time.timeScale);
		// the restart took 2: 13 to 11.
		Assert.Equal(11f, PlayerPrefs.GetFloat("energyNumber"), 1);

		Do("click PauseButton", "click QuitButton", "wait 1");
		Assert.Equal(SceneSwitch.mainMenu, Application.loadedLevelName);
		Assert.Equal("11/15", Text("energyNumLabel"));
		// quitting from the pause sets the time scale back, so the menu does not open frozen.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void MatchMusicAndEffectsAtSetVolumes()
	{
		Quick(() => { PlayerPrefs.SetFloat("soundsEffect", 0.4f); PlayerPrefs.SetFloat("musicBackground", 0.3f); });
		string heard = Heard(() => Rally(() => Score() != "0-0"));
		AudioSource Sound(string name) => Get<AudioSource>("Audio/" + name);
		// the match music follows the music volume; BACKGROUND loops too but at the effects
		// volume.
		Assert.True(Sound("PLAY_GAME_BACK").isPlaying && Sound("PLAY_GAME_BACK").loop);
		Assert.Equal(0.3f, Sound("PLAY_GAME_BACK").volume);
		Assert.Equal("PlayGameBack", Sound("PLAY_GAME_BACK").clip.name);
		Assert.True(Sound("BACKGROUND").isPlaying && Sound("BACKGROUND").loop);
		foreach (string name in new[] { "BACKGROUND", "WHISTLING_SCORE", "MALE_SPIKE" })
			Assert.Equal(0.4f, Sound(name).volume);
		Assert.Equal("WhistlingScore", Sound("WHISTLING_SCORE").clip.name);
		Assert.Contains("Audio: WhistlingScore", heard);
		Assert.Contains("Audio: MaleSpike", heard);
	}

	[Fact]
	public void TestButtonStartsMatchOnlyWhenNoneRuns_TestRefereeRaisesArm()
	{
		Quick();
		// after Quick the match waits for a touch to start.
		Assert.Equal(Match.MatchState.PrepareNextRound, Game.getMatchState());
		Do("click TestButton");
		Assert.Equal(Match.MatchState.IsPlaying, Game.getMatchState());
		// while the match runs (the ball tossed) it does nothing: no new serve, no touch to start
		Do("swipe DragDetector 0 100", "wait 1.5", "swipe DragDetector 0 100", "wait 0.3");
		Assert.False(Shown("TouchToStart"));
		Do("click TestButton", "wait 0.3");
		Assert.False(Shown("TouchToStart"));

		Assert.False(Arm(Referee.liftLeftHand).enabled || Arm(Referee.liftRightHand).enabled);
		Do("click TestReferee");
		Assert.True(Arm(Referee.liftLeftHand).enabled || Arm(Referee.liftRightHand).enabled);

		// after the end it begins a new match
		Lose();
		Assert.Equal(Match.MatchState.MatchIsOver, Game.getMatchState());
		Do("click TestButton");
		Assert.Equal(Match.MatchState.IsPlaying, Game.getMatchState());
	}
}
