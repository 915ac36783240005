/*
 * Passes the script's integer spacing to the panel's text as it begins, then ends on its first
 * update.
 */
using UnityEngine;

// TextSpacing,1

public class TextSpacingGSC : GameScriptCommand 
{
	public int Spacing;
	
	public TextSpacingGSC(int Space)
	{
		Spacing = Space;
	}
		
	protected override void Begin() 
	{
		InGamePanel.Instance.SetTextSpacing(Spacing);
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
		return typeof(TextSpacingGSC);
	}
}
