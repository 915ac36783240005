using UnityEngine;

//TriggerVariable,VariableName,ScriptName,BookmarkName

//triggers a jump if the variable is changed in the future
public class TriggerVariableGSC : GameScriptCommand 
{
	public string VariableName;
	public string ScriptName;
	public string BookmarkName;
	
	public TriggerVariableGSC(string VName, string SName, string BName)
	{
		// Variables are kept by their bare name, so a $ global's trigger is too.
		VariableName = VName.StartsWith("$") ? VName.Substring(1) : VName;
		ScriptName = SName;
		BookmarkName = BName;
	}
		
	/// <summary>
	/// Registers a jump to the script and bookmark that fires when the variable later changes; the
	/// command itself finishes immediately.
	/// </summary>
	protected override void Begin() 
	{
		VariableManager.Instance.SetTrigger(VariableName, ScriptName, BookmarkName);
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
		return typeof(TriggerVariableGSC);
	}
}
