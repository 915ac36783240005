/*
 * Saved integer variable: name, value, global flag and attached VariableTrigger.
 */
using UnityEngine;

public class SnapshotVariableInt {
	public string	Name;
	public int		CurrentValue;
	public bool		bGlobal;
	public VariableTrigger Trigger;

	public SnapshotVariableInt(string N, int V, bool bG, VariableTrigger T) {
		Name = N;
		CurrentValue = V;
		bGlobal = bG;
		Trigger = T;
	}
}
