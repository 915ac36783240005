using UnityEngine;

/// <summary>
/// One playing sound effect; NumLoops counts down and the item is removed when it runs out.
/// </summary>
public class SFXItem : MonoBehaviour {
	public string ActualFilename;
	public string Name;				// what was given to this SFX when it was created
	public AudioSource Source;		// the AudioSource object that plays it
	public string NumTimes;		 	// if null then loop
	public int NumLoops;			// counts down to remove when it's done
	public bool Destroyed;			// removed/deleted.. so don't add to removed list..
}
