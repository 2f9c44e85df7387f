/*
 * Runs one ball-contact action as a per-frame phase machine. On entry the player runs to a spot
 * worked out from where the ball is forecast to be. The action then moves through a chance wait, a
 * click check and a wait for the animation to end. update calls the method held in statePhase, and
 * each phase replaces statePhase with the next phase or with null. statePhaseEnum and the
 * isWaitingChance/isCheckClick/isWaitEnd flags mirror that phase for callers. Subclasses call init
 * with the animation, durations, relative click point and click type, then override the virtual
 * hooks. Pooled PlayerClickBall events are built with BEGIN, CONTACT and END phases; BEGIN and END
 * are recycled when their hook returns false.
 */
using UnityEngine;


public class AbstractClickBall : PlayerState {
	/// <summary>
	/// When true, isClickShouldHappen ignores the drag check and updateCheckClick passes
	/// checkClickEnd a null drag log.
	/// </summary>
	public static readonly bool AUTOPLAY = false;
	public static readonly int NORMAL_TIMING = 0;
	public static readonly int GOOD_TIMING = 1;
	public static readonly int PERFECT_TIMING = 2;


	/// <summary>
	/// Holds animation timing in frames, and the properties turn it into seconds. For example,
	/// frameNum 23, clickFid 16 and sampleRate 24 give frameTime ≈ 0.042 s, clickPreTime ≈ 0.667 s
	/// and aniDura ≈ 0.958 s.
	/// </summary>
	public class ClickData{
		public Vector3 clickPos;
		public int frameNum;
		public int clickFid;
		public int sampleRate;
		public float frameTime{ get { return 1f / sampleRate; } }
		public float clickPreTime { get { return frameTime*clickFid; } }
		public float aniDura{ get{ return frameTime*frameNum; } } 	
	}
	public static ClickData getClickData(ClickData maleData, ClickData femaleData, int gender){
		if(gender == Player.MALE){
			return maleData;
		}else{
			return femaleData;
		}
	}

	
	protected float animationSpeed;
	private string animationName;
	private float animationDuration;
	private float prepareDuration;
	private Vector3 clickRel;
	private int clickType;
	
	private delegate void StatePhase();
	
	private StatePhase statePhase;
	
	public enum StatePhaseEnum {
		Invalid ,
		EnterState,
		WaitChance,
		CheckClick,
		CheckTimeOut,
		WaitEnd,
		AllOver
	}
	
	private StatePhaseEnum statePhaseEnum;
	
	
	/// <summary>
	/// State index to switch to when the click check times out; invalidState means no switch. It is
	/// reset at each checkClickBegin and after each switch.
	/// </summary>
	private int checkTimeOutGoto = PlayerStates.invalidState;
	
	private bool playSandEffectWhenAniEnd = false;
	

	
	
	//WaitChance相关
	private bool isWaitingChance = false;
	private float waitChanceStartTS;
	private bool ballOutOfBound = false;
	
	
	//CheckClick相关
	
	private bool autoSetDragHint = true;
	private bool isCheckClick = false;
	private float checkClickStartTS;
	private float userOpLimitDelta = 1;
	
	
	//WaitEnd 相关
	private float waitEndStartTS ;
	private bool isWaitEnd = false;
	private float waitEndDuration;
	private int waitEndGoto = PlayerStates.invalidState;
	protected bool needCheckSwitchToIdle = false;
	
	
	
	
	
	
	
	public AbstractClickBall(PlayerStates m):base(m){
		
	}
	public AbstractClickBall(PlayerStates m, float rotateBoost, float moveBoost):base(m, rotateBoost, moveBoost){
		
	}
	
	
	
	
	
	
	public StatePhaseEnum getStatePhaseEnum(){
		return statePhaseEnum;
	}
	
	protected void init(string aniName, float aniDur, float preDur, Vector3 clickRel, int clickType ){
		init(aniName, aniDur, preDur, clickRel, clickType, 1f);
	}
	
	
	/// <summary>
	/// Durations are stored in real seconds by dividing by the speed, so aniDur 0.958 at speed 2
	/// becomes 0.479. The phase is reset so nothing runs until enterState.
	/// </summary>
	protected void init(string aniName, float aniDur, float preDur, Vector3 clickRel, int clickType, float aniSpeed ){
		AnimationState anim = getPlayer().getAnimation()[aniName];
		if(anim!=null){
			anim.speed = aniSpeed;			
		}
		this.animationSpeed = aniSpeed;
		this.animationName = aniName;		
		this.animationDuration = aniDur/aniSpeed;
		this.prepareDuration = preDur / aniSpeed;
		this.clickRel = clickRel;
		this.clickType = clickType;
		
		this.statePhase = null;		
		statePhaseEnum = StatePhaseEnum.Invalid;
	}
	
	protected void setPlaySandEffectWhenAniEnd(bool value){
		playSandEffectWhenAniEnd = value;
	}
	
	
	public Vector3 getClickRelPos(){
		return clickRel;
	}
	
	public float getAniPreTime(){
		return prepareDuration;
	}
	protected float getAniSpeed(){
		return animationSpeed;
	}

	public override void update ()
	{		
		base.update ();
		
		if(statePhase!=null){
			statePhase();
		}
	}
		
	
	/// <summary>
	/// Phases start only once the run ends, because runTo registers runToEnd as its callback.
	/// </summary>
	public override void enterState(){
		base.enterState();
		
		statePhase = null;	
		
		statePhaseEnum = StatePhaseEnum.EnterState;
		runTo();			
	}
	protected virtual Quaternion getPersonRotationAtClick(Vector3 clickPos){
		return getPlayer().transform.rotation;
	}
	
	
	
	public Vector3 forcastStandPos(Quaternion rotation){
		
		Vector3 clickPos = forCastBallPos();
		Vector3 standPos = getStandPosition(clickPos, rotation, clickRel);
		return standPos;
	}
	protected virtual float runTo(){
		float needTime = -1f;
		Player player = getPlayer();
		
		// needTime is the forecast time until the ball reaches click height clickRel.y. The stand
		// spot comes from that position, the facing and clickRel, and is then dropped to the
		// ground.
		Vector3 clickPos = forCastBallPos(out needTime);
		Quaternion r = getPersonRotationAtClick(clickPos);
		Vector3 standPos = getStandPosition(clickPos, r, clickRel);
		standPos.y = 0f;
		
		float moveSpeed  = player.getRawRunSpeed();
		float rotSpeed = player.getRawRotateSpeed();

		
		
		
		
		float maxCost = maxTimeOfRunRotate(standPos, r);
		
		float delayTime = 0f;
		if(allowRunDelay()){
			// The delay budget is the time left after running and preparing, minus five frames,
			// and is never negative. For example, needTime 2.0, preparation 0.667, run 0.5 and
			// deltaTime 0.02 give 0.733 s.
			float maxDelayTime = needTime-getAniPreTime()-maxCost - Time.deltaTime*5f;		
			maxDelayTime = Mathf.Clamp(maxDelayTime, 0, float.MaxValue);		
			float force45Time = 0.3f;
			// A run shorter than 0.3 s is stretched to 0.3 s when the budget can pay for it.
			// moveSpeed is recomputed as distance / 0.3 / move boost, and the extra time comes out
			// of the budget: a 0.1 s run with a 0.733 s budget leaves 0.533 s.
			if(maxCost < force45Time && maxDelayTime > force45Time - maxCost){
				//需要提速
				moveSpeed = (standPos - player.transform.position).magnitude / force45Time /getMoveBoost();			
				maxDelayTime -= force45Time - maxCost;
				maxCost = force45Time;				
			}else{//无需提速				
			}		
			
			
			
			delayTime = getRunDelayTime(maxDelayTime);					
		}
		
		
		
		
		
		return runTo(player, moveSpeed, rotSpeed, standPos, r, new RunTo.RunEndCallBack(runToEnd), true, null, delayTime);
	}
	
	/// <summary>
	/// Defaults to false, so the run starts at once unless a subclass opts in.
	/// </summary>
	protected virtual bool allowRunDelay(){
		return false;
	}
	
	
	/// <summary>
	/// Uses 60–70% of the budget, capped at 0.8 s. A 0.533 s budget gives 0.32–0.37 s, and a 2 s
	/// budget gives 0.8 s.
	/// </summary>
	protected virtual float getRunDelayTime(float maxDelayTime){
		float delayTime = maxDelayTime * MathU.randF(0.6f,0.7f);
		return Mathf.Min(0.8f, delayTime);
	}
	
	protected virtual Vector3 forCastBallPos(){
		float needTime;
		
		return forCastBallPos(out needTime);
	}
	protected Vector3 forCastBallPos(out float needTime){
		return getPlayer().forCastBallPos(clickRel.y, out needTime);
	}
	/// <summary>
	/// If too little time is left, the action animation plays at once and no phase is set, so the
	/// state posts no click events. Otherwise the chance wait starts.
	/// </summary>
	protected virtual void runToEnd(){			
		if(checkChancePassed()){
			chanceMissedWhenRunOver();							
			AniProxy anim = getPlayer().getAnimation();
			anim.CrossFade(animationName);			
		}else{
			waitChanceBegin();
		}
	}
	
	/// <summary>
	/// True only when the team has no click yet, this state is not ServeBall, and the ball is not
	/// forecast to land on this player's side.
	/// </summary>
	protected  bool judgeOutOfBounds(){
		Team tm = getPlayer().team;
		int cnt = tm.getClickCount();
		if(cnt != 0){
			return false;
		}
		
		if(this is ServeBall){
			return false;
		}
		
		
		
		
		return !getPlayer().ballWillFallInMyGround();		
		
	}

	protected virtual bool needCheckOutOfBounds(){
		return true;
	}
	
	protected virtual void chanceMissedWhenRunOver ()
	{
		Player p = getPlayer();
		AniProxy anim = p.getAnimation();		
		anim.CrossFade(IdleBreath.ANI_STANDBREATH);
		int stateIndex = p.getPlayerState();
		string stateName = PlayerStates.getStateStr(stateIndex);
		Debug.Log(getPlayer().name+ " missed click change ! in state:"+stateName);
		
	}
	public bool playerIsWaitingChance(){
		return isWaitingChance;
	}
	
	protected virtual void waitChanceBegin(){
		statePhase = updateWaitChance;
		
		statePhaseEnum = StatePhaseEnum.WaitChance;
		isWaitingChance = true;
		waitChanceStartTS = Time.time;
		ballOutOfBound = judgeOutOfBounds();
	}
	/// <summary>
	/// While the ball is judged out of bounds and the check applies, nothing happens and the phase
	/// repeats every frame. Otherwise the animation starts and a BEGIN event goes to
	/// checkClickBegin, which moves on to the click check and decides whether the event is posted
	/// or pooled.
	/// </summary>
	private void updateWaitChance(){
		Player p = getPlayer();
		if(waitChanceShouldEnd(Time.time - waitChanceStartTS)){
			if(needCheckOutOfBounds() && ballOutOfBound){
				
			}else{
				AniProxy anim = p.getAnimation();		
				anim.CrossFade(animationName);
				
				// This call must come before checkClickBegin, because it nulls statePhase; calling
				// it afterwards would wipe the click-check phase.
				waitChanceEnd(true);
				
				PlayerClickBall begin = genClickBallEvent(PlayerClickBall.BEGIN);
				bool hasEvent = checkClickBegin(begin);
				
				
				if(hasEvent){
					p.getMatch().addMatchEvent(begin);
				}else{
					Pools.recycle<PlayerClickBall>(begin);
				}
			}
		}
	}
	protected virtual void waitChanceEnd(bool normalEnd){
		statePhase = null;
		
		isWaitingChance = false;
	}
	/// <summary>
	/// Ends the wait once the forecast time to click height is at most the preparation time, so the
	/// animation starts about one preparation time before contact.
	/// </summary>
	protected virtual bool waitChanceShouldEnd(float alreadyWaitTime){
		Player p = getPlayer();
		float timeLeft = p.estimateTimeLeft(p.getMatch().volleyBall, clickRel.y);
		return timeLeft<=prepareDuration;
	}
	/// <summary>
	/// True only when less time is left than preparation needs; an exact match does not count as a
	/// miss. The logs also flag cases with under three frames to spare.
	/// </summary>
	protected virtual bool checkChancePassed(){
		
		Player p = getPlayer();
		float timeLeft = p.estimateTimeLeft(p.getMatch().volleyBall, clickRel.y);
		if(timeLeft < prepareDuration){
			Debug.Log("time is not enough,  timeLeft:"+timeLeft+" prepareDuration:"+prepareDuration);
		}else{
			float noUseTime = timeLeft-prepareDuration;
			if(noUseTime < Time.deltaTime*3){
				Debug.Log(p.name+" in state: "+this.GetType().Name+" no use time:"+noUseTime);
			}
		}
		return timeLeft < prepareDuration;
	}
	
	
	
	
	
	
	public bool playerIsCheckClick(){
		return isCheckClick;
	}
	
	public float getCheckClickStartTS(){
		return checkClickStartTS;
	}
	
	public void setAutoSetDragHint(bool value){
		autoSetDragHint = value;
	}
	public bool isAutoSetDragHint(){
		return autoSetDragHint;
	}
	/// <summary>
	/// Clears any timeout target left over so a stale switch cannot fire. Returns false, so the
	/// BEGIN event goes back to the pool by default.
	/// </summary>
	protected virtual bool checkClickBegin(PlayerClickBall e){		
		if(getPlayer().isControlledRole() && isAutoSetDragHint()){	
			startDragHint(getAniPreTime());	
		}
		
		
		checkTimeOutGoto = PlayerStates.invalidState;
		
		isCheckClick = true;
		checkClickStartTS = Time.time;
		statePhase = updateCheckClick;
		
		statePhaseEnum = StatePhaseEnum.CheckClick;
		return false;
	}
	
	protected virtual bool isClickShouldHappen(DragDetector.DragLog userOp, float phaseTimePast){
	
		return     (userOpCheckPass(userOp) || AUTOPLAY)  
					&& ballArrivedClickPos(phaseTimePast); 
	}
	protected void setUserOpLimitDelta(float userOpLimitDelta){
		this.userOpLimitDelta = userOpLimitDelta;
	}
	
	
	/// <summary>
	/// AI players always pass. A controlled player passes if the drag started or ended within the
	/// last userOpLimitDelta seconds. With delta 1 at time 10, a drag ending at 9.5 passes and one
	/// ending at 8.9 fails; a null log fails.
	/// </summary>
	protected virtual bool userOpCheckPass(DragDetector.DragLog userOp){
		Player p = getPlayer();
		if(!p.isControlledRole()){
			//如果是AI的话不会检测用户操作
			return true;
		}
		
		
		if(userOp == null)return false;
		
		bool dragStartOk = userOp.dragStartTime > Time.time - userOpLimitDelta; 
		if(dragStartOk)return true;
		
		
		bool dragEndOk = userOp.dragEndTime > Time.time - userOpLimitDelta; 
		if(dragEndOk)return true;
		
		return false;
	} 
	protected virtual bool ballArrivedClickPos(float phaseTimePast){
		
		Player p = getPlayer();
		
		
		VolleyBall ball = p.getMatch().volleyBall;
		Vector3 pos = ball.rigidbody.position ; 		
		Vector3 vel = ball.rigidbody.velocity;	
		
		
		//如果是下坠阶段
		
		float deltaPos = vel.y* Time.fixedDeltaTime;//即两个时间片之间的pos差值  (y向量)
		
		// deltaPos is negative while the ball falls, so this holds from one physics step above
		// click height to four steps below it. For example, with vel.y −5, step 0.02 and height
		// 2.5, y 2.55 and 2.15 pass while 2.65 and 2.05 fail.
		if( vel.y <0 && pos.y + deltaPos <= clickRel.y && pos.y - deltaPos*4 > clickRel.y){
			return true;
		}
		return false;
	}
	/// <summary>
	/// On a click, the CONTACT event is always posted, the ball takes checkClickEnd's velocity, and
	/// wait-end covers the rest of the animation. Without a click, the check times out one
	/// animationDuration after it began.
	/// </summary>
	protected virtual void updateCheckClick(){
		Player p = getPlayer();
		
		GameUI gui = p.getMatch().stage.gameUI;
		
		
		
		DragDetector.DragLog userOp = null;	
		if( p.isControlledRole()){
			userOp = gui.getDragDetector().getLatestDragLog();
		}
		
		float phaseTimePast = Time.time - checkClickStartTS;
		if(isClickShouldHappen(userOp, phaseTimePast)){ //ball should arrive click point
			
			PlayerClickBall contactEvent = genClickBallEvent(PlayerClickBall.CONTACT);    
			
			if(AUTOPLAY){
				userOp = null;
			}
			
			Vector3 ballV = checkClickEnd(contactEvent, userOp);
						
			Match m = p.getMatch();
			m.addMatchEvent(contactEvent);
			
			
			m.volleyBall.clickOutByHand(ballV);
			// For example, animationDuration 0.958 s with contact 0.6 s into the phase leaves
			// 0.358 s of wait-end.
			waitEndBegin(animationDuration - phaseTimePast);
		}else{
			if(Time.time >= checkClickStartTS + animationDuration){
				checkClickTimeOut();
				// The target is read after checkClickTimeOut, so an override can still set it; it
				// is cleared after the switch.
				if(checkTimeOutGoto != PlayerStates.invalidState){
					getPlayerStates().switchState(checkTimeOutGoto);
					checkTimeOutGoto = PlayerStates.invalidState;
				}
			}
		}		
	}
	
	
	protected void setCheckTimeOutGoto(int checkTimeOutGoto){
		
		this.checkTimeOutGoto = checkTimeOutGoto;
	}
	
	protected virtual void checkClickTimeOut(){
		statePhase = null;
		statePhaseEnum = StatePhaseEnum.CheckTimeOut;
		isCheckClick = false;
		AniProxy anim = getPlayer().getAnimation();
		anim.CrossFade(IdleBreath.ANI_STANDBREATH);
		
		
		if(playSandEffectWhenAniEnd){
			playSandEffect();
		}		
	}
	
	protected virtual void playSandEffect(){
		if(GlobalDefine.PhoneLevel > 0){
			SandEffect.playSandEffect(getPlayer().transform.position);
		}
	}
	
	protected virtual Vector3 checkClickEnd(PlayerClickBall e, DragDetector.DragLog userOp){		
		statePhase = null;
		isCheckClick = false;		
		return new Vector3();
	}
	
	
	
	
	//WaitEnd 相关
	
	protected float getWaitEndStartTS(){
		return waitEndStartTS;
	}
	protected float getWaitEndDuration(){
		return waitEndDuration;
	}
	public bool playerIsWaitEnd(){
		return isWaitEnd;
	}
	
	
	protected int getWaitEndGoto(){
		return waitEndGoto;
	}
	protected void setWaitEndGoto(int waitEndGoto){
		this.waitEndGoto = waitEndGoto;
	}

	
	protected virtual void waitEndBegin(float waitEndDuration){
		waitEndStartTS = Time.time;
		this.waitEndDuration = waitEndDuration;		
		statePhase = updateWaitEnd;
		statePhaseEnum = StatePhaseEnum.WaitEnd;
		isWaitEnd = true;
		needCheckSwitchToIdle = true;		
	}
	
	/// <summary>
	/// The END event is posted only if waitEndEnd returns true. If the match is no longer playing,
	/// the target is forced to idle. The target is cleared after switching, and the idle-animation
	/// check runs on every frame, including the last.
	/// </summary>
	protected virtual void updateWaitEnd(){
		if(Time.time >= waitEndStartTS + waitEndDuration){
			PlayerClickBall pEvent = genClickBallEvent(PlayerClickBall.END);
			
			bool hasEvent = waitEndEnd(pEvent);
			if(hasEvent){
				getPlayer().getMatch().addMatchEvent(pEvent);
			}else{
				Pools.recycle<PlayerClickBall>(pEvent);
			}
			
			Match.MatchState matchS = getPlayer().getMatch().getMatchState();
			if(matchS!=Match.MatchState.IsPlaying && waitEndGoto!= PlayerStates.IdleBreathInt){
				Debug.Log("match is over,  but wait end does not go to idle."+PlayerStates.getStateStr(waitEndGoto));
				waitEndGoto = PlayerStates.IdleBreathInt;
			}
			waitEndStateSwitch(waitEndGoto);
			waitEndGoto = PlayerStates.invalidState;
		}
		
		checkSwitchToIdle();
	}
	
	protected virtual void waitEndStateSwitch(int toState){
		if(toState != PlayerStates.invalidState){		
			getPlayerStates().switchState(toState);
		}		
	}
	/// <summary>
	/// Crossfades to breath once, when less than 1/17 s (about 0.059 s) of wait-end remains.
	/// </summary>
	void checkSwitchToIdle(){
		if(!needCheckSwitchToIdle){
			return;
		}
		float waitEndLeft = getWaitEndDuration() - (Time.time - getWaitEndStartTS() );
		
		
		float neetTime = 1f/17f;
		
		if(waitEndLeft <neetTime){
			needCheckSwitchToIdle = false;
			AniProxy anim = getPlayer().getAnimation();
			anim.CrossFade(IdleBreath.ANI_BREATH);
		}
		
	}
	
	
	protected virtual bool waitEndEnd(PlayerClickBall e){
		
		
		statePhase = null;
		statePhaseEnum = StatePhaseEnum.AllOver;
		isWaitEnd = false;
		
		
		if(playSandEffectWhenAniEnd){
			playSandEffect();
		}
		return false;
	}

	#region STATE RELATED EVENTDISPATCH


	
	/// <summary>
	/// During wait-end, a ball fall only redirects the coming switch to idle; in other phases the
	/// base handling runs.
	/// </summary>
	protected override void handleBallFall(BallHitBarrier e)
	{
		if(playerIsWaitEnd()){
			setWaitEndGoto( PlayerStates.IdleBreathInt);
		}else{
			
			base.handleBallFall(e);
			
			
			if(playerIsCheckClick()){
					Debug.LogError("ball hit barrier in checkClickPhase!");
			}
		}
	}

	
	#endregion
	
	
	
	
	
	/// <summary>
	/// The event comes from the pool with this player as both sender and clicker; callers must
	/// either post it or recycle it.
	/// </summary>
	private PlayerClickBall genClickBallEvent(int phase){
		Player p = getPlayer();
		PlayerClickBall clickEvent = Pools.obtain(typeof(PlayerClickBall)) as PlayerClickBall;
		clickEvent.sender = p;
		clickEvent.clicker = p;
		clickEvent.clickType = clickType;
		clickEvent.phase = phase;
		
		return clickEvent;
	}
	
	

	/// <summary>
	/// Phase and flags are cleared only when the player is not running at exit; if still running,
	/// they are left as they were.
	/// </summary>
	public override void exitState ()
	{
		base.exitState ();
		bool isInterrupt = playerIsRunning();
		if(!isInterrupt){
					
			statePhase = null;
			isWaitingChance = false;
			isCheckClick = false;
			isWaitEnd = false;
		
		}
	}
}
