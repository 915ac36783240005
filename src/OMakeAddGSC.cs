/*
 * Keeps a name and a filename as public fields. Begin and Finish have empty bodies, and DoUpdate
 * returns false at once.
 */
using UnityEngine;

public class OMakeAddGSC : GameScriptCommand
{
	public string Name;
	public string Filename;

	public OMakeAddGSC( string N, string F )
	{
		Name = N;
		Filename = F;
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
		return typeof( OMakeAddGSC );
	}
}
