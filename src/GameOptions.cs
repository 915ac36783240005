/// <summary>
/// Holds the player's settings as plain public fields, and each constructor call stores the newly
/// built instance in a private static field.
/// </summary>
public class GameOptions
{
	private static GameOptions Options;
	public float fTextSpeed;
	public float fBGMVolume;
	public float fSFXVolume;
	public float fVoiceVolume;
	public enum Language {Korean,Japanese};
	public Language lVoiceLanguage;
	public float fTextWindow;
	public bool bFullscreen;

	public GameOptions()
	{
		Options = this;
	}
}
