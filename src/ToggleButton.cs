/*
 * One of a pair of mutually exclusive buttons. When highlighted it shows the Highlight image and
 * hides and disables its own image and button, and when not highlighted it does the reverse. Click
 * highlights this button and tells Partner to drop its highlight. Wake must run before SetActive,
 * Fade or Click, because it caches the Image and Button those methods use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ToggleButton : MonoBehaviour
{
	public ToggleButton Partner;
	public Image Highlight;
	protected Button MyButton;
	protected Image MyImage;

	protected bool bHighlighted = false;
	/// <summary>
	/// Setting this only changes the flag, and the visuals follow at the next Wake.
	/// </summary>
	public bool Highlighted {get{return bHighlighted;}set{bHighlighted = value;}}

	public void Wake()
	{
		Debug.Log ("ToggleButton:Wake:" + gameObject.name);
        MyImage = GetComponent<Image>();
        MyButton = GetComponent<Button>();

        if (bHighlighted)
        {
        	Debug.Log ("Highlighted");
        	Highlight.enabled = true;
        	Highlight.color = Color.white;
        	MyButton.enabled = false;
        	MyImage.enabled = false;
   			MyImage.color = new Color(1.0f,1.0f,1.0f,0.0f);
        }
        else
        {
        	Debug.Log ("Not");
        	Highlight.enabled = false;
        	Highlight.color = new Color(1.0f,1.0f,1.0f,0.0f);
        	MyButton.enabled = true;
        	MyImage.enabled = true;
        	MyImage.color = Color.white;
        }
	}

	public void SetActive(bool bActive, Color C)
	{
		Debug.Log ("ToggleButton:SetActive:" + gameObject.name);
        // SetActive and Fade touch only the image that the current state shows and leave the other
        // one as it is.
        if (bHighlighted)
        {
        	Debug.Log ("Highlighted");
        	Highlight.enabled = bActive;
        	Highlight.color = C;
        }
        else
        {
        	Debug.Log ("Not");
        	MyButton.enabled = bActive;
        	MyImage.enabled = bActive;
        	MyImage.color = C;
        }
        
	}

	public void Fade(Color C,float Dur)
	{
        if (bHighlighted)
        {
        	Highlight.DOColor(C,Dur).SetEase(Ease.Linear);
        }
        else
        {
        	MyImage.DOColor(C,Dur).SetEase(Ease.Linear);
        }
	}

	public void Click()
	{
		bHighlighted = true;
		Highlight.enabled = true;
		Highlight.color = Color.white;
		MyImage.enabled = false;
		MyButton.enabled = false;
		Partner.PartnerClick();
	}

	public void PartnerClick()
	{
		bHighlighted = false;
		// The Highlight colour is left unchanged here, and only its enabled flag is cleared.
		Highlight.enabled = false;
		MyImage.enabled = true;
		MyImage.color = Color.white;
		MyButton.enabled = true;
	}
}
