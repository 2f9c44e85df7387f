/*
 * WaitBallReturn positions the main player after the team has sent the ball over, and readies a
 * reply to the opponents' attack. On entry the player runs to a spot 5 units deep on their own
 * side, away from the friend's x side, and then idles. When an opponent starts a spike not meant
 * for their partner, the player runs to a predicted dig spot. For a controlled player the spot
 * comes from the click's real velocity; otherwise it comes from the ball velocity recorded at the
 * last controlled spike. On the opponent's contact the state hands off to the next click state.
 */
using UnityEngine;

public class WaitBallReturn : PlayerState
{
    public WaitBallReturn(PlayerStates m) : base(m, 1, 0.85f)
    {
    }

    void runTo()
    {
        Player player = playerStateM.getPlayer();
        Vector3 where = new Vector3(0, 0, 5);
        where.z *= player.getWhichPartGround();

        Player friend = player.getFriendPlayer();
        Vector3 friendPos = friend.transform.position;
        where.x = MathU.randF(0.2f, 1.5f) * -Mathf.Sign(friendPos.x);

        var rot = player.transform.rotation;
        // Mathf.Sign returns 1 for 0, so a friend standing at x 0 sends this player to negative x.
        float refRunSpeed = player.getRawRunSpeed();
        float refRotateSpeed = player.getRawRotateSpeed();

        fixRunSpeedInNextRun(0.3f);
        runTo(player, refRunSpeed, refRotateSpeed, where, rot, runToCallBack, true, null, -1f);
    }

    public override void enterState()
    {
        base.enterState();
        runTo();
    }

    private void runToCallBack()
    {
        getPlayer().getAnimation().CrossFade(IdleBreath.ANI_BREATH);
        var notRunning = new CheckPlay(() =>
                {
                    if (playerIsRunning())
                    {
                        return false;
                    }
                    return true;
                });
        playAcciAnimation(notRunning, notRunning);
    }

    public override void update()
    {
        base.update();
    }

    /// <summary>
    /// Ball position and velocity are captured at the contact of a spike by a controlled player. A
    /// zero learnSpikePos means nothing has been recorded yet, and uncontrolled players then fall
    /// back to a fixed depth.
    /// </summary>
    Vector3 learnSpikePos = new Vector3();
    Vector3 learnSpikeVel = new Vector3();

    protected override void mainPlayerPreHandleEvent(MatchEvent e)
    {
        base.mainPlayerPreHandleEvent(e);
        Player player = getPlayer();
        PlayerClickBall click = e as PlayerClickBall;
        if (click != null)
        {
            bool inGround = click.clicker.team == player.team;
            bool yours = click.intentForPartner();
            // Reacts only to clicks from the other team that are not meant for their partner.
            if (!inGround && !yours)
            {
                if (click.phase == PlayerClickBall.BEGIN
                    && click.clickType == PlayerClickBall.SPIKE)
                {
                    Vector3 tmp = new Vector3(0, 0, 0);
                    Vector3 clickPos = click.clickPos;
                    var faceTo = player.getTeamFaceTo();

                    if (player.isControlledRole())
                    {
                        Vector3 clickVel = click.clickVel;
                        tmp = getRunToWhere(clickPos, clickVel);
                    }
                    else//此处是假设的，也就是人不是控制的情况下，人如何跑动。
                    {
                        if (MathU.fEqual(learnSpikePos.sqrMagnitude, 0))
                        {
                            tmp.z = Consts.GROUND_HEIGHT / 4 * player.getWhichPartGround();
                        }
                        else
                        {

                            Vector3 clickVel = learnSpikeVel;
                            // The recorded x velocity is flipped when it points the same way as
                            // the click's x offset, so the prediction heads back toward the other
                            // side of the court.
                            if (clickPos.x * clickVel.x > 0)
                            {
                                clickVel.x *= -1;
                            }
                            tmp = getRunToWhere(clickPos, clickVel);
                        }
                        // x is moved to the midpoint between the click x and the far sideline. For
                        // example, a click at x = GROUND_WIDTH/4 gives (W/4 - W/2)/2 = -W/8.
                        if (clickPos.x > 0)
                        {
                            tmp.x = (clickPos.x + (-Consts.GROUND_WIDTH / 2)) / 2;
                        }
                        else
                        {
                            tmp.x = (clickPos.x + (Consts.GROUND_WIDTH / 2)) / 2;
                        }
                        float minDigDisFromBall = DigBall.minDigDisFromBall;
                        // When a minimum dig distance is set, x is kept at least that far inside
                        // both sidelines.
                        if (minDigDisFromBall > 0)
                        {
                            float minPosX = -Consts.GROUND_WIDTH / 2 + minDigDisFromBall;
                            float maxPosX = Consts.GROUND_WIDTH / 2 - minDigDisFromBall;
                            tmp.x = Mathf.Clamp(tmp.x, minPosX, maxPosX);
                        }
                    }
                    fixRunSpeedInNextRun(0.2f);
                    runTo(player, tmp, faceTo, spikeRunEnd);
                }
                if (click.phase == PlayerClickBall.CONTACT)
                {
                    if (click.clicker.isControlledRole() && click.clickType == PlayerClickBall.SPIKE)
                    {
                        // Only a spike by a controlled clicker is recorded, so the uncontrolled
                        // prediction learns from the player's own spikes.
                        learnSpikePos = player.getMatch().volleyBall.rigidbody.position;
                        learnSpikeVel = player.getMatch().volleyBall.rigidbody.velocity;
                    }
                    // On contact the state moves to whichever of SpikeBall, RecevieBall or DigBall
                    // getNextClickState chooses, with RecevieBall as the default.
                    int next = getPlayerStates().getNextClickState(
                        new int[] { PlayerStates.SpikeBall, PlayerStates.RecevieBall, PlayerStates.DigBall },
                        PlayerStates.RecevieBall);
                    playerStateM.switchState(next);
                }
            }
        }
    }

    Vector3 getRunToWhere(Vector3 clickPos, Vector3 clickVel)
    {
        var player = getPlayer();
        var pos = player.transform.position;
        Vector3 tmp = new Vector3();

        PosVelSim simer = player.getPosVelSim();

        // The ball is simulated from the click position and velocity to the gender's dig height,
        // and the landing point is flattened onto the ground.
        simer.reset(clickPos, clickVel, 0f);

        simer.setY(DigBall.getDigHeight(player.getGender()));

        var tmpDest = simer.getPos();

        tmpDest.y = 0;
        tmp = tmpDest;
        float minDis = player.getMinDigDisFromBall() - 0.1f;

        float minDis2 = DigBall.getClickRelGroundDis(player.getGender());

        var sub = tmpDest - pos;

        float dis = sub.magnitude;

        // There are three cases. If the player is farther than minDis from the predicted point,
        // they run toward it and stop minDis short: a distance of 3 with minDis 1 means running 2.
        // Between minDis2 and minDis they stay put. Closer than minDis2, they stand at the
        // predicted point moved back into their own half by the average of the two distances.
        if (dis > minDis)
        {
            sub -= sub.normalized * minDis;
            tmp = pos + sub;
        }
        else if (dis > minDis2)
        {
            tmp = pos;
        }
        else
        {
            tmp = tmpDest;
            var floatDis = (minDis2 + minDis) / 2;
            floatDis *= player.getWhichPartGround();
            tmp.z += floatDis;
        }
        return tmp;
    }

    void spikeRunEnd()
    {
    }

    protected override void assistPlayerPreHandleEvent(MatchEvent e)
    {
        base.assistPlayerPreHandleEvent(e);
        if (getPlayer().isDebugPlayer())
        {
            Debug.Log("program can not execut to here:" + getPlayer().getPlayerRole());
        }
    }

    protected override bool enableLog()
    {
        return true;
    }
}
