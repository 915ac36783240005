/*
 * Captures the in-game text box appearance as attributes on a single InGamePanel XML element. This
 * covers the skin file, image rect, enabled flag, colours, label font and size, and the name
 * label's rect, alpha, spacing, shadow mode and text. There are no child lists, so ReadSnapshot
 * and WriteElement simply map each field to one attribute of the same name. Floats are formatted
 * and parsed with the invariant culture, so a decimal point survives locales that use a comma.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

public class InGamePanelSnapshot : SnapshotBase
{
	//TextBox
	public string	TextBoxSkinFilename;
	public Vector3	TextBoxImageAnchorPos;
	public Vector2	TextBoxImageSizeDelta;
	public Vector3	TextBoxImageLocalScale;
	public bool		TextBoxEnabled;
	public Color	TextBoxColor;
	public Color	TextColor;
	public Color	TextShadowColor;
	public Color	TextLabelColor;
	public int TextLabelSize;
	public string TextLabelFont;

	//Textbox Name
	public Vector3		TextBoxLabelAnchorPos;
	public Vector2	TextBoxLabelSizeDelta;	
	/// <summary>
	/// Stored as an invariant-culture float string, for example "0.75".
	/// </summary>
	public float		TextBoxLabelAlpha;
	public float		TextBoxLabelTextSpacing;
	/// <summary>
	/// Stored as an integer, written with int.ToString and read back with int.Parse.
	/// </summary>
	public int		TextBoxLabelShadowMode;
	public string		TextBoxLabelContent;


	public InGamePanelSnapshot ()
	{
	}


	/// <summary>
	/// Every attribute is required except TextColor; any other missing attribute makes InnerText
	/// throw.
	/// </summary>
	public static InGamePanelSnapshot ReadSnapshot(XmlDocument Doc, XmlElement Root)
	{
		XmlNode GUINode = Root.SelectSingleNode ("InGamePanel");
		InGamePanelSnapshot Snapshot = new InGamePanelSnapshot ();

		Snapshot.TextBoxSkinFilename = GUINode.Attributes ["TextBoxSkinFilename"].InnerText;
		Snapshot.TextBoxImageAnchorPos = Snapshot.DecodeVector3 (GUINode.Attributes ["TextBoxImageAnchorPos"].InnerText);
		Snapshot.TextBoxImageSizeDelta = Snapshot.DecodeVector2 (GUINode.Attributes ["TextBoxImageSizeDelta"].InnerText);
		Snapshot.TextBoxImageLocalScale = Snapshot.DecodeVector2 (GUINode.Attributes ["TextBoxImageLocalScale"].InnerText);
		Snapshot.TextBoxEnabled = bool.Parse (GUINode.Attributes ["TextBoxEnabled"].InnerText);
		Snapshot.TextBoxColor = Snapshot.DecodeColor (GUINode.Attributes ["TextBoxColor"].InnerText);
		Snapshot.TextLabelColor = Snapshot.DecodeColor (GUINode.Attributes ["TextLabelColor"].InnerText);

		// When TextColor is absent, reading falls back to opaque white (1,1,1,1) instead of
		// failing.
		if (GUINode.Attributes ["TextColor"] != null)
		{
			Snapshot.TextColor = Snapshot.DecodeColor (GUINode.Attributes ["TextColor"].InnerText);
		}
		else 
		{
			Snapshot.TextColor = Color.white;
		}

		Snapshot.TextShadowColor = Snapshot.DecodeColor (GUINode.Attributes ["TextShadowColor"].InnerText);
		Snapshot.TextLabelSize = int.Parse (GUINode.Attributes ["TextLabelSize"].InnerText);
		Snapshot.TextLabelFont = GUINode.Attributes ["TextLabelFont"].InnerText;
		Snapshot.TextBoxLabelAnchorPos = Snapshot.DecodeVector3 (GUINode.Attributes ["TextBoxLabelAnchorPos"].InnerText);
		Snapshot.TextBoxLabelSizeDelta = Snapshot.DecodeVector3 (GUINode.Attributes ["TextBoxLabelSizeDelta"].InnerText);
		// Without InvariantCulture, float.Parse would use the current culture, where "0.5" might
		// not parse as one half.
		Snapshot.TextBoxLabelAlpha = float.Parse (GUINode.Attributes ["TextBoxLabelAlpha"].InnerText, CultureInfo.InvariantCulture);
		Snapshot.TextBoxLabelTextSpacing = float.Parse (GUINode.Attributes ["TextBoxLabelTextSpacing"].InnerText, CultureInfo.InvariantCulture);
		Snapshot.TextBoxLabelShadowMode = int.Parse (GUINode.Attributes ["TextBoxLabelShadowMode"].InnerText);
		Snapshot.TextBoxLabelContent = GUINode.Attributes ["TextBoxLabelContent"].InnerText;

		return Snapshot;
	}

	/// <summary>
	/// Sets every attribute before appending the element to Root. Attribute order does not affect
	/// reading, because ReadSnapshot looks each one up by name.
	/// </summary>
	public void WriteElement(XmlDocument Doc, XmlElement Root)
	{
		XmlElement GUIElement = Doc.CreateElement ("InGamePanel");
		GUIElement.SetAttribute ("TextBoxSkinFilename", this.TextBoxSkinFilename);
		GUIElement.SetAttribute("TextBoxImageAnchorPos", EncodeVector3(this.TextBoxImageAnchorPos));
		GUIElement.SetAttribute("TextBoxImageSizeDelta", EncodeVector2(this.TextBoxImageSizeDelta));
		GUIElement.SetAttribute("TextBoxImageLocalScale", EncodeVector2(this.TextBoxImageLocalScale));
		GUIElement.SetAttribute("TextBoxEnabled", this.TextBoxEnabled.ToString());
		GUIElement.SetAttribute("TextBoxColor", EncodeColor (this.TextBoxColor));
		// TextColor is always written, so files saved by this method never take the white fallback
		// on read.
		GUIElement.SetAttribute("TextColor", EncodeColor (this.TextColor));
		GUIElement.SetAttribute("TextLabelColor", EncodeColor (this.TextLabelColor));
		GUIElement.SetAttribute("TextShadowColor", EncodeColor (this.TextShadowColor));
		GUIElement.SetAttribute("TextLabelSize", this.TextLabelSize.ToString ());
		GUIElement.SetAttribute("TextLabelFont", this.TextLabelFont);
		GUIElement.SetAttribute ("TextBoxLabelAnchorPos", EncodeVector3 (this.TextBoxLabelAnchorPos));
		GUIElement.SetAttribute ("TextBoxLabelSizeDelta", EncodeVector3 (this.TextBoxLabelSizeDelta));
		// Written with the invariant culture to match the float.Parse call in ReadSnapshot.
		GUIElement.SetAttribute ("TextBoxLabelAlpha", this.TextBoxLabelAlpha.ToString (CultureInfo.InvariantCulture));
		GUIElement.SetAttribute ("TextBoxLabelTextSpacing", this.TextBoxLabelTextSpacing.ToString (CultureInfo.InvariantCulture));
		GUIElement.SetAttribute ("TextBoxLabelShadowMode", this.TextBoxLabelShadowMode.ToString ());
		GUIElement.SetAttribute ("TextBoxLabelContent", this.TextBoxLabelContent.ToString ());

		Root.AppendChild (GUIElement);
	}
}
