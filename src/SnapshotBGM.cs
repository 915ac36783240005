using UnityEngine;

/// <summary>
/// Saved state of one background track; NumLoops is kept as text.
/// </summary>
public class SnapshotBGM {
	public string Name;				// what was given to this SFX when it was created
	public string Filename;			// url to find audio
	public string NumLoops;		
	public float PlayTime;			// Currently Playing time stamp (probably unNecessary)
}
