using UnityEngine;


// For the moment, we will assume voice overs will never be looped, and only one can be playing at a time

public class VoiceItem : MonoBehaviour {
	public string Name;				// what was given to this Voice when it was created
	public string PureFile;			// Just the filename of the wav file, no path or extension

	public AudioSource Source;		// the AudioSource object that plays it

}
