/*
 * Holds the bold flag parsed from a TextBold script line and ends on its first update.
 */
using UnityEngine;

// TextBold,Bold

public class TextBoldGSC : GameScriptCommand 
{
	public bool Bold;
	
	public TextBoldGSC(bool B)
	{
		Bold = B;
	}
		
	protected override void Begin() 
	{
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
		return typeof(TextBoldGSC);
	}
}
