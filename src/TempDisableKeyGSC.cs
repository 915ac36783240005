/*
 * Temporarily disables input keys through KeyManager as it begins. The parameterless constructor
 * covers all keys and the integer one a single key code. The command ends on its first update.
 */
using UnityEngine;
using DG.Tweening;

// TempDisableKey, Esc

public class TempDisableKeyGSC : GameScriptCommand 
{
	private int Key;
	private bool bUseKey;
	
	public TempDisableKeyGSC()
	{
		bUseKey = false;
	}
	
	public TempDisableKeyGSC(int iK)
	{
		bUseKey = true;
		
		Key = iK;
	}
		
	protected override void Begin() 
	{
		if(bUseKey == false)
		{
			KeyManager.Instance.TemporarilyDisableKeys();
		}
		else
		{
			KeyManager.Instance.TemporarilyDisableKey(Key);
		}
	}
	
	protected override bool DoUpdate(float DT)
	{
		return false;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(TempDisableKeyGSC);
	}
}
