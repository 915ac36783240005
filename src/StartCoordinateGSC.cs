/*
 * Sets the canvas's default coordinates from two integers, such as -250,-250, as it begins, and
 * ends on its first update.
 */
using UnityEngine;
using DG.Tweening;

// StartCoordinate,-250,-250

public class StartCoordinateGSC : GameScriptCommand 
{
	public int XCoord;
	public int YCoord;
	
	public StartCoordinateGSC(int X, int Y)
	{
		XCoord = X;
		YCoord = Y;
	}
		
	protected override void Begin() 
	{
		CanvasManager.Instance.SetDefaultCoordinates(XCoord, YCoord);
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
		return typeof(StartCoordinateGSC);
	}
}
