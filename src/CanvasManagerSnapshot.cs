/*
 * Captures the canvas UI state, meaning a list of CG images, buttons, labels and a default X/Y
 * coordinate pair, and converts it to and from a CanvasManager XML element under a caller-supplied
 * root. ReadSnapshot is a static factory that finds that element by name and builds a new
 * instance. WriteElement serializes an existing instance into the given document. Vectors and
 * colours go through the comma-separated encoders inherited from SnapshotBase, so both directions
 * must agree on attribute names and component counts. Saving also reorders CGList in memory,
 * because WriteElement sorts it before writing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class CanvasManagerSnapshot : SnapshotBase
{
	/// <summary>
	/// Filled in document order by ReadSnapshot and re-sorted in place by WriteElement through
	/// CompareCG.
	/// </summary>
	public List<SnapshotCG>			CGList;
	public List<SnapshotLabel>		LabelList;
	public List<SnapshotButton>		ButtonList;
	/// <summary>
	/// Set to 0 on read when the attribute is absent, and always written on save.
	/// </summary>
	public int DefaultXCoordinate;
	public int DefaultYCoordinate;

	/// <summary>
	/// Starts every list empty rather than null, so ReadSnapshot can Add straight away and
	/// WriteElement can iterate a snapshot that has no entries.
	/// </summary>
	public CanvasManagerSnapshot ()
	{
		CGList = new List<SnapshotCG> ();
		LabelList = new List<SnapshotLabel> ();
		ButtonList = new List<SnapshotButton> ();
	}

	/// <summary>
	/// Expects Root to hold a CanvasManager child with CGs, Buttons and Labels children. If any of
	/// these is missing, SelectSingleNode yields null and the next member access throws. Only the
	/// two default coordinates are optional.
	/// </summary>
	public static CanvasManagerSnapshot ReadSnapshot(XmlDocument Doc, XmlElement Root)
	{
		XmlNode CMNode = Root.SelectSingleNode ("CanvasManager");
		CanvasManagerSnapshot Snapshot = new CanvasManagerSnapshot ();

		// Indexing Attributes by name yields null for a missing attribute, and the checks below
		// rely on that to apply the 0 default.
		XmlAttribute XCoordinateAtt = CMNode.Attributes ["DefaultXCoordinate"];
		XmlAttribute YCoordinateAtt = CMNode.Attributes ["DefaultYCoordinate"];

		if (XCoordinateAtt != null)
		{
			Snapshot.DefaultXCoordinate = int.Parse (XCoordinateAtt.InnerText);
		}
		else
		{
			Snapshot.DefaultXCoordinate = 0;
		}

		if (YCoordinateAtt != null)
		{
			Snapshot.DefaultYCoordinate = int.Parse (YCoordinateAtt.InnerText);
		}
		else
		{
			Snapshot.DefaultYCoordinate = 0;
		}

		// Every attribute read below is required on each CG: a missing one makes Attributes[...]
		// null and InnerText throws.
		XmlNode CGsNode = CMNode.SelectSingleNode ("CGs");
		XmlNodeList CGsList = CGsNode.SelectNodes ("CG");

		foreach(XmlNode CGNode in CGsList)
		{
			SnapshotCG TempCG = new SnapshotCG ();
			TempCG.Name = CGNode.Attributes ["Name"].InnerText;
			TempCG.Filename = CGNode.Attributes ["Filename"].InnerText;
			TempCG.ImageColor = Snapshot.DecodeColor (CGNode.Attributes ["ImageColor"].InnerText);
			// CGs keep their layer under CanvasLayer, while buttons and labels use Layer, and
			// WriteElement writes the same names. Renaming one side breaks loading of existing
			// files.
			TempCG.Layer = int.Parse(CGNode.Attributes ["CanvasLayer"].InnerText);
			TempCG.LocalAnchorPosition = Snapshot.DecodeVector3 (CGNode.Attributes ["LocalAnchorPosition"].InnerText);
			TempCG.Size = Snapshot.DecodeVector2 (CGNode.Attributes ["Size"].InnerText);
			TempCG.LocalScale = Snapshot.DecodeVector3 (CGNode.Attributes ["LocalScale"].InnerText);

			Snapshot.CGList.Add (TempCG);
		}

		XmlNode ButtonsNode = CMNode.SelectSingleNode ("Buttons");
		XmlNodeList ButtonsList = ButtonsNode.SelectNodes ("Button");

		foreach (XmlNode ButtonNode in ButtonsList)
		{
			SnapshotButton TempButton = new SnapshotButton ();
			TempButton.Name = ButtonNode.Attributes ["Name"].InnerText;
			TempButton.ImageFilename = ButtonNode.Attributes ["ImageFilename"].InnerText;
			TempButton.RolloverImageFilename = ButtonNode.Attributes ["RolloverImageFilename"].InnerText;
			TempButton.ClickedImageFilename = ButtonNode.Attributes ["ClickedImageFilename"].InnerText;
			TempButton.RolloverSoundFilename = ButtonNode.Attributes ["RolloverSoundFilename"].InnerText;
			TempButton.ClickedSoundFilename = ButtonNode.Attributes ["ClickedSoundFilename"].InnerText;
			TempButton.ImageColor = Snapshot.DecodeColor (ButtonNode.Attributes ["ImageColor"].InnerText);
			TempButton.Layer = int.Parse(ButtonNode.Attributes ["Layer"].InnerText);
			TempButton.LocalAnchorPosition = Snapshot.DecodeVector3 (ButtonNode.Attributes ["LocalAnchorPosition"].InnerText);
			TempButton.Size = Snapshot.DecodeVector2 (ButtonNode.Attributes ["Size"].InnerText);
			TempButton.LocalScale = Snapshot.DecodeVector3 (ButtonNode.Attributes ["LocalScale"].InnerText);
			TempButton.ButtonType = ButtonNode.Attributes ["ButtonType"].InnerText;
			TempButton.Parameter1 = ButtonNode.Attributes ["Parameter1"].InnerText;
			TempButton.Parameter2 = ButtonNode.Attributes ["Parameter2"].InnerText;
			// bool.Parse ignores case, so it accepts the True/False that bool.ToString produces in
			// WriteElement.
			TempButton.bSystem = bool.Parse(ButtonNode.Attributes["System"].InnerText);

			Snapshot.ButtonList.Add (TempButton);
		}

		// Sections are looked up by name, so ReadSnapshot does not depend on WriteElement emitting
		// CGs, Buttons and then Labels.
		XmlNode LabelsNode = CMNode.SelectSingleNode ("Labels");
		XmlNodeList LabelsList = LabelsNode.SelectNodes ("Label");

		foreach (XmlNode LabelNode in LabelsList)
		{
			SnapshotLabel TempLabel = new SnapshotLabel ();
			TempLabel.Name = LabelNode.Attributes ["Name"].InnerText;
			TempLabel.Caption = LabelNode.Attributes ["Caption"].InnerText;
			TempLabel.TextColor = Snapshot.DecodeColor (LabelNode.Attributes ["TextColor"].InnerText);
			TempLabel.Layer = int.Parse(LabelNode.Attributes ["Layer"].InnerText);
			TempLabel.LocalAnchorPosition = Snapshot.DecodeVector3 (LabelNode.Attributes ["LocalAnchorPosition"].InnerText);
			TempLabel.Size = Snapshot.DecodeVector2 (LabelNode.Attributes ["Size"].InnerText);
			TempLabel.LocalScale = Snapshot.DecodeVector3 (LabelNode.Attributes ["LocalScale"].InnerText);
			TempLabel.FontName = LabelNode.Attributes ["FontName"].InnerText;
			TempLabel.FontSize = int.Parse(LabelNode.Attributes["FontSize"].InnerText);
			TempLabel.Bold = bool.Parse (LabelNode.Attributes["Bold"].InnerText);

			Snapshot.LabelList.Add (TempLabel);
		}

		return Snapshot;
	}

	/// <summary>
	/// Orders CGs by descending Layer and breaks ties by descending SiblingIndex. For example,
	/// Layers 5 and 2 put the Layer 5 CG first, and two Layer 3 CGs with SiblingIndex 4 and 1 put
	/// index 4 first. SiblingIndex itself is neither written to nor read from the XML.
	/// </summary>
	protected int CompareCG(SnapshotCG CG1, SnapshotCG CG2)
	{
		if(CG1.Layer > CG2.Layer)
			return -1;
		else if (CG1.Layer < CG2.Layer)
			return 1;
		else
		{
			if(CG1.SiblingIndex > CG2.SiblingIndex)
				return -1;
			else
				return 1;
		}
	}

	/// <summary>
	/// Appends a CanvasManager element to Root, then fills its three sections. Vectors and colours
	/// use the invariant-culture encoders so that ReadSnapshot can parse them back.
	/// </summary>
	public void WriteElement(XmlDocument Doc, XmlElement Root)
	{
		XmlElement CMElement = Doc.CreateElement ("CanvasManager");
		Root.AppendChild (CMElement);

		CMElement.SetAttribute ("DefaultXCoordinate", DefaultXCoordinate.ToString ());
		CMElement.SetAttribute ("DefaultYCoordinate", DefaultYCoordinate.ToString ());

		XmlElement CGsElement = Doc.CreateElement ("CGs");
		CMElement.AppendChild (CGsElement);

		// The sort changes CGList itself, so the caller's list is reordered after saving. The XML
		// CG order then follows CompareCG, and ReadSnapshot restores exactly that order.
		CGList.Sort (this.CompareCG);

		foreach(SnapshotCG CG in CGList)
		{
			XmlElement CGElement = Doc.CreateElement ("CG");
			CGElement.SetAttribute ("Name", CG.Name);
			CGElement.SetAttribute ("Filename", CG.Filename);
			CGElement.SetAttribute ("ImageColor", EncodeColor (CG.ImageColor));
			CGElement.SetAttribute ("CanvasLayer", CG.Layer.ToString());
			CGElement.SetAttribute ("LocalAnchorPosition", EncodeVector3 (CG.LocalAnchorPosition));
			CGElement.SetAttribute ("Size", EncodeVector2(CG.Size));
			CGElement.SetAttribute ("LocalScale", EncodeVector3 (CG.LocalScale));

			CGsElement.AppendChild (CGElement);
		}

		XmlElement ButtonsElement = Doc.CreateElement("Buttons");
		CMElement.AppendChild (ButtonsElement);

		// Buttons, like labels below, are written in their current list order with no sorting.
		foreach(SnapshotButton Button in ButtonList)
		{
			XmlElement ButtonElement = Doc.CreateElement ("Button");
			ButtonElement.SetAttribute ("Name", Button.Name);
			ButtonElement.SetAttribute ("ImageFilename", Button.ImageFilename);
			ButtonElement.SetAttribute ("RolloverImageFilename", Button.RolloverImageFilename);
			ButtonElement.SetAttribute ("ClickedImageFilename", Button.ClickedImageFilename);
			ButtonElement.SetAttribute ("RolloverSoundFilename", Button.RolloverSoundFilename);
			ButtonElement.SetAttribute ("ClickedSoundFilename", Button.ClickedSoundFilename);
			ButtonElement.SetAttribute ("ImageColor", EncodeColor (Button.ImageColor));
			ButtonElement.SetAttribute ("Layer", Button.Layer.ToString ());
			ButtonElement.SetAttribute ("LocalAnchorPosition", EncodeVector3 (Button.LocalAnchorPosition));
			ButtonElement.SetAttribute ("Size", EncodeVector2(Button.Size));
			ButtonElement.SetAttribute ("LocalScale", EncodeVector3 (Button.LocalScale));
			ButtonElement.SetAttribute ("ButtonType", Button.ButtonType);
			ButtonElement.SetAttribute ("Parameter1", Button.Parameter1);
			ButtonElement.SetAttribute ("Parameter2", Button.Parameter2);
			// Written as True or False by bool.ToString, and parsed back by bool.Parse on read.
			ButtonElement.SetAttribute ("System", Button.bSystem.ToString());

			ButtonsElement.AppendChild (ButtonElement);
		}

		XmlElement LabelsElement = Doc.CreateElement("Labels");
		CMElement.AppendChild (LabelsElement);

		foreach(SnapshotLabel Label in LabelList)
		{
			XmlElement LabelElement = Doc.CreateElement ("Label");
			LabelElement.SetAttribute ("Name", Label.Name);
			LabelElement.SetAttribute ("Caption", Label.Caption);
			LabelElement.SetAttribute ("TextColor", EncodeColor (Label.TextColor));
			LabelElement.SetAttribute ("Layer", Label.Layer.ToString ());
			LabelElement.SetAttribute ("LocalAnchorPosition", EncodeVector3 (Label.LocalAnchorPosition));
			LabelElement.SetAttribute ("Size", EncodeVector2(Label.Size));
			LabelElement.SetAttribute ("LocalScale", EncodeVector3 (Label.LocalScale));
			LabelElement.SetAttribute ("FontName", Label.FontName);
			LabelElement.SetAttribute ("FontSize", Label.FontSize.ToString());
			// FontSize and Bold must stay parseable as int and bool, because ReadSnapshot requires
			// both on every label.
			LabelElement.SetAttribute ("Bold", Label.Bold.ToString ());

			LabelsElement.AppendChild (LabelElement);
		}
	}
}
