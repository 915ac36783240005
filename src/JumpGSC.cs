/*
 * Jumps to a bookmark in Finish. Given both arguments, it jumps to that bookmark in the named
 * script. Given one, it jumps to a bookmark in the current script.
 */
using UnityEngine;

public class JumpGSC : GameScriptCommand
{
	public string ScriptName;
	public string BookmarkName;

	public JumpGSC( string S, string B )
	{
		ScriptName = S; // if empty then its a local jump
		BookmarkName = B;

		// A lone argument is taken as a bookmark. For example, ("intro", "") becomes ScriptName ""
		// and BookmarkName "intro".
		if ( BookmarkName == string.Empty )
		{
			BookmarkName = ScriptName;
			ScriptName = string.Empty;
		}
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
		if ( ScriptName != string.Empty )
		{
			GameScriptManager.Instance.Jump( ScriptName, BookmarkName );
		}
		else
		{
			GameScriptManager.Instance.Jump( BookmarkName );
		}
	}

	override protected System.Type GetCommandType()
	{
		return typeof( JumpGSC );
	}
}
