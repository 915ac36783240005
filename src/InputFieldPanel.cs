/*
 * Shows a single text input field that script calls place and style, and hands the entered text to
 * a stored callback. SetInputField sets the position, size, colour, length limit, font and
 * callback. Enable and Disable toggle the field object and a flag that governs the placeholder.
 * OnInputFieldChange and OnInputFieldEnd handle the field's change and end-edit text, and only
 * non-empty text reaches the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldPanel : MonoBehaviour
{
    protected const float TextSizeFactor = 0.75f;
    protected static InputFieldPanel ifpInstance;

    public InputField MyInputField;
    public Image MyInputFieldImage;
    public Text MyInputFieldLabel;
    public Text MyInputFieldPlaceholderLabel;
    protected bool InputFieldEnabled;
    protected InputDoneDelegate OnInputDone;
    protected string CurrentInputFieldContent;

    public static InputFieldPanel Instance
    {
        get { return ifpInstance; }
    }

    private void Awake()
    {
        ifpInstance = this;
        DisableInputField();
        OnInputDone = null;
    }

    public void EnableInputField()
    {
        SetInputFieldEnabled(true);
        InputFieldEnabled = true;
    }

    public void DisableInputField()
    {
        SetInputFieldEnabled(false);
        InputFieldEnabled = false;
    }

    protected void SetInputFieldEnabled(bool bEnabled)
    {
        MyInputField.gameObject.SetActive(bEnabled);
        // Every show or hide clears the text, so earlier input never carries over.
        MyInputField.text = string.Empty;
    }

    public void SetInputField(int XPos, int YPos, int Width, int Height, int R, int G, int B, int TextLimit, string FontName, int FontSize, InputDoneDelegate CB)
    {
        // Y counts down from the top, as in InGamePanel.SetTextArea: X 100, Y 50 gives (-540,
        // 310).
        MyInputFieldImage.rectTransform.anchoredPosition = new Vector2(XPos - 640, -YPos + 360);
        MyInputFieldImage.rectTransform.sizeDelta = new Vector2(Width, Height);
        MyInputField.characterLimit = TextLimit;
        MyInputFieldLabel.color = new Color(R / 255f, G / 255f, B / 255f, 1f);
        MyInputFieldLabel.font = TextFontManager.Instance.GetFont(FontName).MyFont;
        // The size is scaled by 0.75 and truncated, so 30 becomes 22.
        MyInputFieldLabel.fontSize = (int)(FontSize * TextSizeFactor);
        OnInputDone = CB;
    }

    public void OnInputFieldChange(string S)
    {
        CurrentInputFieldContent = S;
        // The placeholder shows only while the field is enabled and empty.
        if (InputFieldEnabled)
        {
            if (CurrentInputFieldContent.Length > 0)
            {
                MyInputFieldPlaceholderLabel.enabled = false;
            }
            else
            {
                MyInputFieldPlaceholderLabel.enabled = true;
            }
        }
        else
        {
            MyInputFieldPlaceholderLabel.enabled = false;
        }
    }

    public void OnInputFieldEnd(string S)
    {
        CurrentInputFieldContent = S;
        // The field's own text is checked rather than S. The callback stays set afterwards and
        // runs only for non-empty text.
        string InputFieldContent = MyInputField.text;
        if (InputFieldContent != null && InputFieldContent != string.Empty && InputFieldContent.Length > 0)
        {
            if (OnInputDone != null)
            {
                OnInputDone(InputFieldContent);
                InputFieldContent = null;
            }
        }
    }

    public delegate void InputDoneDelegate(string R);
}
