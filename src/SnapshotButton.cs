/*
 * Plain data for one saved button: its images and sounds for each state, colour, layer, placement,
 * a type string with two parameter strings, and the bSystem flag.
 */
using UnityEngine;

public class SnapshotButton  {
	public string		Name;
	public string		ImageFilename;
	public string		RolloverImageFilename;
	public string  		ClickedImageFilename;
	public string		RolloverSoundFilename;
	public string		ClickedSoundFilename;
	public Color		ImageColor;
	public int			Layer;
	public Vector3 		LocalAnchorPosition;
	public Vector3 		Size;
	public Vector3 		LocalScale;
	public string		ButtonType;
	public string		Parameter1;
	public string		Parameter2;
	public bool			bSystem;

}
