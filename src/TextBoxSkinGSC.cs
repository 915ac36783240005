/*
 * Swaps the text box's frame texture. Variables in the script's filename are replaced and its
 * directory and extension are stripped. The bare name is loaded through ResourceManager and handed
 * to the panel together with the texture. The command ends on its first update.
 */
using UnityEngine;
using System.IO;

// TextBoxSkin,Frame3  

public class TextBoxSkinGSC : GameScriptCommand 
{
	public string Filename;
	protected bool bDone;
	protected IxsafenResourceRequest Loader;
	protected string PureFilename;
	
	public TextBoxSkinGSC(string F)
	{
		Filename = F;
	}
		
	protected override void Begin() 
	{
		bDone = false;
		
		string ProcessedFilename = ProcessVariableNamesInString(Filename);
		// Names shorter than four characters once processed are skipped.
		if(ProcessedFilename.Length >= 4)
		{
			PureFilename = Path.GetFileNameWithoutExtension(ProcessedFilename);
			
			// The as cast yields null if the loaded resource is not a Texture2D.
			Texture2D NewTexture = ResourceManager.Instance.Load(PureFilename) as Texture2D;
			InGamePanel.Instance.SetTextBoxSkin(NewTexture, PureFilename);
		}
	}
	
	protected override bool DoUpdate(float DT)
	{
		return false;
	}
	
	protected override void Finish()
	{
		Loader = null;
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(TextBoxSkinGSC);
	}
}
