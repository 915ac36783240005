/*
 * Hides the backlog in Begin and ends in the same update, because DoUpdate returns false.
 */
using UnityEngine;

public class HideBacklogGSC : GameScriptCommand
{
	public HideBacklogGSC()
	{
	}

	override protected void Begin()
	{
        CanvasManager.Instance.HideBacklog();
	}

	override protected bool DoUpdate( float DT )
	{
		return false;
	}

   /// <summary>
   /// Overrides the base default of true.
   /// </summary>
   public override bool MakeAllCGsVisible()
    {
        return false;
    }

    override protected System.Type GetCommandType()
    {
        return typeof(HideBacklogGSC);
    }

	override protected void Finish()
	{
	}
}
