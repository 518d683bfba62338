/// <summary>
///  설명        :       Implementation of Base State.
/// </summary>
public class WSState
{
    /// <summary>
    ///  상태가 블록에 처음 들어 올 때 실행되는 함수.
    /// </summary>
    public virtual void OnBeginState()
    {

    }

    /// <summary>
    ///  상태가 블록에 위치 할 때 계속 실행되는 함수.
    /// </summary>
    public virtual void OnFrameMove()
    {

    }

    /// <summary>
    ///  상태가 블록을 빠져 나갈 때 실행되는 함수.
    /// </summary>
    public virtual void OnEndState()
    {

    }

}
