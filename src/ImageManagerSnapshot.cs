/*
 * Holds a list of background entries and converts them to and from an ImageManager XML element
 * whose Backgrounds child holds one Background per entry. Each entry carries a name, a file, a
 * sprite colour, a sorting order, a local position and scale, and a transition flag, with vectors
 * and colours encoded by SnapshotBase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ImageManagerSnapshot : SnapshotBase
{
	public List<SnapshotBackground>			BGList;				// The list of background images stored

	public ImageManagerSnapshot ()
	{
		BGList = new List<SnapshotBackground> ();
	}

	/// <summary>
	/// Requires the ImageManager and Backgrounds elements and every attribute on each Background;
	/// anything missing ends in a null access and throws. Entries are added in document order.
	/// </summary>
	public static ImageManagerSnapshot ReadSnapshot(XmlDocument Doc, XmlElement Root)
	{
		XmlNode IMNode = Root.SelectSingleNode ("ImageManager");
		XmlNode BGsNode = IMNode.SelectSingleNode ("Backgrounds");
		XmlNodeList BGsList = BGsNode.SelectNodes ("Background");
		ImageManagerSnapshot Snapshot = new ImageManagerSnapshot ();

		foreach(XmlNode BGNode in BGsList)
		{
			SnapshotBackground TempBG = new SnapshotBackground ();
			TempBG.Name = BGNode.Attributes ["Name"].InnerText;
			TempBG.Filename = BGNode.Attributes ["Filename"].InnerText;
			TempBG.SpriteRendererColor = Snapshot.DecodeColor (BGNode.Attributes ["SpriteRendererColor"].InnerText);
			// The sorting order is a plain integer, written with int.ToString and parsed back
			// here.
			TempBG.SpriteRendererSortingOrder = int.Parse(BGNode.Attributes ["SpriteRendererSortingOrder"].InnerText);
			TempBG.LocalPosition = Snapshot.DecodeVector3 (BGNode.Attributes ["LocalPosition"].InnerText);
			TempBG.LocalScale = Snapshot.DecodeVector3 (BGNode.Attributes ["LocalScale"].InnerText);
			// bool.Parse ignores case, so the True/False written by WriteElement reads back
			// correctly.
			TempBG.Transition = bool.Parse(BGNode.Attributes ["Transition"].InnerText);

			Snapshot.BGList.Add (TempBG);
		}

		return Snapshot;
	}

	public void WriteElement(XmlDocument Doc, XmlElement Root)
	{
		XmlElement IMElement = Doc.CreateElement ("ImageManager");
		Root.AppendChild (IMElement);

		XmlElement BGsElement = Doc.CreateElement ("Backgrounds");
		IMElement.AppendChild (BGsElement);
		// Backgrounds are written in list order with no sorting, so ReadSnapshot rebuilds BGList
		// in the same order.
		foreach(SnapshotBackground BG in BGList)
		{
			XmlElement BGElement = Doc.CreateElement ("Background");
			BGElement.SetAttribute ("Name", BG.Name);
			BGElement.SetAttribute ("Filename", BG.Filename);
			BGElement.SetAttribute ("SpriteRendererColor", EncodeColor (BG.SpriteRendererColor));
			BGElement.SetAttribute ("SpriteRendererSortingOrder", BG.SpriteRendererSortingOrder.ToString());
			BGElement.SetAttribute ("LocalPosition", EncodeVector3 (BG.LocalPosition));
			BGElement.SetAttribute ("LocalScale", EncodeVector3 (BG.LocalScale));
			BGElement.SetAttribute ("Transition", BG.Transition.ToString ());

			BGsElement.AppendChild (BGElement);
		}
	}
}
