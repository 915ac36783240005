/*
 * Tweens a named canvas item to a target position and holds the script until the tween's
 * completion callback fires, with a timeout as a backstop.
 */
using UnityEngine;
using DG.Tweening;

public class MoveGSC : GameScriptCommand
{
	public string ImageName;
    public Vector2 Position;

	/// <summary>
	/// Begin divides the move distance by this value, so it acts as a rate. For example, a distance
	/// of 300 with Duration 150 gives RealDuration 2.
	/// </summary>
	public int Duration;
    protected float RealDuration;

    public int Acceleration;

    protected string ProcessedName;
    protected Tweener TweenController;
    protected bool bCompleted;

	public MoveGSC(string Name, int X, int Y, int D, int Acc)
	{
        Position = new Vector2(X, Y);

        Duration = D;
		ImageName = Name;
        Acceleration = Acc;
	}

    public override string GetCommandSummary()
    {
        return "Move::" + ImageName + "::" + Position.x + "," + Position.y + "::" + Duration + "::" + Acceleration;
    }

	override protected void Begin()
	{
        bCompleted = false;

        ProcessedName = ProcessVariableNamesInString(ImageName);
        bool bIsCG = false;
        float Distance = CanvasManager.Instance.CalculateMoveDistance( ProcessedName, Position );
        // A Duration of 0 is a float division by zero, which gives infinity (NaN for zero
        // distance) rather than throwing.
        RealDuration = Distance / Duration;

        TweenController = CanvasManager.Instance.Move(ProcessedName, Position, RealDuration, Acceleration, OnComplete, out bIsCG);
        // A missing item is reported only when it is not a CG. In that case the command is marked
        // complete at once so the script does not wait.
        if (bIsCG == false)
        {
            if (TweenController == null)
            {
                Debug.LogError("Cannot find CG (to move):" + ProcessedName);
                OnComplete();
            }
        }
    }

    protected void OnComplete()
    {
        bCompleted = true;
    }

    override protected bool DoUpdate( float DT )
	{
        // hard-stop at duration if not complete OnComplete
        if (ExecutionTime > (RealDuration + 1f))
        {
            TweenController.Complete();
            OnComplete();
        }

        // Returning true keeps the command running until OnComplete has fired.
        return !bCompleted;
	}

	override protected void Finish()
	{
	}

	override protected System.Type GetCommandType()
	{
		return typeof(MoveGSC);
	}
}
