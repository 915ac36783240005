/*
 * Saved variable watch: the variable name and the script and bookmark it targets.
 */
using UnityEngine;

public class SnapshotVariableTrigger {
	public string		VariableName;
	public string		ScriptName;
	public string		BookmarkName;

	public SnapshotVariableTrigger(string VN, string SN, string BN) {
		VariableName = VN;
		ScriptName = SN;
		BookmarkName = BN;
	}
}
