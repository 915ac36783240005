/*
 * Sets the in-game panel's text area from the x, y, width and height in the script line, then ends
 * on its first update.
 */
using UnityEngine;

// <TextArea, 30, 30, 30, 30> 

public class TextAreaGSC : GameScriptCommand 
{
	public int XPos;
	public int YPos;
	public int Width;
	public int Height;
	
	public TextAreaGSC(int X, int Y, int W, int H)
	{
		XPos = X;
		YPos = Y;
		Width = W;
		Height = H;
	}
		
	protected override void Begin() 
	{
		InGamePanel.Instance.SetTextArea(XPos, YPos, Width, Height);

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
		return typeof(TextAreaGSC);
	}
}
