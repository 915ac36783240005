/*
 * Saved state of one CG image: file, colour, layer, placement, sibling order, and whether it shows
 * on saves.
 */
using UnityEngine;

public class SnapshotCG : SnapshotBase {
	public string 		Name;
	public string 		Filename;
	public Color		ImageColor;
	public int			Layer;
	public Vector3 		LocalAnchorPosition;
	public Vector3 		Size;
	public Vector3 		LocalScale;
	public bool			ShowOnSaves;
	public int			SiblingIndex;

}
