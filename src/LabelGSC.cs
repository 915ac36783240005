/*
 * Adds or removes a named label on the canvas in Begin and finishes in the same update. {{...}}
 * placeholders in the name are expanded first.
 */
using UnityEngine;

public class LabelGSC : GameScriptCommand
{
	public string LabelName;

	public int XCoord;
	public int YCoord;

	public int Red;
	public int Green;
	public int Blue;
	public int Alpha;

	public string LabelCaption;

	public LabelGSC( string Name, int X, int Y, int R, int G, int B, int A, string Caption )
	{
		LabelName = Name;
		XCoord = X;
		YCoord = Y;
		Red = R;
		Green = G;
		Blue = B;
		Alpha = A;
		LabelCaption = Caption;
	}

	override protected void Begin()
	{
		// The position -999, -999 means remove the label. Any other position adds it with the
		// given color, alpha and caption.
		if ( XCoord == -999 && YCoord == -999 )
		{
            CanvasManager.Instance.RemoveLabel(ProcessVariableNamesInString(LabelName));
		}
		else
		{
            string NamePP = ProcessVariableNamesInString(LabelName);
            CanvasManager.Instance.AddLabel(NamePP, XCoord, YCoord, Red, Green, Blue, Alpha, LabelCaption, true);
		}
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
		return typeof( LabelGSC );
	}
}
