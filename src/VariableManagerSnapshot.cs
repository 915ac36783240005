/*
 * Holds variables as three lists of ints, strings and pending triggers, and converts them to and
 * from XML under a VariableManager element. WriteElement appends IntVariables, StringVariables and
 * VariableTriggers children to a given root, and ReadSnapshot reads the same layout back. A
 * variable's trigger is stored as two optional attributes on its own element, and it is restored
 * only when both are present.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Stores all visible variables
/// </summary>
public class VariableManagerSnapshot : SnapshotBase
{
	public List<SnapshotVariableInt> IntList;
	public List<SnapshotVariableString> StringList;
	public List<SnapshotVariableTrigger> TriggerList;

	// Constructor
	public VariableManagerSnapshot() 
	{
		IntList = new List<SnapshotVariableInt>(); 
		StringList = new List<SnapshotVariableString>();
		TriggerList = new List<SnapshotVariableTrigger>(); 
	}

	public static VariableManagerSnapshot ReadSnapshot(XmlDocument Doc, XmlElement Root)
	{
		// If the VariableManager node or any of its three list elements is missing, the next
		// SelectSingleNode or SelectNodes call is made on null and throws NullReferenceException.
		XmlNode VMNode = Root.SelectSingleNode("VariableManager");
		VariableManagerSnapshot Snap = new VariableManagerSnapshot();

		XmlNode IVNode = VMNode.SelectSingleNode("IntVariables");
		XmlNodeList IVList = IVNode.SelectNodes("IntVariable");
		foreach (XmlNode IV in IVList)
		{
			string Name = IV.Attributes["Name"].InnerText;
			// A missing required attribute makes the indexer return null and throws. int.Parse and
			// bool.Parse throw FormatException on malformed text. bool.ToString writes True or
			// False, which bool.Parse accepts.
			int CurrentValue = int.Parse(IV.Attributes["CurrentValue"].InnerText);
			bool Global = bool.Parse(IV.Attributes["Global"].InnerText);

			VariableTrigger Trigger = null;
			XmlAttribute XMLScriptName = IV.Attributes["TriggerScriptName"];
			XmlAttribute XMLBookmarkName = IV.Attributes["TriggerBookmarkName"];
			// If only one of the two attributes is present, the variable is loaded without a
			// trigger.
			if ((XMLScriptName != null) && (XMLBookmarkName != null))
			{
				// The trigger's variable name is not written, so it is rebuilt from the element's
				// Name.
				Trigger = new VariableTrigger(Name, XMLScriptName.InnerText, XMLBookmarkName.InnerText);
			}

			SnapshotVariableInt SVI = new SnapshotVariableInt(Name, CurrentValue, Global, Trigger);
			Snap.IntList.Add(SVI);
		}


		XmlNode SVNode = VMNode.SelectSingleNode("StringVariables");
		XmlNodeList SVList = SVNode.SelectNodes("StringVariable");
		foreach (XmlNode SV in SVList)
		{
			string Name = SV.Attributes["Name"].InnerText;
			// String values are taken as written, with no parsing or quote stripping.
			string CurrentValue = SV.Attributes["CurrentValue"].InnerText;
			bool Global = bool.Parse(SV.Attributes["Global"].InnerText);

			VariableTrigger Trigger = null;
			XmlAttribute XMLScriptName = SV.Attributes["TriggerScriptName"];
			XmlAttribute XMLBookmarkName = SV.Attributes["TriggerBookmarkName"];
			if ((XMLScriptName != null) && (XMLBookmarkName != null))
			{
				Trigger = new VariableTrigger(Name, XMLScriptName.InnerText, XMLBookmarkName.InnerText);
			}

			SnapshotVariableString SVS = new SnapshotVariableString(Name, CurrentValue, Global, Trigger);
			Snap.StringList.Add(SVS);
		}

		XmlNode VTNode = VMNode.SelectSingleNode("VariableTriggers");
		XmlNodeList VTList = VTNode.SelectNodes("VariableTrigger");
		// These come from VariableManager's VariableTriggerMap. SetTrigger adds an entry there
		// only when no variable with that name exists yet.
		foreach (XmlNode VT in VTList)
		{
			string VariableName = VT.Attributes["VariableName"].InnerText;
			string ScriptName = VT.Attributes["ScriptName"].InnerText;
			string BookmarkName = VT.Attributes["BookmarkName"].InnerText;


			SnapshotVariableTrigger SVT = new SnapshotVariableTrigger(VariableName, ScriptName, BookmarkName);
			Snap.TriggerList.Add(SVT);
		}
			
		return Snap;
	}

	/// <summary>
	/// Writes the element.
	/// </summary>
	/// <param name="Doc">Doc.</param>
	/// <param name="Root">Root.</param>
	public void WriteElement(XmlDocument Doc, XmlElement Root)
	{
		XmlElement VMElem = Doc.CreateElement("VariableManager");
		// Appends rather than replaces. Calling this twice on one root gives two VariableManager
		// elements, and ReadSnapshot's SelectSingleNode reads only the first.
		Root.AppendChild(VMElem);

		XmlElement IVListElem = Doc.CreateElement("IntVariables");
		VMElem.AppendChild(IVListElem);
		foreach (SnapshotVariableInt IV in IntList)
		{
			XmlElement IVElem = Doc.CreateElement("IntVariable");
			IVElem.SetAttribute("Name", IV.Name);
			IVElem.SetAttribute("CurrentValue", IV.CurrentValue.ToString());
			IVElem.SetAttribute("Global", IV.bGlobal.ToString());

			// Both trigger attributes are written together, which matches ReadSnapshot's
			// both-present check.
			if (IV.Trigger != null)
			{
				IVElem.SetAttribute("TriggerScriptName", IV.Trigger.ScriptName);
				IVElem.SetAttribute("TriggerBookmarkName", IV.Trigger.BookmarkName);
			}

			IVListElem.AppendChild(IVElem);
		}

		XmlElement SVListElem = Doc.CreateElement("StringVariables");
		VMElem.AppendChild(SVListElem);
		// The XML library escapes attribute values, so quotes and ampersands in string values are
		// stored as entities.
		foreach (SnapshotVariableString SV in StringList)
		{
			XmlElement SVElem = Doc.CreateElement("StringVariable");
			SVElem.SetAttribute("Name", SV.Name);
			SVElem.SetAttribute("CurrentValue", SV.CurrentValue);
			SVElem.SetAttribute("Global", SV.bGlobal.ToString());

			if (SV.Trigger != null)
			{
				SVElem.SetAttribute("TriggerScriptName", SV.Trigger.ScriptName);
				SVElem.SetAttribute("TriggerBookmarkName", SV.Trigger.BookmarkName);
			}

			SVListElem.AppendChild(SVElem);
		}

		XmlElement VTListElem = Doc.CreateElement("VariableTriggers");
		VMElem.AppendChild(VTListElem);
		// ReadSnapshot reads all three attributes here without null checks, so each element needs
		// every one of them.
		foreach (SnapshotVariableTrigger VT in TriggerList)
		{
			XmlElement VTElem = Doc.CreateElement("VariableTrigger");
			VTElem.SetAttribute("VariableName", VT.VariableName);
			VTElem.SetAttribute("ScriptName", VT.ScriptName);
			VTElem.SetAttribute("BookmarkName", VT.BookmarkName);

			VTListElem.AppendChild(VTElem);
		}

	}
}
