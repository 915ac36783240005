/*
 * Passes control to another script file in Finish, starting at the bookmark if one is given. Begin
 * does nothing, and DoUpdate returns false.
 */
using UnityEngine;

public class ScriptGSC : GameScriptCommand
{
	public string Filename;
	public string Bookmark; // optional

	public ScriptGSC( string File, string BM )
	{
		Filename = File;
		Bookmark = BM;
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
		GameScriptManager.Instance.Script( Filename, Bookmark );
	}

	override protected System.Type GetCommandType()
	{
		return typeof( ScriptGSC );
	}
}
