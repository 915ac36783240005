/*
 * Clears the panel's text on begin and ends on its first update. It is loggable and contributes a
 * single newline to the log.
 */
using UnityEngine;

// TextClear

public class TextClearGSC : GameScriptCommand 
{
	public TextClearGSC()
	{
	}
		
	protected override void Begin() 
	{
		InGamePanel.Instance.ClearText();
	}
	
	public override string AddToLog()
	{
		return "\n";
	}
	
	protected override bool IsLoggable()
    {
        return true;
    }
	
	protected override bool DoUpdate(float DT)
	{
		return false;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(TextClearGSC);
	}
}
