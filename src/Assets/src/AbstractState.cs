/// <summary>
/// Base class for states owned by a StateManager. enterState records the entry time from Time.time
/// and marks the state entered, and exitState clears the mark. getStatusDuration returns seconds
/// since entry, or -1 while not entered. Subclasses that override enterState or exitState must call
/// the base version for these to stay correct.
/// </summary>
public class AbstractState
{
    protected readonly StateManager stateM;

    public AbstractState(StateManager stateM)
    {
        this.stateM = stateM;
    }

    private float enterTimeStamp;

    public float getEnterTimeStamp()
    {
        return enterTimeStamp;
    }

    virtual public void enterState()
    {
        enterTimeStamp = UnityEngine.Time.time;
        stateEntered = true;
    }

    public float getStatusDuration()
    {
        if (isStateEntered())
        {
            return UnityEngine.Time.time - getEnterTimeStamp();
        }
        return -1;
    }

    private bool stateEntered = false;

    public bool isStateEntered()
    {
        return stateEntered;
    }

    virtual public void exitState()
    {
        stateEntered = false;
    }

    public StateManager getStateManager()
    {
        return stateM;
    }

    protected virtual bool enableLog()
    {
        return false;
    }
}
