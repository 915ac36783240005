/*
 * Runs the save/load screen, showing and hiding its slots, backgrounds, back button, page arrows
 * and the logo for the current mode together. Open resets the page, records the mode, enables
 * every element at zero alpha and fades it in over one second. Close fades the screen out and
 * reopens the menu at once. The fade-out disables the panel when the current mode's logo tween
 * finishes. The page counter runs from 1 to 10.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadSavePanel : MonoBehaviour
{
	public MenuPanel Menu;				//	The menu we're attached to and return back to.
	public LoadSaveSlot[] Slots;		// Save / Load slots
	public Image BG1;					// Background
	public Image BG2;					// Background
	public Image BG3;					// Background
	public Image BG4;					// Background
	public Image BackButtonImage;		// Back button image
	public Button BackButton;			// Back button
	public Image LoadLogo;				// Logo of this panel used when loading data.
	public Image SaveLogo;				// Logo of savepanel
	public Text PageLabel;		// Text containing current page number
	public Image PageLeftButtonImage;	// Selection button
	public Button PageLeftButton;		// Selection button listener
  public Image PageRightButtonImage;	// Selection button
  public Button PageRightButton;		// Selection button listener
	private bool bSave;					// SetActive(true) calls Load or Save logo based on this.
	protected int CurrentPage = 1;		// Current page number

	void Awake()
	{
		Disable();
	}

	private void Disable()
	{
		SetActive(false);
	}

	private void Enable()
	{
		SetActive(true);
	}

	protected void SetActive(bool bActive)
	{
		Color C = Color.white;
		// Shown elements start transparent so Fade(true) can bring them in, and hidden ones are
		// set to opaque white while disabled.
		if (bActive) 
		{
			C = new Color (1f, 1f, 1f, 0f);
		}
		foreach (LoadSaveSlot S in Slots)
		{
			S.SetActive(bActive);
		}
		BG1.enabled = bActive;
		BG1.color = C;
		BG2.enabled = bActive;
		BG2.color = C;
		BG3.enabled = bActive;
		BG3.color = C;
		BG4.enabled = bActive;
		BG4.color = C;
		BackButtonImage.enabled = bActive;
		BackButtonImage.color = C;
		BackButton.enabled = bActive;
		 PageLabel.enabled = bActive;
		 PageLabel.color = C;
		PageLeftButton.enabled = bActive;
		PageLeftButtonImage.enabled = bActive;
		PageLeftButtonImage.color = C;
		PageRightButton.enabled = bActive;
		PageRightButtonImage.enabled = bActive;
		PageRightButtonImage.color = C;
		// Only the logo for the current mode is shown, so bSave must be set before this runs, as
		// Open does.
		if (bActive)
		{
			if (bSave)
			{
				SaveLogo.enabled = bActive;
				SaveLogo.color = C;
				LoadLogo.enabled = false;
				LoadLogo.color = new Color (1f, 1f, 1f, 0f);
			} else 
			{
				LoadLogo.enabled = bActive;
				LoadLogo.color = C;
				SaveLogo.enabled = false;
				SaveLogo.color = new Color (1f, 1f, 1f, 0f);
			}
		} 
		else 
		{
			LoadLogo.enabled = bActive;
			LoadLogo.color = C;
			SaveLogo.enabled = bActive;
			SaveLogo.color = C;
		}
	}

	protected void Fade(bool bIn, float FadeDuration)
	{
		Color C = Color.white;
		if (!bIn)
			C = new Color(1f, 1f, 1f, 0f);
		foreach (LoadSaveSlot S in Slots)
		{
			S.Fade(bIn, FadeDuration);
		}
		BG1.DOColor(C, FadeDuration).SetEase(Ease.Linear);
		BG2.DOColor(C, FadeDuration).SetEase(Ease.Linear);
		BG3.DOColor(C, FadeDuration).SetEase(Ease.Linear);
		BG4.DOColor(C, FadeDuration).SetEase(Ease.Linear);
		BackButtonImage.DOColor(C, FadeDuration).SetEase(Ease.Linear);
		PageLabel.DOColor(C, FadeDuration).SetEase(Ease.Linear);
		PageLeftButtonImage.DOColor(C, FadeDuration).SetEase(Ease.Linear);
    PageRightButtonImage.DOColor(C, FadeDuration).SetEase(Ease.Linear);

		if (bIn)
		{
			if (bSave)
			{
				SaveLogo.DOColor(C, FadeDuration).SetEase(Ease.Linear);
			} else 
			{
				LoadLogo.DOColor(C, FadeDuration).SetEase(Ease.Linear);
			}
		} 
		else 
		{
			// Disable is attached to the current mode's logo tween alone, so the panel switches
			// off once, when the fade ends.
			if (bSave)
			{
				SaveLogo.DOColor(C, FadeDuration).SetEase(Ease.Linear).OnComplete(Disable);
			} else 
			{
				LoadLogo.DOColor(C, FadeDuration).SetEase(Ease.Linear).OnComplete(Disable);
			}
		}
	}

	public void NextPage()
	{
		// The page is clamped to 10; calling this at page 10 leaves it there but still refreshes
		// the label.
		CurrentPage = Mathf.Min(10, CurrentPage + 1);
		UpdatePageLabel();
	}

	public void PreviousPage()
	{
		CurrentPage = Mathf.Max(1, CurrentPage - 1);
		UpdatePageLabel();
	}

	protected void UpdatePageLabel()
	{
		// Page 3, for example, shows as 3/10.
		PageLabel.text = CurrentPage + "/10";
	}

	public void Open(bool Save)
	{
		CurrentPage = 1;
		UpdatePageLabel();
		bSave = Save;
		Enable();
		Fade(true, 1f);
	}

	public void Close()
	{
		Fade(false, 1f);
		// The menu is opened without waiting for the fade-out to finish.
		Menu.Open();
	}
}
