/*
 * Referee judges each ball hit during a match, awards points and rounds, and drives a referee
 * model's animations. Start reads the level's winning score and round count, queues animation
 * setup one second later, and subscribes preMatchHandleEvent to the match's pre-handler. Each
 * ball-barrier hit while the match is playing gives a point to one team, may close a round, and
 * records the scorer in nextServeTeam. playerHoming then counts returning players; every fourth
 * call ends the game, ends the round, or begins the next rally with nextServeTeam serving. Update
 * turns the model's head toward the ball's half of the court.
 */
using System;
using UnityEngine;

public class Referee : MatchBehavior
{
    /// <summary>
    /// These four names are clip names on the referee model's Animation component: initAnimation
    /// looks them up and playAnimation cross-fades to them.
    /// </summary>
    public static readonly string liftLeftHand = "juzuoshou";
    public static readonly string liftRightHand = "juyoushou";
    public static readonly string lookLeft = "zuokan";
    public static readonly string lookRight = "youkan";
    private const string modelName = "caipan";
    /// <summary>
    /// Look value changes by this much per second in updateLookDir; because the frame time is
    /// capped at 0.025, one frame moves it by at most 0.05.
    /// </summary>
    private const float dirSpeed = 2f;

    private GameObject model;

    /// <summary>
    /// Both come from the level config in Start; roundIsOver and gameIsOver use them unless a
    /// level-number override applies.
    /// </summary>
    private int currentWinScore;
    private int currentWinRound;

    /// <summary>
    /// Counts playerHoming calls since the last decision point; a scored point also resets it to 0.
    /// </summary>
    private int homedPlayer;
    /// <summary>
    /// Set to the team that won the last point and cleared once the next rally begins; null makes
    /// the next rally start with the red team serving.
    /// </summary>
    private Team nextServeTeam;

    private AnimationState lookLeftAni;
    private AnimationState lookRightAni;
    private AnimationState liftLeftAni;
    private AnimationState liftRightAni;
    /// <summary>
    /// Becomes true only at the end of initAnimation, about one second after Start; until then
    /// updateLookDir and setLookDir return without touching the animations.
    /// </summary>
    private bool initOk;
    private float desireDir;
    private float curDir;

    void Start()
    {
        var trans = this.transform.FindChild(modelName);
        model = trans == null ? null : trans.gameObject;
        // The current level's config row is split with GlobalDefine.Data_Little_Symbol, and the
        // score and round fields are read by the levelTerm enum positions; a non-numeric field
        // makes int.Parse throw here.
        var conf = PlayingData.playerPropertyData[PlayingData.levelNumber];
        var fields = conf.Split(GlobalDefine.Data_Little_Symbol);
        currentWinScore = int.Parse(fields[(int)PlayingData.levelTerm.score]);
        currentWinRound = int.Parse(fields[(int)PlayingData.levelTerm.round]);

        // Animation setup runs one second later through the match's delayed-task queue rather than
        // immediately in Start.
        Match.addDelayTask((Object) => { initAnimation(model); }, 1);
        getMatch().preHandler += preMatchHandleEvent;
    }

    public void restartBegin()
    {
    }

    public void restartEnd()
    {
    }

    void preMatchHandleEvent(MatchEvent e)
    {
        // Only ball-barrier hits are judged; any other match event leaves the score and the
        // whistle untouched.
        BallHitBarrier hitEvent = e as BallHitBarrier;
        if (hitEvent == null)
        {
            return;
        }
        Match match = getMatch();
        if (match.getMatchState() != Match.MatchState.IsPlaying)
        {
            return;
        }
        // The last team to touch the ball is blamed or credited; if nobody has touched it since
        // the serve, the serving team is used instead.
        Team sender = match.getLastClickTeam();
        if (sender == null)
        {
            sender = match.getLastServeTeam();
        }
        // Sign of the sender's side of the court; it selects which half counts as in for a floor
        // hit and also feeds the achievement choice below.
        int whichGround = sender.getWhichPartGround();
        //下边是为了计分所用----------------------
        int goalScore = 0; //什么都不得
        // A net hit gives -1, meaning the point goes to the sender's opponent.
        if (hitEvent.hitType == BallHitBarrier.HIT_NET)
        {
            goalScore = -1;
        }
        if (hitEvent.hitType == BallHitBarrier.HIT_FLOOR)
        {
            float minZ = -Consts.GROUND_HEIGHT / 2;
            float maxZ = Consts.GROUND_HEIGHT / 2;
            float minX = -Consts.GROUND_WIDTH / 2;
            float maxX = Consts.GROUND_WIDTH / 2;
            // The in area is the half opposite the sender: a sender on the positive side must land
            // in z from -GROUND_HEIGHT/2 to 0, a sender on the negative side in z from 0 to
            // GROUND_HEIGHT/2, both within the court's width.
            if (whichGround > 0)
            {
                maxZ = 0;
            }
            else
            {
                minZ = 0;
            }
            float hitGroundX = hitEvent.hitPosition.x;
            float hitGroundZ = hitEvent.hitPosition.z;
            if (hitGroundX >= minX && hitGroundX <= maxX && hitGroundZ >= minZ && hitGroundZ <= maxZ)
            {
                goalScore = 1;
            }
            else
            {
                goalScore = -1;
            }
        }
        // A negative result flips the point to the opposite team, and goalScore becomes positive
        // so the block below runs; any other hit type leaves goalScore 0 and awards nothing.
        Team goalScoreTeam = sender;
        if (goalScore < 0)
        {
            goalScoreTeam = match.getOppositeTeam(goalScoreTeam);
            goalScore = -goalScore;
        }
        //-----这个是大意,sender：是谁发的球。------
        if (goalScore > 0)
        {
            match.addScore(goalScoreTeam);
            // The round check uses the scores right after this point is added, so the point that
            // closes a round also adds that round to the winning team.
            if (roundIsOver(match))
            {
                match.addRound(goalScoreTeam);
            }
            // An achievement counter is bumped for each point: MVP when red scores, otherwise
            // losePoints, plus intractableBall when the sender stood on the negative side.
            if (goalScoreTeam == match.redTeam)
            {
                PlayingData.setAchievementCount((int)PlayingData.achievementKey.MVP);
            }
            else
            {
                PlayingData.setAchievementCount((int)PlayingData.achievementKey.losePoints);
                if (whichGround < 0)
                {
                    PlayingData.setAchievementCount((int)PlayingData.achievementKey.intractableBall);
                }
            }
            //得分队伍的一个动画，延迟0.5s后播放。
            Match.addDelayTask((Object) =>
            {
                // The signal arm depends on the scoring team's side: positive side raises the left
                // hand, otherwise the right.
                if (goalScoreTeam.getWhichPartGround() > 0)
                {
                    playAnimation(liftLeftHand);
                }
                else
                {
                    playAnimation(liftRightHand);
                }
            }, 0.5f);
            nextServeTeam = goalScoreTeam;
            homedPlayer = 0;
        }
        // The scoring whistle sounds for every barrier hit judged during play, including hit types
        // that award no point.
        if (Audio.instance)
        {
            Audio.instance.playSound(Audio.STATE_AUDIO_NAME.WHISTLING_SCORE);
        }
    }

    public Team getNextServeTeam()
    {
        return nextServeTeam;
    }

    public void playerHoming(Player player)
    {
        // Only legal between rallies; calls during play or after the match has ended are logged as
        // errors and do not count.
        Match.MatchState state = match.getMatchState();
        if (state == Match.MatchState.IsPlaying)
        {
            Debug.LogError("invalid state : is playing  in Referee.playerHoming(Player)");
            return;
        }
        if (state == Match.MatchState.MatchIsOver)
        {
            Debug.LogError("invalid state : match is over in Referee.playerHoming(Player)");
            return;
        }
        // Each fourth call resets the counter and decides what follows; for example, calls three
        // and four after a point trigger the check on the fourth.
        homedPlayer++;
        if (homedPlayer >= 4)
        {
            homedPlayer = 0;
            if (roundIsOver(match)) //1回合结束
            {
                if (Audio.instance)
                {
                    Audio.instance.playSound(Audio.STATE_AUDIO_NAME.WHISTLING_END);
                }
                if (gameIsOver(match))
                {
                    //比赛结束!
                    Match.addDelayTask((Object) => { match.gameOver(); }, 0.3f);
                }
                else //一局结束
                {
                    // The round is over but the game is not: the score display is reset to 0:0,
                    // the match restart tween is ended, the round tally is shown, and a
                    // full-screen platform panel is shown if one is ready and not already showing.
                    match.stage.gameUI.updateScore(0, 0);
                    match.restartMatchTweenEnd();
                    RoundEndUI.instance.RoundShow(match.redTeam.getRound(), match.blueTeam.getRound());
                    if (Platform.IsFullScreenSmallReady() && !Platform.IsFullScreenSmallShowing())
                    {
                        Platform.ShowFullScreenSmall();
                    }
                }
            }
            else
            {
                //默认情况下，红色先发吧。
                Match.addDelayTask((Object) =>
                {
                    // The 0.6 s delay reads nextServeTeam when it fires; after the rally begins
                    // the field is cleared, so a rally begun without a fresh point falls back to
                    // red serving.
                    Team servingTeam = nextServeTeam;
                    if (servingTeam == null)
                    {
                        servingTeam = match.redTeam;
                    }
                    match.beginRound(servingTeam.name);
                    nextServeTeam = null;
                }, 0.6f);
            }
        }
    }

    //判断一个队的胜利。
    private bool gameIsOver(Match match)
    {
        // A team wins the game on reaching roundNum rounds; the round target drops to 1 when level
        // 0 is played with no level finished, and for any level above 24.
        int roundNum = currentWinRound;
        if (PlayingData.levelNumber == 0 && PlayingData.getFinishLevel() == 0)
        {
            roundNum = 1;
        }
        else if (PlayingData.levelNumber > 24)
        {
            roundNum = 1;
        }
        int blueRound = match.blueTeam.getRound();
        int redRound = match.redTeam.getRound();
        if (blueRound >= roundNum || redRound >= roundNum)
        {
            return true;
        }
        return false;
    }

    //判断一个回合的胜利。
    private bool roundIsOver(Match match)
    {
        // Under the same level-0 condition the point target is 3. Reaching the target ends the
        // round with a lead of two, with any lead when the target is 1, or once either side
        // reaches 15. With a target of 11, 11-10 plays on, 12-10 ends, and 15-14 ends through the
        // cap at 15.
        int scoreNumber = currentWinScore;
        if (PlayingData.levelNumber == 0 && PlayingData.getFinishLevel() == 0)
        {
            scoreNumber = 3;
        }
        int blueScore = match.blueTeam.getScore();
        int redScore = match.redTeam.getScore();
        int diff = Mathf.Abs(blueScore - redScore);
        if (blueScore >= scoreNumber || redScore >= scoreNumber)
        {
            if (diff > 1)
            {
                return true;
            }
            if (scoreNumber == 1 && diff >= 1)
            {
                return true;
            }
            if (blueScore >= 15 || redScore >= 15)
            {
                return true;
            }
        }
        return false;
    }

    public GameObject getAniObject()
    {
        return model;
    }


    public void playAnimation(string aniName)
    {
        var obj = getAniObject();
        if (obj != null)
        {
            // CrossFade blends from the clip currently playing; the two hand clips are on layer 1,
            // so they play over the look clips instead of replacing them.
            obj.animation.CrossFade(aniName);
        }
        else
        {
            Debug.Log("aniObj is null, can not play animation.");
        }
    }



    private void updateLookDir()
    {
        if (!initOk)
        {
            return;
        }
        // The pose shown is the value from before this frame's step, so the head lags the stored
        // value by one frame.
        setLookDir(curDir);
        if (!MathU.fEqual(curDir, desireDir))
        {
            // The time step is capped so that a long frame cannot make the head jump: at most 2 ×
            // 0.025 = 0.05 per frame, about 40 frames to turn from 1 to -1.
            float dt = Mathf.Clamp(Time.deltaTime, 0, 0.025f);
            float speedT = dirSpeed * dt;
            var rawDis = curDir - desireDir;
            if (curDir < desireDir)
            {
                curDir += speedT;
            }
            else
            {
                curDir -= speedT;
            }
            curDir = Mathf.Clamp(curDir, -1, 1);
            var tmpDis = curDir - desireDir;
            //超过才判断为到达目的地
            if (tmpDis * rawDis <= 0)
            {
                curDir = desireDir;
            }
        }
    }

    private void initAnimation(GameObject obj)
    {
        // The hand clips go to layer 1 and play once, so they overlay the base-layer look clips
        // and then stop.
        liftLeftAni = obj.animation[liftLeftHand];
        liftLeftAni.layer = 1;
        liftLeftAni.wrapMode = WrapMode.Once;

        liftRightAni = obj.animation[liftRightHand];
        liftRightAni.layer = 1;
        liftRightAni.wrapMode = WrapMode.Once;

        // Both look clips stay enabled at full weight in PingPong mode; setLookDir then picks one
        // and scrubs its normalizedTime by hand instead of letting it play.
        lookRightAni = obj.animation[lookRight];
        lookRightAni.wrapMode = WrapMode.PingPong;
        lookRightAni.enabled = true;
        lookRightAni.weight = 1;

        lookLeftAni = obj.animation[lookLeft];
        lookLeftAni.wrapMode = WrapMode.PingPong;
        lookLeftAni.enabled = true;
        lookLeftAni.weight = 1;
        // The initial target is 1, so right after setup the head turns toward the look-right end.
        setDesireDir(1);

        initOk = true;
    }

    //1至-1
    public void setDesireDir(float desireDir)
    {
        // The value is clamped to the -1 to 1 range before it is stored, so callers may pass
        // values outside that range.
        desireDir = Mathf.Clamp(desireDir, -1f, 1f);
        this.desireDir = desireDir;
    }

    private void setLookDir(float lookDir)
    {
        if (!initOk)
        {
            return;
        }
        const float endTimeSpan = 0.47826087f;

        // The -1 to 1 direction is scaled to a normalized clip time. Positive values scrub the
        // look-right clip; zero and negative values scrub the look-left clip by the magnitude, for
        // example -0.5 sets look-left to about 0.239.
        float normalTime = lookDir * endTimeSpan;
        if (normalTime > 0)
        {
            lookRightAni.normalizedTime = normalTime;
            lookRightAni.enabled = true;
            lookLeftAni.enabled = false;
        }
        else
        {
            lookLeftAni.normalizedTime = -normalTime;
            lookLeftAni.enabled = true;
            lookRightAni.enabled = false;
        }
    }

    void Update()
    {
        Match match = getMatch();
        // While play is on, the target is 0 when the ball is between z -2 and 2, -1 when it is
        // past 2, and otherwise 1. A ball at exactly 2 or -2 falls to the last case and gets 1.
        // Outside play the head faces 0.
        if (match.getMatchState() == Match.MatchState.IsPlaying)
        {
            VolleyBall volley = match.volleyBall;
            float z = volley.transform.position.z;
            if (z < 2 && z > -2)
            {
                setDesireDir(0);
            }
            else if (z > 2)
            {
                setDesireDir(-1f);
            }
            else
            {
                setDesireDir(1f);
            }
        }
        else
        {
            setDesireDir(0);
        }

        updateLookDir();
    }

    private void testSetDesireDir()
    {
        float raw = Input.GetAxis("Horizontal");
        if (raw > 0)
        {
            setDesireDir(1);
        }
        else if (raw < 0)
        {
            setDesireDir(-1);
        }
        else
        {
            setDesireDir(0);
        }
    }
}
