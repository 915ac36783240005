/*
 * Sets a named canvas item's layer order in Begin and finishes at once. The name is passed exactly
 * as written, without {{...}} expansion.
 */
using UnityEngine;

public class LayerOrderGSC : GameScriptCommand
{
	public string Name;
	public int LayerOrder;
	
    public LayerOrderGSC(string N, int L)
	{
		Name = N;
		LayerOrder = L;
	}

	override protected void Begin()
	{
        CanvasManager.Instance.SetLayerOrder( Name, LayerOrder );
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
		return typeof(LayerOrderGSC);
    }
}
