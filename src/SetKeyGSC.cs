/*
 * Binds a key code to a script and bookmark in KeyManager during Begin, and finishes at once.
 */
using UnityEngine;

public class SetKeyGSC : GameScriptCommand
{
	public int Key;
	public string Script;
	public string Bookmark;

	public SetKeyGSC( int K, string SN, string BN )
	{
		Key = K;
		Script = SN;
		Bookmark = BN;
	}

	override protected void Begin()
	{
		string KeyScriptName = Script;
		// The literal "currentscript" is replaced by the name of the script this command belongs
		// to before the binding is stored.
		if ( Script == "currentscript" )
		{
			KeyScriptName = ScriptName;
		}

		KeyManager.Instance.SetKey( Key, KeyScriptName, Bookmark );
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
		return typeof( SetKeyGSC );
	}
}
