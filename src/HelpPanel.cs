using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HelpPanel : MonoBehaviour
{
	public MenuPanel Menu;				//	The menu we're attached to and return back to.
	public Image[] Images;				// The main background and various lines that make up this panel
	public Button[] Buttons;			// Back button | 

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

	/// <summary>
	/// Enabling sets alpha to zero so Fade can bring it up from nothing; disabling leaves images
	/// opaque white but hidden.
	/// </summary>
	protected void SetActive(bool bActive)
	{
		Color C = Color.white;
		if (bActive) 
		{
			C = new Color (1f, 1f, 1f, 0f);
		}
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

	protected void Fade(bool bIn, float FadeDuration)
	{
		Color C = Color.white;
		if (!bIn)
			C = new Color(1f, 1f, 1f, 0f);
		int i = 0;
		foreach (Image I in Images)
		{
			// Only the first image ends the fade out with Disable, so everything is switched off once.
			if (i == 0 && !bIn) 
			{
				I.DOColor (C, FadeDuration).SetEase (Ease.Linear).OnComplete (Disable);
			} else 
			{
				I.DOColor (C, FadeDuration).SetEase (Ease.Linear);
			}
			++i;
		}
	}

	public void Open()
	{
		Enable();
		Fade(true, 1f);
	}

	public void Close()
	{
		Fade(false, 1f);
		Menu.Open();
	}
}
