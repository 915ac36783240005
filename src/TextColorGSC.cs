/*
 * Sets the panel's text color from four bytes (red, green, blue and alpha, each 0 to 255), which
 * are passed to the panel unscaled. The command ends on its first update.
 */
using UnityEngine;

// TextColor, <000 000 000 000>

public class TextColorGSC : GameScriptCommand 
{
	public byte Red;
	public byte Green;
	public byte Blue;
	public byte Alpha;
	
	public TextColorGSC(byte R, byte G, byte B, byte A)
	{
		Red = R;
		Green = G;
		Blue = B;
		Alpha = A;
	}
		
	protected override void Begin() 
	{
		InGamePanel.Instance.SetTextColor(Red, Green, Blue, Alpha);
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
		return typeof(TextColorGSC);
	}
}
