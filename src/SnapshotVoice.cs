using UnityEngine;

/// <summary>
/// Saved state of the single voice line, which has no loop count.
/// </summary>
public class SnapshotVoice {
	public string Name;				// what was given to this SFX when it was created
	public string Filename;			// url to find audio
	public float PlayTime;			// Currently Playing time stamp (probably unNecessary)
}
