/*
 * Re-enables keys that KeyManager has temporarily disabled. Built without arguments it restores
 * all of them; built with a key code it restores only that key. The work happens in Begin, and the
 * command ends at once.
 */
using UnityEngine;

public class RestoreTempDisabledKeyGSC : GameScriptCommand
{
    public int Key;
    public bool bUseKey;
    
    public RestoreTempDisabledKeyGSC()
    {
        bUseKey = false;
    }

    public RestoreTempDisabledKeyGSC(int iK)
    {
        bUseKey = true;
        Key = iK;
    }

	override protected void Begin()
	{
        if (bUseKey == false)
        {
            KeyManager.Instance.RestoreTemporarilyDisabledKeys();
        }
        else
        {
            KeyManager.Instance.RestoreTemporarilyDisabledKey(Key);
        }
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
		return typeof( RestoreTempDisabledKeyGSC );
	}
}
