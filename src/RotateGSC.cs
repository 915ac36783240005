/*
 * Rotates a named canvas item to a target angle over a duration given in milliseconds. It waits
 * for the tween's completion callback, with a timeout one second past the duration as a backstop.
 */
using UnityEngine;
using DG.Tweening;

public class RotateGSC : GameScriptCommand
{
	public string ImageName;
	public int  TargetAngle;
	public int Duration;
    protected Tweener TweenController;
    protected bool bComplete;

    /**
     * Rotate the given CG
     * 
     * @param 0 - CG to rotate
     * @param 1 - angle of rotation (0-359)
     * @param 2 - duration in ms
     * */
	public RotateGSC (string Name, int Angle, int Dur)
	{
		ImageName = Name;
		TargetAngle = Angle;
        Duration = Dur;
	}

	override protected void Begin()
    {
        bComplete = false;
        bool bIsImage = false;
        // ImageName is passed without {{...}} expansion. When no item is found only an error is
        // logged, and the timeout in DoUpdate then ends the command.
        TweenController = CanvasManager.Instance.Rotate(ImageName, TargetAngle, Duration, OnComplete, out bIsImage );
        if ( bIsImage  == false)
        {
            Debug.LogError("Could not find asset to rotate::" + ImageName);
        }
    }

    protected void OnComplete()
    {
        bComplete = true;
    }

	override protected bool DoUpdate( float DT )
    {
        // hard-stop at duration if not complete OnComplete
        if (ExecutionTime > ( (Duration / 1000f) + 1f))
        {
            if (TweenController != null)
            {
                TweenController.Complete();
            }
            OnComplete();
        }
        
        return !bComplete;
    }

	override protected void Finish()
	{
	}

	override protected System.Type GetCommandType()
	{
		return typeof(RotateGSC);
    }
}
