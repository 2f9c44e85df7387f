// The host's part: the game scene's objects, as the Unity scene holds them.
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void GameScene()
		{
			const string U = "UI Root/";
			Kit.Add<PlayingData>("PlayingData");
			AddAudio();

			// the beach: the sand (far wider than the 8 x 16 court: balls out of it land too, and a landed ball, which
			// slides on without friction here, stays on it) and the net, its top 2.43 high
			BoxCollider floor = Kit.Add<BoxCollider>("Floor"), net = Kit.Add<BoxCollider>("GroundDivider");
			// A height of 1 centered at -0.5 puts the sand's top at y 0.
			floor.center = new Vector3(0, -0.5f, 0);
			floor.size = new Vector3(1e6f, 1, 1e6f);
			// A height of 1 centered at 1.93 puts the net's top at 2.43. Its width of 10 spans x
			// -5 to 5, across the court's 8.
			net.center = new Vector3(0, 1.93f, 0);
			net.size = new Vector3(10, 1, 0.1f);

			Stage stage = Kit.Add<Stage>("Stage");
			Match match = Kit.Add<Match>("Stage/Match");
			for (int i = 0; i < 6; i++)
			{
				// The files are numbered 1 to 6 while the arrays run 0 to 5. A missing file, or
				// one that is not a Texture, leaves null.
				match.manSkin[i] = Resources.Load("ManSkin/" + (i + 1)) as Texture;
				match.womanSkin[i] = Resources.Load("WomanSkin/" + (i + 1)) as Texture;
			}
			match.myCamera = Kit.Add<CameraController>("Stage/Main Camera");
			match.myCamera.gameObject.AddComponent<Camera>();
			Kit.Add<ParticleSystem>("Stage/SandEffect");
			Kit.Add<ParticleSystem>("Stage/HitEffect");

			// the ball: its model first (child 0), a shadow on the sand beside it; hidden until a server takes it
			VolleyBall ball = match.volleyBall = Kit.Add<VolleyBall>("Stage/VolleyBall");
			ball.gameObject.AddComponent<Rigidbody>();
			ball.gameObject.AddComponent<SphereCollider>().radius = VolleyBall.BALL_RADIS;
			ball.gameObject.AddComponent<TrailRenderer>();
			Kit.Add<MeshRenderer>("Stage/VolleyBall/model").enabled = false;
			// z 10 lies beyond the +z end of the 16 long court.
			ball.transform.position = new Vector3(0, 0.4f, 10);
			(ball.shadow = Kit.Add("Stage/BallShadow", typeof(MeshRenderer))).GetComponent<MeshRenderer>().enabled = false;

			// two teams of two: the player's (red) on the +z half, the computer's (blue) on the -z half, each player with
			// both models (man, woman: body, cloth, head bone, middle fingers) and the ring under the controlled one
			match.redTeam = Kit.Add<Team>("Stage/" + Match.RedTeamName);
			match.blueTeam = Kit.Add<Team>("Stage/" + Match.BlueTeamName);
			string[] names = { "R1", "R2", "B1", "B2" };
			// In x: R1 -2, R2 2, B1 -1.5, B2 1.5. Red stands at z 6 and blue at z -6.
			float[] x = { -2, 2, -1.5f, 1.5f };
			for (int i = 0; i < 4; i++)
			{
				Team team = i < 2 ? match.redTeam : match.blueTeam;
				// The path runs through the team's, so each player is a child of its team.
				Player player = Kit.Add<Player>(Commands.PathOf(team.gameObject) + "/Player" + names[i]);
				string p = Commands.PathOf(player.gameObject) + "/";
				player.team = team;
				player.floatYellow = 10; // the bonus of a good (yellow) and a perfect (green) touch, in points of the property range
				player.floatGreen = 20;
				player.shadow = Kit.Add(p + "shadow", typeof(ShadowRotate));
				player.manSkinObj = Kit.Add<SkinnedMeshRenderer>(p + Player.MODEL_NAME_M + "/body");
				player.manClothObj = Kit.Add<SkinnedMeshRenderer>(p + Player.MODEL_NAME_M + "/cloth");
				player.womanSkinObj = Kit.Add<SkinnedMeshRenderer>(p + Player.MODEL_NAME_F + "/body");
				player.womanClothObj = Kit.Add<SkinnedMeshRenderer>(p + Player.MODEL_NAME_F + "/cloth");
				foreach (string model in new[] { Player.MODEL_NAME_M, Player.MODEL_NAME_F })
				{
					Kit.Add(p + model + "/Head_M").transform.localPosition = new Vector3(0, 1.7f, 0);
					Kit.Add(p + model + "/MiddleFinger1_L").transform.localPosition = new Vector3(-0.3f, 1.4f, 0.6f);
					Kit.Add(p + model + "/MiddleFinger1_R").transform.localPosition = new Vector3(0.3f, 1.4f, 0.6f);
					bool male = model == Player.MODEL_NAME_M;
					// clip lengths: the frame counts of the states' click data at 24 frames a second
					Kit.Clips(Kit.Add(p + model), ServeBall.ANI_SERVEBALL, male ? 52 / 24f : 44 / 24f, ReceiveBall.ANI_RECEIVEBALL, male ? 22 / 24f : 21 / 24f,
						SpikeBall.ANI_SPIKE, male ? 29 / 24f : 27 / 24f, BlockBall.ANI_BLOCK, 23 / 24f, DigBall.ANI_DIG, male ? 26 / 24f : 1f,
						SetUpBall.ANI_SETUPBALL, male ? 23 / 24f : 21 / 24f, Player.ani_run, 0.8f, IdleBreath.ANI_BREATH, 2f,
						IdleBreath.ANI_STANDBREATH, 2f, PlayerState.ANI_DAIJIA, 3f, PlayerState.ANI_DAIJIB, 3.5f, WaitOperation.JUMP_UP, 1f);
				}
				// placed after its parts, as Kit.Add keeps a new part's world position (the origin)
				player.transform.position = new Vector3(x[i], 0, i < 2 ? 6 : -6);
				player.transform.rotation = Team.getFaceTo(i < 2 ? 1 : -1);
				// The even indexes, R1 and B1, become each team's player1.
				if (i % 2 == 0)
					team.player1 = player;
				else
					team.player2 = player;
			}

			// the referee on his chair beside the net
			match.referee = Kit.Add<Referee>("Stage/Referee");
			// Referee looks up the child "caipan" and these clip names by name in Start and
			// initAnimation.
			Kit.Clips(Kit.Add("Stage/Referee/caipan"), Referee.liftLeftHand, 1.5f, Referee.liftRightHand, 1.5f, Referee.lookLeft, 1f, Referee.lookRight, 1f);
			// This is just past the net's +x end at 5.
			match.referee.transform.position = new Vector3(5.5f, 0, 0);

			// the screen: scores, rounds, flags, the swipe area with its timing bar and touch trails, the tips
			GameUI ui = Kit.Add<GameUI>("UI Root");
			stage.gameUI = ui;
			stage.match = match;
			match.stage = ui.stage = stage;
			DragDetector drag = match.dragDetector = ui.dragDetector = Kit.Add<DragDetector>(U + "DragDetector");
			drag.stage = stage;
			ScreenTrails trails = Kit.Add<ScreenTrails>("Stage/Main Camera/ScreenTrails");
			trails.dragDetector = drag;
			Kit.Add<TrailRenderer>("Stage/Main Camera/ScreenTrails/Trail0").enabled = false;
			Kit.Add<TrailRenderer>("Stage/Main Camera/ScreenTrails/Trail1").enabled = false;
			match.myCamera.transform.position = new Vector3(0, 6, 16);
			ui.dragHint = Kit.Fill(Kit.Add<DragHint>(U + "DragHint"));
			Sprite(ui.dragHint.gameObject, "timingBar");
			match.touchToStart = ui.tipToStart = Kit.Add<TouchToStart>(U + "TouchToStart");
			Sprite(ui.tipToStart.gameObject, "touchToStart");
			ui.tipToServe = Kit.Add<TipToServe>(U + "TipToServe");
			ui.tipToServe.dragDetector = drag;
			Sprite(ui.tipToServe.gameObject, "tipServe");
			TipToChoose tip = ui.tipToChoose = Kit.Add<TipToChoose>(U + "TipToChoose");
			tip.dragDetector = drag;
			tip.defenceShow = Sprite(Kit.Add(U + "TipToChoose/DefenceShow"), "tipDefence");
			tip.spikeShow = Sprite(Kit.Add(U + "TipToChoose/SpikeShow"), "tipSpike");
			tip.downHand = Sprite(Kit.Add(U + "TipToChoose/SpikeShow/DownHand"), "handDown");
			tip.upHandShow = Sprite(Kit.Add(U + "TipToChoose/SpikeShow/UpHand"), "handUp").AddComponent<UIPlayTween>();

			// pause: the button shows the pause panel; resume, restart (pays energy) and quit on it
			ui.pauseButton = Kit.Add<PauseButton>(U + "PauseButton");
			ui.pausePanelUI = Sprite(Kit.Add(U + "PausePanel"), "pausePanel");
			ui.pauseTweenPlay = Tween(Sprite(ui.pauseButton.gameObject, "pause"), ui.pausePanelUI);
			ResumeButton resume = Kit.Add<ResumeButton>(U + "PausePanel/ResumeButton");
			resume.pausePanel = ui.pausePanelUI;
			resume.pauseButton = ui.pauseButton;
			resume.stage = stage;
			Kit.OnClick(Sprite(resume.gameObject, "resume"), resume.playSound);
			ui.pauseHideTween = Tween(resume.gameObject, ui.pausePanelUI);
			ui.pauseHideTween.onFinished.Add(new EventDelegate(resume.pauseGroupHide));
			RestartButton restart = Kit.Add<RestartButton>(U + "PausePanel/RestartButton");
			restart.pausePanel = ui.pausePanelUI;
			restart.stage = stage;
			restart.energyCost = Kit.Add<UILabel>(U + "PausePanel/RestartButton/EnergyCost");
			Kit.OnClick(Sprite(restart.gameObject, "restart"), restart.restartGameTweenBegin);
			// Restart plays its tween on the pause panel itself.
			restart.myUIPlayTween = Tween(ui.pausePanelUI, ui.pausePanelUI);
			restart.myUIPlayTween.onFinished.Add(new EventDelegate(restart.restartGameTweenEnd));
			QuitButton quit = Kit.Fill(Kit.Add<QuitButton>(U + "PausePanel/QuitButton"));
			Kit.OnClick(Sprite(quit.gameObject, "quit"), quit.quitPressed);

			// match end: the victory panel (its buttons come after the win effect), the fail panel (its board stays hidden
			// until shown), the round-end panel, and the no-energy popup of retry and restart
			VectoryPanel win = ui.myVector = Kit.Add<VectoryPanel>(U + "VectoryPanel");
			Kit.Add(U + "VectoryPanel/coinReward", typeof(UITexture));
			Kit.Add(U + "VectoryPanel/diamondReward", typeof(UITexture));
			Kit.Fill(win);
			UIPlayTween winTween = Tween(Sprite(win.gameObject, "victory"), win.gameObject);
			// win.buttonArea is read only after Kit.Fill(win) above.
			UIPlayTween winButtons = Tween(win.buttonArea, win.buttonArea);
			ui.vectoryMenuButton = Sprite(Kit.Add(U + "VectoryPanel/buttonArea/MenuButton"), "menu");
			ui.vectoryContinueButton = Sprite(Kit.Add(U + "VectoryPanel/buttonArea/ContinueButton"), "continue");
			YouWinCT youWin = Kit.Add<YouWinCT>(U + "YouWin");
			youWin.gameObject.AddComponent<ParticleSystem>().duration = 2;
			youWin.winPlayTween = winButtons;
			// Both run when the victory tween finishes, showCallBack first.
			winTween.onFinished.Add(new EventDelegate(win.showCallBack));
			winTween.onFinished.Add(new EventDelegate(youWin.showEffect));
			const string F = U + "FailPanel/Board/";
			ui.myFail = Kit.Add<FailPanel>(U + "FailPanel");
			// F without its last "/" is the board itself, "UI Root/FailPanel/Board".
			GameObject board = Sprite(Kit.Add(F.TrimEnd('/')), "fail");
			Kit.Add(F + "coinReward", typeof(UITexture));
			Kit.Add(F + "diamondReward", typeof(UITexture));
			FailPanel fail = ui.myFail;
			// Every public field of FailPanel gets a child of the board with the field's name. A
			// GameObject field takes that object, and any other field the component of its type
			// there. A new public field therefore adds a child here.
			foreach (FieldInfo f in typeof(FailPanel).GetFields())
				f.SetValue(fail, f.FieldType == typeof(GameObject) ? Kit.Add(F + f.Name) : (object)Kit.Add(F + f.Name, f.FieldType).GetComponent(f.FieldType));
			// Neither tween is kept. The one on the panel shows the board, and the one on the
			// button area shows itself.
			Tween(fail.gameObject, board);
			Tween(fail.buttonArea, fail.buttonArea);
			ui.failRetryButton = Sprite(Kit.Add(F + "buttonArea/RetryButton"), "retry");
			ui.retryEnergyCost = Kit.Add<UILabel>(F + "buttonArea/RetryButton/EnergyCost");
			ui.failMenuButton = Sprite(Kit.Add(F + "buttonArea/MenuButton"), "menu");
			Sprite(Kit.Fill(Kit.Add<RoundEndUI>(U + "RoundEndUI")).gameObject, "roundEnd");
			NoEnergyUI noEnergy = Kit.Fill(Kit.Add<NoEnergyUI>(U + "NoEnergy"));
			// The close button hides the popup through the BackButtonCT on noEnergyUI.
			Kit.OnClick(Sprite(Kit.Add(U + "NoEnergy/noEnergyUI/Close"), "close"), Sprite(noEnergy.noEnergyUI, "noEnergy").AddComponent<BackButtonCT>().hideUIPanel);

			// the test buttons: a new match when none runs, a raised arm of the referee
			TestButton test = Kit.Fill(Kit.Add<TestButton>(U + "TestButton"));
			Kit.OnClick(Sprite(test.gameObject, "test"), test.OkButtonClicked);
			TestReferee testReferee = Kit.Add<TestReferee>(U + "TestReferee");
			Kit.OnClick(Sprite(testReferee.gameObject, "testReferee"), testReferee.buttonClicked);

			// These are filled last, once every part above exists.
			Kit.Fill(ui);
			Kit.Fill(stage);
			// Hiding comes after all wiring on these objects is done.
			Kit.Hide(ui.tipToServe.gameObject, tip.defenceShow, tip.spikeShow, ui.pausePanelUI, win.gameObject, win.buttonArea, youWin.gameObject,
				board, fail.buttonArea, noEnergy.noEnergyUI, ui.rateUI);

			// Reuses a sprite already on go, and returns go so calls can nest.
			GameObject Sprite(GameObject go, string spriteName)
			{
				(go.GetComponent<UISprite>() ?? go.AddComponent<UISprite>()).spriteName = spriteName;
				return go;
			}

			// a tween player on go that shows target, switching it on first when it is off
			UIPlayTween Tween(GameObject go, GameObject target)
			{
				UIPlayTween tween = go.AddComponent<UIPlayTween>();
				tween.tweenTarget = target;
				tween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
				return tween;
			}
		}
	}
}
