/*
 * Shakes a named item, checking canvas items first and background layers second. It waits for the
 * tween's completion callback or a timeout one second past Duration milliseconds.
 */
using UnityEngine;
using DG.Tweening;

public class ShakeGSC : GameScriptCommand
{
    public string Name;
	public int XAmount;
	public int YAmount;
	public int Duration;
	public int Speed;
    protected Tweener TweenController;
    protected bool bDone;

	public ShakeGSC( string N, int X, int Y, int Dur, int Spd )
	{
        Name = N;
		XAmount = X;
		YAmount = Y;
		Duration = Dur;
		Speed = Spd;
	}

	override protected void Begin()
    {
        bDone = false;

        string NamePP = ProcessVariableNamesInString(Name);

        // Amounts are multiplied by 6 and speed by 0.25 with truncation. For example, X 2 and
        // Speed 10 pass 12 and 2, since 2.5 is cut to 2.
        TweenController = CanvasManager.Instance.Shake(NamePP, XAmount * 6, YAmount * 6, Duration, (int)(0.25f * Speed), OnComplete);
        if (TweenController == null)
        {
            // try the main background layers:
            TweenController = ImageManager.Instance.Shake(NamePP, XAmount * 6, YAmount * 6, Duration, (int)(0.25f * Speed), OnComplete);
        }
	}

	override protected bool DoUpdate( float DT )
    {
        // hard-stop at duration if not complete OnComplete
        if (ExecutionTime > ((Duration / 1000f) + 1f))
        {
            // If neither manager returned a tween, only this timeout ends the command. For
            // example, with Duration 1000 it ends after 2 seconds.
            if (TweenController != null)
            {
                TweenController.Complete();
            }
            OnComplete();
        }
        
        return !bDone;
    }

    void OnComplete()
    {
        bDone = true;
    }

	override protected void Finish()
	{
	}

	override protected System.Type GetCommandType()
	{
		return typeof( ShakeGSC );
	}
}
