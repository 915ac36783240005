/*
 * Turns the audio state (a list of background music tracks, a list of sound effects and an
 * optional current voice) into an "AudioManager" XML element under a snapshot root, and back
 * again. ReadSnapshot builds a new instance from a loaded document, and WriteElement appends the
 * same structure to a document being built. Element and attribute names must match exactly in both
 * methods, or a saved game will not load back the same. NumLoops is kept as text both ways, and
 * each PlayTime float is written and parsed with invariant culture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Globalization;

public class AudioManagerSnapshot : SnapshotBase {
	public List<SnapshotBGM> BGMList;
	public List<SnapshotSFX> SFXList;
	public SnapshotVoice CurrentVoice;

	public AudioManagerSnapshot() {
		BGMList = new List<SnapshotBGM>();
		SFXList = new List<SnapshotSFX>();
	}

	public static AudioManagerSnapshot ReadSnapshot(XmlDocument Doc, XmlElement Root) {
		AudioManagerSnapshot S = new AudioManagerSnapshot();

		// AM is used without a null check, so a root without an AudioManager child throws here.
		// The BGMs and SFXs containers are needed even when empty, and WriteElement always writes
		// both of them.
		XmlNode AM = Root.SelectSingleNode("AudioManager");

		// read any BGMs
		XmlNode BGMs = AM.SelectSingleNode("BGMs");
		XmlNodeList BGMNodes = BGMs.SelectNodes("BGM");
		foreach(XmlNode BGMNode  in BGMNodes) {
			SnapshotBGM SBGM = new SnapshotBGM();
			SBGM.Name = BGMNode.Attributes["Name"].InnerText;
			SBGM.Filename = BGMNode.Attributes["Filename"].InnerText;
			// NumLoops is copied as raw text with no parsing, so whatever was written, including
			// an empty value, is read back unchanged.
			SBGM.NumLoops = BGMNode.Attributes["NumLoops"].InnerText;
			// PlayTime is written and parsed in invariant culture, so a save loads under any locale.
			SBGM.PlayTime = System.Single.Parse(BGMNode.Attributes["PlayTime"].InnerText, CultureInfo.InvariantCulture);
			S.BGMList.Add(SBGM);
		}

		// read any SFXs
		XmlNode SFXs = AM.SelectSingleNode("SFXs");
		XmlNodeList SFXNodes = SFXs.SelectNodes("SFX");
		foreach(XmlNode SFXNode  in SFXNodes) {
			SnapshotSFX SSFX = new SnapshotSFX();
			SSFX.Name = SFXNode.Attributes["Name"].InnerText;
			SSFX.Filename = SFXNode.Attributes["Filename"].InnerText;
			SSFX.NumLoops = SFXNode.Attributes["NumLoops"].InnerText;
			SSFX.PlayTime = System.Single.Parse(SFXNode.Attributes["PlayTime"].InnerText, CultureInfo.InvariantCulture);
			S.SFXList.Add(SSFX);
		}

		// read any Voice Messages
		XmlNode CV = AM.SelectSingleNode("CurrentVoice");
		// CurrentVoice is optional. When the element is absent, S.CurrentVoice stays null, which
		// matches WriteElement writing the element only when a voice is set.
		if (CV != null) {
			SnapshotVoice SV = new SnapshotVoice();
			SV.Name = (CV.Attributes["Name"].InnerText); 
			SV.Filename = (CV.Attributes["Filename"].InnerText); 
			SV.PlayTime = (float.Parse(CV.Attributes["PlayTime"].InnerText, CultureInfo.InvariantCulture));
			S.CurrentVoice = SV;
		}

		return S;
	}

	/// <summary>
	/// Appends one AudioManager element holding BGMs, then SFXs, then an optional CurrentVoice.
	/// ReadSnapshot selects each child by name, so this order is not required for reading.
	/// </summary>
	public void WriteElement(XmlDocument Doc, XmlElement Root) {

		XmlElement AM = Doc.CreateElement("AudioManager");
		Root.AppendChild(AM);
		// write any BGMs
		XmlElement BGMs = Doc.CreateElement ("BGMs");
		AM.AppendChild (BGMs);

		foreach (SnapshotBGM SBGM in BGMList) {
			XmlElement X = Doc.CreateElement("BGM");
			X.SetAttribute ("Name", SBGM.Name);
			X.SetAttribute ("Filename", SBGM.Filename);
			X.SetAttribute ("NumLoops", SBGM.NumLoops);
			// Invariant culture writes 12.5 as "12.5" under every locale, never "12,5", so the
			// invariant parse in ReadSnapshot accepts it.
			X.SetAttribute ("PlayTime", SBGM.PlayTime.ToString(CultureInfo.InvariantCulture));
			BGMs.AppendChild (X);
		}

		// write any SFXs
		XmlElement SFXs = Doc.CreateElement ("SFXs");
		AM.AppendChild (SFXs);
		foreach (SnapshotSFX SSFX in SFXList) {
			XmlElement X = Doc.CreateElement("SFX");
			X.SetAttribute ("Name", SSFX.Name);
			X.SetAttribute ("Filename", SSFX.Filename);
			X.SetAttribute ("NumLoops", SSFX.NumLoops);
			X.SetAttribute ("PlayTime", SSFX.PlayTime.ToString(CultureInfo.InvariantCulture));
			SFXs.AppendChild (X);
		}

		// write a voice item
		if (CurrentVoice != null) {
			XmlElement X = Doc.CreateElement ("CurrentVoice");
			X.SetAttribute ("Name", CurrentVoice.Name);
			X.SetAttribute ("Filename", CurrentVoice.Filename);
			X.SetAttribute ("PlayTime", CurrentVoice.PlayTime.ToString(CultureInfo.InvariantCulture));
			AM.AppendChild (X);
		}
	}
}
