/*
 * Plain data for one saved background sprite: name, file, colour, sorting order, transform and
 * transition flag.
 */
using UnityEngine;

public class SnapshotBackground {
	public string 		Name;
	public string 		Filename;				
	public Color 		SpriteRendererColor;
	public int			SpriteRendererSortingOrder;
	public Vector3		LocalPosition;
	public Vector3		LocalScale ;
	public bool 		Transition;
}
