/*
 * Shows or hides one save/load slot, with its image, button, date and chapter labels, either at
 * once or by tweening colours.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadSaveSlot : MonoBehaviour
{
	public Image MyImage;
    public Button MyButton;
  	public Text  DateLabel;
	public Text  ChapterLabel;
	public void Enable()
	{
		SetActive(true);
	}

	public void Disable()
	{
		SetActive(false);
	}

	public void SetActive(bool bActive)
	{
		// Unlike in LoadSavePanel, shown elements here become opaque at once, and the chapter
		// label uses yellow instead of white.
		Color C = new Color(1f, 1f, 1f, 0f);
		if (bActive) 
		{
			C = Color.white;
		}
		MyImage.enabled = bActive;
		MyImage.color = C;
		MyButton.enabled = bActive;
		DateLabel.enabled = bActive;
		DateLabel.color = C;
		ChapterLabel.enabled = bActive;
		if (bActive)
		{
			ChapterLabel.color = Color.yellow;
		} else 
			ChapterLabel.color = C;
		
	}

	/// <summary>
	/// Only colours change here; enabled flags, including the button's, are left to SetActive.
	/// </summary>
	public void Fade(bool bIn, float FadeDuration)
	{
		Color C = Color.white;
		if (!bIn)
			C = new Color(1f, 1f, 1f, 0f);
		MyImage.DOColor(C, FadeDuration).SetEase(Ease.Linear);
		DateLabel.DOColor(C, FadeDuration).SetEase(Ease.Linear);
		if (bIn)
		{
			ChapterLabel.DOColor(Color.yellow, FadeDuration).SetEase(Ease.Linear);
		} else
		{
			ChapterLabel.DOColor(C, FadeDuration).SetEase(Ease.Linear);
		}
	}
}
