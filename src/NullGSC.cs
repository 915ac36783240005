/*
 * Does nothing and finishes at once. It answers false to MakeAllCGsVisible instead of the base
 * true.
 */
using UnityEngine;

public class NullGSC : GameScriptCommand
{
	public NullGSC()
	{
	}

	override protected void Begin()
	{
	}

	override protected void Finish()
	{
	}

	override protected bool DoUpdate( float DT )
	{
		return false;
	}

	override protected System.Type GetCommandType()
	{
		return typeof( NullGSC );
	}

    public override bool MakeAllCGsVisible()
    {
        return false;
    }
}
