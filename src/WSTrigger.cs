/// <summary>
/// Per-state trigger of a WSStateMachine: OnFrameMove runs each frame while its state is current
/// and may ask the machine for another state.
/// </summary>
public class WSTrigger
{
	private WSStateMachine mStateMachine;
	protected string mKey;		// the state key this trigger was made for

	public WSTrigger(WSStateMachine sm, string key)
	{
		mStateMachine = sm;
		mKey = key;
	}

	public virtual void OnFrameMove()
	{
	}

	protected void ChangeState(string key)
	{
		mStateMachine.ChangeState(key);
	}
}
