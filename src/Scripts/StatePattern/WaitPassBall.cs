/*
 * WaitPassBall moves a player toward the teammate so a pass can be received. The pass height
 * depends on the friend's gender, and the spot is 0.5 to 1.2 units beside the friend on this
 * player's current side, facing the friend. The start is delayed by part of the time left before
 * the ball reaches pass height. When the teammate plays the ball, the state moves to SpikeBall or
 * RecevieBall.
 */
using UnityEngine;

public class WaitPassBall : PlayerState
{
    public WaitPassBall(PlayerStates m) : base(m)
    {
    }

    public override void enterState()
    {
        base.enterState();

        Player me = getPlayer();
        Player friend = me.getFriendPlayer();
        int gender = friend.getGender();
        float passedY = 0;
        if (gender == Player.MALE)
        {
            passedY = SetUpBall.maleData.clickPos.y;//这里娱乐性有一定的误差，假设队员并不是这个身高，就会有问题。
        }
        else
        {
            passedY = SetUpBall.femaleData.clickPos.y;
        }

        var friendPos = friend.transform.position;
        Vector3 dest = new Vector3();
        float z = me.getWhichPartGround() * MathU.randF(1, 2);
        float xFromFriend = me.transform.position.x - friendPos.x;
        // The offset keeps this player on the side they already occupy relative to the friend,
        // with zero counting as positive. The result is then kept 0.5 inside the player x bounds.
        float x = friendPos.x + MathU.randF(0.5f, 1.2f) * Mathf.Sign(xFromFriend);

        x = Mathf.Clamp(x, Consts.PLAYER_MIN_X + 0.5f, Consts.PLAYER_MAX_X - 0.5f);
        dest.Set(x, 0, z);
        var rot = Quaternion.LookRotation(friend.transform.position - dest);
        //要使队友能收到传球，必须使自己面向他，否则很难判断自己是不是在控制队员。
        float refRunSpeed = me.getRawRunSpeed();
        float refRotateSpeed = me.getRawRotateSpeed();

        float timeToClick;

        me.forCastBallPos(passedY, out timeToClick);

        float turningTime = maxTimeOfRunRotate(dest, rot);

        // The start delay is the time left before the ball reaches pass height, minus the time
        // needed to turn, clamped to 0 to 0.4 and scaled by 0.7 to 1. For example, 1.0 s minus 0.3
        // s gives 0.7, clamped to 0.4, for a delay of 0.28 to 0.4 s.
        timeToClick -= turningTime;

        timeToClick = Mathf.Clamp(timeToClick, 0, 0.4f);

        float delay = timeToClick * MathU.randF(0.7f, 1f);

        fixRunSpeedInNextRun(0.3f);

        runTo(me, refRunSpeed, refRotateSpeed, dest, rot, runEnd, true, null, delay);
    }

    protected override void mainPlayerPreHandleEvent(MatchEvent e)
    {
        PlayerClickBall click = e as PlayerClickBall;
        if (click != null)
        {
            Player clicker = click.clicker;
            Player me = getPlayer();
            //判断当前点击是不是自己队员发出的，而且还不是自己发出的(自己发出的优先级最高。)
            if (clicker.team == me.team && (clicker != me))
            {
                int next = getPlayerStates().getNextClickState(
                    new int[] {PlayerStates.SpikeBall, PlayerStates.RecevieBall}, PlayerStates.RecevieBall);


                getPlayerStates().switchState(next);
            }
        }
    }

    void runEnd()
    {
        playAcciAnimation(null, null);
    }
}
