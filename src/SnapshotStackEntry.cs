using UnityEngine;

/// <summary>
/// One frame of the script call stack: the script and the command to resume from.
/// </summary>
public class SnapshotStackEntry  {
	public string		ScriptName;
	public int			CommandLineNumber;
	public bool			WasInterrupted;			// needed to determine whether to start up command after jump or not
}
