/*
 * Component that only holds a Font reference for other code to read.
 */
using UnityEngine;

public class TextFont : MonoBehaviour
{
	public Font MyFont;
}
