/*
 * Wraps an XmlDocument so it can be written to or reloaded from a file path.
 */
using UnityEngine;
using System.Xml;

public class Snapshot
{
	XmlDocument Doc;

	public Snapshot(XmlDocument D)
	{
		Doc = D;
	}

	public void Save(string Filename)
	{
		Doc.Save(Filename);
	}

	public void Load(string Filename)
	{
		Doc.Load(Filename);
	}
}
