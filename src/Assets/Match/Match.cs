/*
 * Central controller of a volleyball match: it holds the teams, ball, referee and camera, tracks
 * the match state and round count, and queues match events. Each Update, queued events go through
 * beforeHandle, the optional preHandler, the match's own handling, postHandler and afterHandle,
 * and poolable ones are then recycled. CONTACT-phase touches are also forwarded to both teams and
 * the ball as soon as they are added, and each change of touching team is counted. A static
 * delayed-task queue runs after the events in Update and fires callbacks after a game-time or
 * real-time delay. gameOver turns the final round counts into result screens and stored progress.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Match : MatchBehavior
{
	private static readonly String FloorName = "Floor";
	private static readonly String GroundDividerName = "GroundDivider";
	
	public static readonly string BlueTeamName = "BlueTeam";
	public static readonly string RedTeamName = "RedTeam";

	public Stage stage;
	public DragDetector dragDetector;
	public Team blueTeam;
	public Team redTeam;
	public VolleyBall volleyBall;
	public Referee referee;
	public CameraController myCamera;

	public GameObject groundDivider;
	public GameObject floor;
	public TouchToStart touchToStart;
	
	public float accurateRadius = 1.0f;
	public Texture[] manSkin = new Texture[6];
	public Texture[] womanSkin = new Texture[6];

	public delegate void MatchEventHandler(MatchEvent e);
	public enum MatchState {
		IsPlaying,
		PrepareNextRound,
		MatchIsOver,
	}
	/// <summary>
	/// Starts in PrepareNextRound with roundCount 0, the combination onPress waits for before it
	/// starts the first match.
	/// </summary>
	private MatchState matchState = MatchState.PrepareNextRound;
	private float matchBeginTimeStamp = -1.0f;
	public bool isShowTouchStart = true;
	
	private int roundCount;
	private Team lastServeTeam;

	public MatchEventHandler preHandler;
	public MatchEventHandler postHandler;

	private List<MatchEvent> matchEvents = new List<MatchEvent>();

	/// <summary>
	/// Static, so tasks queued from any object share these lists. delayTasks follow Time.time,
	/// which stops while Time.timeScale is 0, while the second list follows
	/// Time.realtimeSinceStartup.
	/// </summary>
	private static List<DelayTask> delayTasks= new List<DelayTask>();
	private static List<DelayTask> delayTasksUseReal = new List<DelayTask>(); //用realTime时间



	/// <summary>
	/// Team of the most recent CONTACT touch and how many times that team has changed since the
	/// last reset; lastHitHandleRoundBegin clears both.
	/// </summary>
	private Team lastClickTeam;
	private int lastClickTeamChangeCount;

	public int getRoundCount() {return roundCount;}

	protected override void Awake ()
	{
		roundCount = 0;
		groundDivider = GameObject.Find (GroundDividerName);
		floor = GameObject.Find (FloorName);


	}

	
	public MatchState getMatchState() {return matchState;}

	void Start () {
		dragDetector.registe (onPress, onDrag);
	}

	/// <summary>
	/// The first press with no round played starts the match with red serving, and a press while
	/// the start prompt is shown hides it; each branch calls deleteDrag.
	/// </summary>
	public void onPress(GameObject go, bool isPressed) {
		int roudCount = getRoundCount ();
		MatchState state = getMatchState ();
		if (roudCount == 0
		    && state == MatchState.PrepareNextRound) {
			beginMatch (Match.RedTeamName);
			stage.gameUI.getDragDetector().deleteDrag();
		}
		if(isShowTouchStart){
			touchToStart.hide();
			isShowTouchStart = false;
			stage.gameUI.getDragDetector().deleteDrag();
		}

	}

	public void onDrag(GameObject go, Vector2 delta) {
	}

	void Update () {
		handleMatchEvent ();
		checkAndExecuteDelayTask ();
	}


	//获取对立Team
	public Team getOppositeTeam(Team team) {
		if (team == null) {
			return null;
		}
		// Any team other than blueTeam, not only redTeam, maps to blueTeam.
		if (team == this.blueTeam) {
			return this.redTeam;
		} else {
			return this.blueTeam;
		}
	}

	//获取player所在的对立Team
	public Team getOppositeTeam(Player player) {
		if (player == null) {
			return null;
		}
		if (player.team == this.blueTeam) {
			return this.redTeam;
		} else {
			return this.blueTeam;
		}
	}

	/// <summary>
	/// Resets time scale, state and round count and starts every participant's restart;
	/// restartMatchTweenEnd must follow to finish it and begin a new match with red serving.
	/// </summary>
	public void restartMatchTweenBegin() {
		Time.timeScale = 1.0f;
		this.matchState = MatchState.PrepareNextRound;
		this.roundCount = 0;
		
		this.lastHitHandleRoundBegin ();
		
		this.redTeam.restartBegin();
		this.blueTeam.restartBegin();
		this.volleyBall.restartBegin();
		this.referee.restartBegin();

	}

	public void restartMatchTweenEnd() {
		this.redTeam.restartEnd();
		this.blueTeam.restartEnd();
		this.volleyBall.restartEnd();
		this.referee.restartEnd();

		this.beginMatch (Match.RedTeamName);

	}

	public void resumeMatch() {
		Time.timeScale = 1.0f;
	}
	
	public float getMatchDuration() {
		// A negative stamp means beginMatch has not run yet, so the duration is 0.
		if (matchBeginTimeStamp < 0.0f) {
			return 0.0f;
		}
		return Time.time - matchBeginTimeStamp;
	}

	public void beginMatch(string serveTeam) {

		this.matchBeginTimeStamp = Time.time;
		this.roundCount = 0;
		
		this.beginRound (serveTeam);
	
	}

	//运动员发球阶段开始
	public  void beginRound(string serveTeam) {


		// Each call increments roundCount, so the first round after beginMatch resets it is round
		// 1.
		switchMatchState (MatchState.IsPlaying);

		roundCount++;
		
		
		this.lastHitHandleRoundBegin ();
	
		// The serve goes to blue only on an exact match with the blue team's name; any other
		// string, including RedTeamName, gives red the serve.
		bool blueServes = string.Compare (serveTeam, blueTeam.name) == 0;
		this.blueTeam.beginRound (blueServes, roundCount);
		this.redTeam.beginRound (!blueServes, roundCount);
		this.volleyBall.beginRound();
		
		if (blueServes) {
			lastServeTeam = blueTeam;

		} else {
			//如果发球权在红队
			//出现touch to start
			touchToStart.show();
			isShowTouchStart = true;
			lastServeTeam = redTeam;

		}

	}


	//获取最后一次发球的team
	public Team getLastServeTeam() {
		return lastServeTeam;
	}

	//分数叠加
	public void addScore(Team team) {
		
		team.addScore();
		
		// Scores are read back after the increment and passed to the UI red first, then blue.
		int blueScore = blueTeam.getScore();
		int redScore = redTeam.getScore();
		
		//更新UI上的分数
		stage.gameUI.updateScore (redScore, blueScore);
	}
	
	public void addRound(Team team) {
		
		team.addRound();
		
		int blueRound = blueTeam.getRound();
		int redRound = redTeam.getRound();
		
		stage.gameUI.updateRound (redRound, blueRound);

	}

	//游戏结束
	public void gameOver(){

		//body获取关卡数据
		string[] data = PlayingData.playerPropertyData [PlayingData.levelNumber].Split (GlobalDefine.Data_Little_Symbol);

		//游戏胜利
		if (redTeam.getRound () > blueTeam.getRound ()) {
			
			//判断是否为第一次
			if(PlayingData.getFinishLevel() > PlayingData.levelNumber){
				// More rounds for red counts as a win. In this branch the level was already
				// finished before, so the gold reward from the level's data entry is shown.
				FlurryMap.flurrySwitch(FlurryMap.flurryState.Challenge_win,PlayingData.levelNumber+1);
				//游戏不是第一次赢的情况

				//GameUI界面强制显示
				stage.gameUI.vectorShow(redTeam.getRound(),blueTeam.getRound(),int.Parse(data[(int)PlayingData.levelTerm.rewardGold]),true);

				}
			else{
				// A first win pays the level's diamond reward if it is positive; otherwise level 0
				// shows 500 gold and other levels show their gold reward.
				int rewardDiamond=int.Parse(data[(int)PlayingData.levelTerm.rewardDiamond]);
				if(rewardDiamond>0){
					stage.gameUI.vectorShow(redTeam.getRound(),blueTeam.getRound(),rewardDiamond,false);
				}
				else
				{
					if(PlayingData.levelNumber==0){
						//游戏第一次赢的情况（每一局只要第一次赢才会出现特殊金币界面）
						//第一关强制显示改为500金币
						stage.gameUI.vectorShow(redTeam.getRound(),blueTeam.getRound(),500,true);
						
					}
					else{
						//GameUI界面强制显示
						stage.gameUI.vectorShow(redTeam.getRound(),blueTeam.getRound(),int.Parse(data[(int)PlayingData.levelTerm.rewardGold]),true);
						
					}				
				}
				FlurryMap.flurrySwitch(FlurryMap.flurryState.Challenge_firstwin,PlayingData.levelNumber+1);
				
				//寻找Finish Level值
				if(PlayingData.levelNumber<=24){
					//记录通关的Level
					PlayingData.setFinishLevel(PlayingData.getFinishLevel()+1);
				}
				
				//是否达成通关（判断大张点数跨张）
				if(PlayingData.levelNumber/5<PlayingData.getFinishLevel()/5 || PlayingData.levelNumber == PlayingData.getFinishLevel())
				{
					// Granted when the finished-level count crosses into a new block of five, e.g.
					// a first win on level 4 raises it from 4 to 5 and 4/5=0 < 5/5=1, or when
					// levelNumber equals the new count.
					PlayingData.setAchievementCount((int)PlayingData.achievementKey.challenger);//添加等级完成成就
				}
			}
			
			//通关点数计算
			if(PlayingData.levelNumber<=24){
				// Levels up to 24 count toward the challenge-win daily task and level 27 toward
				// the quick-win one; other levels add to neither.
				PlayingData.setDailyTaskCount((int)PlayingData.dailyTaskKey.winChallenge);
			}
			else if( PlayingData.levelNumber ==27)
			{PlayingData.setDailyTaskCount((int)PlayingData.dailyTaskKey.winQuick);}
		}
		//游戏失败
		else {
			// A loss, which includes equal round counts, shows 30 percent of the level's gold
			// reward truncated to an int, e.g. 100 gold gives 30.
			FlurryMap.flurrySwitch(FlurryMap.flurryState.Challenge_lose,PlayingData.levelNumber+1);
			//游戏失败显示
			stage.gameUI.failShow(redTeam.getRound(),blueTeam.getRound(),(int)(int.Parse(data[(int)PlayingData.levelTerm.rewardGold]) *0.3f),true);
		}
		

		// The state becomes MatchIsOver only after the result screen has been requested.
		switchMatchState (MatchState.MatchIsOver);
		
		//每日事件判定第五集特殊(只统计第一次)
		if(PlayingData.levelNumber>24){
			// Levels above 24 count as quick games for these counters; both counter sets are then
			// saved.
			PlayingData.setAchievementCount((int)PlayingData.achievementKey.gameMaster);
			PlayingData.setDailyTaskCount((int)PlayingData.dailyTaskKey.finishQuick);
		}else
		{PlayingData.setDailyTaskCount((int)PlayingData.dailyTaskKey.finishChallenge);}

		//保存两个筹码文件数据
		PlayingData.saveAchievementCount();//暂存成就完成任务
		PlayingData.saveDailyTaskCount();//暂存每日任务	
	}
	
	//加入Match事件
	public void addMatchEvent(MatchEvent e){
		// The event waits for the next handleMatchEvent pass, but a CONTACT touch is reported to
		// the teams and ball right after addedCallBack, before any handling runs.
		this.matchEvents.Add(e);
		e.addedCallBack (this);
		if (e is PlayerClickBall) {
			PlayerClickBall pcBall = e as PlayerClickBall;
			if(pcBall.phase == PlayerClickBall.CONTACT) {
				this.clickBallEventAdded (pcBall);
			}
		}
	}
	
	private void handleMatchEvent //操作Match事件
	(){
		
			
		// Count is re-read on each iteration, so events added during this loop are handled in the
		// same pass before Clear empties the list.
		for (int i=0; i<matchEvents.Count; i++) {
				
			MatchEvent e = matchEvents[i];
			e.beforeHandle ();
			if (preHandler != null) {
				preHandler(e);
			}
			matchHandleEvent(e);
			if (postHandler != null) {
				postHandler(e);
			}
			e.afterHandle ();
			
			// Only events implementing Pools.Poolable go back to the pool. Both event types here
			// do, so their fields should not be relied on after this pass.
			Type poolableType = typeof(Pools.Poolable); //多态回收机制
			if (poolableType.IsInstanceOfType(e)) {
				Pools.recycle(e as Pools.Poolable);
			}
			
		}
		matchEvents.Clear ();
	}
	
	/***
	 * Match事件处理中心
	 */
	
	private void matchHandleEvent(MatchEvent e) {
		
			BallHitBarrier ballHitBarrier = e as BallHitBarrier;
			// Only floor and net hits change state; an INVALID hit does nothing.
			if (ballHitBarrier != null) {
				//如果球撞地或撞网
				if (ballHitBarrier.hitType == BallHitBarrier.HIT_FLOOR ||
				    ballHitBarrier.hitType == BallHitBarrier.HIT_NET) {
		
					switchMatchState (MatchState.PrepareNextRound);
					this.blueTeam.roundEnd(); //回合结束
					this.redTeam.roundEnd();
			}
		}
	}
	

	private void switchMatchState(MatchState matchState) {
		this.matchState = matchState;
	}

	public static void addDelayTask(Action<object> action, float delayTime) {
		addDelayTask (action, delayTime, false);
	}
	
	public static void addDelayTask(Action<object> action, float delayTime, bool useReal) {
		addDelayTask (action, null, delayTime, useReal);
	}
	

	public static void addDelayTask(Action<object> action, object para, float delayTime, bool useReal) {
		// A null action or a delay of zero or less is dropped without running.
		if (action != null && delayTime > 0.0f) {
			DelayTask delayTask = Pools.obtain (typeof(DelayTask)) as DelayTask;
			delayTask.action = action;
			delayTask.para = para;
			if (useReal) {
				delayTask.executeTimeStamp = Time.realtimeSinceStartup + delayTime;
				delayTasksUseReal.Add (delayTask);
			} else {
				delayTask.executeTimeStamp = Time.time + delayTime;
				delayTasks.Add (delayTask);
			}
		}
	}
	
	private static void checkAndExecuteDelayTask() {
		checkAndExecuteDelayTask (delayTasks, Time.time);
		checkAndExecuteDelayTask (delayTasksUseReal, Time.realtimeSinceStartup);
	}
	
	private static void checkAndExecuteDelayTask(List<DelayTask> delayTasks, float time) {
		// Runs backwards so that removing a task does not skip the next one. A task fires only
		// once the clock is strictly past its stamp: queued at time 10 with delay 2, it runs on
		// the first frame after 12. Cancelled tasks are removed without running.
		for (int i = delayTasks.Count-1; i >= 0; i--) {
			DelayTask task = delayTasks[i];
			bool executed = false;
			if (task.cancelled) {
				executed = true;
			} else {
				if (time > task.executeTimeStamp) {
					task.action.Invoke(task.para);
					executed = true;
				}
			}
			if (executed) {
				delayTasks.Remove (task);
				Pools.recycle (task);
			}
		}
	}

	private void lastHitHandleRoundBegin() {
		this.lastClickTeam = null;
		this.lastClickTeamChangeCount = 0;
	}

	private void hitCountHandleRestart() {
		this.lastClickTeam = null;
		this.lastClickTeamChangeCount = 0;
	}
	
	private void clickBallEventAdded(PlayerClickBall clickEvent) {
		//检查clickEvent是否合法
		if (clickEvent == null
		    || clickEvent.clicker == null
		    || clickEvent.phase != PlayerClickBall.CONTACT) {
			return;
		}
		
		//检查触球的team是否与前一次的不同
		Team clickTeam = clickEvent.clicker.team;
		// The first touch after a reset also counts as a change from null, so touches by red, red,
		// then blue give a count of 2.
		if (this.lastClickTeam != clickTeam) {
			this.lastClickTeam = clickTeam;
			this.lastClickTeamChangeCount++;
		}
		
		//通知双方球队
		this.blueTeam.clickBallEventAdded (clickEvent);
		this.redTeam.clickBallEventAdded (clickEvent);
		this.volleyBall.clickBallEventAdded (clickEvent);
	}


	public Team getLastClickTeam() {
		return this.lastClickTeam;
	}

	public int getLastClickChangeCount() {
		return this.lastClickTeamChangeCount;
	}

	public void updateCamera(Player player, Vector3 playerGoto, float moveBoost) {
		myCamera.notifyCameraMove (playerGoto, moveBoost);
	}

	void OnDestroy() {
		// The static lists outlive this object, so they are emptied here and tasks from a
		// destroyed match cannot fire later.
		Match.delayTasks.Clear ();
		Match.delayTasksUseReal.Clear ();
	}

}
