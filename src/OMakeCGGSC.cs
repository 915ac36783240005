using UnityEngine;

/// <summary>
/// Places an image from DefaultImage at XPos,YPos. An empty DefaultImage falls back to Name plus
/// ".jpg".
/// </summary>
public class OMakeCGGSC : GameScriptCommand
{
	public string Name;
	public int XPos;
	public int YPos;
	public int Width;
	public int Height;
	public string DefaultImage;

	public OMakeCGGSC( string N, int X, int Y, int W, int H, string DI )
	{
		Name = N;
		XPos = X;
		YPos = Y;
		Width = W;
		Height = H;
		DefaultImage = DI;
	}

	override protected void Begin()
    {
        if (DefaultImage == string.Empty)
        {
            DefaultImage = Name + ".jpg";
        }

        // Postprocess the image name to see if there are variables:
        string New_DI = ProcessVariableNamesInString(DefaultImage);

        // The min. length of an image filename is 'x.png' - if less than that then we don't have an image, so disable the button
        if (New_DI.Length >= 4)
        {
            // The resource is loaded by bare file name, so the extension and folder are dropped.
            // For example, "cg/a.png" becomes "a".
            string Bare_DI = System.IO.Path.GetFileNameWithoutExtension(New_DI);
            Texture2D T = ResourceManager.Instance.Load(Bare_DI) as Texture2D;
            string NamePP = ProcessVariableNamesInString(Name);

            // DO it!
            CanvasManager.Instance.AddImage(NamePP, Bare_DI, T, XPos, YPos, -200, true, true, false, false);
        }
    }

	override protected bool DoUpdate( float DT )
	{
		return false;
	}

	override protected void Finish()
	{
	}

	override protected System.Type GetCommandType()
	{
		return typeof( OMakeCGGSC );
	}
}
