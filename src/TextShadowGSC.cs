/*
 * Passes an integer shadow setting from the script line to the panel as it begins, then ends on
 * its first update.
 */
using UnityEngine;

// TextShadow,"""

public class TextShadowGSC : GameScriptCommand 
{
	public int ShadowSetting;
	
	public TextShadowGSC(int SS)
	{
		ShadowSetting = SS;
	}
		
	protected override void Begin() 
	{
		InGamePanel.Instance.SetTextShadow(ShadowSetting);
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
		return typeof(TextShadowGSC);
	}
}
