/*
 * Sets the screen color from Red, Green and Blue in Begin, with the alpha argument fixed at 255,
 * and finishes in the same update.
 */
using UnityEngine;

public class ScreenColorGSC : GameScriptCommand
{
	public int Red;
	public int Green;
	public int Blue;
	public int Alpha;

	public ScreenColorGSC( int R, int G, int B, int A )
	{
		Red = R;
		Green = G;
		Blue = B;
		Alpha = A;
	}

	override protected void Begin()
	{
        CanvasManager.Instance.ScreenColor(Red, Green, Blue, 255);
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
		return typeof( ScreenColorGSC );
	}
}
