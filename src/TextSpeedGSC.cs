/*
 * Holds the integer speed setting parsed from a text speed script line and ends on its first
 * update.
 */
using UnityEngine;

//Text,Speed,2

public class TextSpeedGSC : GameScriptCommand 
{
	public int SpeedSetting;
	
	public TextSpeedGSC(int S)
	{
		SpeedSetting = S;
	}
		
	protected override void Begin() 
	{
		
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
		return typeof(TextSpeedGSC);
	}
}
