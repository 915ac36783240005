/*
 * Appends dialogue to the text already on the panel, either instantly in skip mode or through a
 * typing tween whose callback marks it done. DoUpdate then decides, by mode (skip, auto or manual
 * tapping), when the script may move on. Its log entry is the processed dialogue with no leading
 * newline.
 */
using UnityEngine;
using DG.Tweening;

// TextConnect,Dialogue >

public class TextConnectGSC : GameScriptCommand 
{
	public string Dialogue;
	protected bool bDone;
	protected Tweener TweenController;
	/// <summary>
	/// Set when the tween is forced to its end. It is needed because Complete(false) skips the
	/// callback, so bDone stays false.
	/// </summary>
	protected bool SkippedTween;
	
	public bool bDoneWaitInAutoMode = false;
	
	public TextConnectGSC(string D)
	{
		Dialogue = D;
	}
	
	protected override bool IsLoggable()
    {
        return true;
    }
	
	public override string AddToLog()
	{
		return ProcessVariableNamesInString(Dialogue);
	}
	
	public override bool IsInterruptable()
	{
		return false;
	}
	
	public override void Interrupt()
	{
		base.Interrupt();
		
		TweenController.Complete(false);		
		SkippedTween = true;
	}
		
	protected override void Begin() 
	{
		bDone = false;
		SkippedTween = false;
		
		if(GameScriptManager.Instance.SkipMode)
		{
			InGamePanel.Instance.AddTextInstant(ProcessVariableNamesInString(Dialogue));
		}
		else
		{
			TweenController = InGamePanel.Instance.AddText(ProcessVariableNamesInString(Dialogue), Completed);
		}		
	}
	
	void Completed()
	{
		bDone = true;
	}
	
	protected override bool DoUpdate(float DT)
	{
		if(GameScriptManager.Instance.SkipMode)
		{
			// Skip mode holds each line for 0.25 s of execution time.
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
				if(bDoneWaitInAutoMode == false && AudioManager.Instance.AnyVoicesPlaying() == false)
				{
					// Lines under ten characters, counted before variable substitution, end at
					// once without the auto delay.
					if(Dialogue.Length < 10)
					{
						return false;
					}
					
					// ExecutionTime counts from Begin, so typing time is part of the delay. With a
					// 3 s delay and 2 s of typing, the line waits about 1 s more.
					bool bWaitMore = ExecutionTime < GameScriptManager.Instance.AutoDelayTime();
					if(bWaitMore == false)
					{
						Debug.Log("Done::TextConnectGSC");
					}
					return bWaitMore;
				}
				else if(bDoneWaitInAutoMode == true)
				{
					return false;
				}
				else
				{
					// While voices are still playing, the line stays up.
					return true;
				}
			}
		}
		
		if(ExecutionTime > 0.25f)
		{
			if(SkippedTween == true)
			{
				return false;
			}
			
			// A tap after the first 0.25 s finishes the typing. The next update then ends the
			// command through SkippedTween.
			if(TouchInputManager.Instance.Tap == true)
			{
				TweenController.Complete(false);
				SkippedTween = true;
				return true;
			}
	
			// Otherwise the command ends as soon as the tween's callback has fired.
			return (bDone == false);
		}
		
		return true;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(TextConnectGSC);
	}
}
