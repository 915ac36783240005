/*
 * Plain data for one saved text label: caption, colour, layer, placement, font, size and bold.
 */
using UnityEngine;

public class SnapshotLabel {
	public string 		Name;
	public string 		Caption;
	public Color 		TextColor;
	public int			Layer;
	public Vector3 		LocalAnchorPosition;
	public Vector3 		Size;
	public Vector3 		LocalScale;
	public string		FontName;
	public int			FontSize;
	public bool			Bold;
}
