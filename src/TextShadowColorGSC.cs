/*
 * Sets the panel's text shadow color from four bytes given in the script line and ends on its
 * first update.
 */
using UnityEngine;

// TextShadow,"""

public class TextShadowColorGSC : GameScriptCommand 
{
	public Color ShadowColor;
		
	public TextShadowColorGSC(byte R, byte G, byte B, byte A)
	{
		// Each byte is scaled to the 0..1 range Color uses, so 255 becomes 1.0 and 128 about
		// 0.502.
		ShadowColor = new Color(R/255.0f, G/255.0f, B/255.0f, A/255.0f);
	}
		
	protected override void Begin() 
	{
		InGamePanel.Instance.SetTextShadowColor(ShadowColor);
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
		return typeof(TextShadowColorGSC);
	}
}
