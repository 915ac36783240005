using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script-driven label. Caption keeps the raw text; Label shows it with {{variables}} filled in,
/// and UpdateCaption shows it again after the variables change.
/// </summary>
public class UILabel : MonoBehaviour
{
	public string Name;
	public RectTransform RT;
	public Text Label;
	public string FontName;
	public int FontSize;
	public bool Bold;
	public CanvasLayer Layer;
	public Shadow ShadowEffect;
	public Outline OutlineEffect;
	public bool Destroyed;

	protected string RawCaption = string.Empty;

	public string Caption
	{
		get { return RawCaption; }
		set
		{
			RawCaption = value;
			UpdateCaption();
		}
	}

	public void UpdateCaption()
	{
		Label.text = new NullGSC().ProcessVariableNamesInString(RawCaption);
	}
}
