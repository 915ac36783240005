/*
 * Replaces the panel's text with one line of dialogue, shown instantly in skip mode or typed out
 * by a tween otherwise. It holds the script until the line may advance, following the same skip,
 * auto and tap rules as TextConnectGSC, except that short lines get no early exit in auto mode.
 * Each logged line is prefixed with a newline.
 */
using UnityEngine;
using DG.Tweening;

// Text,Dialogue

public class TextGSC : GameScriptCommand 
{
	public string Dialogue;
	protected bool bDone;
	protected Tweener TweenController;
	protected bool SkippedTween;
	
	/// <summary>
	/// When set, auto mode ends the command as soon as typing is done, without waiting for voices
	/// or the auto delay.
	/// </summary>
	public bool bDoneWaitInAutoMode = false;
	
	public TextGSC(string D)
	{
		Dialogue = D;
	}
	
	public override bool IsInterruptable()
	{
		return false;
	}

	public override void DebugMe()
	{
		Debug.Log("TextGSC::"+Dialogue);
	}
	
	public override void Interrupt()
	{
		base.Interrupt();
		
		// Complete(false) skips the Completed callback, so SkippedTween is what lets DoUpdate end
		// the command afterwards.
		TweenController.Complete(false);		
		SkippedTween = true;
	}
		
	protected override void Begin() 
	{
		bDone = false;
		SkippedTween = false;
		
		string ProcessedDialogue = ProcessVariableNamesInString(Dialogue);
		if(GameScriptManager.Instance.SkipMode)
		{
			InGamePanel.Instance.SetTextInstant(ProcessedDialogue);
		}
		else
		{
			TweenController = InGamePanel.Instance.SetText(ProcessedDialogue, Completed);
		}		
	}
	
	protected override bool IsLoggable()
    {
        return true;
    }
	
	public override string AddToLog()
	{
		string ProcessedDialogue = ProcessVariableNamesInString(Dialogue);
		return "\n"+ProcessedDialogue;
	}
	
	void Completed()
	{
		bDone = true;
	}
	
	protected override bool DoUpdate(float DT)
	{
		if(GameScriptManager.Instance.SkipMode)
		{
			return ExecutionTime < 0.25f;
		}
		
		if(GameScriptManager.Instance.AutoMode)
		{
			if(bDone == false)
			{
				return true;
			}
			else
			{
				// Auto mode waits for typing, then for all voices to stop, then until execution
				// time since Begin reaches the auto delay.
				if(bDoneWaitInAutoMode == false && AudioManager.Instance.AnyVoicesPlaying() == false)
				{
					bool bWaitMore = ExecutionTime < GameScriptManager.Instance.AutoDelayTime();
					if(bWaitMore == false)
					{
						Debug.Log("Done::TextGSC");
					}
					return bWaitMore;
				}
				else if(bDoneWaitInAutoMode == true)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		
		// For the first 0.25 s the command keeps running whatever the input.
		if(ExecutionTime > 0.25f)
		{
			if(SkippedTween == true)
			{
				return false;
			}
			
			if(TouchInputManager.Instance.Tap == true)
			{
				TweenController.Complete(false);
				SkippedTween = true;
				return true;
			}
		
			return (bDone == false);
		}
		
		return true;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(TextGSC);
	}
}
