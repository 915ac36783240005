/*
 * Looks up the named font through TextFontManager and applies the result to the panel's text as it
 * begins, then ends on its first update.
 */
using UnityEngine;

// TextFont,Font,Bookman
public class TextFontGSC : GameScriptCommand 
{
	public string FontName;
	
	public TextFontGSC(string N)
	{
		FontName = N;
	}
		
	protected override void Begin() 
	{
		InGamePanel.Instance.SetTextFont(TextFontManager.Instance.GetFont(FontName));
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
		return typeof(TextFontGSC);
	}
}
