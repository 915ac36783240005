/*
 * Builds a case-insensitive lookup of the TextFont components under this object, keyed by each
 * one's GameObject name, and exposes it through a static instance set in Awake; GetFont returns
 * null for unknown names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TextFontManager : MonoBehaviour
{
	protected static TextFontManager ftmInstance;
	protected Dictionary<string, TextFont> FontMap;

	public static TextFontManager Instance 
	{ 
		get 
		{
			return ftmInstance;
		}
	}
		
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		ftmInstance = this;
		FontMap = new Dictionary<string, TextFont>(StringComparer.OrdinalIgnoreCase);

		TextFont[] FontList = GetComponentsInChildren<TextFont>();

		foreach (TextFont T in FontList)
		{
			// Dictionary.Add throws if two children have names that differ only by case.
			FontMap.Add(T.gameObject.name, T);
		}
	}

	/// <summary>
	/// Gets the font
	/// </summary>
	/// <returns>The font.</returns>
	/// <param name="Name">Name.</param>
	public TextFont GetFont(string Name)
	{
		TextFont Val;

		if (FontMap.TryGetValue(Name, out Val))
		{
			return Val;
		}

		return null;
	}
}
