/*
 * Asks the in-game panel to hide the text box, passing the script's duration unchanged, and ends
 * on its first update.
 */
using UnityEngine;

// TextBoxHide , Duration

public class TextBoxHideGSC : GameScriptCommand 
{
	public float Duration;
	
	public TextBoxHideGSC(float D)
	{
		Duration = D;
	}
		
	protected override void Begin() 
	{
		InGamePanel.Instance.HideTextBox(Duration);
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
		return typeof(TextBoxHideGSC);
	}
}
