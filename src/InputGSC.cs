/*
 * Shows a text input box and holds the script until the panel reports the entered text, then
 * stores that text in a string variable. Begin disables global keys and configures the panel with
 * SetResult as its callback. DoUpdate keeps running until that callback fires. Finish removes the
 * box, writes the variable and restores the keys, so typing cannot trigger global keys while the
 * box is up.
 */
using UnityEngine;

public class InputGSC : GameScriptCommand
{
	/// <summary>
	/// Name of the target variable. A leading $ makes Finish store the result globally.
	/// </summary>
	public string VarName;

	public int XPos;
	public int YPos;
	public int Width;
	public int Height;
	public int TextLimit;
	public string DefaultImage;
	public string RolloverSFX;
	public string ClickedSFX;
	public int Red;
	public int Green;
	public int Blue;
	public int FontSize;
	public int FontBoldness;
	public string FontName;

    protected bool bDone;
    protected string Result;

    public InputGSC(string VN, int X, int Y, int W, int H, int TL, string Img, string RSFX, string CSFX, int R, int G, int B, int FSize, int FBold, string FName)
	{
		VarName = VN;
		XPos = X;
		YPos = Y;
		Width = W;
		Height = H;
		TextLimit = TL;
		DefaultImage = Img;
		RolloverSFX = RSFX;
		ClickedSFX = CSFX;
		Red = R;
		Green = G;
		Blue = B;
		FontSize = FSize;
		FontBoldness = FBold;
		FontName = FName;
	}

	override protected void Begin()
	{
        bDone = false;

        // Lets disable global keys... so that we can type
        KeyManager.Instance.TemporarilyDisableKeys();
        InputFieldPanel.Instance.EnableInputField();

        // Set properties:
        InputFieldPanel.Instance.SetInputField(XPos, YPos, Width, Height, Red, Green, Blue, TextLimit, FontName, FontSize, SetResult );
    }

    /// <summary>
    /// Passed to the panel as its callback. It records the text and sets the flag that ends
    /// DoUpdate's wait.
    /// </summary>
    protected void SetResult( string R )
    {
        bDone = true;
        Result = R;
    }

    override protected bool DoUpdate( float DT )
	{
        return !bDone;
    }

	override protected void Finish()
	{
        string VN = VarName;
        bool bGlobal = false;
        // For example, "$name" stores into name with bGlobal true, while "name" stores into name
        // with bGlobal false.
        if (VarName.StartsWith("$") == true)
        {
            VN = VarName.Substring(1);
            bGlobal = true;
        }

        // Done with the box, remove it and reenable keys
        InputFieldPanel.Instance.DisableInputField();

        VariableManager.Instance.SetString(VN, Result, null, bGlobal);

        KeyManager.Instance.RestoreTemporarilyDisabledKeys();
    }

	override protected System.Type GetCommandType()
	{
		return typeof( GameScriptCommand );
	}
}
