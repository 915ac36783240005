/*
 * Scales a named image by a per-axis multiplier over a duration given in milliseconds. It keeps
 * the script waiting until the tween's completion callback fires or a timeout passes. Script
 * variables in the image name are replaced before CanvasManager looks it up.
 */
using UnityEngine;
using DG.Tweening;

// Size,20x20,2000

public class SizeGSC : GameScriptCommand 
{
	public string ImageName;
	public Vector2 Multiplier;
	public int Duration;
	
	protected Tweener TweenController;
	protected bool bCompleted;
	
	public SizeGSC(string Name, float Xx, float Yx, int D)
	{
		ImageName = Name;
		Multiplier = new Vector2(Xx,Yx);
		Duration = D;
	}
		
	protected override void Begin() 
	{
		bCompleted = false;
		string ProcessedImageName = ProcessVariableNamesInString(ImageName);
		bool bFoundImage;
		// Duration is converted from milliseconds to seconds, so 2000 becomes 2.0. Complete is
		// passed as the callback that ends the wait.
		TweenController = CanvasManager.Instance.Size(ProcessedImageName, Multiplier, Duration/1000.0f, Complete, out bFoundImage);
		
		// The error is logged only when the image was not found and no tweener came back.
		if(bFoundImage == false && TweenController == null)
		{
			UnityEngine.Debug.LogError("Did not find it::"+ProcessedImageName);
		}
	}
	
	protected override bool DoUpdate(float DT)
	{
		//extra leeway for the tweener to end naturally
		if(ExecutionTime > (Duration/1000.0f)+1.0f)
		{
			// Past the timeout, for example 3.0 s for a 2000 ms duration, the tween is forced to
			// its end without callbacks, so Complete is called directly.
			if(TweenController != null)
			    TweenController.Complete(false);
			Complete();
		}
		
		return bCompleted == false;
	}
	
	protected void Complete()
	{
		bCompleted = true;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(SizeGSC);
	}
}
