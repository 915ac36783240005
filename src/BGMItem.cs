/*
 * Data holder for one background track's object, source and loop settings.
 */
using UnityEngine;

public class BGMItem : MonoBehaviour 
{
	public string Name;
	public string ActualFilename;
	public AudioSource Source;
	public string NumTimes;
	public int NumLoops;
}
