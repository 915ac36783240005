/*
 * Main menu screen that fades its images in on wake and fades them out whenever another panel
 * opens. StartGame runs a chain of tweens that ends in loading the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuPanel : MonoBehaviour
{
	public HelpPanel Help;
	public OptionsPanel Options;
	public LoadSavePanel LoadSave;

	public Image Background;
	public Image Lucy;
	public Image TheEternity;
	public Button StartGameButton;
	public Image StartGameButtonImage;
	public Button LoadGameButton;
	public Image LoadGameButtonImage;
	public Button OptionsButton;
	public Image OptionsButtonImage;
	public Button ExtrasButton;
	public Image ExtrasButtonImage;
	public Button ExitButton;
	public Image ExitButtonImage;
	public Button HelpButton;
	public Image HelpButtonImage;

	public Image[] Images;
	public Button[] Buttons;

	public Image Lucy2;

	void Awake()
	{
		Enable();
		Fade(true,1.0f);
	}

	protected void Fade(bool bIn,float FadeDuration)
	{
		Color C = new Color(1.0f,1.0f,1.0f,1.0f);

		if (!bIn)
		{
			C = new Color(1.0f,1.0f,1.0f,0.0f);
		}

		foreach (Image I in Images)
		{
			I.DOColor(C,FadeDuration).SetEase(Ease.Linear);
		}
	}

	void Disable()
	{
		SetActive(false);
	}

	void Enable()
	{
		SetActive(true);
	}

	/// <summary>
	/// Activating sets every image transparent so that the following Fade(true) tweens it up from
	/// alpha 0, while deactivating leaves the images opaque but disabled.
	/// </summary>
	protected void SetActive(bool bActive)
	{
		Color C = new Color(1.0f,1.0f,1.0f,1.0f);

		if (bActive)
		{
			C = new Color(1.0f,1.0f,1.0f,0.0f);
		}

		// Lucy2 is hidden on every call, because only StartGame shows it.
		Lucy2.enabled = false;
		Lucy2.color = new Color(1.0f,1.0f,1.0f,0.0f);

		foreach (Image I in Images)
		{
			I.enabled = bActive;
			I.color = C;
		}

		foreach (Button B in Buttons)
		{
			B.enabled = bActive;
		}
	}

	/// <summary>
	/// The menu fades out over 3 s while Lucy2 fades in over 3 s, then Lucy2 fades out over another
	/// 3 s, so the scene load begins about 6 s after the click.
	/// </summary>
	public void StartGame()
	{
		Fade(false,3.0f);
		Lucy2.enabled = true;
		Lucy2.DOColor(Color.white,3.0f).SetEase(Ease.Linear).OnComplete(FadeLucy2Out);
	}

	protected void FadeLucy2Out()
	{
		Lucy2.DOColor(new Color(1.0f,1.0f,1.0f,0.0f),3.0f).SetEase(Ease.Linear).OnComplete(StartGameProper);
	}

	protected void StartGameProper()
	{
		Application.LoadLevelAsync("Game");
	}

	public void OpenHelpPanel()
	{
		Close();
		Help.Open();
	}

	public void OpenOptionsPanel()
	{
		Close();
		Options.Open();
	}

	public void OpenLoadPanel()
	{
		Close();
		LoadSave.Open(false);
	}

	public void Open()
	{
		Enable();
		Fade(true,1.0f);
	}

	/// <summary>
	/// Close only fades the images, so the images and buttons stay enabled until Open or SetActive
	/// runs.
	/// </summary>
	public void Close()
	{
		Fade(false,1.0f);
	}
}
