using System.Collections.Generic;

/// <summary>
///  설명        :       상태 관리를 위해 유한상태기계 구현.
/// </summary>
public class WSStateMachine
{

    private Dictionary<string, WSState> mStates = new Dictionary<string, WSState>();
    private Dictionary<string, WSTrigger> mTriggers = new Dictionary<string, WSTrigger>();

    private string mCurrKey = string.Empty;
    private WSState mCurrState;
    private WSState mNextState;

    private WSTrigger mCurrTrigger;
    private WSTrigger mNextTrigger;

    public WSState CurrState    { get { return mCurrState; } }
    public string  CurrKey      { get { return mCurrKey; } }

    /// <summary>
    ///  상태 블록에 implement 해준 상태의 FrameMove를 정의해주는 함수.
    /// </summary>
    public void FrameMove()
    {
        // A change takes two frames: the first ends the old state, the second begins the new one.
        // No state runs OnFrameMove on either frame.
        if (mNextState == null)
        {
            if (mCurrState != null)
                mCurrState.OnFrameMove();

            if (mCurrTrigger != null)
                mCurrTrigger.OnFrameMove();
        }

        else
        {
            if (mCurrState != null)
            {
                mCurrState.OnEndState();
                mCurrState = null;
                mCurrTrigger = null;
            }

            else
            {
                // Runs only when no current state is set, so a pending change still starts after
                // the old state has been cleared.
                mCurrState = mNextState;
                mCurrState.OnBeginState();
                mNextState = null;
                // The trigger swaps in with the state; a key without a trigger begins with none.
                mCurrTrigger = mNextTrigger;
                mNextTrigger = null;
            }
        }
    }

    /// <summary>
    ///  State Machine의 상태 초기화.
    /// </summary>
    public void InitializeState(WSState state, WSTrigger trigger = null)
    {
        // Begins the state right away, unlike ChangeState, which defers through FrameMove.
        mCurrState      =  state;
        if ( mCurrState != null )
            mCurrState.OnBeginState();
        mCurrTrigger    =  trigger;
        mNextState      =  null;
        mNextTrigger    =  null;
    }

    /// <summary>
    ///  해당 State클래스의 전체 리스트 제거.
    /// </summary>
    public void FinalizeState()
    {
        // Only the lookup tables are cleared; the current and pending state and trigger stay as
        // they are.
        mStates.Clear();
        mTriggers.Clear();
    }

    /// <summary>
    ///  Add New State.
    /// </summary>
    public void AddState(string key, WSState state, WSTrigger trigger = null)
    {
        // Dictionary.Add throws on a duplicate key, so each key can be registered only once.
        mStates.Add(key, state);
        if (trigger != null)
            mTriggers.Add(key, trigger);
    }

    /// <summary>
    ///  Remove A State.
    /// </summary>
    public void DelState(string key)
    {
        mStates.Remove(key);
        mTriggers.Remove(key);
    }

    /// <summary>
    ///  현재 상태에서 next 상태로 변경함.
    /// </summary>
    public virtual void ChangeState(string key)
    {
        // An unknown key is ignored for the state, yet its trigger can still be queued if one
        // exists under that key.
        if (mStates.ContainsKey(key))
        {
            mNextState  =   mStates[key];
            mCurrKey    =   key;
            mNextTrigger =  null;
        }

        if (mTriggers.ContainsKey(key))
        {
            mNextTrigger = mTriggers[key];
        }
    }


    /// <summary>
    ///  찾는 상태가 있을 경우 해당 리턴.
    /// </summary>
    public WSState GetState(string key)
    {
        if (mStates.ContainsKey(key))
        {
            return mStates[key];
        }
        return null;
    }

    public WSTrigger GetTrigger(string key)
    {
        if (mTriggers.ContainsKey(key))
        {
            return mTriggers[key];
        }
        return null;
    }
}
