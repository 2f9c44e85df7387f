/*
 * Per-player state machine. init builds one instance of each player state and hands them to the
 * base StateManager in an order that must match the integer constants, starting in IdleBreath.
 * Match events are forwarded to the current state only while the match is playing.
 * getNextClickState chooses which contact state to use by asking candidates for a recommend
 * weight. The Player given at construction is the data every state reads through getPlayer.
 */
using UnityEngine;

/**管理playerState 状态管理器，一般会把一个StateMachine派生出来，比如这里的PlayerStates
 * 这个类类似Windows开发基础类库中的Control
 * 还是一个支配者，或者说驱动者
 * 而其他State类则会在这条生产线上接受Player数据的changed然后做出反应。
 * */

public class PlayerStates : StateManager
{
    /*
     * 1.IdleBreath
     * 2.TeamPrepare
     * 3.ServeBall
     * 4.WaitReturn
     * 5.RecevieBall
     * 6.SpikeBall
     * 7.DigBall
     * 8.WaitPassBall
     * 9.AssistReceiveBall
     * 10.SetUpBall
     * 11.BlockBall
     * **/

    public static readonly int IdleBreathInt = 0;
    public static readonly int invalidState = -1;
    public static readonly int TeamPrepare = 1;
    public static readonly int ServeBall = 2;
    public static readonly int WaitReturn = 3;
    public static readonly int RecevieBall = 4;
    public static readonly int SpikeBall = 5;
    public static readonly int DigBall = 6;
    public static readonly int WaitPassBall = 7;
    public static readonly int AssistReceiveBall = 8;
    public static readonly int SetUpBall = 9;
    public static readonly int BlockBall = 10;
    public static readonly int WaitOperation = 11;
    /// <summary>
    /// Maps a state index to its name; e.g. 4 gives RecevieBall, while invalidState (-1) gives
    /// InvalidState:-1 and 12 gives InvalidState:12.
    /// </summary>
    public static string getStateStr(int stateIndex)
    {
        string[] stateStrs = {"IdleBreath",
        "TeamPrepare",
        "ServeBall",
        "WaitReturn",
        "RecevieBall",
        "SpikeBall",
        "DigBall",
        "WaitPassBall",
        "AssistReceiveBall",
        "SetUpBall",
        "BlockBall",
        "WaitOperation",
        };
        if (stateIndex < 0 || stateIndex >= stateStrs.Length)
        {
            return "InvalidState:" + stateIndex;
        }
        return stateStrs[stateIndex];
    }


    private readonly Player player;  //原来SituationMachine/Controller引用的数据源（目标是被状态机操纵的，数据提供方，而不是带着SituationMachine的main）,整个工作的核心意义。

    public PlayerStates(Player player)
        : base()
    {
        this.player = player;
    }
    public override void switchState(int stateIndex)
    {
        base.switchState(stateIndex);//由此可见，所有的状态切换都需要走该函数。
    }

    /// <summary>
    /// Implemented by states that can report whether they suit the next ball contact; a weight
    /// above zero selects them.
    /// </summary>
    public interface CandidateClickState
    {
        int getRecommendWeight();
    }

    public override void init()
    {
        IdleBreath idleBreath = new IdleBreath(this);
        TeamPrepare teamPrepare = new TeamPrepare(this);
        ServeBall serveBall = new ServeBall(this);
        ReceiveBall receiveBall = new ReceiveBall(this);
        SpikeBall spikeBall = new SpikeBall(this);
        DigBall digBall = new DigBall(this);
        WaitPassBall waitPassBall = new WaitPassBall(this);
        WaitBallReturn waitBallReturn = new WaitBallReturn(this);
        AssistReceiveBall assistReceiveBall = new AssistReceiveBall(this);
        SetUpBall setUpBall = new SetUpBall(this);
        BlockBall blockBall = new BlockBall(this);

        // WaitOperation gets the same ReceiveBall and SpikeBall objects that are registered in the
        // table below.
        WaitOperation waitOperation = new WaitOperation(this, receiveBall, spikeBall);

        // Array position is the state index: position 3 is WaitBallReturn for WaitReturn and 4 is
        // ReceiveBall for RecevieBall, so reordering would make switchState enter the wrong
        // states.
        PlayerState[] states = {
            idleBreath,
            teamPrepare,
            serveBall,
            waitBallReturn,
            receiveBall,
            spikeBall,
            digBall,
            waitPassBall,
            assistReceiveBall,
            setUpBall,
            blockBall,
            waitOperation};

        init(states, IdleBreathInt);
    }

    public override void clearAllState()
    {
        base.clearAllState();
    }

    public void preMatchHandleEvent(MatchEvent e)
    {
        Match.MatchState matchState = getPlayer().getMatch().getMatchState();
        // Events outside the playing phase are dropped before any state sees them.
        if (matchState != Match.MatchState.IsPlaying)
        {
            //根本没开始直接return
            return;
        }
        PlayerState playerState = this.getCurrentState() as PlayerState;
        if (playerState != null)
        {
            playerState.preMatchHandleEvent(e);
        }
    }

    public PlayerState getPlayerState(int stateIndex)
    {
        // Null when the state at that index is not a PlayerState.
        return getState(stateIndex) as PlayerState;
    }

    public Player getPlayer()
    {
        return player;
    }

    public int getNextClickState()
    {
        // Checks spike, then receive, then dig, falling back to receive.
        return getNextClickState(new int[] { SpikeBall, RecevieBall, DigBall }, RecevieBall);
    }

    public int getNextClickState(int[] candidateStateIndexes, int defaultIndex)
    {
        // The first candidate in array order with a positive weight wins. States not implementing
        // CandidateClickState are skipped, and an empty array returns defaultIndex. E.g. spike
        // weight 0 and receive weight 100 give RecevieBall (4) without asking dig.
        for (int i = 0; i < candidateStateIndexes.Length; i++)
        {
            int index = candidateStateIndexes[i];
            AbstractState state = getState(index);
            if (state is CandidateClickState)
            {
                CandidateClickState clickState = state as CandidateClickState;
                int recommendWeight = clickState.getRecommendWeight();
                if (recommendWeight > 0)
                {
                    return index;
                }
            }
        }
        return defaultIndex;
    }
}
