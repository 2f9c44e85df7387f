/*
 * Base for every player state. It gives a state access to its Player through the owning
 * PlayerStates, scales raw run and rotate speeds by per-state boosts, and estimates how long
 * reaching a position and facing takes. Movement goes through runTo, which builds a RunTo object
 * that update drives each tick and exitState resets. An optional one-shot speed fix, set by
 * fixRunSpeedInNextRun, is applied to the next runTo only. Match events arrive through
 * preMatchHandleEvent and are routed by player role to overridable hooks, while PlayAcciIdle runs
 * a self-rescheduling loop of idle animations tied to one entry of the state.
 */
using System;
using UnityEngine;

public abstract class PlayerState : UpdatableState
{

    protected readonly PlayerStates playerStateM;
    /// <summary>
    /// The movement in progress. It is replaced on each runTo call, dropped by stopRunningRaw and
    /// ticked by update.
    /// </summary>
    private RunTo runToObj = null;
    /// <summary>
    /// One-shot speed correction set by fixRunSpeedInNextRun; runTo consumes it and sets it back to
    /// null, so it affects only the next run.
    /// </summary>
    private FixRunSpeed fixRunSpeed = null;
    /// <summary>
    /// Minimum run duration used by defaultFixRunSpeed; runTo restores it to 0.3 after each
    /// consumed fix.
    /// </summary>
    private float minRunTime = 0.3f;
    private PlayAcciIdle playAcciIdle = null;
    protected bool playAcciIdleEnable = false;

    /// <summary>
    /// Alternates breathing and daiji animations through delayed tasks. Each step captures the
    /// state's enter timestamp and stops the loop when the animation it expects is no longer
    /// playing, when the state is no longer entered, when the timestamp has changed because the
    /// state was re-entered, or when a CheckPlay callback returns false.
    /// </summary>
    public class PlayAcciIdle
    {
        public float idleDelayMin = 1;
        public float idleDelayMax = 6;
        float aniDaijiADur;
        float aniDaijiBDur;
        PlayerState state;
        public CheckPlay checkPlayDaiji, checkPlayIdle;
        bool onlyUseA;

        public PlayAcciIdle(PlayerState state, CheckPlay daiji, CheckPlay idle, float delayMin, float delayMax, bool onlyUseA)
        {
            Player p = state.getPlayer();
            // Both clip lengths are read once here and later used as the delay before going back
            // to breathing.
            aniDaijiADur = p.getAnimation()[ANI_DAIJIA].clip.length;
            aniDaijiBDur = p.getAnimation()[ANI_DAIJIB].clip.length;
            this.state = state;
            this.checkPlayDaiji = daiji;
            this.checkPlayIdle = idle;
            this.idleDelayMin = delayMin;
            this.idleDelayMax = delayMax;
            this.onlyUseA = onlyUseA;
        }
        public void playAccAni()
        {
            if (state == null) return;
            // Captured so every later step can tell whether it still belongs to this entry of the
            // state.
            float enterTime = state.getEnterTimeStamp();
            float randIdleDelay = MathU.randF(idleDelayMin, idleDelayMax);
            Match.addDelayTask((Object) => {
                playDaijiAni(enterTime);
            }, randIdleDelay);
        }
        void playDaijiAni(float enterTime)
        {
            AniProxy animation = state.getPlayer().getAnimation();
            // Only a breathing animation is interrupted; if anything else is playing, the loop
            // ends here.
            if (!animation.IsPlaying(IdleBreath.ANI_BREATH) && !animation.IsPlaying(IdleBreath.ANI_STANDBREATH))
            {
                return;
            }
            if (!state.isStateEntered()) { 
                return; }
            if (!MathU.fEqual(enterTime, state.getEnterTimeStamp())) { 
                return; }
            if (checkPlayDaiji != null && !checkPlayDaiji())
            {
                return;
            }
            string randAni = ANI_DAIJIA;
            float randFadeIn = aniDaijiADur;
            // B is chosen on a random true unless onlyUseA is set, so with onlyUseA every cycle
            // plays A.
            if (MathU.randBoolean() && !onlyUseA)
            {
                randAni = ANI_DAIJIB;
                randFadeIn = aniDaijiBDur;
            }
            else
            {
                randAni = ANI_DAIJIA;
                randFadeIn = aniDaijiADur;
            }
            animation.CrossFade(randAni);
            // Scheduled three frames' worth of deltaTime before the clip ends, so breathing is
            // crossfaded in before daiji finishes; e.g. a 2.0 s clip at 0.02 s per frame schedules
            // after 1.94 s.
            Match.addDelayTask((Object) => {
                playIdleAni(enterTime);
            }, randFadeIn - Time.deltaTime *3);
        }

        void playIdleAni(float enterTime)
        {
            AniProxy animation = state.getPlayer().getAnimation();

            // Ends the loop if the daiji clip was replaced in the meantime.
            if (!animation.IsPlaying(ANI_DAIJIA) && !animation.IsPlaying(ANI_DAIJIB))
            {
                return;
            }
            if (!state.isStateEntered()) return;
            if (!MathU.fEqual(enterTime, state.getEnterTimeStamp())) return;
            if (checkPlayIdle != null && !checkPlayIdle()) return;
            if (MathU.randBoolean())
            {
                animation.CrossFade(IdleBreath.ANI_BREATH);
            }
            else {
                animation.CrossFade(IdleBreath.ANI_STANDBREATH);
            }
            // Closes the cycle: the next daiji attempt follows after a fresh random delay between
            // idleDelayMin and idleDelayMax.
            Match.addDelayTask((Object) => {
                playDaijiAni(enterTime);
            }, MathU.randF(this.idleDelayMin, this.idleDelayMax));
        }
    }


    /// <summary>
    /// Multipliers on the player's raw speeds, fixed per state at construction; 1 leaves them
    /// unchanged.
    /// </summary>
    protected readonly float rotateBoost = 1;
    protected readonly float moveBoost = 1;

    public PlayerState(PlayerStates stateM) : base(stateM)
    {
        this.playerStateM = stateM;


        this.rotateBoost = 1;
        this.moveBoost = 1;
    }


    public PlayerState(PlayerStates stateM, float rotateBoost, float moveBoost)
        : base(stateM)
    {
        this.playerStateM = stateM;
        this.rotateBoost = rotateBoost;
        this.moveBoost = moveBoost;
    }


    public static readonly string ANI_DAIJIA = "daiji_A";
    public static readonly string ANI_DAIJIB = "daiji_B";

    public PlayerStates getPlayerStates()
    {
        return playerStateM;
    }

    protected float getRotateBoost()
    {
        return rotateBoost;
    }

    protected float getMoveBoost()
    {
        return moveBoost;
    }


    /// <summary>
    /// Boosted run speed, e.g. raw 4 with moveBoost 1.5 gives 6.
    /// </summary>
    protected float getMoveSpeed()
    {
        return getPlayer().getRawRunSpeed() * getMoveBoost();
    }

    protected float getRotateSpeed()
    {
        return getPlayer().getRawRotateSpeed() * getRotateBoost();
    }

    /// <summary>
    /// Quaternion.Angle gives degrees; the time comes from MathU.getSlerpTime at the boosted rotate
    /// speed.
    /// </summary>
    public float timeOfRotateTo(Quaternion angle)
    {
        Player player = getPlayer();
        Quaternion rotation = player.transform.rotation;
        float rotateSpeed = getRotateSpeed();
        float relAngle = Quaternion.Angle(rotation, angle);
        float time = MathU.getSlerpTime(relAngle, rotateSpeed);
        return time;
    }

    /// <summary>
    /// Straight-line distance over boosted run speed; a zero speed gives infinity or NaN by float
    /// division rather than an exception.
    /// </summary>
    public float timeOfMoveTo(Vector3 dest)
    {
        Player player = getPlayer();
        Vector3 rawPos = player.transform.position;
        float relDis = (rawPos - dest).magnitude;
        float moveSpeed = getMoveSpeed();
        return relDis / moveSpeed;
    }

    /// <summary>
    /// The slower of turning and moving decides, e.g. 0.4 s to rotate and 0.7 s to move gives 0.7
    /// s.
    /// </summary>
    protected float maxTimeOfRunRotate(Vector3 dest, Quaternion angle)
    {
        float timeForRotateTo = this.timeOfRotateTo(angle);
        float timeForMoveTo = this.timeOfMoveTo(dest);
        return Mathf.Max(timeForRotateTo, timeForMoveTo);
    }

    public override void update()
    {
        base.update();
        // Drives the active run each tick after the base update.
        if (runToObj != null)
        {
            runToObj.updateRunTo();
        }
    }

    /// <summary>
    /// Probability that this player defends against the last hitter of the team returned by
    /// getLastClickTeam, as one minus Player.getAttackPro for that pair.
    /// </summary>
    protected float getDefenseOkPro(float halfRangeRatio, bool isClear)
    {
        Player player = getPlayer();

        Player lastAttackPlayer = player.getMatch().getLastClickTeam().getLastHitPlayer();

        return 1 - Player.getAttackPro(lastAttackPlayer, player, halfRangeRatio, isClear);
    }

    /// <summary>
    /// 让队员从自己的当前位置stride到destPosition，并在到达后（或者提前置回调为false时就不回调了）回调告知。
    /// destPosition已经是考虑了vertOffset的值。
    /// 如果直接调runTo，那么队员会根据自己的矫正原则就跑，
    /// 如果提前调 fixRunSpeedInNextRun(float minTime) 那么就表示至少在minTime时间后就回调。
    /// 如果提前调 fixRunSpeedInNextRun(FixRunSpeed fixFun, float minTime)
    /// 那么同时会用你自定义的fixFun矫正输入的速度，改变跑的速度和时间。
    /// </summary>
    /// <param name="player"></param>
    virtual protected float runTo(Player player, Vector3 dest, Quaternion targetRotate, RunTo.RunEndCallBack callBack)
    {
        // Uses the player's own raw speeds, with playAni true and no interpolation function.
        float rawRunSpeed = player.getRawRunSpeed();
        float rawRotateSpeed = player.getRawRotateSpeed();
        return runTo(player, rawRunSpeed, rawRotateSpeed, dest, targetRotate, callBack, true, null);
    }
    /// <summary>
    /// 让队员从自己的当前位置stride到destPosition，并在到达后（或者提前置回调为false时就不回调了）回调告知。
    /// destPosition已经是考虑了vertOffset的值。
    /// 如果直接调runTo，那么队员会根据自己的矫正原则就跑，
    /// 如果提前调 fixRunSpeedInNextRun(float minTime) 那么就表示至少在minTime时间后就回调。
    /// 如果提前调 fixRunSpeedInNextRun(FixRunSpeed fixFun, float minTime)
    /// 那么同时会用你自定义的fixFun矫正输入的速度，改变跑的速度和时间。
    /// </summary>
    /// <param name="player"></param>
    protected float runTo(Player player, float rawRunSpeed, float rawRotateSpeed, Vector3 dest, Quaternion targetRotate, RunTo.RunEndCallBack callBack, bool playAni, Interpolation.InterFun fun)
    {
        // A delayTime of -1 is passed through to RunTo.init.
        return runTo(player, rawRunSpeed, rawRotateSpeed, dest, targetRotate, callBack, playAni, fun, -1);
    }
    /// <summary>
    /// 让队员从自己的当前位置stride到destPosition，并在到达后（或者提前置回调为false时就不回调了）回调告知。
    /// destPosition已经是考虑了vertOffset的值。
    /// 如果直接调runTo，那么队员会根据自己的矫正原则就跑，
    /// 如果提前调 fixRunSpeedInNextRun(float minTime) 那么就表示至少在minTime时间后就回调。
    /// 如果提前调 fixRunSpeedInNextRun(FixRunSpeed fixFun, float minTime)
    /// 那么同时会用你自定义的fixFun矫正输入的速度，改变跑的速度和时间。
    /// </summary>
    /// <param name="player"></param>
    protected float runTo(Player player, float rawRunSpeed, float rawRotateSpeed, Vector3 dest, Quaternion targetRotate, RunTo.RunEndCallBack callBack, bool playAni, Interpolation.InterFun fun, float delayTime)
    {
        float rawSpeedSaved = rawRunSpeed;
        bool fixHappened = false;
        // A pending fix rewrites the raw speed from the current and destination positions. It is
        // then cleared and minRunTime is restored to 0.3, so it applies to this run only.
        if (fixRunSpeed != null)
        {
            Vector3 fromPos = player.transform.position;
            Vector3 toPos = dest;
            rawRunSpeed = fixRunSpeed(rawRunSpeed, fromPos, toPos);
            this.fixRunSpeed = null;
            fixHappened = true;
            minRunTime = 0.3f;
        }
        // A new RunTo replaces any previous one, and update ticks only this latest one.
        runToObj = new RunTo();

        // Boosts are applied after the fix, so a fix function returns a raw speed, not the final
        // speed.
        float moveSpeed = rawRunSpeed * getMoveBoost();
        float rotateSpeed = rawRotateSpeed * getRotateBoost();

        float dis = (dest - player.transform.position).magnitude;
        float runDuration = dis / moveSpeed;

        // Runs under 0.2 s that are not zero-length are only logged, not corrected.
        if (runDuration < 0.2f && !MathU.fEqual(runDuration, 0))
        {
            Debug.Log("run time too short!!!! speedBeforeFixed:"
            + rawSpeedSaved + " rawRunSpeed:" + rawRunSpeed
            + " fixHappened:" + fixHappened + " dis:" + dis
            + " actualRunSpeed:" + moveSpeed + " runDuration: " + runDuration
            + " Time.time:" + Time.time + " frameCount:" + Time.frameCount
            + " name: " + player.name + " state:" + this.GetType().Name);
        }

        return runToObj.init(player, moveSpeed, rotateSpeed, dest, targetRotate, callBack, playAni, fun, delayTime);
    }

    /// <summary>
    /// Raises the raw speed just enough that the boosted run takes minRunTime. Example: distance 2,
    /// raw speed 10 and boost 1 give 0.2 s, below 0.3, so the speed becomes 2 / 0.3 / 1 ≈ 6.67 and
    /// the run takes 0.3 s; runs that already take minRunTime or longer keep their speed.
    /// </summary>
    protected float defaultFixRunSpeed(float rawSpeed, Vector3 fromPos, Vector3 toPos)
    {
        float dis = (toPos - fromPos).magnitude;
        float duration = dis / (rawSpeed * getMoveBoost());
        if (duration < minRunTime)
        {
            rawSpeed = dis / minRunTime / getMoveBoost();
        }
        return rawSpeed;
    }

    /// <summary>
    /// Must be called before runTo; the setting is used by the next runTo only.
    /// </summary>
    protected void fixRunSpeedInNextRun(FixRunSpeed fun, float minTime)
    {
        this.minRunTime = minTime;
        this.fixRunSpeed = fun;
    }

    protected void fixRunSpeedInNextRun(float minTime)
    {
        fixRunSpeedInNextRun(defaultFixRunSpeed, minTime);
    }

    protected bool playerIsRunning()
    {
        // False when no run was started or RunTo reports it has stopped.
        return runToObj != null && runToObj.isRunning();
    }

    /// <summary>
    /// Drops the run object without resetting it and returns to breathing; does nothing when not
    /// running.
    /// </summary>
    public void stopRunningRaw()
    {
        if (this.playerIsRunning())
        {
            runToObj = null;
            getPlayer().getAnimation().CrossFade(IdleBreath.ANI_BREATH);
        }
    }

    public override void enterState()
    {
        base.enterState();
    }

    public override void exitState()
    {
        base.exitState();
        // The run is reset on exit but the object is kept, so playerIsRunning then depends on
        // RunTo.isRunning.
        if (runToObj != null)
        {
            runToObj.reset();
        }
    }

    /// <summary>
    /// Finds where the player must stand so that relPos, the contact point in the player's own
    /// frame, lands on clickPos when facing r. The matrix holds only rotation, so relPos is rotated
    /// and then subtracted; e.g. identity rotation, clickPos (1, 1, 5) and relPos (0, 0.9, 0.45)
    /// give (1, 0.1, 4.55).
    /// </summary>
    virtual protected Vector3 getStandPosition(Vector3 clickPos, Quaternion r, Vector3 relPos)
    {
        Matrix4x4 mat = new Matrix4x4();
        mat.SetTRS(Vector3.zero, r, Vector3.one);

        Vector3 mulPos = mat.MultiplyVector(relPos);
        Vector3 actualPos = clickPos - mulPos;
        return actualPos;
    }

    public void preMatchHandleEvent(MatchEvent e)
    {

        // A ball hitting a barrier sends any role back to idle and skips the role hooks.
        if (e is BallHitBarrier)
        {
            handleBallFall(e as BallHitBarrier);
            return;
        }

        Player player = getPlayer();
        if (player != null)
        {
            // Each role reaches at most one hook; other roles or a null player reach none.
            Player.PlayerRole role = player.getPlayerRole();
            if (role == Player.PlayerRole.MainPlayer)
            {
                mainPlayerPreHandleEvent(e);
            }
            if (role == Player.PlayerRole.AssistPlayer)
            {
                assistPlayerPreHandleEvent(e);
            }
            if (role == Player.PlayerRole.ToBeDecided)
            {
                toBeDecidedPlayerPreHandleEvent(e);
            }
        }
    }

    protected virtual void handleBallFall(BallHitBarrier e)
    {
        getPlayerStates().switchState(PlayerStates.IdleBreathInt);
    }

    /// <summary>
    /// Empty by default; states override only the roles they react to.
    /// </summary>
    virtual protected void mainPlayerPreHandleEvent(MatchEvent e)
    {
    }

    virtual protected void assistPlayerPreHandleEvent(MatchEvent e)
    {
    }

    virtual protected void toBeDecidedPlayerPreHandleEvent(MatchEvent e)
    {
    }

    public Player getPlayer()
    {
        return playerStateM.getPlayer();
    }

    protected void startDragHint(float halfTime)
    {
        if (!getPlayer().isControlledRole()) return;//AI不会有提示
        getPlayer().getMatch().stage.gameUI.startDragHint(halfTime);
    }

    protected float timeDragHint(float pressTime)
    {
        return getPlayer().getMatch().stage.gameUI.timeDragHint(pressTime);
    }

    /// <summary>
    /// Return the lever of result hint. {These values are just demostrations.} :
    /// 2-means perfect result, 1-means average result, 0-means poor result.
    /// </summary>
    /// <param name="pressTime"></param>
    /// <returns></returns>
    protected int resultDragHint(float pressTime)
    {
        float perfectAbsDis = 0.22f;

        // Scores how far the hint time is from 0.5: within 0.22 is perfect, within 0.44 good,
        // otherwise normal. E.g. 0.6 gives 0.1 and PERFECT_TIMING, 0.8 gives 0.3 and GOOD_TIMING,
        // 1.0 gives 0.5 and NORMAL_TIMING.
        if (Mathf.Abs(timeDragHint(pressTime) - 0.5f) <= perfectAbsDis)
        {
            return AbstractClickBall.PERFECT_TIMING;
        }
        if (Mathf.Abs(timeDragHint(pressTime) - 0.5f) > perfectAbsDis &&
            Mathf.Abs(timeDragHint(pressTime) - 0.5f) <= 2 * perfectAbsDis)
        {
            return AbstractClickBall.GOOD_TIMING;
        }
        return AbstractClickBall.NORMAL_TIMING;
    }

    /// <summary>
    /// Gate for each idle loop step; returning false ends the loop.
    /// </summary>
    public delegate bool CheckPlay();

    protected void playAcciAnimation(CheckPlay daiji, CheckPlay idle)
    {
        // Defaults: the first daiji comes after 0.5 to 3 s, with both A and B allowed.
        playAcciAnimation(daiji, idle, 0.5f, 3f, false);
    }
    protected void playAcciAnimation(CheckPlay daiji, CheckPlay idle, float minTime, float maxTime, bool onlyUseA)
    {
        // Each call starts another loop, tied to the current enter timestamp.
        playAcciIdle = new PlayAcciIdle(this, daiji, idle, minTime, maxTime, onlyUseA);
        playAcciIdle.playAccAni();
    }

    /// <summary>
    /// Receives the raw speed before boosts and the run's endpoints, and returns the raw speed to
    /// use.
    /// </summary>
    public delegate float FixRunSpeed(float rawSpeed, Vector3 fromPos, Vector3 toPos);

}
