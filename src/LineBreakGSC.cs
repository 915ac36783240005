/*
 * Adds a line break to the in-game text panel. Being loggable, it goes into the backlog when it
 * finishes, and AddToLog supplies a newline.
 */
using UnityEngine;

public class LineBreakGSC : GameScriptCommand
{
	public LineBreakGSC()
	{
	}

	override protected void Begin()
	{
		InGamePanel.Instance.AddLineBreak();
	}

	override protected bool DoUpdate( float DT )
	{
		return false;
	}

	override protected bool IsLoggable()
	{
		return true;
	}

	public override string AddToLog()
	{
		return "\n";
	}

	override protected void Finish()
	{
	}

	override protected System.Type GetCommandType()
	{
		return typeof( LineBreakGSC );
	}
}
