/*
 * Holds the fade flag parsed from a TextFade script line and ends on its first update.
 */
using UnityEngine;

//TextFade,Fade

public class TextFadeGSC : GameScriptCommand 
{
	public bool Fade;
	
	public TextFadeGSC(bool F)
	{
		Fade = F;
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
		return typeof(TextFadeGSC);
	}
}
