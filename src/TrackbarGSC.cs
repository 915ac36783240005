/*
 * Adds a trackbar to the canvas at a given position and size, with a response string and an
 * optional image. The image name is reduced to its bare filename, then taken from
 * ResourceManager's cache if already loaded or loaded otherwise. It is then passed to
 * CanvasManager with the other values. The command ends on its first update.
 */
using UnityEngine;
using System.IO;

//Trackbar,TrackbarName,Width,Height,2,2,1,1

public class TrackbarGSC : GameScriptCommand 
{
	public string TrackbarName;
	public int XCoord;
	public int YCoord;
	public int Width;
	public int Height;
	public string Response;
	public string ImageName;
	
	protected IxsafenResourceRequest ImageLoader;
	protected Texture2D TrackbarImage;
	protected bool bLoadedImage;
	protected string PureImageFile;
	protected bool bDone;
	
	public TrackbarGSC(int X, int Y, int W, int H, string Rsp, string Img)
	{
		// The name is always Trackbar, whatever the script line holds.
		TrackbarName = "Trackbar";
		XCoord = X;
		YCoord = Y;
		Width = W;
		Height = H;
		Response = Rsp;
		ImageName = Img;
	}
		
	protected override void Begin() 
	{
		bDone = false;
		
		// Both coordinates at -999 mean that no trackbar is added.
		if(XCoord == -999 && YCoord == -999)
		{
			bDone = true;
		}
		else if(ImageName != "none")
		{
			bLoadedImage = false;
			PureImageFile = Path.GetFileNameWithoutExtension(ImageName);
			
			if( ResourceManager.Instance.Texture2DIsLoaded(PureImageFile))
			{
					TrackbarImage = ResourceManager.Instance.GetTexture2D(PureImageFile);
					if(TrackbarImage != null)
					{
						bLoadedImage = true;
					}
			}
			else
			{
				// The as cast gives null if the resource is not a Texture2D, and AddTrackbar then
				// receives a null image.
				TrackbarImage = ResourceManager.Instance.Load(PureImageFile) as Texture2D;
			}
			
			AddTrackbar();
		}
		else
		{
			// With the image name none, AddTrackbar is not called either.
			bLoadedImage = true;
		}
	}
	
	protected void AddTrackbar()
	{
		CanvasManager.Instance.AddTrackbar(TrackbarName,XCoord, YCoord, Width, Height, Response, TrackbarImage);
	}
	
	protected override bool DoUpdate(float DT)
	{
		return false;
	}
	
	protected override void Finish()
	{
		ImageLoader = null;
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(TrackbarGSC);
	}
}
