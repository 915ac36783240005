/*
 * Saved string variable: name, value, global flag and attached VariableTrigger.
 */
using UnityEngine;

public class SnapshotVariableString {
	public string		Name;
	public string		CurrentValue;
	public bool			bGlobal;
	public VariableTrigger		Trigger;

	public SnapshotVariableString(string N, string V, bool bG, VariableTrigger T) {
		Name = N;
		CurrentValue = V;
		bGlobal = bG;
		Trigger = T;
	}
}
