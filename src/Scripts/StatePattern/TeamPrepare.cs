/*
 * TeamPrepare moves each player of a team to a receiving spot before the opponents play the ball,
 * then hands the player to a follow-up state. The two teammates share one left/right split, stored
 * in the team cache under DECISION_KEY. The first teammate to enter for a given RA count computes
 * the split and the other reuses it. On arrival, or when the opposing team's first touch arrives,
 * each player takes a role that complements the friend's role and switches to WaitReturn,
 * BlockBall, RecevieBall or AssistReceiveBall. The cached split is dropped when the ball falls.
 */
using System;
using UnityEngine;

public class TeamPrepare : PlayerState
{
    public class TeamPrepareDecision
    {
        public string leftPlayerName;
        public string rightPlayerName;
        public string putterName;
        public int stateWhenPut;
        public int atWhichRA;
    }

    public static readonly string DECISION_KEY = "DECISION_KEY";

    /// <summary>
    /// Holds +1 or -1 from getBelongWhichPart; it picks the destination x here and is passed to
    /// judgePlayerRole later.
    /// </summary>
    private float whichPartOnDuty = 0;

    public TeamPrepare(PlayerStates m) : base(m, 1f, 1.2f)
    {
    }

    public override void enterState()
    {
        base.enterState();
        whichPartOnDuty = getBelongWhichPart();//按我站的位置记，不用按发抛方向记。

        Player player = getPlayer();

        float refRunSpeed = player.getRawRunSpeed();
        float refRotateSpeed = player.getRawRotateSpeed();

        player.clearPlayerRole();
        Vector3 dest = getDest(whichPartOnDuty);
        //依据场地id，确定朝向
        Quaternion quat = Team.getFaceTo(player.getWhichPartGround());
        // The start delay is 0.1 to 0.4 s, doubled on a coin flip, so it ranges up to 0.8 s and
        // the teammates do not move in lockstep.
        float delay = MathU.randF(0.1f, 0.4f);
        if (MathU.randBoolean())
        {
            delay *= 2;
        }

        fixRunSpeedInNextRun(0.35f);
        runTo(player, refRunSpeed, refRotateSpeed, dest, quat, runToEnd, true, null, delay);
    }

    void runToEnd()
    {
        Player player = getPlayer();
        Player friend = player.getFriendPlayer();
        Player.PlayerRole role = friend.getPlayerRole();

        // Runs only if the opponents have already touched the ball and the friend's role is
        // decided: a main-player friend makes this player the assistant going to BlockBall, and
        // any other decided role makes this player the main player going to WaitReturn.
        if (player.team.getOppositeTeam().getClickCount() > 0 && role != Player.PlayerRole.ToBeDecided)
        {
            if (role == Player.PlayerRole.MainPlayer)
            {
                player.setPlayerRole(Player.PlayerRole.AssistPlayer);
                playerStateM.switchState(PlayerStates.BlockBall);
            }
            else
            {
                player.setPlayerRole(Player.PlayerRole.MainPlayer);
                playerStateM.switchState(PlayerStates.WaitReturn);
            }
        }
    }

    public override void exitState()
    {
        base.exitState();
        Player player = getPlayer();
        Debug.Log(player.name + " leave state teamPrepare.");
    }

    float getBelongWhichPart()
    {
        // 场上4个人都处在TeamPrepare状态，也就是准备
        //网对面队的那个人把球发出来后，这4个人应该担当的角色。
        //1.首先得判断左右（按现实中左右来）。
        //2.如果双方在一个象限，则牵涉到离网近的那个人先判断谁去踩中线的问题。
        Player player = getPlayer();
        Team team = player.team;
        Player friend = player.getFriendPlayer();

        Vector3 playerPos = player.transform.position;
        Vector3 friendPos = friend.transform.position;

        // The split is recomputed when there is none or when it was made for another RA count;
        // otherwise the teammate's earlier split is reused, so both players get opposite values.
        var decision = player.team.getCacheValue(DECISION_KEY) as TeamPrepareDecision;
        if (decision == null || decision.atWhichRA != player.team.getRACount())
        {
            decision = new TeamPrepareDecision();
            decision.atWhichRA = team.getRACount();
            decision.putterName = player.name;
            decision.stateWhenPut = PlayerStates.TeamPrepare;
            float whichPartX = 1;
            //不在同一象限时，根据position.x正负即可。
            if (playerPos.x * friendPos.x < 0)
            {
                whichPartX = Mathf.Sign(playerPos.x);
            }
            else//双方都在左侧或者右侧时，则牵扯到谁需要踩中线的问题。
            {
                whichPartX = player.name.EndsWith("1") ? 1 : -1;
            }
            if (whichPartX > 0)
            {
                decision.leftPlayerName = player.name;
                decision.rightPlayerName = friend.name;
            }
            else
            {
                decision.leftPlayerName = friend.name;
                decision.rightPlayerName = player.name;
            }
            player.team.addCacheValue(DECISION_KEY, decision);
        }
        // The player recorded as leftPlayerName gets +1, and the teammate gets -1.
        return player.name.Equals(decision.leftPlayerName) ? 1 : -1;
    }

    protected override void handleBallFall(BallHitBarrier e)
    {
        base.handleBallFall(e);
        Player player = getPlayer();
        // Removing the cached split forces a fresh one on the next prepare, even if the RA count
        // has not changed.
        player.team.removeCacheValue(DECISION_KEY);
    }

    void handleEvent(MatchEvent e)
    {
        PlayerClickBall clickBallEvent = e as PlayerClickBall;
        if (clickBallEvent != null)
        {
            Player player = getPlayer();
            Player friend = player.getFriendPlayer();
            Player clicker = clickBallEvent.clicker;
            Team team = clicker.team;
            bool intended = clickBallEvent.intentForPartner();

            // Only the opponents' very first touch is handled here; touches by this player's own
            // team, or later opposing touches, change nothing.
            if (player.team != team)
            {
                int clickCount = team.getClickCount();
                if (clickCount == 1)
                {
                    if (intended)
                    {
                        Player.PlayerRole role;

                        Vector3 clkPos = clicker.transform.position;
                        Vector3 pPos = player.transform.position;
                        // A ball meant for the partner sends the player on the clicker's x side,
                        // or at x 0, to assist and the other to be main. If the friend's role is
                        // already decided, this player takes the opposite role so the pair never
                        // both attack or both assist.
                        if (clkPos.x * pPos.x >= 0)
                        {
                            role = Player.PlayerRole.AssistPlayer;
                        }
                        else
                        {
                            role = Player.PlayerRole.MainPlayer;
                        }
                        //假设一个互补的情况，否者一个人认为主攻，一个人觉得副攻。
                        if (friend != null)
                        {
                            if (friend.getPlayerRole() == Player.PlayerRole.AssistPlayer)
                            {
                                role = Player.PlayerRole.MainPlayer;
                            }
                            else if (friend.getPlayerRole() == Player.PlayerRole.MainPlayer)
                            {
                                role = Player.PlayerRole.AssistPlayer;
                            }
                        }
                        player.setPlayerRole(role);
                        if (role == Player.PlayerRole.MainPlayer)
                        {
                            playerStateM.switchState(PlayerStates.WaitReturn);
                            Debug.Log("team prepare " + player.name + " go to state waitReturn");
                        }
                        if (role == Player.PlayerRole.AssistPlayer)
                        {
                            playerStateM.switchState(PlayerStates.BlockBall);
                            Debug.Log("team prepare " + player.name + " go to state BlockBall");
                        }
                    }
                    else //交接发扣球
                    {
                        // Without partner intent the role comes from the forecast ball position
                        // versus this player's duty side.
                        Player.PlayerRole role = judgePlayerRole(this.whichPartOnDuty);
                        player.setPlayerRole(role);
                        if (role == Player.PlayerRole.MainPlayer)
                        {
                            playerStateM.switchState(PlayerStates.RecevieBall);
                        }
                        if (role == Player.PlayerRole.AssistPlayer)
                        {
                            playerStateM.switchState(PlayerStates.AssistReceiveBall);
                        }
                    }
                }
            }
        }
    }

    private Player.PlayerRole judgePlayerRole(float whichPartOnDuty)
    {
        Player player = getPlayer();
        // If the forecast ball x has the same sign as the duty side the player assists; opposite
        // sign or zero makes the player main.
        var pos = player.forCastBallPos(1);

        if (whichPartOnDuty * pos.x > 0)
        {
            return Player.PlayerRole.AssistPlayer;
        }
        return Player.PlayerRole.MainPlayer;

    }

    protected override void toBeDecidedPlayerPreHandleEvent(MatchEvent e)
    {
        base.toBeDecidedPlayerPreHandleEvent(e);
        // handleEvent is reached only through this override.
        handleEvent(e);
    }

    Vector3 getDest(float whichPartOnDuty)
    {
        Player player = getPlayer();
        Vector3 dest = new Vector3();
        // With duty side +1 the spot is a quarter court width along +x, in the middle of that
        // half's width. Depth is a random 3 to 4 units into the player's own half.
        dest.x = Consts.GROUND_WIDTH/4 * whichPartOnDuty;
        dest.y = 0;
        dest.z = MathU.randF(3.0f, 4.0f) * player.getWhichPartGround();
        return dest;
    }

}
