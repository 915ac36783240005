/*
 * Options screen tied to GameOptionsManager: every scrollbar change goes straight to a property
 * setter, which stores the value and saves. Awake marks one toggle of each pair from the stored
 * values, wakes the toggles, then hides the panel. Open enables the panel and fades it in. Close
 * fades it out and reopens the menu, and the fade-out of the first image ends by disabling the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OptionsPanel : MonoBehaviour
{
	public MenuPanel Menu;

	public Image[] Images;
	public Button BackButton;

	public Scrollbar TextSpeedScroller;
	public Scrollbar BGMScroller;
	public Scrollbar SFXScroller;
	public Scrollbar VoiceScroller;
	public Scrollbar TextWindowScroller;

	public ToggleButton[] ToggleButtons;
	public ToggleButton JapaneseToggleButton;
	public ToggleButton KoreanToggleButton;
	public ToggleButton FullscreenOnToggleButton;
	public ToggleButton FullscreenOffToggleButton;

	void Awake()
	{
		TextSpeedScroller.onValueChanged.AddListener(OnTextSpeedSet);
		BGMScroller.onValueChanged.AddListener(OnBGMVolumeSet);
		SFXScroller.onValueChanged.AddListener(OnSFXVolumeSet);
		VoiceScroller.onValueChanged.AddListener(OnVoiceVolumeSet);
		TextWindowScroller.onValueChanged.AddListener(OnTextWindowSet);

		// Exactly one button of each pair is marked before Wake runs, because Wake reads that flag
		// to choose what to show.
		if (GameOptionsManager.Instance.VoiceLanguage == GameOptions.Language.Japanese)
		{
			JapaneseToggleButton.Highlighted = true;
		}
		else
		{
			KoreanToggleButton.Highlighted = true;
		}

		if (GameOptionsManager.Instance.Fullscreen)
		{
			FullscreenOnToggleButton.Highlighted = true;
		}
		else
		{
			FullscreenOffToggleButton.Highlighted = true;
		}

		foreach (ToggleButton TB in ToggleButtons)
		{
			TB.Wake();
		}

		Disable();
	}

	protected void OnTextSpeedSet(float f)
	{
		GameOptionsManager.Instance.TextSpeed = f;
	}

	protected void OnBGMVolumeSet(float f)
	{
		GameOptionsManager.Instance.BGMVolume = f;
	}

	protected void OnSFXVolumeSet(float f)
	{
		GameOptionsManager.Instance.SFXVolume = f;
	}

	protected void OnVoiceVolumeSet(float f)
	{
		GameOptionsManager.Instance.VoiceVolume = f;
	}

	protected void OnTextWindowSet(float f)
	{
		GameOptionsManager.Instance.TextWindow = f;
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
	/// As in MenuPanel, activating makes images transparent so that Fade(true) can tween them in.
	/// </summary>
	protected void SetActive(bool bActive)
	{
		Color C = new Color(1.0f,1.0f,1.0f,1.0f);

		if (bActive)
		{
			C = new Color(1.0f,1.0f,1.0f,0.0f);
		}

		foreach (Image I in Images)
		{
			I.enabled = bActive;
			I.color = C;
		}

		BackButton.enabled = bActive;
		TextSpeedScroller.enabled = bActive;
		BGMScroller.enabled = bActive;
		SFXScroller.enabled = bActive;
		VoiceScroller.enabled = bActive;
		TextWindowScroller.enabled = bActive;

		foreach (ToggleButton TB in ToggleButtons)
		{
			TB.SetActive(bActive,C);
		}
	}

	protected void Fade(bool bIn,float FadeDuration)
	{
		Color C = new Color(1.0f,1.0f,1.0f,1.0f);

		if (!bIn)
		{
			C = new Color(1.0f,1.0f,1.0f,0.0f);
		}

		int i = 0;

		foreach (Image I in Images)
		{
			// The first image is tweened only on fade-out, where its completion disables the
			// panel, so on open it stays at the transparent colour SetActive gave it.
			if (i == 0)
			{
				if (!bIn)
				{
					I.DOColor(C,FadeDuration).SetEase(Ease.Linear).OnComplete(Disable);
				}
			}
			else
			{
				I.DOColor(C,FadeDuration).SetEase(Ease.Linear);
			}
			i++;
		}

		// Each scrollbar is set to 0, tweened to 1, then snapped back to its stored value, which
		// is captured first. The listeners fire on every step, so each step is saved and BGM and
		// SFX change the live volume. For example, BGM at 0.235 runs 0 to 1 and ends saved as
		// 0.235.
		float TargetTextSpeed = GameOptionsManager.Instance.TextSpeed;
		TextSpeedScroller.value = 0.0f;
		DOTween.To(()=>TextSpeedScroller.value,x=>TextSpeedScroller.value = x,1.0f,FadeDuration).OnComplete(()=>{TextSpeedScroller.value = TargetTextSpeed;});
		float TargetSFXVolume = GameOptionsManager.Instance.SFXVolume;
		SFXScroller.value = 0.0f;
		DOTween.To(()=>SFXScroller.value,x=>SFXScroller.value = x,1.0f,FadeDuration).OnComplete(()=>{SFXScroller.value = TargetSFXVolume;});
		float TargetBGMVolume = GameOptionsManager.Instance.BGMVolume;
		BGMScroller.value = 0.0f;
		DOTween.To(()=>BGMScroller.value,x=>BGMScroller.value = x,1.0f,FadeDuration).OnComplete(()=>{BGMScroller.value = TargetBGMVolume;});
		float TargetVoiceVolume = GameOptionsManager.Instance.VoiceVolume;
		VoiceScroller.value = 0.0f;
		DOTween.To(()=>VoiceScroller.value,x=>VoiceScroller.value = x,1.0f,FadeDuration).OnComplete(()=>{VoiceScroller.value = TargetVoiceVolume;});
		float TargetTextWindow = GameOptionsManager.Instance.TextWindow;
		TextWindowScroller.value = 0.0f;
		DOTween.To(()=>TextWindowScroller.value,x=>TextWindowScroller.value = x,1.0f,FadeDuration).OnComplete(()=>{TextWindowScroller.value = TargetTextWindow;});

		foreach (ToggleButton TB in ToggleButtons)
		{	
			TB.Fade(C,FadeDuration);
		}
	}

	public void Open()
	{
		Enable();
		Fade(true,1.0f);
	}

	public void Close()
	{
		// The fade-out and the reopening of the menu start at the same time rather than one after
		// the other.
		Fade(false,1.0f);
		Menu.Open();
	}
}
