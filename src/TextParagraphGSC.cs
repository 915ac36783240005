/*
 * Holds the paragraph setting string parsed from a TextParagraph script line and ends on its first
 * update.
 */
using UnityEngine;
using DG.Tweening;

//TextParagraph,"""

public class TextParagraphGSC : GameScriptCommand 
{
	public string ParagraphSetting;
	
	public TextParagraphGSC(string PS)
	{
		ParagraphSetting = PS;
	}
		
	protected override void Begin() 
	{
		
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
		return typeof(TextParagraphGSC);
	}
}
