/*
 * Stores two binding lists, integer keys and named event types, each pointing to a script name and
 * a bookmark. It converts them to and from a KeyManager XML element with Keys and Events children.
 * The constructor creates both lists empty, ReadSnapshot fills them in document order, and
 * WriteElement writes them back in list order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class KeyManagerSnapshot : SnapshotBase
{
	public List<SnapshotKeyManagerKey>			KeyList;
	public List<SnapshotEventTrigger>			EventList;

	public KeyManagerSnapshot ()
	{
		KeyList = new List<SnapshotKeyManagerKey> ();
		EventList = new List<SnapshotEventTrigger> ();
	}

	/// <summary>
	/// Requires the KeyManager, Keys and Events elements and all three attributes on each entry; a
	/// missing one throws.
	/// </summary>
	public static KeyManagerSnapshot ReadSnapshot(XmlDocument Doc, XmlElement Root)
	{
		XmlNode KMNode = Root.SelectSingleNode ("KeyManager");
		XmlNode KeysNode = KMNode.SelectSingleNode ("Keys");
		XmlNodeList KeyList = KeysNode.SelectNodes ("Key");
		KeyManagerSnapshot Snapshot = new KeyManagerSnapshot ();

		foreach(XmlNode Node in KeyList)
		{
			// Key is kept as its integer value, written with int.ToString and read back here with
			// int.Parse.
			int Key = int.Parse (Node.Attributes ["Key"].InnerText);
			string ScriptName = Node.Attributes ["ScriptName"].InnerText;
			string Bookmark = Node.Attributes ["BookmarkName"].InnerText;

			SnapshotKeyManagerKey TempKey = new SnapshotKeyManagerKey(Key, ScriptName, Bookmark);

			Snapshot.KeyList.Add (TempKey);
		}

		XmlNode EventsNode = KMNode.SelectSingleNode ("Events");
		XmlNodeList EventsList = EventsNode.SelectNodes ("Event");

		foreach(XmlNode Node in EventsList)
		{
			// EventType is kept as plain text with no parsing, so any string round-trips
			// unchanged.
			string EventType = Node.Attributes ["EventType"].InnerText;
			string ScriptName = Node.Attributes ["ScriptName"].InnerText;
			string Bookmark = Node.Attributes ["BookmarkName"].InnerText;

			SnapshotEventTrigger TempEvent = new SnapshotEventTrigger(EventType, ScriptName, Bookmark);

			Snapshot.EventList.Add (TempEvent);
		}

		return Snapshot;
	}

	/// <summary>
	/// Writes Keys before Events, but ReadSnapshot finds each section by name, so that order is not
	/// required.
	/// </summary>
	public void WriteElement(XmlDocument Doc, XmlElement Root)
	{
		XmlElement KMElement = Doc.CreateElement ("KeyManager");
		Root.AppendChild (KMElement);

		XmlElement KeysElement = Doc.CreateElement ("Keys");
		KMElement.AppendChild (KeysElement);
		foreach(SnapshotKeyManagerKey Key in KeyList)
		{
			XmlElement KeyElement = Doc.CreateElement ("Key");
			KeyElement.SetAttribute ("Key", Key.Key.ToString());
			KeyElement.SetAttribute ("ScriptName", Key.ScriptName);
			KeyElement.SetAttribute ("BookmarkName", Key.BookmarkName);

			KeysElement.AppendChild (KeyElement);
		}

		XmlElement EventsElement = Doc.CreateElement ("Events");
		KMElement.AppendChild (EventsElement);
		foreach(SnapshotEventTrigger Event in EventList)
		{
			XmlElement EventElement = Doc.CreateElement ("Event");
			EventElement.SetAttribute ("EventType", Event.EventType);
			EventElement.SetAttribute ("ScriptName", Event.ScriptName);
			EventElement.SetAttribute ("BookmarkName", Event.BookmarkName);

			EventsElement.AppendChild (EventElement);
		}
	}
}
