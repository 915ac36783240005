/*
 * Places a scripted button on the canvas, or removes it, in one step. Begin turns each sound and
 * image name into a bare file name and takes the asset from the resource cache when it is already
 * loaded, or loads it otherwise. It then hands the names, assets, geometry and type parameters to
 * CanvasManager through AddButton. Position -999,-999 means removal by ButtonName instead.
 * DoUpdate returns false, so the command ends right after Begin.
 */
using System;
using UnityEngine;

public class ButtonGSC : GameScriptCommand
{
    /// <summary>
    /// Key by which CanvasManager adds or removes the button. A name starting with save_load_slot
    /// also picks the slot whose screenshot is shown.
    /// </summary>
    public string ButtonName;
    public int XCoord;
    public int YCoord;
    public int Width;
    public int Height;
    /// <summary>
    /// Picks which CanvasManager.AddButton overload AddButton uses. quit, none, backlog, nextpage
    /// and previouspage pass no type parameters, jump and variable pass both, and any other type
    /// passes only TypeParameter1.
    /// </summary>
    public string ButtonType;
    /// <summary>
    /// The value none.txt turns artificial text off in AddButton.
    /// </summary>
    public string TypeParameter1;
    public string TypeParameter2;
    /// <summary>
    /// For each image name, the value none means no image: Begin skips it and its bare file name
    /// and texture stay null.
    /// </summary>
    public string ButtonImageName;
    public string RolloverImageName;
    public string ClickedImageName;
    public string RolloverSFX;
    public string ClickedSFX;
    /// <summary>
    /// Passed through as the first argument of every AddButton call.
    /// </summary>
    public bool System;

    protected IxsafenResourceRequest ButtonImageLoader;
    protected Texture2D ButtonImage;
    protected bool bLoadedButtonImage;

    protected IxsafenResourceRequest RolloverImageLoader;
    protected Texture2D RolloverImage;
    protected bool bLoadedRolloverImage;

    protected IxsafenResourceRequest ClickedImageLoader;
    protected Texture2D ClickedImage;
    protected bool bLoadedClickedImage;

    protected IxsafenResourceRequest RolloverSoundLoader;
    protected AudioClip RolloverSound;
    protected bool bLoadedRolloverSound;

    protected IxsafenResourceRequest ClickedSoundLoader;
    protected AudioClip ClickedSound;
    protected bool bLoadedClickedSound;

    /// <summary>
    /// Bare file names, with no directory or extension, derived in Begin. They are the cache keys
    /// and are also passed to CanvasManager. Each stays null for any asset Begin skips.
    /// </summary>
    protected string PureButtonImageFile;
    protected string PureRolloverImageFile;
    protected string PureClickedImageFile;
    protected string PureRolloverSoundFile;
    protected string PureClickedSoundFile;

    protected bool bDone;

    /// <summary>
    /// Shortest form, with no type parameters. TypeParameter1 stays null, and null is not none.txt,
    /// so AddButton turns artificial text on whenever any image is named.
    /// </summary>
    public ButtonGSC(string N, int X, int Y, int W, int H, string BT, string BImg, string ROImg, string CImg, string ROSfx, string CSfx)
    {
        ButtonName = N;
        XCoord = X;
        YCoord = Y;
        Width = W;
        Height = H;
        ButtonType = BT;
        ButtonImageName = BImg;
        RolloverImageName = ROImg;
        ClickedImageName = CImg;
        RolloverSFX = ROSfx;
        ClickedSFX = CSfx;
        if (ButtonType == "variable")
            Debug.LogError("Problem!");
    }

    /// <summary>
    /// Adds TypeParameter1. Sound names are stored as given; an empty one is later skipped by
    /// Begin's empty-string check.
    /// </summary>
    public ButtonGSC(string N, int X, int Y, int W, int H, string BT, string BTP1, string BImg, string ROImg, string CImg, string ROSfx, string CSfx)
    {
        ButtonName = N;
        XCoord = X;
        YCoord = Y;
        Width = W;
        Height = H;
        ButtonType = BT;
        ButtonImageName = BImg;
        RolloverImageName = ROImg;
        ClickedImageName = CImg;
        RolloverSFX = ROSfx;
        ClickedSFX = CSfx;
        TypeParameter1 = BTP1;
        if (ButtonType == "variable")
            Debug.LogError("Arse!");
    }

    public ButtonGSC(string N, int X, int Y, int W, int H, string BT, string BTP1, string BTP2, string BImg, string ROImg, string CImg, string ROSfx, string CSfx)
    {
        ButtonName = N;
        XCoord = X;
        YCoord = Y;
        Width = W;
        Height = H;
        ButtonType = BT;
        ButtonImageName = BImg;
        RolloverImageName = ROImg;
        ClickedImageName = CImg;
        RolloverSFX = ROSfx;
        ClickedSFX = CSfx;
        // Empty sound names become none, the value Begin treats as no sound.
        if (RolloverSFX == string.Empty)
            RolloverSFX = "none";
        if (ClickedSFX == string.Empty)
            ClickedSFX = "none";
        TypeParameter1 = BTP1;
        TypeParameter2 = BTP2;
    }

    /// <summary>
    /// Loads the normal-state image. It reads the PureButtonImageFile field, which Begin sets just
    /// before calling, and not BImg.
    /// </summary>
    protected Texture2D LoadButtonImage(string BImg, string ButtonName)
    {
        // Save/load slot buttons show the screenshot for their slot on the current page when that
        // file exists; it is loaded through LoadWWW from its file path.
        if (ButtonName.StartsWith("save_load_slot"))
        {
            // The slot number is the text after the 14-character prefix save_load_slot, so
            // save_load_slot3 gives 3. int.Parse throws if this text or the %page variable is not
            // a number.
            string slotPart = ButtonName.Substring(14);
            int slotNumber = int.Parse(slotPart);
            int curPage = int.Parse(VariableManager.Instance.GetStringValue("%page"));
            
            string screenshotFilename = SnapshotManager.Instance.GetScreenshotFilenameFromPageAndSlot(curPage, slotNumber);
            if (global::System.IO.File.Exists(screenshotFilename))
            {
                return ResourceManager.Instance.LoadWWW(screenshotFilename) as Texture2D;
            }

            // With no screenshot for this page and slot, the named button image is used.
            return ResourceManager.Instance.Load(PureButtonImageFile) as Texture2D;
        }
        return ResourceManager.Instance.Load(PureButtonImageFile) as Texture2D;
    }

    protected override void Begin()
    {
        bDone = false;

        // Both coordinates at -999 remove the button at once without loading any asset.
        if (XCoord == -999 && YCoord == -999)
        {
            bDone = true;
            CanvasManager.Instance.RemoveButton(ButtonName);
        }
        else
        {
            // A sound is skipped when it is named none, empty or null. Otherwise its bare name is
            // checked in the cache first, so a clip already loaded is reused. For example,
            // sfx/click.wav becomes click.
            if (RolloverSFX != "none" && RolloverSFX != string.Empty && RolloverSFX != null)
            {
                PureRolloverSoundFile = global::System.IO.Path.GetFileNameWithoutExtension(RolloverSFX);
                if (ResourceManager.Instance.AudioClipIsLoaded(PureRolloverSoundFile))
                {
                    RolloverSound = ResourceManager.Instance.GetAudioClip(PureRolloverSoundFile);
                }
                else
                {
                    RolloverSound = ResourceManager.Instance.Load(PureRolloverSoundFile) as AudioClip;
                }
            }

            if (ClickedSFX != "none" && ClickedSFX != string.Empty && ClickedSFX != null)
            {
                PureClickedSoundFile = global::System.IO.Path.GetFileNameWithoutExtension(ClickedSFX);
                if (ResourceManager.Instance.AudioClipIsLoaded(PureClickedSoundFile))
                {
                    ClickedSound = ResourceManager.Instance.GetAudioClip(PureClickedSoundFile);
                }
                else
                {
                    ClickedSound = ResourceManager.Instance.Load(PureClickedSoundFile) as AudioClip;
                }
            }
            // An image is skipped only when it is named none. The normal image goes through
            // LoadButtonImage only on a cache miss, so a cached texture of that name is used even
            // for slot buttons.
            if (ButtonImageName != "none")
            {
                PureButtonImageFile = global::System.IO.Path.GetFileNameWithoutExtension(ButtonImageName);
                if (ResourceManager.Instance.Texture2DIsLoaded(PureButtonImageFile))
                {
                    ButtonImage = ResourceManager.Instance.GetTexture2D(PureButtonImageFile);
                }
                else
                {
                    ButtonImage = LoadButtonImage(PureButtonImageFile, ButtonName);
                }
            }
            // The rollover and clicked images use the same cache-then-load path but skip the
            // screenshot logic.
            if (RolloverImageName != "none")
            {
                PureRolloverImageFile = global::System.IO.Path.GetFileNameWithoutExtension(RolloverImageName);
                if (ResourceManager.Instance.Texture2DIsLoaded(PureRolloverImageFile))
                {
                    RolloverImage = ResourceManager.Instance.GetTexture2D(PureRolloverImageFile);
                }
                else
                {
                    RolloverImage = ResourceManager.Instance.Load(PureRolloverImageFile) as Texture2D;
                }
            }
            if (ClickedImageName != "none")
            {
                PureClickedImageFile = global::System.IO.Path.GetFileNameWithoutExtension(ClickedImageName);
                if (ResourceManager.Instance.Texture2DIsLoaded(PureClickedImageFile))
                {
                    ClickedImage = ResourceManager.Instance.GetTexture2D(PureClickedImageFile);
                }
                else
                {
                    ClickedImage = ResourceManager.Instance.Load(PureClickedImageFile) as Texture2D;
                }
            }

            if (XCoord == -999 && YCoord == -999)
            {
                CanvasManager.Instance.RemoveButton(ButtonName);
            }
            else
            {
                AddButton();
            }
        }
    }

    /// <summary>
    /// Works out whether the button gets artificial text, then calls the CanvasManager.AddButton
    /// overload that matches ButtonType. Every overload gets true as its final argument.
    /// </summary>
    protected void AddButton()
    {
        // Artificial text is on when TypeParameter1 is anything but none.txt and at least one of
        // the three images is named. Example: only a normal image and TypeParameter1 script.txt
        // gives true; the same button with none.txt gives false.
        bool bArtificialText = TypeParameter1 != "none.txt" && (ButtonImageName != "none" || ClickedImageName != "none" || RolloverImageName != "none");
        if (bArtificialText)
        {
            if (TypeParameter1 == "none.txt")
            {
                Debug.LogError("This must not be permitted!");
            }
            if (ButtonImageName == "none")
            {
                Debug.LogError("This must not be permitted! #2");
            }
        }

        // These named buttons always get artificial text, whatever their images and parameters.
        if (ButtonName == "room_examine") 
        { 
            bArtificialText = true;
        }

        if (ButtonName == "title_lucy_button" || ButtonName == "specialpopupinvisible")
        {
            bArtificialText = true;
        }

        // The overload with both type parameters serves jump and variable buttons; any other
        // unlisted type falls to the one-parameter overload.
        if (ButtonType == "quit" || ButtonType == "none" || ButtonType == "backlog" || ButtonType == "nextpage" || ButtonType == "previouspage")
            CanvasManager.Instance.AddButton(System, ButtonName, PureButtonImageFile, PureRolloverImageFile, 
                PureClickedImageFile, PureRolloverSoundFile, PureClickedSoundFile,
                XCoord, YCoord, Width, Height, ButtonType, ButtonImage, RolloverImage, ClickedImage,
                RolloverSFX, ClickedSFX, bArtificialText, true);
        else if(ButtonType == "jump" || ButtonType == "variable")
            CanvasManager.Instance.AddButton(System, ButtonName, PureButtonImageFile, PureRolloverImageFile, 
                PureClickedImageFile, PureRolloverSoundFile, PureClickedSoundFile,
                XCoord, YCoord, Width, Height, ButtonType, TypeParameter1, TypeParameter2, ButtonImage, RolloverImage,
                ClickedImage, RolloverSFX, ClickedSFX, bArtificialText, true);
        else
            CanvasManager.Instance.AddButton(System, ButtonName, PureButtonImageFile, PureRolloverImageFile, 
                PureClickedImageFile, PureRolloverSoundFile, PureClickedSoundFile,
                XCoord, YCoord, Width, Height, ButtonType, TypeParameter1, ButtonImage, RolloverImage,
                ClickedImage, RolloverSFX, ClickedSFX, bArtificialText, true);
    }

    public override bool MakeAllCGsVisible() 
    { 
        return false;
    }

    /// <summary>
    /// Returning false ends the command on its first update, since all the work happens in Begin.
    /// </summary>
    protected override bool DoUpdate(float DT)
    {
        return false;
    }

    protected void CheckIfDone()
    {
        bDone = (bLoadedRolloverSound && bLoadedClickedSound && bLoadedButtonImage && bLoadedRolloverImage && bLoadedClickedImage );
    }

    /// <summary>
    /// Drops the loader references when the command ends.
    /// </summary>
    protected override void Finish()
    {
        ButtonImageLoader = null;
        ClickedImageLoader = null;
        RolloverImageLoader = null;
        ClickedSoundLoader = null;
        RolloverSoundLoader = null;
    }

    protected override Type GetCommandType()
    {
        return typeof(ButtonGSC);
    }
}
