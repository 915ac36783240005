/*
 * Per-object record of a background sprite's name, filename, renderer and destroyed flag.
 */
using UnityEngine;

public class BackgroundItem : MonoBehaviour
{
    public string Name;
    public string ActualFilename;
    public RectTransform RT;
    public SpriteRenderer spriteRenderer;
    public bool Destroyed;
}
