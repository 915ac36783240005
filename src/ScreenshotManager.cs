/*
 * TakeScreenshot only raises a flag. On the next OnPostRender, the frame is read into a full-size
 * texture with mipmaps, and mip level 3 (an eighth of each side) is copied into a small texture.
 * That small texture is encoded to JPG bytes, which are kept in PixelData. SaveScreenshot writes
 * those bytes, so it needs a capture to have finished first. SetAR fits the attached camera's
 * viewport to 16:9.
 */
using UnityEngine;
using System.IO;

public class ScreenshotManager : MonoBehaviour {

	protected static ScreenshotManager smInstance;

	protected bool GrabScreenshot = false;
	protected Texture2D ScreenshotTex;
	protected Texture2D MiniTex;
	protected byte[] PixelData;

	public static ScreenshotManager Instance {
		get {return smInstance;}
	}
		
	// Use this for initialization
	public void Awake () {
		// The mip chain is created here because OnPostRender reads mip level 3 with GetPixels(3).
		ScreenshotTex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		smInstance = this;
	}

	public void TakeScreenshot() {
		GrabScreenshot = true;
	}

	public void SaveScreenshot(string F) {
		Debug.Log ("Save Screenshot");
		File.WriteAllBytes(F, PixelData);
	}
	
	void OnPostRender() {
		if (GrabScreenshot) {
			if (ScreenshotTex.width != Screen.width || ScreenshotTex.height != Screen.height) {
				ScreenshotTex.Resize(Screen.width, Screen.height);
			}
			// The last argument recalculates mipmaps after the read, so level 3 reflects this
			// frame.
			ScreenshotTex.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0, true );
			ScreenshotTex.Apply();

			// The sizes match the mip 3 size. For example, 1920x1080 gives 240x135. Max(1, …)
			// keeps at least one pixel on tiny screens.
			int Width = Mathf.Max (1,Screen.width >> 3);
			int Height = Mathf.Max (1,Screen.height >> 3);
			Color[] MiniPixelData = ScreenshotTex.GetPixels(3);

			MiniTex = new Texture2D(Width, Height, TextureFormat.RGB24, false);
			MiniTex.SetPixels(MiniPixelData);
			PixelData = MiniTex.EncodeToJPG();
			// Only the JPG bytes are kept, and the small texture is destroyed each time.
			Destroy(MiniTex);

			GrabScreenshot = false;
		}
	}

	void OnEnable() {
	}

	void OnDisable() {
	}

	void OnResolutionChanged(Vector2 Res) {
		SetAR((int) Res.x, (int) Res.y);
	}

	/// <summary>
	/// A window narrower than 16:9 gets bars top and bottom. For example, 1024x768 gives scale
	/// 0.75, so the height is 0.75 and y is 0.125. A wider window gets bars at the sides, with
	/// width 1/scale centred horizontally.
	/// </summary>
	void SetAR(int X, int Y) {
		float target_aspect = 16.0f / 9.0f;
		float window_aspect = (float)X / (float)Y;
		float scale = window_aspect / target_aspect;
		Camera cam = GetComponent<Camera>();  
		if(scale < 1.0f){
			Rect rect = cam.rect;
			rect.width = 1.0f;
			rect.height = scale;
			rect.x = 0;
			rect.y = (1.0f - scale)/2.0f;
			cam.rect = rect;
		}else{
			float scalewidth = 1.0f / scale;
			Rect rect = cam.rect;
			rect.width = scalewidth ;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth)/2.0f;
			rect.y = 0;
			cam.rect = rect;
		}
	}
}
