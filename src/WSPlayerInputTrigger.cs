/*
 * Chooses the up, down or idle animation state from the player's vertical drag speed. At or above
 * the threshold it goes to aniup, at or below its negative it goes to anidown, and otherwise it
 * returns to aniidle.
 */
using UnityEngine;

public class WSPlayerInputTrigger : WSTrigger
{
    private WSPlayerInput mPlayerInput;

    public WSPlayerInputTrigger(WSStateMachine sm, string key, WSPlayerInput playerInput)
        : base(sm, key)
    {
        mPlayerInput = playerInput;
    }

    public override void OnFrameMove()
    {
        if (mPlayerInput.mMeanSpeedY >= WSConstantsTable.sThresholdSpeed)
        {
            // Each change is made only from the listed keys, so a trigger with any other key never
            // changes state.
            if (mKey == "aniidle" || mKey == "anidown")
            {
                ChangeState("aniup");
            }
        }
        else if (mPlayerInput.mMeanSpeedY <= -WSConstantsTable.sThresholdSpeed)
        {
            if (mKey == "aniidle" || mKey == "aniup")
            {
                ChangeState("anidown");
            }
        }
        else
        {
            if (mKey == "aniup" || mKey == "anidown")
            {
                ChangeState("aniidle");
            }
        }
    }
}
