/*
 * Records a script execution position as an XML element named GameScriptManager: the current
 * script name and line number, a list of stack entries (script name, command line number and
 * interrupted flag) and a backlog of script/line pairs. WriteElement needs Stack and Backlog to be
 * non-null, while ReadSnapshot leaves either one null when its section is absent. A snapshot read
 * from a file missing a section must therefore have that list assigned before it is written again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class GameScriptManagerSnapshot : SnapshotBase
{
	public string						ScriptName;
	public int							LineNumber;
	public List<SnapshotStackEntry> 	Stack;
	public List<BacklogEntry>			Backlog;

	/// <summary>
	/// Stack and Backlog stay null here, so callers must assign both before WriteElement iterates
	/// them.
	/// </summary>
	public GameScriptManagerSnapshot ()
	{
	}

	public void WriteElement(XmlDocument Doc, XmlElement Root)
	{
		XmlElement GSElement = Doc.CreateElement ("GameScriptManager");
		Root.AppendChild (GSElement);

		GSElement.SetAttribute ("ScriptName", this.ScriptName);
		GSElement.SetAttribute ("LineNumber", this.LineNumber.ToString ());

		XmlElement StackElement = Doc.CreateElement ("ScriptStack");
		GSElement.AppendChild (StackElement);

		// Entries are written in list order and read back in the same order, so the stack ordering
		// survives a round trip.
		foreach (SnapshotStackEntry StackEntry in this.Stack)
		{
			XmlElement EntryElement = Doc.CreateElement ("StackEntry");
			EntryElement.SetAttribute ("ScriptName", StackEntry.ScriptName);
			EntryElement.SetAttribute ("CommandLineNumber", StackEntry.CommandLineNumber.ToString());
			EntryElement.SetAttribute ("WasInterrupted", StackEntry.WasInterrupted.ToString ());

			StackElement.AppendChild (EntryElement);
		}

		XmlElement BacklogElement = Doc.CreateElement("Backlog");
		GSElement.AppendChild (BacklogElement);

		// Backlog entries follow the same order-preserving pattern as the stack.
		foreach(BacklogEntry BE in this.Backlog)
		{
			XmlElement EntryElement = Doc.CreateElement ("BacklogEntry");
			EntryElement.SetAttribute ("ScriptName", BE.ScriptName);
			EntryElement.SetAttribute ("LineNumber", BE.LineNumber.ToString ());

			BacklogElement.AppendChild (EntryElement);
		}
	}

	/// <summary>
	/// ScriptName and LineNumber are required attributes and throw if missing. The ScriptStack and
	/// Backlog sections are optional, and a missing section leaves its list null rather than empty.
	/// </summary>
	public static GameScriptManagerSnapshot ReadSnapshot(XmlDocument Doc, XmlElement Root)
	{
		GameScriptManagerSnapshot Snap = new GameScriptManagerSnapshot ();

		XmlNode GSNode = Root.SelectSingleNode ("GameScriptManager");

		Snap.ScriptName = GSNode.Attributes ["ScriptName"].InnerText;
		Snap.LineNumber = int.Parse(GSNode.Attributes ["LineNumber"].InnerText);

		XmlNode StackNode = GSNode.SelectSingleNode ("ScriptStack");

		if (StackNode != null)
		{
			XmlNodeList StackList = StackNode.SelectNodes ("StackEntry");
			Snap.Stack = new List<SnapshotStackEntry> ();

			foreach(XmlNode EntryNode in StackList)
			{
				SnapshotStackEntry StackEntry = new SnapshotStackEntry ();
				StackEntry.ScriptName = EntryNode.Attributes ["ScriptName"].InnerText;
				StackEntry.CommandLineNumber = int.Parse (EntryNode.Attributes ["CommandLineNumber"].InnerText);
				StackEntry.WasInterrupted = bool.Parse (EntryNode.Attributes ["WasInterrupted"].InnerText);

				Snap.Stack.Add (StackEntry);
			}
		}

		XmlNode BacklogNode = GSNode.SelectSingleNode ("Backlog");

		if (BacklogNode != null)
		{
			XmlNodeList BacklogList = BacklogNode.SelectNodes ("BacklogEntry");
			Snap.Backlog = new List<BacklogEntry> ();

			foreach(XmlNode EntryNode in BacklogList)
			{
				// The backlog keeps its file name in the ScriptName attribute, which WriteElement
				// fills from BE.ScriptName.
				string Filename = EntryNode.Attributes ["ScriptName"].InnerText;
				int LineNumber = int.Parse (EntryNode.Attributes ["LineNumber"].InnerText);

				BacklogEntry BE = new BacklogEntry (Filename, LineNumber);

				Snap.Backlog.Add (BE);
			}
		}

		return Snap;
	}
}
