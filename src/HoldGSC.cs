/*
 * Holds the script until the player taps, unless skip or auto mode is on. Because it is
 * interruptable, the base ProcessUpdates can end it early when the fire list has a pending key and
 * the manager is not threading.
 */
using UnityEngine;

public class HoldGSC : GameScriptCommand
{
	public HoldGSC()
	{
	}

	override protected void Begin()
	{
    }

    public override bool IsInterruptable()
    {
        return true;
    }

	override protected bool DoUpdate( float DT )
	{
        // Skip mode ends the hold at once, and auto mode holds only until ExecutionTime reaches
        // the auto delay.
        if (GameScriptManager.Instance.SkipMode == true)
        {
            return false;
        }

        if (GameScriptManager.Instance.AutoMode == true)
        {
            return ExecutionTime < GameScriptManager.Instance.AutoDelayTime();
        }

        bool bDone = false;

        // A tap is read only once ExecutionTime is above two frames' worth. With a steady DT of
        // 0.016 that first happens on the third update (0.048 > 0.032), so a tap during the first
        // two updates is ignored.
        if (ExecutionTime > DT * 2f)
        {
            bDone = TouchInputManager.Instance.Tap;
        }

        return !bDone;
	}

	override protected void Finish()
	{
	}

	override protected System.Type GetCommandType()
	{
		return typeof( HoldGSC );
	}
}
