/*
 * Saved event binding: an event type string and the script and bookmark it points to.
 */
using UnityEngine;

public class SnapshotEventTrigger  {
	public string		EventType;
	public string		ScriptName;
	public string		BookmarkName;

	public SnapshotEventTrigger(string ET, string SN, string BN) {
		EventType = ET;
		ScriptName = SN;
		BookmarkName = BN;
	}
}
