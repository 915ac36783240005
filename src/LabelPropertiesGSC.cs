using UnityEngine;

/// <summary>
/// Sets font size, boldness and font on a label, named as LabelGSC names it: variables expanded.
/// </summary>
public class LabelPropertiesGSC : GameScriptCommand
{
	public string LabelName;

	public int Size;
	public bool Bold;
	public string FontName;

	public LabelPropertiesGSC( string N, int S, bool B, string F )
	{
		LabelName = N;
		Size = S;
		Bold = B;
		FontName = F;
	}

	override protected void Begin()
	{
        CanvasManager.Instance.SetLabelProperties(ProcessVariableNamesInString(LabelName), Size, Bold, FontName);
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
		return typeof( LabelPropertiesGSC );
	}
}
