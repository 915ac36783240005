/*
 * Data component pairing a named UI Image with its filename, RectTransform, canvas layer and
 * status flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageItem : MonoBehaviour
{
    public string Name;
    public string ActualFilename;
    public RectTransform RT;
    public Image MyImage;
    public CanvasLayer Layer;
    public bool ShowOnSaves;
    public bool Destroyed;
}
