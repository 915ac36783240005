/*
 * Keeps the Ignore flag it is built with as a public field. Begin and Finish have empty bodies,
 * and DoUpdate returns false at once.
 */
using UnityEngine;

public class IgnoreCameraGSC : GameScriptCommand
{
	public bool Ignore;

	public IgnoreCameraGSC( bool I )
	{
		Ignore = I;
	}

	override protected void Begin()
	{
	}

	override protected bool DoUpdate( float DT )
	{
		return false;
	}

	override protected void Finish()
	{
	}

	override protected System.Type GetCommandType()
	{
		return typeof( IgnoreCameraGSC );
	}
}
