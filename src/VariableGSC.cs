/*
 * Sets a script variable to a string or an integer through VariableManager, naming it after
 * variable substitution and passing a global flag. A callback handed to VariableManager can report
 * a trigger with a script and bookmark. The command records that trigger and, when it finishes,
 * jumps there. It ends on its first update.
 */
using UnityEngine;

// Variable,VariableName,ValueString
// Variable,VariableName,ValueInt

public class VariableGSC : GameScriptCommand 
{
	/// <summary>
	/// Shape of the callback VariableManager uses to report a trigger's script and bookmark.
	/// </summary>
	public delegate void ReceiveTriggerDelegate(string ScriptName, string BookmarkName);
	
	public enum VariableType
	{
		VString,
		VInt
	}
	
	public string VariableName;
	/// <summary>
	/// Chosen by the constructor overload: the string one sets VString and the int one sets VInt,
	/// and only the matching value field is used.
	/// </summary>
	public VariableType MyType;
	
	
	public string Value_String;
	public int Value_Int;
	
	protected bool TriggerOccurred;
	protected string TriggerScriptName;
	protected string TriggerBookmark;
	
	protected bool bLocal;
	/// <summary>
	/// Passed to VariableManager as the last argument of SetString and SetInt.
	/// </summary>
	protected bool bGlobal;
	
	public VariableGSC(string VarName, string Val, bool bLoc, bool bGlob)
	{
		VariableName = VarName;
		Value_String = Val;
		MyType = VariableType.VString;
		
		bLocal = bLoc;
		bGlobal = bGlob;
	}
	public VariableGSC(string VarName, int Val, bool bLoc, bool bGlob)
	{
		VariableName = VarName;
		Value_Int = Val;
		MyType = VariableType.VInt;
		
		bLocal = bLoc;
		bGlobal = bGlob;
	}
		
	protected override void Begin() 
	{
		TriggerOccurred = false;
		// The name itself may contain variable references, which are replaced first.
		string ProcessedVariableName = ProcessVariableNamesInString(VariableName);
		
		switch(MyType)
		{
			case (VariableType.VString):
				if(bGlobal == true)
				{
					VariableManager.Instance.SetString(ProcessedVariableName, Value_String, new ReceiveTriggerDelegate(ReceiveTrigger), true);     
				}
				else
				{
					VariableManager.Instance.SetString(ProcessedVariableName, Value_String, new ReceiveTriggerDelegate(ReceiveTrigger), false);     
				}
				
				break;
			case (VariableType.VInt): 
				if(bGlobal == true)
				{
					VariableManager.Instance.SetInt(ProcessedVariableName, Value_Int, new ReceiveTriggerDelegate(ReceiveTrigger), true);     
				}
				else
				{
					VariableManager.Instance.SetInt(ProcessedVariableName, Value_Int, new ReceiveTriggerDelegate(ReceiveTrigger), false);     
				}
				break;
			default:
				Debug.Log("Unknown variable type:"+MyType);
				break;
		}
	}
	
	/// <summary>
	/// Only records the target; the jump waits for Finish.
	/// </summary>
	protected void ReceiveTrigger(string ScriptName, string BookmarkName)
	{
		TriggerOccurred = true;
		TriggerScriptName = ScriptName;
		TriggerBookmark = BookmarkName;
	}
	
	protected override bool DoUpdate(float DT)
	{
		return false;
	}
	
	protected override void Finish()
	{
		// The jump happens here, after the command's update, rather than inside the callback. With
		// no trigger, finishing does nothing.
		if(TriggerOccurred == true)
		{
			GameScriptManager.Instance.Jump(TriggerScriptName, TriggerBookmark);
		}
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(VariableGSC);
	}
}
