/*
 * Blocks at the net on top of the click-ball phases. The player stands at a fixed spot mirrored to
 * their half, on the side away from the partner, facing the net. The chance wait ends only when an
 * opponent spike BEGIN schedules jumpTimeStamp. ballArrivedClickPos then decides once, inside a
 * frame window, whether the block succeeds. assistPlayerPreHandleEvent repositions, jumps or hands
 * over to receiving or setting. handleBallFall redirects any pending switch to idle.
 */
using UnityEngine;




public class BlockBall : AbstractClickBall {

	/// <summary>
	/// Multiplied by the ground sign, so ground 1 gives (2, 0, 0.4) and ground −1 gives (−2, 0,
	/// −0.4).
	/// </summary>
	public static readonly Vector3 FIXED_BLOCK_POS = new Vector3(2, 0 ,0.4f);	
	
	public static readonly string ANI_BLOCK = "lanqiu";
	
	//正值 为朝正方向逼近10度
	//负值 为朝负方向逼近10度	
	protected readonly float frontThreadHold = 10f;
	
	
	
	
	
	/// <summary>
	/// Adds a frame window and a block box. Male frames 14–18 at 24 fps mean 0.583–0.75 s into the
	/// click check. The box limits the ball's world-axis offset from the transformed click point.
	/// </summary>
	public class BlockData : ClickData{
		
		public int minBlockFid;	
		public int maxBlockFid;	
		
		public float minBlockTime  { get { return frameTime*minBlockFid; } }
		public float maxBlockTime { get { return frameTime*maxBlockFid; } }
		public float blockAreaMinX;//事实上max-min/2就是球打到腰上的位置和将要竖起的小臂大约形成的坐标差, from the center 
		public float blockAreaMaxX;
		public float blockAreaMinY;
		public float blockAreaMaxY;
		
		
	}
	
	
	private static BlockData maleData = new BlockData();
	
	private static BlockData femaleData = new BlockData();
	
	static BlockBall(){
		maleData.clickPos = new Vector3(0f, 2.596179f , 0.31889f);
		maleData.frameNum = 23;
		maleData.clickFid = 16;
		maleData.sampleRate = 24;
		maleData.minBlockFid = 14;
		maleData.maxBlockFid = 18;
		maleData.blockAreaMinX = -0.300f;
		maleData.blockAreaMaxX = 0.300f;
		maleData.blockAreaMinY = -0.381f;
		maleData.blockAreaMaxY = 0.381f;		
		
		femaleData.clickPos = new Vector3(0f, 2.616822f , 0.41299f);
		femaleData.frameNum = 23;
		femaleData.clickFid = 16;
		femaleData.sampleRate = 24;
		femaleData.minBlockFid = 9;
		femaleData.maxBlockFid = 18;
		
		
		femaleData.blockAreaMinX = -0.30f;
		femaleData.blockAreaMaxX = 0.300f;
		femaleData.blockAreaMinY = -0.33f;
		femaleData.blockAreaMaxY = 0.33f;
		
	}
	
	protected BlockData blockData;
	
	/// <summary>
	/// float.MaxValue means no jump is scheduled.
	/// </summary>
	private float jumpTimeStamp = float.MaxValue;
	
	public BlockBall(PlayerStates m):base(m){
		int gender = m.getPlayer().getGender();
		
		blockData = AbstractClickBall.getClickData(maleData, femaleData, gender) as BlockData;
		
		init(ANI_BLOCK, blockData.aniDura, blockData.clickPreTime, 
				 blockData.clickPos, PlayerClickBall.BLOCK);
		setPlaySandEffectWhenAniEnd(true);
	}
	
	
	protected override float runTo(){
		fixRunSpeedInNextRun(0.3f);
		return base.runTo();
	}
	
	protected override Quaternion getPersonRotationAtClick(Vector3 clickPos){
		//make sure face to net
		
		Player p = getPlayer();
		
		int ground = p.getWhichPartGround();
		
		if(ground > 0){
			// Faces −z on the positive-ground side and +z otherwise.
			return Quaternion.Euler(0f, 180f, 0f);
		}else{
			return Quaternion.Euler(0f, 0f, 0f);
		}
		
	}
	
	/// <summary>
	/// The forecast click position and rotation are ignored. x flips when the friend is on the same
	/// x side, so ground 1 with the friend at x 1.5 gives (−2, 0, 0.4).
	/// </summary>
	protected override Vector3 getStandPosition(Vector3 clickPos, Quaternion r, Vector3 relPos){
		int ground = getPlayer().getWhichPartGround();
		Vector3 fixedBlockPos = FIXED_BLOCK_POS * ground;
		Player friend = getPlayer().getFriendPlayer();
		if((friend.transform.position.x * fixedBlockPos.x) > 0){
			fixedBlockPos.x*=-1f;
		}
		if(getPlayerStates().getLastStateIndex() == PlayerStates.TeamPrepare){
			Debug.Log("from team prepare, player will go to "+fixedBlockPos+ " playerName:"+getPlayer().name);
		}
		
		
		return fixedBlockPos;
	}
	
	protected override bool waitChanceShouldEnd (float alreadyWaitTime)
	{
		// Fires once: the stamp is reset, and a running player is stopped so the jump starts in
		// place.
		if( Time.time > jumpTimeStamp){
			jumpTimeStamp = float.MaxValue;
			if(playerIsRunning()){
				stopRunningRaw();				
			}
			return true;
		}
		return false;		
	}
	
	
	/// <summary>
	/// The default timeout target is receiving. Because checkChancePassed is always false, the base
	/// always starts the chance wait.
	/// </summary>
	protected override void runToEnd ()
	{
		jumpTimeStamp = float.MaxValue;
		
		setCheckTimeOutGoto( PlayerStates.AssistReceiveBall);
		
		
		getPlayer().getAnimation().CrossFade(IdleBreath.ANI_BREATH);
		base.runToEnd ();
	}
	
	protected override void waitChanceBegin ()
	{
		base.waitChanceBegin ();
		
		PlayerState.CheckPlay waitingChance = delegate{
			if( !playerIsWaitingChance()){
				return false;
			}
			return true; 
		} ;
		playAcciAnimation(waitingChance, waitingChance, 0.2f, 4f, true);
		
	}
	protected override bool checkChancePassed ()
	{
		//避免一个淡出动作从IdleBreath变过来
		return false;	
	}
	
	protected override bool needCheckOutOfBounds ()
	{
		return false;
	}
	
	protected override void chanceMissedWhenRunOver (){
		base.chanceMissedWhenRunOver();
		
		
	}
	
	
	
	private bool blockBallChecked = false;
	
	
	protected override bool checkClickBegin (PlayerClickBall e)
	{
		base.checkClickBegin (e);
		blockBallChecked = false;
		return false;
	}
	
	/// <summary>
	/// Decides at most once per click check, inside the frame window. blockBallChecked turns true
	/// when the ball's z, looked ahead half a frame along its z velocity, crosses pz toward this
	/// player's side. A rising ball returns false and sets receiving as the timeout target.
	/// </summary>
	protected override bool ballArrivedClickPos (float phaseTimePast)
	{
		if(phaseTimePast < blockData.minBlockTime || phaseTimePast > blockData.maxBlockTime){
				return false;
		}
		
		if(blockBallChecked)return false;

		Player p = getPlayer();
		VolleyBall b = p.getMatch().volleyBall;
		Transform trans = p.transform;
		Vector3 playerPos = trans.position;
		Vector3 ballPos = b.transform.position;
		
		int ground = p.getWhichPartGround();
		// For example, player z 0.5 on ground 1 with male clickPos.z 0.31889 gives pz ≈ 0.181.
		float pz = playerPos.z - ground*blockData.clickPos.z; //跳离地面的地方。
		
		
		float checkDelta = Time.deltaTime/2f * b.rigidbody.velocity.z;
		
		if(ground > 0){
			if(ballPos.z+checkDelta > pz ){
				blockBallChecked = true;
			}
			if(b.rigidbody.velocity.y > 0){
				setCheckTimeOutGoto( PlayerStates.AssistReceiveBall);
				return false;
			}
		}else{
			if(ballPos.z+checkDelta < pz ){
				blockBallChecked = true;
			}
			if(b.rigidbody.velocity.y > 0){
				setCheckTimeOutGoto( PlayerStates.AssistReceiveBall);
				return false;
			}
		}
		
		
		if(blockBallChecked){
			
			
			
			
			
			bool rand = false;
			
			Vector3 blockPos3d = trans.TransformPoint(blockData.clickPos);
			Vector3 ballRel3d = ballPos - blockPos3d ;
			
			//察看一下，球是否打在宽度范围内

			bool inBlockArea = ballRel3d.x > blockData.blockAreaMinX 
								&& ballRel3d.x < blockData.blockAreaMaxX
								&& ballRel3d.y > blockData.blockAreaMinY
								&& ballRel3d.y < blockData.blockAreaMaxY;
			
			if(!inBlockArea){
				Debug.Log("block failed.......not in block area!!!!");
			}
			
			//拦网是否到达指定区域 
			Quaternion mRot = trans.rotation;
			Quaternion fRot = p.getTeamFaceTo();
			float dAngle = Quaternion.Angle(mRot, fRot);
			
			// The block is rolled with getBlockPro's probability only when the player faces within
			// frontThreadHold of the team facing and the ball is inside the box; otherwise rand
			// stays false.
			if(dAngle < frontThreadHold && inBlockArea){
				Player friend = p.getFriendPlayer();
				float pro = getBlockPro();
					
				
				
				if(  ! friend.isControlledRole()){
					
					Vector3 vel = b.rigidbody.velocity;
					float radian = Mathf.Atan2(-vel.z, -vel.x); 
					float angle = radian * Mathf.Rad2Deg - 90;
					
					if(Mathf.Abs(angle)< frontThreadHold){
						rand = MathU.randProbability(pro) ;
					}else{
						rand = MathU.randProbability(pro) ;
					}
				}else{
					rand = MathU.randProbability(pro) ;
				}								
			}
			
			
			// When the spike teach state equals NO_TEACH, a block never succeeds.
			if(PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == PlayingData.NO_TEACH){
				rand = false;
			}
			
			if(!rand){
				setCheckTimeOutGoto( PlayerStates.AssistReceiveBall);
												
			}
			return rand;
		}
		return false;
	}
	private float getBlockPro(){
		float pro = getDefenseOkPro(0.2f, false);
		
		return pro;		
	}
	
	

	/// <summary>
	/// Only z changes: it is reversed and scaled to 45–60%, so −10 becomes 4.5 to 6, and x and y
	/// are kept.
	/// </summary>
	protected override Vector3 checkClickEnd (PlayerClickBall e, DragDetector.DragLog userOp)
	{
		base.checkClickEnd (e, userOp);
		Player p = getPlayer();
		VolleyBall b = p.getMatch().volleyBall;
		
		Vector3 ballV = b.rigidbody.velocity;
		//惯性是他本来的, 最多和自己的速度相同
		
		ballV.z *= MathU.randF(-0.6f, -0.45f); //上限数据
		
		return ballV;
	}

	protected override void waitEndBegin (float waitEndDuration)
	{	
		base.waitEndBegin (waitEndDuration);
	}
	/// <summary>
	/// With no switch target set, the player runs back to the block spot, and runToEnd then
	/// restarts the wait and check cycle.
	/// </summary>
	protected override bool waitEndEnd (PlayerClickBall e)
	{
		
		base.waitEndEnd(e);
		if(getWaitEndGoto()==PlayerStates.invalidState){
			runTo();
		}
		
		return false;
	}

	#region STATE RELATED EVENTDISPATCH
	
	
	protected override void handleBallFall(BallHitBarrier e)
	{
			// While running or waiting, the base handling applies. In later phases, a pending
			// click-check or wait-end switch is redirected to idle, and a state that has already
			// timed out or finished switches to idle at once.
			bool isRunning = playerIsRunning();
			bool isWaitingChance = playerIsWaitingChance();
			AbstractClickBall.StatePhaseEnum statePhase = getStatePhaseEnum();
			if(isRunning || isWaitingChance){
				
				base.handleBallFall(e);
				
			}else{
				bool isDependency = false;
				if(playerIsCheckClick()){
					Debug.Log("!!!!!!!!!!!!playerIsCheckClick when ball hit wall or net.........");	
					setCheckTimeOutGoto( PlayerStates.IdleBreathInt);
					
					isDependency = true;
				}
				
				if(playerIsWaitEnd()){
					Debug.Log("###########playerIsWaitEnd when ball hit wall or net.........");	
					
					setWaitEndGoto( PlayerStates.IdleBreathInt);
					
					isDependency = true;
				}
				
				
				if(statePhase == StatePhaseEnum.CheckTimeOut 
					|| statePhase == StatePhaseEnum.AllOver){
					getPlayerStates().switchState(PlayerStates.IdleBreathInt);
					isDependency = true;
				}
				
				
				if(!isDependency){
					Debug.Log("$$$$$$$$$$$$$$$$$$$$$$->"+getStatePhaseEnum());	
				}
			}	
		
		
	}
	
	protected override void assistPlayerPreHandleEvent (MatchEvent e)
	{
		
		PlayerClickBall pEvent = e as PlayerClickBall;
		
		
		
		
		if(pEvent != null ){
			
			
			bool eSameTeam = pEvent.clicker.team == getPlayer().team;			
			bool isRunning = playerIsRunning();
			bool isWaitingChance = playerIsWaitingChance();
			
			bool intentForPartner = pEvent.intentForPartner();
			
			// On an opponent set contact while waiting in place, the ball is simulated to the
			// setter's spike height. The player runs along their own z line to the ball's x there,
			// taking at least 0.4 s, after a delay of max(0.1, (bTime − cost − 0.9) × 0.2..0.8).
			// For example, bTime 2 and cost 0.5 give 0.12–0.48 s.
			if (   isWaitingChance && !isRunning && !eSameTeam && pEvent.clickType==PlayerClickBall.SETUP && pEvent.phase==PlayerClickBall.CONTACT ) {//可以封二传吗
				
				
				Player p = getPlayer();
				VolleyBall ball = p.getMatch().volleyBall;
				Vector3 pos = ball.rigidbody.position ; 		
				Vector3 vel = ball.rigidbody.velocity;	
				
				PosVelSim s = p.getPosVelSim();
				s.reset(pos, vel, 0);
				float spikeHeight = SpikeBall.getSpikeHeight(pEvent.clicker.getGender());
				s.setY(spikeHeight);//最高点扣杀
				
				Vector3 bPos = s.getPos();
				float bTime = s.getTime();
				
				
				Vector3 acGround = new Vector3();
				acGround.x = bPos.x;
				acGround.y = 0;
				acGround.z = p.transform.position.z;
				
				
				
				
				float moveSpeed  = p.getRawRunSpeed();
				float rotSpeed = p.getRawRotateSpeed();
				
				float distance = (acGround - p.transform.position).magnitude;
				float cost = distance/getMoveSpeed();
				
				float force45Time = 0.9f;
				if(cost < 0.4f){
					moveSpeed = distance / 0.4f/getMoveBoost();
					cost = 0.4f;
				}
				
				float deleyTime = Mathf.Max(0.1f,  (bTime - cost-force45Time)*MathU.randF(0.2f, 0.8f));
				
				runTo(p, moveSpeed, rotSpeed, acGround, p.getTeamFaceTo(), null, true, null, deleyTime);
			} else if( !isRunning && !isWaitingChance ) {
					if(	eSameTeam ){
						if (pEvent.clicker != getPlayer() ) {							
								if(pEvent.intentForPartner()){
									
									//防止教学模式下，发球后同队员传球 把自己踢回待机状态。
									setCheckTimeOutGoto( PlayerStates.SetUpBall);
								}	
						}						
					}
			} else if(eSameTeam) {
				if(intentForPartner){
					getPlayerStates().switchState(PlayerStates.SetUpBall);
				}										
			} else {
				bool clickIsSpike = pEvent.clickType == PlayerClickBall.SPIKE;
				
				if(clickIsSpike){
					
					
					bool isEventBegin = pEvent.phase == PlayerClickBall.BEGIN;
					// On an opponent spike BEGIN, a waiting player schedules the jump 0.25 s later
					// with receiving as the fallback, and a running player switches straight to
					// receiving.
					if(isEventBegin){
						if(isWaitingChance){
							float deltaDelay = 0.25f;
							
							jumpTimeStamp = Time.time + deltaDelay;
							
							setCheckTimeOutGoto( PlayerStates.AssistReceiveBall);
							return;
						}else if(isRunning){
							getPlayerStates().switchState(PlayerStates.AssistReceiveBall);
							return;
						}
					}
					
				}else{
					// Any other opponent CONTACT that is not meant for a partner sends the player
					// to receive.
					bool isEventJump = pEvent.phase == PlayerClickBall.CONTACT;
					if(isEventJump && !intentForPartner){					
						getPlayerStates().switchState(PlayerStates.AssistReceiveBall);
						return;
						
					}
				}
				
			}
			
		}
		
	}
	
	
	
	#endregion

}
