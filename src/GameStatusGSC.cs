/*
 * Switches the game's presentation mode in Begin and finishes at once, since DoUpdate returns
 * false. "automode" turns auto on and skip off, "skipmode" does the reverse, and any other status
 * turns both off, so at most one of the two is on after it runs.
 */
using UnityEngine;

public class GameStatusGSC : GameScriptCommand
{
	public string Status;

    public GameStatusGSC(string S)
    {
        Status = S;
    }

    override protected void Begin()
    {
        if ( Status == "automode" )
        {
            // In each branch the mode being turned off is cleared before the other is set.
            GameScriptManager.Instance.SetSkipMode("F");
            GameScriptManager.Instance.SetAutoMode("T");
        }
        else if ( Status == "skipmode" )
        {
            GameScriptManager.Instance.SetAutoMode("F");
            GameScriptManager.Instance.SetSkipMode("T");
        }
        else
        {
            GameScriptManager.Instance.SetSkipMode("F");
            GameScriptManager.Instance.SetAutoMode("F");
        }
	}

	override protected bool DoUpdate( float DT )
	{
        return false;
	}

	override protected void Finish()
	{
	}

	override protected System.Type GetCommandType()
	{
		return typeof(GameStatusGSC);
	}
}
