/*
 * Sets the panel's text size to the script's integer, such as 45, as it begins, and ends on its
 * first update.
 */
using UnityEngine;

// TextSize,45

public class TextSizeGSC : GameScriptCommand 
{
	public int TextSize;
	
	public TextSizeGSC(int S)
	{
		TextSize = S;
	}
		
	protected override void Begin() 
	{
		InGamePanel.Instance.SetTextSize(TextSize);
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
		return typeof(TextSizeGSC);
	}
}
