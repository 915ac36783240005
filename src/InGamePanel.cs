/*
 * Drives the in-game dialogue box and the pause panel through one static instance, which Awake
 * sets along with the default font, size and colour. Text is kept in TextBoxContent as rich text.
 * Each piece is wrapped in colour and size tags built from the current settings, then either shown
 * at once or typed out with DOTween's DOText. Style setters keep their values in fields, so
 * GetSnapshot can capture the box and label state and SetSnapshot can restore it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InGamePanel : MonoBehaviour
{
    protected const float TextSizeFactor = 0.75f;
    /// <summary>
    /// Holds the instance that woke last, and is null before any instance has woken.
    /// </summary>
    protected static InGamePanel igpInstance;   // Static instance

    //  Main Panel
    public Image TextBox;
    public Text TextBoxLabel;
    public Image[] PausePanelImages;
    public Button[] PausePanelButtons;

    public ImageItem TextBoxImageItem;                      // Image Background used for Text Window and Menu background.
    public TextFont DefaultFont;

    //          Text writing members
    protected string TextBoxContent = string.Empty;
    protected int CurrentTextSize;
    protected string TextBoxSkinFilename;
    protected Color cTextShadowColor;
    protected Color TextLabelColor = Color.white;
    protected float fTextSpacing = 1f;
    protected int iTextShadowMode;
    protected Color cTextColor;
    protected int iTextSize;
    protected TextFont tfCurrentTextFont;
    //          Text writing members

    //  Static pointer to the current instance of this class
    public static InGamePanel Instance
    {
        get { return igpInstance; }
    }

    void Awake()
    {
        igpInstance = this;

        SetTextFont(DefaultFont);
        // 25 is scaled by 0.75 and truncated, which gives a tag size of 18.
        SetTextSize(25);
        SetTextColor(255, 255, 255, 255);
        Disable();
    }

    public void SetTextWindowTransparency() {
        Color c = TextBoxImageItem.MyImage.color;
       
        TextBoxImageItem.MyImage.color = c;
    }

    public void SetSnapshot(InGamePanelSnapshot IGPS)
    {
        TextBoxSkinFilename = IGPS.TextBoxSkinFilename;
        if (TextBoxSkinFilename != string.Empty)
        {
            SetTextBoxSkin(Resources.Load(TextBoxSkinFilename) as Texture2D, TextBoxSkinFilename);
        }
        TextBoxImageItem.RT.anchoredPosition = IGPS.TextBoxImageAnchorPos;
        TextBoxImageItem.RT.sizeDelta = IGPS.TextBoxImageSizeDelta;
        TextBoxImageItem.RT.localScale = IGPS.TextBoxImageLocalScale;
        TextBoxImageItem.MyImage.enabled = IGPS.TextBoxEnabled;
        // The saved alpha is replaced by the current text window option.
        Color c = IGPS.TextBoxColor;
        c.a = GameOptionsManager.Instance.TextWindow;
        TextBoxImageItem.MyImage.color = c;

        TextBoxContent = IGPS.TextBoxLabelContent;
        TextBoxLabel.text = TextBoxContent;
        SetTextShadowColor(IGPS.TextShadowColor);
        TextLabelColor = IGPS.TextLabelColor;
        // Snapshots hold the unscaled size, and this call scales it again; see GetSnapshot.
        SetTextSize(IGPS.TextLabelSize);
        SetTextFont(TextFontManager.Instance.GetFont(IGPS.TextLabelFont));
        TextBoxLabel.rectTransform.anchoredPosition = IGPS.TextBoxLabelAnchorPos;
        TextBoxLabel.rectTransform.sizeDelta = IGPS.TextBoxLabelSizeDelta;
        TextBoxLabelAlpha = IGPS.TextBoxLabelAlpha;
        TextBoxLabel.lineSpacing = fTextSpacing = IGPS.TextBoxLabelTextSpacing;
        SetTextShadow(IGPS.TextBoxLabelShadowMode);
        cTextColor = IGPS.TextColor;
    }

    public InGamePanelSnapshot GetSnapshot()
    {
        // TextLabelSize undoes the 0.75 scale with a ceiling so that a restore lands on the same
        // size: 18 / 0.75 = 24, and SetTextSize(24) gives 18 again.
        InGamePanelSnapshot IGPS = new InGamePanelSnapshot()
        {
            TextBoxSkinFilename = TextBoxSkinFilename,
            TextBoxImageAnchorPos = TextBoxImageItem.RT.anchoredPosition,
            TextBoxImageSizeDelta = TextBoxImageItem.RT.sizeDelta,
            TextBoxImageLocalScale = TextBoxImageItem.RT.localScale,
            TextBoxEnabled = TextBoxImageItem.MyImage.enabled,
            TextBoxColor = TextBoxImageItem.MyImage.color,
            TextShadowColor = TextShadowColor,
            TextLabelColor = TextLabelColor,
            TextLabelSize = (int)System.Math.Ceiling(TextSize / TextSizeFactor),
            TextLabelFont = CurrentTextFont.name,
            TextBoxLabelAnchorPos = TextBoxLabel.rectTransform.anchoredPosition,
            TextBoxLabelSizeDelta = TextBoxLabel.rectTransform.sizeDelta,
            TextBoxLabelAlpha = TextBoxLabelAlpha,
            TextBoxLabelTextSpacing = TextSpacing,
            TextBoxLabelShadowMode = TextShadowMode,
            TextBoxLabelContent = TextBoxContent,
            TextColor = cTextColor
        };
        return IGPS;
    }

    public void Disable()
    {
        SetActive(false);
    }

    public void Enable()
    {
        SetActive(true);
    }

    /// <summary>
    /// Tweens both the label colour and its CanvasRenderer alpha back to TextLabelColor's values;
    /// the renderer alpha is kept apart from the colour.
    /// </summary>
    public void FadeInText(float Duration)
    {
        TextBoxLabel.DOColor(TextLabelColor, Duration).SetEase(Ease.Linear);
        DOTween.To(() => TextBoxLabelAlpha, x => TextBoxLabelAlpha = x, TextLabelColor.a, Duration);
    }

    public void FadeOutText(float Duration)
    {
        // Only the renderer alpha goes to 0, and the label colour is kept for the next FadeInText.
        DOTween.To(() => TextBoxLabelAlpha, x => TextBoxLabelAlpha = x, 0f, Duration);
    }

    /// <summary>
    /// Wraps the CanvasRenderer alpha so that DOTween.To can get and set it.
    /// </summary>
    public float TextBoxLabelAlpha
    {
        get { return TextBoxLabel.canvasRenderer.GetAlpha(); }
        set { TextBoxLabel.canvasRenderer.SetAlpha(value); }
    }


    public ImageItem GetTextBoxImageItem()
    {
        return TextBoxImageItem;
    }

    protected void SetActive(bool bActive)
    {
        // Hidden pause elements become transparent white and shown ones become opaque white, with
        // no fade. The text box is left untouched.
        Color C = Color.white;
        if (!bActive)
        {
            C = new Color(1f, 1f, 1f, 0f);
        }
        foreach (Image I in PausePanelImages)
        {
            I.enabled = bActive;
            I.color = C;
        }
        foreach (Button B in PausePanelButtons)
        {
            B.enabled = bActive;
        }
    }

    public void HideTextBox(float Duration)
    {
        // A duration shorter than one script frame hides the box at once instead of starting a
        // tween.
        if (Duration < GameScriptManager.Instance.DeltaTime)
        {
            TextBox.enabled = false;
        }
        else
        {
            // The box is left at zero alpha, so showing it again needs its colour restored.
            TextBox.DOColor(new Color(1f, 1f, 1f, 0f), Duration).SetEase(Ease.Linear).OnComplete(() =>
            {
                TextBox.enabled = false;
            });
        }
    }

    public Color TextShadowColor
    {
        get { return cTextShadowColor; }
    }

    public void SetTextShadowColor(Color C)
    {
        cTextShadowColor = C;
        // Both effects get the colour, so switching modes keeps it. The label needs both a Shadow
        // and an Outline component.
        TextBoxLabel.GetComponent<Shadow>().effectColor = C;
        TextBoxLabel.GetComponent<Outline>().effectColor = C;
    }

    public void SetTextArea(int X, int Y, int Width, int Height)
    {
        // X and Y count from the top-left corner, with Y growing downward: X 100, Y 50 gives
        // (-540, 310). SetTextBoxArea below uses its values without this conversion.
        TextBoxLabel.rectTransform.anchoredPosition = new Vector2(-640 + X, 360 - Y);
        TextBoxLabel.rectTransform.sizeDelta = new Vector2(Width, Height);
    }

    public void SetTextBoxArea(int X, int Y, int Width, int Height)
    {
        TextBox.rectTransform.anchoredPosition = new Vector2(X, Y);
        TextBox.rectTransform.sizeDelta = new Vector2(Width, Height);
    }

    public void SetTextBoxSkin(Texture2D T, string ActualSkinFilename)
    {
        // The filename is recorded so GetSnapshot saves it and SetSnapshot can reload the texture
        // with Resources.Load.
        TextBoxSkinFilename = ActualSkinFilename;
        TextBox.sprite = Sprite.Create(T, new Rect(0, 0, T.width, T.height), Vector2.zero);
    }

    public float TextSpacing
    {
        get { return fTextSpacing; }
    }

    public void SetTextSpacing(int Space)
    {
        // Line spacing is a ratio to the tag size: size 18 with Space 9 gives 27 / 18 = 1.5. The
        // division is done in float, so a size of 0 yields infinity or NaN rather than an
        // exception.
        float NewSpace = ((float)(CurrentTextSize + Space)) / ((float)CurrentTextSize);
        fTextSpacing = NewSpace;
        TextBoxLabel.lineSpacing = NewSpace;
    }

    public int TextShadowMode
    {
        get { return iTextShadowMode; }
    }

    // 0 - none, 1 - shadow; 2 - outline; 3 - drop shadow; 4 - offset;
    public void SetTextShadow(int SS)
    {
        iTextShadowMode = SS;
        // Modes 3 and 4 act like mode 2. Any other value is stored but leaves both components
        // unchanged.
        switch (SS)
        {
            case (0):
                TextBoxLabel.GetComponent<Shadow>().enabled = false;
                TextBoxLabel.GetComponent<Outline>().enabled = false;
                break;
            case (1):
                TextBoxLabel.GetComponent<Shadow>().enabled = true;
                TextBoxLabel.GetComponent<Outline>().enabled = false;
                break;
            case (2):
                TextBoxLabel.GetComponent<Shadow>().enabled = false;
                TextBoxLabel.GetComponent<Outline>().enabled = true;
                break;
            case (3):
                TextBoxLabel.GetComponent<Shadow>().enabled = false;
                TextBoxLabel.GetComponent<Outline>().enabled = true;
                break;
            case (4):
                TextBoxLabel.GetComponent<Shadow>().enabled = false;
                TextBoxLabel.GetComponent<Outline>().enabled = true;
                break;
        }
    }

    protected string GetTextOpenTags()
    {
        // For white text at size 18 this gives <color=#FFFFFF><size=18>, and the colour's alpha is
        // left out.
        return "<color=" + GetCurrentTextColorAsHex() + "><size=" + CurrentTextSize + ">";
    }

    protected string GetCurrentTextColorAsHex()
    {
        Color C = TextColor;
        // The byte cast truncates each scaled channel, so 0.5 becomes 127, which is written as 7F.
        return "#" + GetColorString((byte)(C.r * 255f)) + GetColorString((byte)(C.g * 255f)) + GetColorString((byte)(C.b * 255f));
    }

    protected string GetTextCloseTags()
    {
        return "</size></color>";
    }

    public void ClearText()
    {
        TextBoxContent = string.Empty;
        TextBoxLabel.text = TextBoxContent;
    }

    public Color TextColor
    {
        get { return cTextColor; }
    }

    public void SetTextColor(byte R, byte G, byte B, byte A)
    {
        // Text already written keeps the colour in its tags. The new colour applies from the next
        // Set or Add text call.
        Color C = new Color(((float)R) / 255f, ((float)G) / 255f, ((float)B) / 255f, ((float)A) / 255f);
        cTextColor = C;
    }

    protected string GetColorString(byte b)
    {
        return b.ToString("X2");
    }

    public int TextSize
    {
        get { return iTextSize; }
    }

    public void SetTextSize(int Size)
    {
        // The fraction is dropped, so 25 and 24 both become 18.
        Size = (int)(Size * TextSizeFactor);
        iTextSize = Size;
        CurrentTextSize = Size;
    }

    public TextFont CurrentTextFont
    {
        get { return tfCurrentTextFont; }
    }

    public void SetTextFont(TextFont F)
    {
        tfCurrentTextFont = F;
        // The font applies to the whole label, including text already written, because font is not
        // part of the tags.
        TextBoxLabel.font = F.MyFont;
    }

    public void SetTextInstant(string Dialogue)
    {
        TextBoxContent = GetTextOpenTags() + Dialogue + GetTextCloseTags();
        TextBoxLabel.text = TextBoxContent;
    }

    public Tweener SetText(string Dialogue, TweenCallback Completed)
    {
        // The label starts as an empty tag pair and is typed up to the full content. The duration
        // is 0.1 s per dialogue character times (1 - TextSpeed), so 20 characters at speed 0.5
        // take 1 s and speed 1 is instant. The tweener is returned so callers can control it, and
        // Completed runs when it ends.
        TextBoxContent = GetTextOpenTags() + Dialogue + GetTextCloseTags();
        TextBoxLabel.text = GetTextOpenTags() + GetTextCloseTags();
        return TextBoxLabel.DOText(TextBoxContent, Dialogue.Length * 0.1f * (1f - GameOptionsManager.Instance.TextSpeed)).SetEase(Ease.Linear).OnComplete(Completed);
    }

    public void AddTextInstant(string Dialogue)
    {
        TextBoxContent += GetTextOpenTags() + Dialogue + GetTextCloseTags();
        TextBoxLabel.text = TextBoxContent;
    }

    public Tweener AddText(string Dialogue, TweenCallback Completed)
    {
        // The label is first set to the current text plus an empty tag pair. The tween therefore
        // starts from what is already shown, and only the new dialogue is typed.
        TextBoxLabel.text = (TextBoxContent + GetTextOpenTags() + GetTextCloseTags());
        TextBoxContent += GetTextOpenTags() + Dialogue + GetTextCloseTags();
        return TextBoxLabel.DOText(TextBoxContent, Dialogue.Length * 0.1f * (1f - GameOptionsManager.Instance.TextSpeed)).SetEase(Ease.Linear).OnComplete(Completed);
    }

    public void AddLineBreak()
    {
        // The break goes outside any tags and shows at once.
        TextBoxContent += "\n";
        TextBoxLabel.text = TextBoxContent;
    }

}
