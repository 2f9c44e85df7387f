/*
 * Receive action of a player, built on AbstractClickBall. Gender-specific ClickData sets the
 * contact point and animation timing at construction. When the contact ends, checkClickEnd
 * computes the ball's new velocity: toward the setter on an eligible first touch, otherwise over
 * the net; it then picks the next state and plays sounds. As a click candidate, the state reports
 * weight 100 or 0 from a simulation of whether the player can reach the ball in time.
 */
using UnityEngine;

public class ReceiveBall : AbstractClickBall, PlayerStates.CandidateClickState
{
    public static readonly string ANI_RECEIVEBALL = "jieqiu";

    /// <summary>
    /// Shared per-gender contact data; clickPos serves as the contact offset in the player's frame
    /// for getStandPosition.
    /// </summary>
    private static ClickData maleData = null;
    private static ClickData femaleData = null;
    static ReceiveBall()
    {
        femaleData = new ClickData();
        femaleData.clickPos = new Vector3(-0.005489f, 0.835015f, 0.4389f);
        femaleData.frameNum = 21;
        femaleData.clickFid = 12;
        femaleData.sampleRate = 24;

        maleData = new ClickData();
        maleData.clickPos = new Vector3(0.0f, 0.9599638f, 0.4546f);
        maleData.frameNum = 22;
        maleData.clickFid = 8;
        maleData.sampleRate = 24;
    }

    private ClickData receiveData;
    /// <summary>
    /// Set when a receive without user input fails the defense roll; cleared at each click start.
    /// </summary>
    private bool propertyVSFailed = false;
    /// <summary>
    /// Largest setter z at which a perfectly timed pass becomes the faster bonus pass.
    /// </summary>
    private float beforeNet = 1.2f;
    public ReceiveBall(PlayerStates m)
        : base(m)
    {
        int gender = m.getPlayer().getGender();
        // Picks male or female data by gender, then registers the animation, its timing and the
        // contact offset with the base class; female players get the faster animation speed, 1.3
        // against 1.2.
        receiveData = AbstractClickBall.getClickData(maleData, femaleData, gender);

        string aniName = ANI_RECEIVEBALL;
        float aniDura = receiveData.aniDura;
        float clickPreTime = receiveData.clickPreTime;
        Vector3 clickPos = receiveData.clickPos;
        int clickType = PlayerClickBall.RECEIVE;

        float aniSpeed = 1.2f;
        if (gender == Player.FEMALE)
        {
            aniSpeed = 1.3f;
        }
        init(aniName, aniDura, clickPreTime, clickPos, clickType, aniSpeed);
    }

    public override void enterState()
    {
        base.enterState();
    }

    protected override float runTo()
    {
        // Set before base.runTo so the 0.3 s minimum is pending when the run starts.
        fixRunSpeedInNextRun(0.3f);

        return base.runTo();
    }

    protected override bool allowRunDelay()
    {
        return true;
    }

    protected override Quaternion getPersonRotationAtClick(Vector3 clickPos)
    {
        // Facing depends only on the court side, not on clickPos.
        int partOfCourt = getPlayer().getWhichPartGround();
        return Team.getFaceTo(partOfCourt);
    }

    protected override bool checkClickBegin(PlayerClickBall e)
    {
        propertyVSFailed = false;

        // The receive tutorial tip is shown only to the controlled player with the auto drag hint
        // on, and only while that tutorial is still NO_TEACH.
        if (getPlayer().isControlledRole() && isAutoSetDragHint() == true)
        {
            if (PlayingData.getTeachState((int)PlayingData.teachKey.receiveTeach) == PlayingData.NO_TEACH)
            {
                getPlayer().team.getMatch().stage.gameUI.tipToChoose.show((int)PlayingData.teachKey.receiveTeach);
            }
        }
        return base.checkClickBegin(e);
    }

    protected override Vector3 checkClickEnd(PlayerClickBall e, DragDetector.DragLog userOp)
    {
        base.checkClickEnd(e, userOp);

        Player player = getPlayer();

        bool shouldSendToPartner = this.shouldSendToPartner();

        if (userOp != null)
        {
            propertyVSFailed = false;

            // A real user operation marks both the receive and dig tutorials through
            // saveTeachState.
            if (PlayingData.getTeachState((int)PlayingData.teachKey.receiveTeach) == PlayingData.NO_TEACH)
            {
                PlayingData.saveTeachState((int)PlayingData.teachKey.receiveTeach);
                PlayingData.saveTeachState((int)PlayingData.teachKey.digTeach);
            }
        }
        else
        {
            // Without user input the outcome is rolled: success with probability
            // getDefenseOkPro(0.7, true).
            propertyVSFailed = !MathU.randProbability(getDefenseOkPro(0.7f, true));
        }

        if (shouldSendToPartner)
        {
            Player receivingPlayer = player;
            Player setter = receivingPlayer.team.getPlayer(Player.PlayerRole.AssistPlayer);

            // Aims 75% of the way to the setter with sideways jitter of ±0.5. z is shortened
            // toward the receiver by a random 0 to 1, capped at the setter's |z| minus 0.1; e.g.
            // setter z 0.5 caps the pull at 0.4.
            Vector3 delta = setter.transform.position - receivingPlayer.transform.position;
            delta *= 0.75f;
            delta.x += MathU.randF(-0.5f, 0.5f);
            delta.z += Mathf.Min(Mathf.Abs(setter.transform.position.z) - 0.1f, MathU.randF(0, 1)) * -Mathf.Sign(delta.z);

            Vector3 retVel = VolleyBall.getFlyVel(3.7f, delta.x, delta.z);

            if (userOp != null && userOp.hasDragDir())
            {
                // Drag correction passes 60 to fixVelAlongDrag here, against 35 for the over-net
                // ball.
                retVel = MathU.fixVelAlongDrag(retVel, userOp.getDragDir(), 60f, player.getDragScale());
            }

            e.setForPartner(true);
            if (player.isControlledRole() && AUTOPLAY == false)
            {
                if (userOp != null)
                {
                    // Only perfect timing with the setter at z ≤ 1.2 gives the faster 5.2 pass and
                    // a bonus, and then the receiver waits for the return instead of a pass.
                    if (this.resultDragHint(userOp.dragStartTime) == PERFECT_TIMING)
                    {
                        if (setter.transform.position.z <= beforeNet)
                        {
                            retVel = VolleyBall.getFlyVel(5.2f, delta.x, delta.z);
                            e.setIsBonus(true);

                            setWaitEndGoto(PlayerStates.WaitReturn);
                        }
                        else
                        {
                            setWaitEndGoto(PlayerStates.WaitPassBall);
                        }
                    }
                    else
                    {
                        setWaitEndGoto(PlayerStates.WaitPassBall);
                    }
                    PlayingData.setAchievementCount((int)PlayingData.achievementKey.defenceMaster);
                }
                else
                {
                    setWaitEndGoto(PlayerStates.WaitPassBall);
                    // For a controlled player in manual play without an operation, the ball keeps
                    // its current velocity and no sound is played.
                    return player.getMatch().volleyBall.rigidbody.velocity;
                }
            }
            else
            {
                setWaitEndGoto(PlayerStates.WaitPassBall);
            }

            if (Audio.instance)
            {
                if (player.isRedTeam()) Audio.instance.playSound(Audio.STATE_AUDIO_NAME.DIG_BALL_OUR);
                else
                {
                    Audio.instance.playSound(Audio.STATE_AUDIO_NAME.DIG_BALL_OTHER);
                }
            }

            return retVel;
        }
        else
        {
            Vector3 retVel = new Vector3();

            float behindLine = Mathf.Abs(player.transform.position.z);

            // Within |z| ≤ 3 the ball goes over at a depth mirrored from the ball's z; e.g. ball z
            // 1.0 gives targetZ -2, then -2.7 to -3 after the random push away.
            if (behindLine <= 3.0f)
            {
                float forSpikeZ = player.getMatch().volleyBall.transform.position.z;
                float targetZ = -forSpikeZ * 2;
                targetZ += Mathf.Sign(targetZ) * MathU.randF(0.7f, 1f);

                if (PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == PlayingData.NO_TEACH && PlayingData.levelNumber == 0)
                {
                    // In level 0 before the spike tutorial, the third argument is 2 instead of 0.
                    retVel = VolleyBall.getFlyVelOverNet(forSpikeZ, 3f, 2, targetZ);
                }
                else
                {
                    retVel = VolleyBall.getFlyVelOverNet(forSpikeZ, 3f, 0, targetZ);
                }
            }
            else {
                // Farther back, x lands on the side opposite the player's x and z is 8 ± 1, with z
                // flipped by the court side.
                float targetX = MathU.randF(-0.5f, 2) * -Mathf.Sign(player.transform.position.x);
                retVel = VolleyBall.getFlyVel(3f, targetX, 8 + MathU.randF(-1f, 1f));
                retVel.z *= -player.getWhichPartGround();
            }

            if (userOp != null && userOp.hasDragDir())
            {
                retVel = MathU.fixVelAlongDrag(retVel, userOp.getDragDir(), 35f, player.getDragScale());
            }

            e.setForPartner(false);
            setWaitEndGoto(PlayerStates.WaitReturn);

            if (Audio.instance)
            {
                if (player.isRedTeam()) Audio.instance.playSound(Audio.STATE_AUDIO_NAME.DIG_BALL_OUR);
                else
                {
                    Audio.instance.playSound(Audio.STATE_AUDIO_NAME.DIG_BALL_OTHER);
                }

                // Each over-net receive also plays a voice clip chosen by gender, spike or dig
                // with even odds.
                float p = MathU.randF();

                if (player.getGender() == Player.MALE)
                {
                    if (p > 0.5f)
                    {
                        Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MALE_SPIKE);
                    }
                    else
                    {
                        Audio.instance.playSound(Audio.STATE_AUDIO_NAME.MALE_DIG);
                    }
                }
                else
                {
                    if (p > 0.5f)
                    {
                        Audio.instance.playSound(Audio.STATE_AUDIO_NAME.FEMALE_SPIKE);
                    }
                    else
                    {
                        Audio.instance.playSound(Audio.STATE_AUDIO_NAME.FEMALE_DIG);
                    }
                }
            }

            return retVel;
        }
    }

    /// <summary>
    /// Players not on the red team skip the pass in level 0 before the spike tutorial, and
    /// otherwise on about half of the touches. Beyond that, only a team click count of 0 sends the
    /// ball to the partner.
    /// </summary>
    private bool shouldSendToPartner()
    {
        Player player = getPlayer();
        Team team = player.team;
        int clickCount = team.getClickCount();

        if (!player.isRedTeam())
        {
            if (PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == PlayingData.NO_TEACH && PlayingData.levelNumber == 0)
            {
                return false;
            }
            float p = MathU.randF();
            if (p <= 0.5)
            {
                return false;
            }
        }
        if (clickCount == 2)
        {
            return false;
        }
        if (clickCount == 0)
        {
            return true;
        }
        return false;
    }

    private int checkCanReceive()
    {
        Player player = getPlayer();
        PosVelSim posVelSim = player.getPosVelSim();
        VolleyBall volleyBall = player.getMatch().volleyBall;
        // Simulates the ball from its current rigidbody state to the contact height to get where
        // and when it can be played.
        posVelSim.reset(
            volleyBall.rigidbody.position,
            volleyBall.rigidbody.velocity);
        posVelSim.setY(receiveData.clickPos.y);
        //编辑器的接球点精度比algo可能有点低，不过停球接应该没问题。
        Vector3 clickPos = posVelSim.getPos();
        float xTime = posVelSim.getTime();

        Quaternion playerFace = getPersonRotationAtClick(clickPos);

        Vector3 standPos = getStandPosition(clickPos, playerFace, receiveData.clickPos);

        // The longer of the run and the turn needed to stand in place facing the court side's
        // direction.
        float playerRunTime = maxTimeOfRunRotate(standPos, playerFace);

        // AI players in level 0 follow the spike tutorial state instead of the timing test: always
        // reachable while it is NO_TEACH, never when it is 1.
        if (!player.isControlledRole())
        {
            if (PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == PlayingData.NO_TEACH && PlayingData.levelNumber == 0)
            {
                Debug.LogError("wocao");
                return 100;
            }
            if (PlayingData.getTeachState(PlayingData.TEACH_STATE_SPIKE) == 1 && PlayingData.levelNumber == 0)
            {
                Debug.LogError("jiebudao");
                return 0;
            }

        }

        // Unreachable when the ball arrives no later than the run time plus the animation lead;
        // e.g. ball in 0.8 s, run 0.6 s and lead 0.3 s give 0.
        if (xTime <= playerRunTime + getAniPreTime())
        {
            return 0;
        }
        return 100;
    }

    override protected bool enableLog()
    {
        return true;
    }

    public int getRecommendWeight()
    {
        return checkCanReceive();
    }
}
