using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Layer is stored as given but applied to sortingOrder with its sign flipped.
/// </summary>
public class CanvasLayer : MonoBehaviour 
{
	public Canvas MyCanvas = null;
	protected int iLayer;

	/// <summary>
	/// Set the rendering layer.  Setting this to 1 means that the canvas will render in front
	/// of the 3D env.  Setting it to -1, for example, will place it behind the 3D env.
	/// </summary>
	public int Layer
	{
		get
		{
			return iLayer;
		}
		set
		{
			iLayer = value;
			// MyCanvas must be assigned before Layer is set, otherwise this throws.
			MyCanvas.sortingOrder = -iLayer;
		}
	}
}
