/*
 * Holds three name-keyed maps of global variables, ordinary variables and triggers waiting for a
 * variable. The copy constructor makes new dictionaries, but they share the same Variable and
 * VariableTrigger objects.
 */
using System.Collections.Generic;

public class VariableState
{
	public Dictionary<string, Variable> GlobalVariableMap;
	public Dictionary<string, Variable> VariableMap;
	public Dictionary<string, VariableTrigger> VariableTriggerMap;

	public VariableState()
	{
		GlobalVariableMap = new Dictionary<string, Variable>();
		VariableMap = new Dictionary<string, Variable>();
		VariableTriggerMap = new Dictionary<string, VariableTrigger>();
	}

	public VariableState(VariableState VS)
	{
		GlobalVariableMap = new Dictionary<string, Variable>(VS.GlobalVariableMap);
		VariableMap = new Dictionary<string, Variable>(VS.VariableMap);
		VariableTriggerMap = new Dictionary<string, VariableTrigger>(VS.VariableTriggerMap);
	}
}
