/*
 * WaitOperation lets the controlled player choose between spiking and receiving by a drag gesture.
 * Entry runs the player to the spike's forecast stand position, then runToEnd sets a deadline and
 * slows time to 0.1 while the drag callbacks listen. update falls back to RecevieBall once
 * Time.time passes the deadline while the state is still entered. exitState unregisters the
 * callbacks and restores normal time.
 */
using System;
using UnityEngine;

public class WaitOperation : PlayerState
{
    private ReceiveBall receiveBall;
    private SpikeBall spikeBall;

    public WaitOperation(PlayerStates m, ReceiveBall receiveBall, SpikeBall spikeBall) : base(m, 1, 1.5f)
    {
        this.receiveBall = receiveBall;
        this.spikeBall = spikeBall;
        // The drag detector is taken from the stage's game UI when the state is built, so the
        // player's match and stage must already be set.
        var stage = getPlayer().getMatch().stage;
        dragDetector = stage.gameUI.dragDetector;
    }

    public static string JUMP_UP = "qitiao";
    private DragDetector dragDetector;
    private bool ignoreInput = false;
    private static readonly float acceptTimeSpan = 11.5f;


    public override void enterState()
    {
        base.enterState();

        var player = getPlayer();
        if (!player.isControlledRole())
        {
            Debug.LogError(player.name + " is not controled player, can not enter waitOp state!");
            getPlayerStates().switchState(PlayerStates.IdleBreathInt);
            return;
        }
        // Only a controlled player may use this state; any other player is sent straight to
        // IdleBreathInt.
        var faceTo = getPlayer().getTeamFaceTo();
        var forecastP = spikeBall.forcastStandPos(faceTo);

        fixRunSpeedInNextRun(0.25f);

        runTo(player, forecastP, faceTo, runToEnd);
        // A deadline of -1 keeps update from acting until runToEnd sets a real one.
        deadLine = -1;
        ignoreInput = false;
    }

    private void beginSlowPlay()
    {
        Time.timeScale = 0.1f;
    }

    private void makeSlowPlayEnd()
    {
        Time.timeScale = 1f;
    }

    private void runToEnd()
    {
        float receiveTimestamp = getLatestReceiveTimestamp();
        float spikeTimestamp = getLatestSpikeTimestamp();

        // The later of the two latest-decision times becomes the deadline, so the player has until
        // the last moment either action could still start.
        deadLine = Mathf.Max(receiveTimestamp, spikeTimestamp);
        ignoreInput = false;

        if (deadLine > Time.time)
        {
            float timeLeft = deadLine - Time.time;
            startDragHint(timeLeft);
            Debug.Log("timeLeft for user operation:" + timeLeft);
        }
        else
        {
            Debug.LogError("no time left for user operation....");
        }
        if (debug)
        {
            getPlayerStates().switchState(PlayerStates.SpikeBall);
        }
        else
        {
            dragDetector.registe(onDown, onDrag);
            // Time.time is scaled, so at a time scale of 0.1 the remaining game seconds stretch to
            // ten times as long in real time.
            beginSlowPlay();
        }
    }
    float deadLine = -1;
    private bool debug = true;

    public override void update()
    {
        base.update();
        if (deadLine > 0)
        {
            if (Time.time >= deadLine)//只有当当前状态没有被改变时，才切换到默认的状态去，防止之前的ui消息需要到下一个状态时才处理了，导致状态紊乱。
            {
                // The entered check keeps a deadline that fires after another state has taken over
                // from switching states again.
                if (isStateEntered())
                {
                    getPlayerStates().switchState(PlayerStates.RecevieBall);
                }
            }
        }
    }

    public override void exitState()
    {
        base.exitState();
        // Unregistering and restoring the time scale here cover every way out of the state,
        // including the deadline fallback.
        dragDetector.unRegiste(onDown, onDrag);
        makeSlowPlayEnd();
    }

    private void onDown(GameObject go, bool state)
    {
        if (ignoreInput)
        {
            return;
        }
        if (!isStateEntered())
        {
            dragDetector.unRegiste(onDown, onDrag);
            return;
        }
    }

    private void onDrag(GameObject go, Vector2 delta)
    {
        if (ignoreInput)
        {
            return;
        }

        if (!isStateEntered())
        {
            dragDetector.unRegiste(onDown, onDrag);
            return;
        }

        DragDetector.DragLog log = dragDetector.getLatestDragLog();
        // A drag counts only once it has lasted more than four frames' worth of deltaTime.
        if (log.draggingTime - log.dragStartTime > Time.deltaTime * 4)
        {
            float timeLeft = deadLine - Time.time;
            if (timeLeft < acceptTimeSpan)
            {
                // A drag downward on screen (negative y) chooses receive, and any other direction
                // chooses spike.
                Vector2 rawDir = log.draggingPoint - log.dragStartPoint;

                if (rawDir.y < 0)
                {
                    getPlayerStates().switchState(PlayerStates.RecevieBall);
                }
                else
                {
                    getPlayerStates().switchState(PlayerStates.SpikeBall);
                }
            }
            else
            {
                // Outside the accepted window the drag plays the jump clip and ignores input until
                // 0.1 s before the clip would end. Input comes back only if the state is still
                // entered by then.
                AniProxy ani = getPlayer().getAnimation();
                AnimationState state = ani[JUMP_UP];
                float aniTimeSpan = state.length - 0.1f;
                ani.CrossFade(JUMP_UP);
                ignoreInput = true;
                Match.addDelayTask((Object) =>
                {

                    //当状态还在进行中时才做这些ui效果，否则什么都不做
                    if (isStateEntered())
                    {
                        ignoreInput = false;
                        ani.CrossFade(IdleBreath.ANI_BREATH);
                    }
                }, aniTimeSpan);
            }
            // Any drag past the length check restores normal time, whether it chose an action or
            // started the jump.
            makeSlowPlayEnd();
        }
    }

    float getLatestReceiveTimestamp()
    {
        float standHeight = receiveBall.getClickRelPos().y;
        float result;
        getPlayer().forCastBallPos(standHeight, out result);

        float aniPreTime = receiveBall.getAniPreTime();
        float judge = 0.3f;//这个提前判断的时间，主要是根据ui反应时间定的业余的球员。

        // The forecast time to the stand height, minus the animation lead time and a 0.3 s
        // reaction margin, is counted from now. For example, 1.2 s minus 0.5 minus 0.3 gives a
        // deadline 0.4 s ahead.
        return Time.time + (result - aniPreTime - judge);
    }

    float getLatestSpikeTimestamp()
    {
        float standHeight = spikeBall.getClickRelPos().y;

        float result;
        getPlayer().forCastBallPos(standHeight, out result);

        float aniPreTime = spikeBall.getAniPreTime();
        float judge = 0.3f;//这个提前判断的时间，主要是根据ui反应时间定的业余的球员。
        return Time.time + (result - aniPreTime - judge);
    }
}
