/*
 * Button driven by script data. It plays optional rollover and click sounds and passes clicks,
 * with ButtonType and two parameters, to GameScriptManager. UpdateImage picks the sprite from
 * variable state in three cases. A "variable" button shows RolloverImage when a named string
 * variable equals Parameter2. A "screenmode" button does so when screenmode equals Parameter1. A
 * name starting with save_load_slot shows that slot's screenshot for the current page, if one
 * exists.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButton : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
	public RectTransform RT;
	public Button MyButton;
	public Image MyImage;
	public CanvasLayer Layer;
	public string Name;

	public Texture2D ButtonImage;
	public Texture2D RolloverImage;
	public Texture2D ClickedImage;

	public string ActualButtonImageFilename;
	public string ActualRolloverImageFilename;
	public string ActualClickedImageFilename;

	public AudioSource RolloverSound;
	public AudioSource ClickedSound;

	public string ActualRolloverSoundFilename;
	public string ActualClickedSoundFilename;

	public string ButtonType;
	public string Parameter1;
	public string Parameter2;

	public bool bSystem;
	public bool Destroyed;

	protected IxsafenResourceRequest UpdateRequest;
	protected bool bUpdatePending;

	#region IPointerEnterHandler implementation

	void IPointerEnterHandler.OnPointerEnter (PointerEventData eventData)
	{
		if (RolloverSound != null)
		{
			RolloverSound.Play();
		}
	}

	#endregion

	/// <summary>
	/// The click sound plays before the script runs, so it still starts even if the script changes
	/// the scene.
	/// </summary>
	public void OnClick()
	{
		if (ClickedSound!=null)
		{
			ClickedSound.Play();
		}

		// First, check for ButtonExecutes scripting that needs to run:
        GameScriptManager.Instance.ButtonExecutes(ButtonType,Parameter1,Parameter2);
	}

	public void OnPointerExit (PointerEventData eventData)
	{
	}

	/// <summary>
	/// This toggles interactable, so the button stays enabled but ignores input until restored.
	/// </summary>
	public void TemporarilyDisable()
	{
		MyButton.interactable = false;
	}

	public void RestoreTempDisabled()
	{
		MyButton.interactable = true;
	}

	public void UpdateVariable()
	{
		UpdateImage();
	}

	public void UpdateImage()
	{
		if (ButtonType == "variable")
		{
			Texture2D B = ButtonImage;

			bool bVariable = false;
			string LeftVarName = Parameter1;
			// A leading $ is stripped either way. For example, Parameter1 "$mode" with Parameter2
			// "\"on\"" compares the value of mode against on.
			if (LeftVarName.StartsWith("$"))
			{
				bVariable = true;
				LeftVarName = LeftVarName.Substring(1);
			}
			string RightValue = Parameter2;
			// Quotes are removed only when both the first and the last characters are quotes.
			if (RightValue.StartsWith("\"") && RightValue.EndsWith("\""))
			{
				RightValue = Parameter2.Substring(1,Parameter2.Length-2);
			}
			
			string DefinedValue = VariableManager.Instance.GetStringValue(LeftVarName);

			if (DefinedValue == RightValue)
			{
				B = RolloverImage;
			}
			
			// The sprite covers the whole texture with its pivot at the bottom-left corner.
			MyImage.sprite = Sprite.Create (B,new Rect (0.0f,0.0f,B.width,B.height),Vector2.zero);
		}

		if (ButtonType == "screenmode")
		{
			Texture2D B = ButtonImage;

			string CurrentValue = VariableManager.Instance.GetStringValue("screenmode");

			if (CurrentValue == Parameter1)
			{
				B = RolloverImage;
			}
			
			MyImage.sprite = Sprite.Create (B,new Rect (0.0f,0.0f,B.width,B.height),Vector2.zero);
		}

		// This is a separate check rather than an else, so a name match applies whatever the
		// ButtonType.
		if (Name.StartsWith("save_load_slot"))
		{
			// So here we need a bit of work.
			// We're looking for a screenshot with the LOADING name as opposed to the SAVING name.
			bUpdatePending = true;
			// save_load_slot is 14 characters, so a name like save_load_slot3 gives slot 3, and a
			// non-numeric remainder makes int.Parse throw.
			string number = Name.Substring(14);
			int slot = int.Parse(number);
			// The %page variable must hold a number, or int.Parse throws.
			int page = int.Parse(VariableManager.Instance.GetStringValue("%page"));

			string ScreenshotFilename = SnapshotManager.Instance.GetScreenshotFilenameFromPageAndSlot(page,slot);
			// An existing screenshot is used for both the normal and the highlighted sprite, and
			// otherwise the plain button image is loaded again and used for both.
			if (File.Exists(ScreenshotFilename))
			{
				Texture2D OtherImage = ResourceManager.Instance.LoadWWW(ScreenshotFilename) as Texture2D;
				MyImage.sprite = Sprite.Create (OtherImage,new Rect (0.0f,0.0f,OtherImage.width,OtherImage.height),Vector2.zero);
				// Highlighted
				SpriteState SS = MyButton.spriteState;
				SS.highlightedSprite = Sprite.Create (OtherImage,new Rect (0.0f,0.0f,OtherImage.width,OtherImage.height),Vector2.zero);
				MyButton.spriteState = SS;
			}
			else
			{
				Texture2D B = ResourceManager.Instance.Load(ActualButtonImageFilename) as Texture2D;
				MyImage.sprite = Sprite.Create (B,new Rect (0.0f,0.0f,B.width,B.height),Vector2.zero);
				// Highlighted
				SpriteState SS = MyButton.spriteState;
				SS.highlightedSprite = Sprite.Create (B,new Rect (0.0f,0.0f,B.width,B.height),Vector2.zero);
				MyButton.spriteState = SS;
			}
		}
	}

	void Update()
	{
	}

}
