/*
 * Sets the transparency of a named asset, with variables in the name replaced first, and ends on
 * its first update.
 */
using UnityEngine;

//Transparency,Image,0

public class TransparencyGSC : GameScriptCommand 
{
	public string Name;
	public int Transparency;
	
	public TransparencyGSC(string N, int T)
	{
		Name = N;
		Transparency = T;
	}
		
	protected override void Begin() 
	{
		string ProcessedImageName = ProcessVariableNamesInString(Name);
		// ImageManager is tried first and CanvasManager only if it reports false. The error is
		// logged only if both report false.
		if(	ImageManager.Instance.Transparency(ProcessedImageName, Transparency) == false &&
			CanvasManager.Instance.Transparency(ProcessedImageName, Transparency) == false)
		{
			Debug.LogError("Could not find asset::"+ProcessedImageName+":: to change transparency to::"+Transparency);
		}
	}
	
	protected override bool DoUpdate(float DT)
	{
		return false;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(TransparencyGSC);
	}
}
