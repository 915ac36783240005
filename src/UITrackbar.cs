using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script-driven slider bound to the game option that Response names (TextSpeed, BGMVolume,
/// SFXVolume, VoiceVolume or TextWindow, in any case).
/// </summary>
public class UITrackbar : MonoBehaviour
{
	public string Name;
	public RectTransform RT;
	public Scrollbar MySlider;
	public Image MyImage;
	public string Response;
	public CanvasLayer Layer;

	/// <summary>
	/// Shows the option's value, then lets the slider set it.
	/// </summary>
	public void SetInitialValue()
	{
		GameOptionsManager Options = GameOptionsManager.Instance;
		switch (Response.ToLowerInvariant())
		{
			case "textspeed":
				MySlider.value = Options.TextSpeed;
				MySlider.onValueChanged.AddListener(V => Options.TextSpeed = V);
				break;
			case "bgmvolume":
				MySlider.value = Options.BGMVolume;
				MySlider.onValueChanged.AddListener(V => Options.BGMVolume = V);
				break;
			case "sfxvolume":
				MySlider.value = Options.SFXVolume;
				MySlider.onValueChanged.AddListener(V => Options.SFXVolume = V);
				break;
			case "voicevolume":
				MySlider.value = Options.VoiceVolume;
				MySlider.onValueChanged.AddListener(V => Options.VoiceVolume = V);
				break;
			case "textwindow":
				MySlider.value = Options.TextWindow;
				MySlider.onValueChanged.AddListener(V => Options.TextWindow = V);
				break;
		}
	}
}
