/*
 * Builds and tracks the screen overlay made of images, buttons, text labels and trackbars, each
 * parented to a numbered canvas layer that is created when first needed and deleted once it has no
 * children. Images, buttons and labels are kept in name-keyed dictionaries, so script commands for
 * fading, moving, rotating, scaling, shaking and transparency look an element up by name, checking
 * images, then buttons, then labels. Elements created invisible sit in pending lists until
 * MakeNewlyCreateCGsOpaque shows them, unless a fade or transparency call claims them first.
 * GetSnapshot and SetSnapshot capture and rebuild the whole set of elements for saving. The same
 * object also runs the backlog and yes/no popup panels, and the popup disables buttons while it is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

// Manages all UI elements on top of the game.
public class CanvasManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the last CanvasManager to wake becomes the one returned by Instance;
    /// anything that reads Instance before then gets null.
    /// </summary>
    protected static CanvasManager cmInstance;
    
    /// <summary>
    /// Fixed layers assigned in the inspector. SetupLayers gives BackCanvas layer 200 and UICanvas
    /// layer 99. TemplateCanvas is cloned for every other layer number.
    /// </summary>
    [SerializeField] public CanvasLayer BackCanvas;
    [SerializeField] public CanvasLayer UICanvas;
    [SerializeField] public CanvasLayer TemplateCanvas;

    /// <summary>
    /// Maps a layer number to its CanvasLayer. GetCanvasLayer fills it on demand, and the Remove
    /// methods empty it again when a layer has no children left.
    /// </summary>
    protected Dictionary<int, CanvasLayer> CanvasLayerMap;
    protected Dictionary<string, UILabel> LabelMap;
    protected Dictionary<string, UIButton> ButtonMap;
    protected Dictionary<string, ImageItem> ImageMap;
    protected List<UITrackbar> TrackbarList;

    /// <summary>
    /// Prefab cloned by AddTrackbar. It needs RectTransform, UITrackbar, Scrollbar and Image
    /// components on the root.
    /// </summary>
    [SerializeField] public GameObject TrackbarTemplate;

    public GameObject BacklogObj;
    public ScrollRect BacklogScrollRect;
    public Text BacklogText;

    public GameObject PopupObj;
    public Text PopupCaption;
    /// <summary>
    /// Callback stored by Popup and invoked with true or false by the Yes and No handlers.
    /// </summary>
    protected PopupGSC.PopupDoneDelegate PopupDone;

    // Default Layers
    //////////////////////////////////
    public Image Background;
    
    // Layer for StillCG
    private int DefaultCGLayer = 100;

    /// <summary>
    /// Never assigned, so it holds the int default 0 and labels go on the layer 0 canvas that
    /// SetupLayers creates.
    /// </summary>
    private int DefaultLabelLayer;
    private int DefaultButtonLayer = -120;
    private int DefaultTrackbarLayer = -130;

    // Default Coordinates
    //////////////////////////////////
    // This determines where the partial screen images will go, and labels.
    protected List<ImageItem> NewlyCreatedCGList;
    /// <summary>
    /// Buttons and labels created invisible wait in these lists, next to the image list above,
    /// until MakeNewlyCreateCGsOpaque shows them. FadeIn, FadeOut and Transparency remove an item
    /// first, so that a later bulk reveal does not override their alpha.
    /// </summary>
    protected List<UIButton> NewlyCreatedButtonList;
    protected List<UILabel> NewlyCreatedLabelList;

    public RectTransform BacklogViewport;
    /// <summary>
    /// Clones created by Backlog and destroyed by HideBacklog. It is null until Backlog runs for
    /// the first time.
    /// </summary>
    protected List<GameObject> CurrentBacklogObjects;

    /// <summary>
    /// Position used by the AddImage overload that has no X and Y. It is also stored in and
    /// restored from snapshots.
    /// </summary>
    protected int DefaultXCoordinate;
    protected int DefaultYCoordinate;

    // =====================================================================
    // =====================================================================
    public static CanvasManager Instance {
        get {
            return cmInstance;
        }
    }

    // =====================================================================
    // =====================================================================
    private void Awake() {
        // Caps rendering at 60 frames per second for the whole application, not only for this
        // canvas.
        Application.targetFrameRate = 60;

        cmInstance = this;
        
        // Must run before anything asks for a layer. It needs BackCanvas, UICanvas and
        // TemplateCanvas assigned in the inspector.
        SetupLayers();

        NewlyCreatedCGList = new List<ImageItem>();
        NewlyCreatedButtonList = new List<UIButton>();
        NewlyCreatedLabelList = new List<UILabel>();

        LabelMap = new Dictionary<string, UILabel>();
        ButtonMap = new Dictionary<string, UIButton>();
        ImageMap = new Dictionary<string, ImageItem>();
        TrackbarList = new List<UITrackbar>();

        // Both panels start hidden and are shown by Backlog and Popup.
        BacklogObj.SetActive(false);
        PopupObj.SetActive(false);
    }

    // =====================================================================
    // =====================================================================
    private void Start() {
        // Forces landscape-left at launch. Switching to AutoRotation afterwards then lets the
        // device flip between the two landscape sides, while the portrait flags stay off.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }


    // =====================================================================
    // =====================================================================
    public List<UIButton> LockdownButtons() {
        // Return all active buttons so that it can be restored later.
        var BList = new List<UIButton>(ButtonMap.Values);

        // Disable ALL buttons.
        foreach(var B in BList) { B.gameObject.SetActive(false); }

        // The list holds every button in ButtonMap, including any that were already inactive.
        // Passing it to UnlockButtons therefore activates all of them.
        return BList;
    }
    
    // =====================================================================
    // =====================================================================
    public void UnlockButtons(List<UIButton> BList) {
        // Restore buttons to active state.
        foreach(var B in BList) {
            // Only the listed buttons are touched. Buttons added after LockdownButtons are not in
            // the list and stay as they are.
            B.gameObject.SetActive(true);
        }
    }
    
    // =====================================================================
    // =====================================================================
    public void HidePopup() {
        // Closing the popup undoes the TemporarilyDisableButtons call made in Popup. The Yes and
        // No handlers only invoke the callback, so the popup closes through this method.
        PopupObj.SetActive(false);
        RestoreTemporarilyDisabledButtons();
    }
   
    // =====================================================================
    // =====================================================================
    public void Popup(string C, PopupGSC.PopupDoneDelegate PDone) {
        // Buttons are disabled before the panel opens, so that clicks reach only the popup's own
        // controls. A second Popup call replaces the stored callback.
        TemporarilyDisableButtons();
        PopupDone = PDone;
        PopupObj.SetActive(true);
        PopupCaption.text = C;
    }

    /// <summary>
    /// Runs the per-button disable and restore hooks across every button in ButtonMap. Popup and
    /// HidePopup call them as a pair.
    /// </summary>
    protected void TemporarilyDisableButtons() {
        foreach(var B in ButtonMap.Values) {
            B.TemporarilyDisable();
        }
    }
    protected void RestoreTemporarilyDisabledButtons() {
        foreach(var B in ButtonMap.Values) {
            B.RestoreTempDisabled();
        }
    }
    
    // =====================================================================
    // =====================================================================
    public void PopupYesButtonClicked() {
        // PopupDone is whatever the latest Popup call stored. Neither handler hides the popup.
        PopupDone(true);
    }

    // =====================================================================
    // =====================================================================
    public void PopupNoButtonClicked() {
        PopupDone(false);
    }

    // =====================================================================
    // =====================================================================
    public void Backlog() {
        // Builds one Text clone per backlog section under the template's parent, in order, then
        // scrolls to the bottom-left and scales wheel speed to the viewport height.
        BacklogObj.SetActive(true);

        var Messages = GameScriptManager.Instance.GetBacklogText();

        Debug.LogError("Backlog::" + Messages.Length + " sections.");
        
        CurrentBacklogObjects = new List<GameObject>();
        foreach(var Line in Messages) {
            // The template stays hidden. It is switched on just long enough to be cloned, so each
            // clone starts active, and switched off again after each copy.
            BacklogText.gameObject.SetActive(true);

            var NewObj = GameObject.Instantiate(BacklogText.gameObject);
            CurrentBacklogObjects.Add(NewObj);
            
            var NewText = NewObj.GetComponent<Text>();
            NewText.rectTransform.SetParent(BacklogText.rectTransform.parent);
            // Moving each clone to the last sibling keeps the sections in message order inside the
            // layout.
            NewText.rectTransform.SetAsLastSibling();
            
            NewText.text = Line;

            BacklogText.gameObject.SetActive(false);
        }

        // A normalized position of (0, 0) is the bottom-left of the content, so the newest text is
        // in view.
        BacklogScrollRect.normalizedPosition = new Vector2(0, 0);

        // Wheel speed grows with the viewport: a height of 800 gives 800/200 = 4. A height of 150
        // gives 0.75, which is raised to the floor of 1, and heights under 10 are treated as 10.
        float Height = Mathf.Max(10, BacklogViewport.sizeDelta.y);
        float Unit = Mathf.Max(1,Height/200);
        BacklogScrollRect.scrollSensitivity = Unit;
    }
        

    // =====================================================================
    // =====================================================================
    public void HideBacklog() {

        // Expects Backlog to have run first, since the list is created there. DestroyImmediate
        // removes the clones at once, before the panel is hidden.
        foreach(var G in CurrentBacklogObjects) {
            GameObject.DestroyImmediate(G);
        }       
        CurrentBacklogObjects.Clear();

        BacklogObj.SetActive(false);
    }

    // =====================================================================
    // =====================================================================
    public void SetSnapshot(CanvasManagerSnapshot Snapshot) {
        // Every current label, button and image is destroyed before the snapshot is rebuilt, so
        // nothing from the current scene survives. Trackbars are not touched here.
        DestroyAllLabels();
        DestroyAllButtons();
        DestroyAllCGs();

        DefaultXCoordinate = Snapshot.DefaultXCoordinate;
        DefaultYCoordinate = Snapshot.DefaultYCoordinate;

        // Colours are stored as 0..1 floats and AddLabel expects 0..255 ints. For example 0.5
        // becomes (int)127.5 = 127 and returns as 127/255 ≈ 0.498.
        foreach(var Label in Snapshot.LabelList) {
            var Item = AddLabel(
                            Label.Name, 
                            (int)Label.LocalAnchorPosition.x, 
                            (int)Label.LocalAnchorPosition.y, 
                            (int)(255*Label.TextColor.r), 
                            (int)(255*Label.TextColor.g), 
                            (int)(255*Label.TextColor.b), 
                            (int)(255*Label.TextColor.a), 
                            Label.Caption,
                            Label.Layer,
                            false);

            // AddLabel placed the label at (x, -y) using truncated ints. Writing the stored
            // anchoredPosition back restores the exact saved value, which already carries the
            // negated Y.
            Item.RT.anchoredPosition = Label.LocalAnchorPosition;
            Item.RT.localScale = Label.LocalScale;
            Item.RT.sizeDelta = Label.Size;
            // Reapplies the saved font, requested size and bold flag, and that in turn resets the
            // label height to FontSize * 2.
            SetLabelProperties(Label.Name, Label.FontSize, Label.Bold, Label.FontName);
        }

        foreach(var Button in Snapshot.ButtonList) {

            // A restored button takes clicks only if Parameter1 is not "none.txt" and at least one
            // of its three image names is not "none". Otherwise it is built with interactable
            // false and clicks pass through it.
            bool IsClickable = ((Button.Parameter1 != "none.txt") && ((Button.ImageFilename != "none") || (Button.ClickedImageFilename != "none") || (Button.RolloverImageFilename != "none")));

            var Item = AddButton(
                            Button.bSystem, 
                            Button.Name, 
                            Button.ImageFilename, 
                            Button.RolloverImageFilename, 
                            Button.ClickedImageFilename, 
                            Button.RolloverSoundFilename, 
                            Button.ClickedSoundFilename,
                            (int)Button.LocalAnchorPosition.x, 
                            (int)Button.LocalAnchorPosition.y, 
                            (int)Button.Size.x, 
                            (int)Button.Size.y, 
                            Button.ButtonType, 
                            Button.Parameter1,
                            Button.Parameter2,
                            Resources.Load(Button.ImageFilename) as Texture2D,
                            Resources.Load(Button.RolloverImageFilename) as Texture2D,
                            Resources.Load(Button.ClickedImageFilename) as Texture2D,
                            Button.RolloverSoundFilename, 
                            Button.ClickedSoundFilename, 
                            IsClickable,
                            Button.Layer,
                            false);

            // As with labels, the exact saved placement, scale, size and tint replace what
            // AddButton set up.
            Item.RT.anchoredPosition = Button.LocalAnchorPosition;
            Item.RT.localScale = Button.LocalScale;
            Item.RT.sizeDelta = Button.Size;
            Item.MyImage.color = Button.ImageColor;
        }

        // Images are rebuilt visible, with OrderFirst true, so each one is moved to the front of
        // its layer's child list. Later entries in CGList therefore end up before earlier ones in
        // the same layer.
        foreach(var CG in Snapshot.CGList) {
            var Item = AddImage(
                            CG.Name, 
                            CG.Filename, 
                            Resources.Load(CG.Filename) as Texture2D,
                            (int)CG.LocalAnchorPosition.x, 
                            (int)CG.LocalAnchorPosition.y, 
                            CG.Layer, 
                            CG.ShowOnSaves, 
                            false, 
                            true, 
                            false);

            Item.MyImage.color = CG.ImageColor;

            Item.RT.anchoredPosition = CG.LocalAnchorPosition;
            Item.RT.localScale = CG.LocalScale;
            Item.RT.sizeDelta = CG.Size;
        }

        // Moves the trackbar template and the in-game panel to the front of their parents' child
        // lists. In uGUI an earlier sibling is drawn beneath the later ones.
        TrackbarTemplate.transform.SetAsFirstSibling();
        InGamePanel.Instance.transform.SetAsFirstSibling();
    }

    // =====================================================================
    // =====================================================================
    public void RemoveAllButtons() {
        // Removes every button, system ones included, and leaves trackbars alone.
        // RemoveAllButtons(bool) also clears trackbars.
        DestroyAllButtons();
    }
    
    // =====================================================================
    // =====================================================================
    public void RemoveAllCGs() {
        DestroyAllCGs();
    }

    // =====================================================================
    // =====================================================================
    public void RemoveAllLabels() {
        DestroyAllLabels();
    }

    // =====================================================================
    // =====================================================================
    protected void DestroyAllLabels() {
        // The keys are copied first because the removal methods change the dictionary, and
        // changing a Dictionary while enumerating it throws.
        var KeyList = new List<string>();
                
        foreach(var Key in LabelMap.Keys) {
            KeyList.Add(Key);
        }       
        
        foreach(var Key in KeyList) {
            RemoveLabel(Key);
        }       
    }
    
    // =====================================================================
    // =====================================================================
    protected void DestroyAllButtons() {
        List<string> KeyList = new List<string>();
                
        foreach(var Key in ButtonMap.Keys) { 
            KeyList.Add(Key);
        }       
        
        foreach(var Key in KeyList) { 
            RemoveButton(Key);
        }       
    }
    
    // =====================================================================
    // =====================================================================
    protected void DestroyAllCGs() {
        List<string> KeyList = new List<string>();

        foreach(var Key in ImageMap.Keys) {
            KeyList.Add(Key);
        }       
        
        foreach(var Key in KeyList) {
            RemoveImage(Key);
        }       
    }

    // =====================================================================
    // =====================================================================
    public CanvasManagerSnapshot GetSnapshot() {
        // Records images, then labels, then buttons, with layer, placement, size, scale and colour
        // for each. Trackbars are not captured.
        var Snapshot = new CanvasManagerSnapshot();

        Snapshot.DefaultXCoordinate = DefaultXCoordinate;
        Snapshot.DefaultYCoordinate = DefaultYCoordinate;

        // Image entries keep ActualFilename so that SetSnapshot can load the texture again through
        // Resources.Load.
        foreach(var Name in ImageMap.Keys) {
            var Item = ImageMap[Name];

            var SS_Image = new SnapshotCG();
            SS_Image.Name = Name;
            SS_Image.Filename = Item.ActualFilename;
            SS_Image.ImageColor = Item.MyImage.color;
            SS_Image.Layer = Item.Layer.Layer;
            SS_Image.LocalAnchorPosition = Item.RT.anchoredPosition;
            SS_Image.Size = Item.RT.sizeDelta;
            SS_Image.LocalScale = Item.RT.localScale;
            SS_Image.ShowOnSaves = Item.ShowOnSaves;
            SS_Image.SiblingIndex = Item.RT.GetSiblingIndex();

            Snapshot.CGList.Add(SS_Image);
        }

        foreach(var Name in LabelMap.Keys) {
            var Item = LabelMap[Name];

            var SS_Label = new SnapshotLabel();
            // The GameObject name is used here, and AddLabel set it to the same string as the map
            // key.
            SS_Label.Name = Item.name;
            SS_Label.Caption = Item.Caption;
            SS_Label.TextColor = Item.Label.color;
            SS_Label.Layer = Item.Layer.Layer;
            SS_Label.LocalAnchorPosition = Item.RT.anchoredPosition;
            SS_Label.Size = Item.RT.sizeDelta;
            SS_Label.LocalScale = Item.RT.localScale;
            SS_Label.FontSize = Item.FontSize;
            SS_Label.FontName = Item.FontName;
            SS_Label.Bold = Item.Bold;

            Snapshot.LabelList.Add(SS_Label);
        }

        // Buttons keep their asset filenames, type, parameters and system flag, which is enough
        // for SetSnapshot to rebuild them through AddButton.
        foreach(var Name in ButtonMap.Keys) {
            var Item = ButtonMap[Name];

            var SS_Button = new SnapshotButton();
            SS_Button.Name = Item.Name;
            SS_Button.ImageFilename = Item.ActualButtonImageFilename;
            SS_Button.RolloverImageFilename = Item.ActualRolloverImageFilename;
            SS_Button.ClickedImageFilename = Item.ActualClickedImageFilename;
            SS_Button.RolloverSoundFilename = Item.ActualRolloverSoundFilename;
            SS_Button.ClickedSoundFilename = Item.ActualClickedSoundFilename;
            SS_Button.ImageColor = Item.MyImage.color;
            SS_Button.Layer = Item.Layer.Layer;
            SS_Button.LocalAnchorPosition = Item.RT.anchoredPosition;
            SS_Button.Size = Item.RT.sizeDelta;
            SS_Button.LocalScale = Item.RT.localScale;
            SS_Button.ButtonType = Item.ButtonType;
            SS_Button.Parameter1 = Item.Parameter1;
            SS_Button.Parameter2 = Item.Parameter2;
            SS_Button.bSystem = Item.bSystem;

            Snapshot.ButtonList.Add(SS_Button);
        }

        return Snapshot;
    }

    // =====================================================================
    // =====================================================================
    protected void SetupLayers() {
        // Layer 200 and layer 99 come from the inspector, and layer 0, the label default, is
        // cloned from the template. All three are registered before any element is added.
        CanvasLayerMap = new Dictionary<int, CanvasLayer>();        
        BackCanvas.Layer = 200;
        CanvasLayerMap.Add(BackCanvas.Layer, BackCanvas);
        UICanvas.Layer = 99; // Always used for drawing everything else with UI canvas mode.  Should NEVER get deleted
        CanvasLayerMap.Add(UICanvas.Layer, UICanvas);

        // Registering layer 0 here means CreateCanvasLayer's Dictionary.Add cannot hit a duplicate
        // key later, because GetCanvasLayer finds the existing entry first.
        CreateCanvasLayer(0);
    }

    // ==============================================================================================
    // ==============================================================================================
    public void MakeNewlyCreateCGsOpaque() {
        // Pending images and buttons are set to pure white, which replaces any tint. Labels keep
        // their RGB and only get alpha 1. Each list is cleared, so an item is revealed at most
        // once.
        foreach(var G in NewlyCreatedCGList) {
            G.MyImage.color = Color.white;
        }
        NewlyCreatedCGList.Clear();

        foreach(var G in NewlyCreatedLabelList) {
            Color TC = G.Label.color;
            TC.a = 1;
            G.Label.color = TC;
        }
        NewlyCreatedLabelList.Clear();


        foreach(var G in NewlyCreatedButtonList) {
            G.MyImage.color = Color.white;
        }
        NewlyCreatedButtonList.Clear();
    }

    // ==============================================================================================
    // ==============================================================================================
    protected CanvasLayer GetCanvasLayer(int iLayer) {
        // Returns the layer for a number, cloning a new one when none exists yet. Callers can
        // therefore pass any int, negative ones included.
        CanvasLayer R;
        if(CanvasLayerMap.TryGetValue(iLayer, out R)) {
            return R;
        }
        else {
            return CreateCanvasLayer(iLayer);
        }
    }
    
    // ==============================================================================================
    // ==============================================================================================
    protected CanvasLayer CreateCanvasLayer(int iLayer) {
        // Each new layer is a TemplateCanvas clone under this object, named after its number, with
        // its Layer field set to that number.
        var NewObj = GameObject.Instantiate(TemplateCanvas.gameObject);
        NewObj.name = "Canvas Layer::" + iLayer;
        NewObj.transform.SetParent(transform);

        var C = NewObj.GetComponent<CanvasLayer>();
        C.Layer = iLayer;

        CanvasLayerMap.Add(iLayer, C);
        return C;
    }
    
    // ==============================================================================================
    // ==============================================================================================
    protected void DeleteCanvasLayer(int iLayer) {
        // Layer 99 is the UICanvas and is never removed, even when its last child is gone. Every
        // other registered layer, 200 and 0 included, is destroyed and unregistered when asked.
        if(iLayer == 99) { return; } // This should NEVER GET DELETED

        CanvasLayer C;
        if(CanvasLayerMap.TryGetValue(iLayer, out C)) {
            Destroy(C.gameObject);
            CanvasLayerMap.Remove(iLayer);
        }
    }
  
    // ==============================================================================================
    // ==============================================================================================
    protected bool IsReservedImageName(string Name) {
        // "textbox" is currently the only reserved name. It refers to an image owned by
        // InGamePanel rather than one stored in ImageMap.
        switch(Name) {
            case "textbox": return true;
        }
        return false;
    }
    
    // ==============================================================================================
    // ==============================================================================================
    protected ImageItem GetReservedImage(string Name) {
        switch(Name) {
            case "textbox": return InGamePanel.Instance.GetTextBoxImageItem();

            default:
            Debug.LogError("Unknown reserved image:" + Name);
            break;
        }

        return null;
    }

    // ==============================================================================================
    // ==============================================================================================
    protected ImageItem GetImageByName(string Name) {
        // A reserved name resolves to the InGamePanel text box, so image commands such as FadeIn,
        // Move or Shake also work on it. Any other name is looked up in ImageMap, and the result
        // is null when it is not there.
        if(IsReservedImageName(Name)) {
            return GetReservedImage(Name);
        }
        
        ImageItem R;
        if(ImageMap.TryGetValue(Name, out R)) {
            return R;
        }
        return R;
    }
  
    // =====================================================================
    // =====================================================================
    public void UpdateVariableButtons() {
        // Runs each button's UpdateVariable hook, or each label's UpdateCaption hook in the next
        // method, across the whole map.
        foreach(var K in ButtonMap.Keys) {
            var B = ButtonMap[K];
            B.UpdateVariable();
        }
    }

    // =====================================================================
    // =====================================================================
    public void UpdateLabelCaptions() {
        foreach(var K in LabelMap.Keys) {
            var L = LabelMap[K];
            L.UpdateCaption();
        }
    }

    // =====================================================================
    // =====================================================================
    public void ScreenColor(int R, int G, int B, int A) {

        // Channels are 0..255 ints scaled to 0..1. For example 128 becomes about 0.502. Values
        // outside that range are not clamped.
        Background.color = new Color(R/255.00f, G/255.00f, B/255.00f, A/255.00f);
    }

    // =====================================================================
    // =====================================================================
    public void UpdateDynamicImages() {
        // Lets every button recompute its image, the same call AddButton makes when a button is
        // created.
        foreach(var K in ButtonMap.Keys) {
            var B = ButtonMap[K];
            B.UpdateImage();
        }
    }

    // =====================================================================
    // =====================================================================
    public UITrackbar AddTrackbar(string N, int X, int Y, int W, int H, string Rsp, Texture2D Img) {
        // Trackbars are cloned from the template and kept only in TrackbarList, not in a name map.
        // Fading, moving and AssetExists do not find them, and only RemoveAllButtons(bool) deletes
        // them.
        var NewObj = GameObject.Instantiate(TrackbarTemplate);
        NewObj.name = N;

        var NewRT = NewObj.GetComponent<RectTransform>();
        
        var Tbar = NewObj.GetComponent<UITrackbar>();
        Tbar.Name = N;
        Tbar.RT = NewRT;

        TrackbarList.Add(Tbar);

        var VG = NewObj.GetComponent<CanvasRenderer>();

        Tbar.MySlider = NewObj.GetComponent<Scrollbar>();
        Tbar.MyImage = NewObj.GetComponent<Image>();
        
        Tbar.Response = Rsp;
    
        // Without an image the trackbar is made fully transparent rather than left as a plain
        // white rectangle.
        if(Img == null) {
            Tbar.MyImage.color = new Color(1,1,1,0);
        }
        else {
            Tbar.MyImage.sprite = Sprite.Create(Img, new Rect(0, 0, Img.width, Img.height), Vector2.zero);
        }
        Tbar.MyImage.type = Image.Type.Simple;


        // Trackbars always go on layer -130, buttons default to -120, labels to 0 and images to
        // 100.
        Tbar.Layer  = GetCanvasLayer(DefaultTrackbarLayer);
        Tbar.RT.SetParent(Tbar.Layer.transform);

        // A top-left anchor and pivot make X and Y offsets from the layer's top-left corner.
        // Script Y grows downward, so it is negated: X=100, Y=50 gives anchoredPosition (100,
        // -50).
        Tbar.RT.anchorMin = new Vector2(0, 1);        
        Tbar.RT.anchorMax = new Vector2(0, 1);
        Tbar.RT.pivot = new Vector2(0, 1);
        
        Tbar.RT.anchoredPosition = new Vector2(X, -Y);
        Tbar.RT.sizeDelta = new Vector2(W, H);

        // Called after the trackbar is placed and sized, so it starts from its configured value.
        Tbar.SetInitialValue();

        return Tbar;
    }

    // =====================================================================
    // =====================================================================
    public UILabel AddLabel(string LabelName, int X, int Y, int R, int G, int B, int A, string Caption, bool CreateInvisible) {
        // Same as the full overload, placed on DefaultLabelLayer, which is 0.
        return AddLabel(LabelName, X, Y, R, G, B, A, Caption, DefaultLabelLayer, CreateInvisible);
    }

    // =====================================================================
    // =====================================================================
    public UILabel AddLabel(string LabelName, int X, int Y, int R, int G, int B, int A, string Caption, int iLayer, bool CreateInvisible) {
        // Builds a text label from scratch. It has a raycast-ignoring CanvasGroup, an Arial Text
        // at fontSize 20, a 1280-wide box twice the font height, and Shadow and Outline components
        // of which mode 1 enables the shadow.
        var NewObj = new GameObject();
        NewObj.name = LabelName;

        var NewRT = NewObj.AddComponent<RectTransform>();
        var Label = NewObj.AddComponent<UILabel>();
        Label.Name = LabelName;
        Label.RT = NewRT;

        // An existing label with the same name is removed before the new one is registered,
        // because Dictionary.Add throws on a duplicate key. If that empties the old layer, the
        // layer is deleted and GetCanvasLayer rebuilds it below.
        if(LabelMap.ContainsKey(LabelName)) {
            RemoveLabel(LabelName);
        }
        LabelMap.Add(LabelName, Label);

        var VG = NewObj.AddComponent<CanvasRenderer>();
        var CG = NewObj.AddComponent<CanvasGroup>();
        
        // We want the label to ignore the raycast.
        CG.blocksRaycasts = false;

        // Arial is requested from TextFontManager, and FontName is recorded so that snapshots can
        // restore it.
        Label.Label = NewObj.AddComponent<Text>();
        Label.Label.font = TextFontManager.Instance.GetFont("Arial").MyFont;
        Label.FontName = "Arial";
        
        Label.Caption = Caption;

        // An invisible label keeps its RGB at alpha 0 and waits in NewlyCreatedLabelList. In that
        // case the A argument is dropped.
        if(CreateInvisible) { 
            Label.Label.color = new Color(R/255.00f, G/255.00f, B/255.00f, 0);
            NewlyCreatedLabelList.Add(Label);
        }
        else {
            Label.Label.color = new Color(R/255.00f, G/255.00f, B/255.00f, A/255.00f);
        }
    
        // FontSize is the requested size, drawn at 5/6 of it as in SetLabelProperties, so a
        // restored label is drawn at 20 again.
        Label.FontSize = 24;
        Label.Label.fontSize = 20;
    
        Label.Bold = false;

        Label.Label.lineSpacing = 1.0f;

        // The label is parented to its layer only after the older namesake has been removed.
        Label.Layer  = GetCanvasLayer(iLayer);
        Label.RT.SetParent(Label.Layer.transform);

        Label.RT.anchorMin = new Vector2(0, 1);        
        Label.RT.anchorMax = new Vector2(0, 1);
        Label.RT.pivot = new Vector2(0, 1);
        
        Label.RT.anchoredPosition = new Vector2(X, -Y);
        // The height is twice the drawn font size, so 40 here. SetLabelProperties later bases the
        // height on the requested size instead.
        Label.RT.sizeDelta = new Vector2(1280, Label.Label.fontSize*2);

        Label.ShadowEffect = NewObj.AddComponent<Shadow>();
        Label.ShadowEffect.enabled = false;
        
        Label.OutlineEffect = NewObj.AddComponent<Outline>();
        Label.OutlineEffect.enabled = false;

        // Mode 1 turns the drop shadow on and the outline off.
        int ShadowMode = 1;

        SetShadowMode(Label.ShadowEffect, Label. OutlineEffect, ShadowMode);

        return Label;
    }

    // ==============================================================================================
    // ==============================================================================================
    protected void SetShadowMode(Shadow S, Outline O, int SS) {
        // Mode 0 disables both effects and mode 1 enables only the shadow. Modes 2, 3 and 4 each
        // enable only the outline. Any other value leaves both components as they were.
        switch(SS) {
            case 0:
                S.enabled = false;
                O.enabled = false;
                break;
            case 1:
                S.enabled = true;
                O.enabled = false;
                break;
            case 2:
                S.enabled = false;
                O.enabled = true;
                break;
            case 3:
                S.enabled = false;
                O.enabled = true;
                break;
            case 4:
                S.enabled = false;
                O.enabled = true;
                break;
        }
    }


    // =====================================================================
    // =====================================================================
    public void RemoveLabel(UILabel Label) {
        // The Destroyed flag makes a second call with the same object do nothing. Removal goes by
        // Label.Name, the key it was registered under.
        if((Label != null) && (!Label.Destroyed)) {
            CanvasLayer CL = Label.Layer;

            // DestroyImmediate, unlike Destroy, detaches the object now, so the childCount check
            // below already sees the layer as empty.
            DestroyImmediate(Label.gameObject);

            LabelMap.Remove(Label.Name);

            if(CL.transform.childCount == 0) {
                DeleteCanvasLayer(CL.Layer);
            }
            Label.Destroyed = true;
        }
    }

    // =====================================================================
    // =====================================================================
    public void RemoveLabel(string LabelName) {
        // A reserved name only logs an error. The map lookup still runs and will simply not find
        // it there.
        if(IsReservedImageName(LabelName)) {
            Debug.LogError("Trying to Remove Reserved Label!");
        }

        UILabel Label;
        if(LabelMap.TryGetValue(LabelName, out Label)) {

            CanvasLayer CL = Label.Layer;

            DestroyImmediate(Label.gameObject);

            LabelMap.Remove(LabelName);

            if(CL.transform.childCount == 0) {
                DeleteCanvasLayer(CL.Layer);
            }

            Label.Destroyed = true;
        }
    }

    // ==============================================================================================
    // ==============================================================================================
    public void SetLabelProperties(string LabelName, int Size, bool Bold, string FontName) {
        UILabel Label;
        // An unknown label name does nothing. An unknown font logs an error and keeps the current
        // font and size, while the bold flag and height are still applied.
        if(LabelMap.TryGetValue(LabelName, out Label)) {
            TextFont T;
            T = TextFontManager.Instance.GetFont(FontName);

            if(T != null) {
                // Fix for Font scaling issue on higher resolutions.
                Label.FontName = FontName;
                Label.Label.font = T.MyFont;

                // The drawn size is 5/6 of the requested one, using integer division. Size 30
                // draws at 25, and Size 32 draws at 160/6 = 26.
                Label.Label.fontSize = Size * 5 / 6;
                Label.FontSize = Size;
            }
            else {
                Debug.LogError("Cannot find font:" + FontName);
            }

            Label.Bold = Bold;
            // Bold is applied as rich-text tags around the caption, added only if the caption does
            // not already start with "<b>".
            if(Bold) {
                if(!Label.Caption.StartsWith("<b>")) { Label.Caption = "<b>" + Label.Caption + "</b>"; }
            }
            else {
                // Unbolding cuts 3 characters from the front and 4 from the end, so it expects a
                // trailing "</b>". For example "<b>Hi</b>" has length 9 and Substring(3, 2) gives
                // "Hi".
                if(Label.Caption.StartsWith("<b>")) { Label.Caption = Label.Caption.Substring(3, Label.Caption.Length-7); }
            }
        
            // The height becomes twice the requested size, so Size 30 gives 60, which is higher
            // than the drawn 25.
            Vector2 SD = Label.RT.sizeDelta;
            SD.y = Size * 2;
            Label.RT.sizeDelta = SD;
        }
    }

    // ==============================================================================================
    // ==============================================================================================
    public Tweener FadeOut(string Name, float Duration, TweenCallback OnComplete, out FadeOutGSC.RemoveType Remove, FadeOutGSC.SetRemoveTargetDelegate SetRemoveTarget) {
        // Remove tells the caller which kind of element was found. It stays None, with null
        // returned and OnComplete never called, if the name matches nothing.
        Remove = FadeOutGSC.RemoveType.None;

        UIButton Butt;
        // Unlike the other commands, FadeOut checks buttons first, then labels, then images.
        if(ButtonMap.TryGetValue(Name, out Butt)) {
            if(NewlyCreatedButtonList.Contains(Butt)) { NewlyCreatedButtonList.Remove(Butt); }

            Remove = FadeOutGSC.RemoveType.Button;
        
            // Durations under 0.01 s skip the tween. OnComplete runs at once and null is returned,
            // and SetRemoveTarget is not called on this path.
            if(Duration < 0.01f) {
                OnComplete();
                return null;
            }
            else {
                SetRemoveTarget(null, null, Butt, null, null);
                // The button tweens linearly to transparent white. SetRemoveTarget receives the
                // button in its third slot before the tween starts.
                return Butt.MyImage.DOColor(new Color(1,1,1,0), Duration).SetEase(Ease.Linear).OnComplete(OnComplete);
            }
        }
        else {
            UILabel Label;
            if(LabelMap.TryGetValue(Name, out Label)) {
                if(NewlyCreatedLabelList.Contains(Label)) { NewlyCreatedLabelList.Remove(Label); }

                Remove = FadeOutGSC.RemoveType.Label;

                if(Duration < 0.01f) {
                    OnComplete();
                    return null;
                }
                else {
                    SetRemoveTarget(null, null, null, Label, null);
                    // Labels fade toward transparent black, so their RGB darkens along with the
                    // alpha over the fade.
                    return Label.Label.DOColor(new Color(0,0,0,0), Duration).SetEase(Ease.Linear).OnComplete(OnComplete);
                }
            }
            else {
                // This also finds the reserved text box, and its fade-out is handled like any
                // other image.
                var ImgItem = GetImageByName(Name);
                if(ImgItem != null) {
                    if(NewlyCreatedCGList.Contains(ImgItem)) { NewlyCreatedCGList.Remove(ImgItem); }

                    Remove = FadeOutGSC.RemoveType.Image;

                    if(Duration < 0.01f) {
                        OnComplete();
                        return null;
                    }
                    else {
                        SetRemoveTarget(null, ImgItem, null, null, null);

                        return ImgItem.MyImage.DOColor(new Color(1,1,1,0), Duration).SetEase(Ease.Linear).OnComplete(OnComplete);
                    }
                }
            }
        }
        return null;
    }

    // ==============================================================================================
    // ==============================================================================================
    public void RemoveImage(ImageItem Item) {
        // Reserved items are only dropped from ImageMap and never destroyed, since InGamePanel
        // owns them. Other items are destroyed once, guarded by Destroyed, and their layer is
        // deleted when they leave it empty.
        if(Item != null) {
            if(!IsReservedImageName(Item.Name)) {
            
                if(!Item.Destroyed) {
                    CanvasLayer CL = Item.Layer;
                    int iLayer = Item.Layer.Layer;
                    DestroyImmediate(Item.gameObject);

                    ImageMap.Remove(Item.Name);

                    if(CL.transform.childCount == 0) {
                        DeleteCanvasLayer(CL.Layer);
                    }
                    Item.Destroyed = true;
                }
            }
            else {
                ImageMap.Remove(Item.Name);
            }
        }
    }
    
    // ==============================================================================================
    // ==============================================================================================
    public bool RemoveImage(string Name) {
        // Returns true only when a non-reserved image was found and destroyed. The result is false
        // for reserved or unknown names.
        bool R = false;

        // GetImageByName can only come back with an item that has no ImageMap entry for a reserved
        // name, which is excluded here. The warning branch therefore covers an item found by
        // lookup but keyed differently.
        if(!IsReservedImageName(Name)) {
            var Item = GetImageByName(Name);

            if(Item != null) {
                CanvasLayer CL = Item.Layer;
                int iLayer = Item.Layer.Layer;
                DestroyImmediate(Item.gameObject);

                if(ImageMap.ContainsKey(Name)) {
                    ImageMap.Remove(Name);
                }
                else {
                    Debug.LogWarning("Cannot find image:" + Name);
                }

                if(CL.transform.childCount == 0) {
                    DeleteCanvasLayer(CL.Layer);
                }

                Item.Destroyed = true;

                R = true;
            }
        }

        // After the main path, any entry still under this name is dropped from the map with an
        // error log. This covers a reserved name that was put into ImageMap.
        if(ImageMap.ContainsKey(Name)) {
            Debug.LogError("Image::" + Name + " was in the ImageMap and was not deleted. A reserved item is in the ImageMap? Should not be?");
            ImageMap.Remove(Name);
        }

        return R;
    }
    
    // =====================================================================
    // =====================================================================
    public void SetDefaultCoordinates(int X, int Y) {
        // These values are used only by the AddImage overload without coordinates, and they are
        // carried through snapshots.
        DefaultXCoordinate = X;
        DefaultYCoordinate = Y;
    }
    
    // =====================================================================
    // =====================================================================
    public ImageItem AddImage(string ImageName, string ActualFilename, Texture2D T, int LayerOrder, bool ShowOnSaves, bool CreateInvisible, bool OrderFirst, bool DoNotMakeOpaque) {
        // Places the image at DefaultXCoordinate and DefaultYCoordinate.
        return AddImage(ImageName, ActualFilename, T, DefaultXCoordinate, DefaultYCoordinate, LayerOrder, ShowOnSaves, CreateInvisible, OrderFirst, DoNotMakeOpaque);
    }

    // ==============================================================================================
    // ==============================================================================================
    public ImageItem AddImage(string ImageName, string ActualFilename, Texture2D T, int X, int Y, int LayerOrder, bool ShowOnSaves, bool CreateInvisible, bool OrderFirst, bool DoNotMakeOpaque) {
        var NewObj = new GameObject(ImageName);
        var Item = NewObj.AddComponent<ImageItem>();
        Item.Name = ImageName;

        Item.ActualFilename = ActualFilename;

        Item.ShowOnSaves = ShowOnSaves;

        Item.RT = NewObj.AddComponent<RectTransform>();

        Item.MyImage = NewObj.AddComponent<Image>();
    
        
        // An invisible image with a texture waits in the pending list unless DoNotMakeOpaque is set.
        // With it set, the image stays transparent until a FadeIn or Transparency call.
        if(CreateInvisible) {
            Item.MyImage.color = new Color(1,1,1,0);
            
            if(!DoNotMakeOpaque && T != null) {
                NewlyCreatedCGList.Add(Item);
            }
        }
    
        // A missing texture leaves the image fully transparent whatever CreateInvisible says. Such
        // an image is never queued for the opaque pass and gets no texture-based size.
        if(T != null) {
            Item.MyImage.sprite = Sprite.Create(T, new Rect(0, 0, T.width, T.height), Vector2.zero);
        }
        else {
            Item.MyImage.color = new Color(1,1,1,0);
        }
        Item.MyImage.type = Image.Type.Simple;
    


        // LayerOrder will be 999 if nothing was passed in, and if it's passed in, it'll just be 0.
        if(LayerOrder == 999) { LayerOrder = DefaultCGLayer; }

        // The sentinel 999 has just been replaced with layer 100, so any other value, 0 included,
        // is used as the layer number as given.
        Item.Layer  = GetCanvasLayer(LayerOrder);
        Item.RT.SetParent(Item.Layer.transform);

        
        // OrderFirst puts the image at the front of its layer's child list, so uGUI draws it
        // beneath its siblings.
        if(OrderFirst) {
            Item.RT.SetAsFirstSibling();
        }


        Item.RT.anchorMin = new Vector2(0, 1);        
        Item.RT.anchorMax = new Vector2(0, 1);
        Item.RT.pivot = new Vector2(0, 1);
        
        // Same top-left placement as labels and buttons: Y is negated, and the size is the
        // texture's pixel size when a texture exists.
        Item.RT.anchoredPosition = new Vector2(X, -Y);
        if(T != null) {
            Item.RT.sizeDelta = new Vector2(T.width, T.height);
        }

        // The older image with this name is removed only after the new one is parented. A shared
        // layer therefore keeps at least one child and is not deleted, and the map key is then
        // free for Add.
        if(ImageMap.ContainsKey(ImageName)) {
            RemoveImage(ImageName);
        }
        ImageMap.Add(ImageName, Item);

        return Item;
    }
    
    // =====================================================================
    // =====================================================================
    public void RemoveAllButtons(bool bRemoveSystemButtonsToo) {
        // Builds the list of names first, since RemoveButton changes ButtonMap. System buttons are
        // kept unless bRemoveSystemButtonsToo is true.
        UIButton B;
        var BNameList = new List<string>();

        foreach(var K in ButtonMap.Keys) {
            B = ButtonMap[K];

            // Destroyed is set here, but RemoveButton(string) does not check that flag, so the
            // marked buttons are still destroyed.
            if((!B.bSystem) || (bRemoveSystemButtonsToo)) {
                B.Destroyed = true;
                BNameList.Add(K);
            }
        }
        
        foreach(var K in BNameList) {
            RemoveButton(K);
        }

        // Every trackbar is destroyed whatever the system flag says, and each emptied layer is
        // deleted, most likely -130.
        foreach(var T in TrackbarList) {
            CanvasLayer CL = T.Layer;
            DestroyImmediate(T.gameObject);

            if(CL.transform.childCount == 0) {
                DeleteCanvasLayer(CL.Layer);
            }
        }
        TrackbarList.Clear();
    }


    // =====================================================================
    // =====================================================================
    public void RemoveButton(UIButton Butt) {
        // Guarded by Destroyed like the label version, and it removes the button by its own Name.
        if((Butt != null) && (!Butt.Destroyed)) {
            CanvasLayer CL = Butt.Layer;
            DestroyImmediate(Butt.gameObject);

            ButtonMap.Remove(Butt.Name);

            if(CL.transform.childCount == 0) {
                DeleteCanvasLayer(CL.Layer);
            }

            Butt.Destroyed = true;
        }
    }

    // =====================================================================
    // =====================================================================
    public void RemoveButton(string ButtonName) {
        // Looks the button up by name, destroys it right away, unregisters it, and deletes its
        // layer if the layer is now empty. Unknown names are ignored.
        UIButton B;
        if(ButtonMap.TryGetValue(ButtonName, out B)) {
            CanvasLayer CL = B.Layer;

            DestroyImmediate(B.gameObject);
            
            B.Destroyed = true;
            ButtonMap.Remove(ButtonName);

            if(CL.transform.childCount == 0) {
                DeleteCanvasLayer(CL.Layer);
            }
        }
    }

    // =====================================================================
    // =====================================================================
    public UIButton AddButton(bool System, string ButtonName, string ActualButtonImageFilename, string ActualRolloverImageFilename, 
        string ActualClickedImageFilename, string ActualRolloverSoundFilename, string ActualClickedSoundFilename, 
        int X, int Y, int W, int H, 
        string BT, Texture2D BtnImg, 
        Texture2D RollImg, Texture2D CckImg, 
        string RollSFX, string CckSFX, 
        bool bMakeActive, bool CreateInvisible)
    {
        // The convenience overloads fill missing parameters with empty strings and the layer with
        // DefaultButtonLayer, which is -120, before reaching the full version.
        return AddButton(System, ButtonName, ActualButtonImageFilename, ActualRolloverImageFilename, ActualClickedImageFilename, ActualRolloverSoundFilename, ActualClickedSoundFilename, X, Y, W, H, BT, string.Empty, BtnImg, RollImg, CckImg, RollSFX, CckSFX, bMakeActive, CreateInvisible);
    }

    // =====================================================================
    // =====================================================================
    public UIButton AddButton(bool System, string ButtonName, string ActualButtonImageFilename, string ActualRolloverImageFilename, 
        string ActualClickedImageFilename, string ActualRolloverSoundFilename, string ActualClickedSoundFilename, 
        int X, int Y, int W, int H, 
        string BT, string TParam1, Texture2D BtnImg, 
        Texture2D RollImg, Texture2D CckImg, 
        string RollSFX, string CckSFX, 
        bool bMakeActive, bool CreateInvisible)
    {
        return AddButton(System, ButtonName, ActualButtonImageFilename, ActualRolloverImageFilename, ActualClickedImageFilename, ActualRolloverSoundFilename, 
                            ActualClickedSoundFilename, X, Y, W, H, BT, TParam1, string.Empty, BtnImg, RollImg, CckImg, RollSFX, CckSFX, bMakeActive, CreateInvisible);
    }
    
    // =====================================================================
    // =====================================================================
    public UIButton AddButton(bool System, string ButtonName, string ActualButtonImageFilename, string ActualRolloverImageFilename, 
        string ActualClickedImageFilename, string ActualRolloverSoundFilename, string ActualClickedSoundFilename, 
        int X, int Y, int W, int H, 
        string BT, string TParam1, string TParam2, 
        Texture2D BtnImg, 
        Texture2D RollImg, Texture2D CckImg, 
        string RollSFX, string CckSFX, 
        bool bMakeActive, bool CreateInvisible)
    {
        return AddButton(System, ButtonName, ActualButtonImageFilename, ActualRolloverImageFilename, ActualClickedImageFilename, ActualRolloverSoundFilename, 
                            ActualClickedSoundFilename, X, Y, W, H, BT, TParam1, TParam2, BtnImg, RollImg, CckImg, RollSFX, CckSFX, bMakeActive, DefaultButtonLayer, CreateInvisible);
    }
    
    // =====================================================================
    // =====================================================================
    public UIButton AddButton(bool System, string ButtonName, string ActualButtonImageFilename, string ActualRolloverImageFilename, 
        string ActualClickedImageFilename, string ActualRolloverSoundFilename, string ActualClickedSoundFilename, 
        int X, int Y, int W, int H, 
        string BT, string TParam1, string TParam2, 
        Texture2D BtnImg, 
        Texture2D RollImg, Texture2D CckImg, 
        string RollSFX, string CckSFX, 
        bool bMakeActive, int iLayer, bool CreateInvisible)
    {
        // Builds a sprite-swap Button with two AudioSources, records every asset filename for
        // snapshots, registers it by name and places it on its layer.
        var NewObj = new GameObject();
        NewObj.name = ButtonName;

        var NewRT = NewObj.AddComponent<RectTransform>();
        var UIB = NewObj.AddComponent<UIButton>();

        UIB.Name = ButtonName;

        UIB.ActualButtonImageFilename = ActualButtonImageFilename;
        UIB.ActualRolloverImageFilename = ActualRolloverImageFilename;
        UIB.ActualClickedImageFilename = ActualClickedImageFilename;
        UIB.ActualClickedSoundFilename = ActualClickedSoundFilename;
        UIB.ActualRolloverSoundFilename = ActualRolloverSoundFilename;
        // The clips are loaded from the recorded rollover and clicked sound filenames through
        // Resources.Load. A name that does not resolve leaves the clip null.
        UIB.RolloverSound = NewObj.AddComponent<AudioSource>();
        UIB.RolloverSound.clip = Resources.Load(ActualRolloverSoundFilename) as AudioClip;
        UIB.ClickedSound = NewObj.AddComponent<AudioSource>();
        UIB.ClickedSound.clip = Resources.Load(ActualClickedSoundFilename) as AudioClip;

        UIB.bSystem = System;
        UIB.ButtonType = BT;
        UIB.Parameter1 = TParam1;
        UIB.Parameter2 = TParam2;

        UIB.ButtonImage = BtnImg;
        UIB.RolloverImage = RollImg;
        UIB.ClickedImage = CckImg;

        UIB.RT = NewRT;

        // An existing button with the same name is removed before the new one is registered, since
        // Dictionary.Add rejects a duplicate key.
        if(ButtonMap.ContainsKey(ButtonName)) {
            RemoveButton(ButtonName);
        }
        ButtonMap.Add(ButtonName, UIB);

        var VG = NewObj.AddComponent<CanvasRenderer>();

        UIB.MyImage = NewObj.AddComponent<Image>();
    
        // With an image, CreateInvisible sets alpha 0 and queues the button for
        // MakeNewlyCreateCGsOpaque. Otherwise it is shown white.
        if(BtnImg != null) {
            if(CreateInvisible) {
                UIB.MyImage.color = new Color(1,1,1,0);
                NewlyCreatedButtonList.Add(UIB);
            }
            else {
                UIB.MyImage.color = Color.white;
            }
        }
    
        // Without a base image the button stays transparent and is not queued, but its hit area
        // still covers W by H.
        if(BtnImg != null) {
            UIB.MyImage.sprite = Sprite.Create(BtnImg, new Rect(0, 0, BtnImg.width, BtnImg.height), Vector2.zero);
        }
        else {
            UIB.MyImage.color = new Color(1,1,1,0);
        }
        UIB.MyImage.type = Image.Type.Simple;

        UIB.MyButton = NewObj.AddComponent<Button>();
        // Rollover and clicked textures become the highlighted and pressed sprites. spriteState is
        // a struct, so the copy is edited and then assigned back.
        UIB.MyButton.transition = Selectable.Transition.SpriteSwap;

        var NewSpriteSwap = UIB.MyButton.spriteState;

        if(RollImg != null) {
            NewSpriteSwap.highlightedSprite = Sprite.Create(RollImg, new Rect(0, 0, RollImg.width, RollImg.height), Vector2.zero);
            NewSpriteSwap.highlightedSprite.name = RollImg.name;
        }
    
        if(CckImg != null) {
            NewSpriteSwap.pressedSprite = Sprite.Create(CckImg, new Rect(0, 0, CckImg.width, CckImg.height), Vector2.zero);
            NewSpriteSwap.pressedSprite.name = CckImg.name;
        }

        UIB.MyButton.spriteState = NewSpriteSwap;
        // A click is forwarded to UIButton.OnClick.
        UIB.MyButton.onClick.AddListener( () => {  UIB.OnClick(); } );
    
        // A non-interactable button also gets a CanvasGroup that does not block raycasts, so
        // clicks reach whatever lies beneath it.
        if(!bMakeActive) { 
            UIB.MyButton.interactable = false;
        
            var CG = NewObj.AddComponent<CanvasGroup>();
            CG.blocksRaycasts = false;
        }

        UIB.UpdateImage(); // Make sure that the dynamic image gets set correctly.

        UIB.Layer  = GetCanvasLayer(iLayer);
        UIB.RT.SetParent(UIB.Layer.transform);

        UIB.RT.anchorMin = new Vector2(0, 1);        
        UIB.RT.anchorMax = new Vector2(0, 1);
        UIB.RT.pivot = new Vector2(0, 1);
        
        // The same top-left placement applies, for example X=200, Y=300 gives (200, -300), sized W
        // by H.
        UIB.RT.anchoredPosition = new Vector2(X, -Y);
        UIB.RT.sizeDelta = new Vector2(W, H);

        return UIB;
    }

    // ==============================================================================================
    // ==============================================================================================
    public bool AssetExists(string Name) {
        // Reserved names always count as existing. Trackbars are not checked.
        if(IsReservedImageName(Name)) { return true; }

        if(ImageMap.ContainsKey(Name)) { return true; }
        if(ButtonMap.ContainsKey(Name)) { return true; }
        if(LabelMap.ContainsKey(Name)) { return true; }

        return false;
    }

    // =====================================================================
    // =====================================================================
    public void SetLayerOrder(string Name, int LayerOrder) {
        // Images, including the reserved text box, are checked first. The text box is found but
        // left where it is, so the command does nothing for it.
        var Img = GetImageByName(Name);
        if(Img != null) {
            if(!IsReservedImageName(Name)) {
                CanvasLayer NewLayer = GetCanvasLayer(LayerOrder);

                int iOldLayer = Img.Layer.Layer;
                Img.Layer = NewLayer;
                // SetParent with one argument keeps the world position, so the local anchored
                // position may be recalculated. The old layer stays registered even if it is now
                // empty.
                Img.RT.SetParent(NewLayer.transform);
            }
        }
        else {
            UIButton Butt;
            if(ButtonMap.TryGetValue(Name, out Butt)) {
                CanvasLayer NewLayer = GetCanvasLayer(LayerOrder);

                int iOldLayer = Butt.Layer.Layer;
                Butt.Layer = NewLayer;
                Butt.RT.SetParent(NewLayer.transform);
            }
            else {
                UILabel Label;
                if(LabelMap.TryGetValue(Name, out Label)) {
                    CanvasLayer NewLayer = GetCanvasLayer(LayerOrder);

                    int iOldLayer = Label.Layer.Layer;
                    Label.Layer = NewLayer;
                    Label.RT.SetParent(NewLayer.transform);
                }
            }
        }
    }
    
    // =====================================================================
    // =====================================================================
    public Tweener Shake(string Name, int XAmount, int YAmount, int Duration, int Speed, TweenCallback Complete) {
        // Duration is in milliseconds and becomes seconds after the division by 1000. Speed/10 is
        // integer division, so Speed 250 gives 25 shakes and any Speed under 10 gives 0.
        var Img = GetImageByName(Name);
        
        if(Img != null) {
            var TotalAmount = new Vector2(XAmount, YAmount);

            // The shake uses randomness 0 and no snapping, over both axes by XAmount and YAmount.
            return Img.RT.DOShakeAnchorPos(Duration/1000.00f, TotalAmount, Speed/10, 0.0f, false).OnComplete(Complete);
        }
        
        UIButton Butt;
        if(ButtonMap.TryGetValue(Name, out Butt)) {
            var TotalAmount = new Vector2(XAmount, YAmount);

            return Butt.RT.DOShakeAnchorPos(Duration/1000.00f, TotalAmount, Speed/10, 0.0f, false).OnComplete(Complete);
        }

        UILabel LBL;
        if(LabelMap.TryGetValue(Name, out LBL)) {
            var TotalAmount = new Vector2(XAmount, YAmount);

            return LBL.RT.DOShakeAnchorPos(Duration/1000.00f, TotalAmount, Speed/10, 0.0f, false).OnComplete(Complete);
        }
        
        Debug.LogWarning("Could not find asset to shake::" + Name);
        return null;
    }
    
    // =====================================================================
    // =====================================================================
    public float CalculateMoveDistance(string Name, Vector2 TargetPos) {
        // Need to negate the Y for this, since we are working with Anchored position.
        TargetPos.y = -TargetPos.y;

        // The target Y has already been negated to match anchoredPosition. For example an element
        // at (100, -50) and a target of (400, 450) give (300, -400), a distance of 500.
        var Img = GetImageByName(Name);
        
        if(Img != null) {
            Vector2 OP = Img.RT.anchoredPosition;
            return ((TargetPos - OP)).magnitude;
        }

        UIButton Butt;
        if(ButtonMap.TryGetValue(Name, out Butt)) {
            Vector2 OP = Butt.RT.anchoredPosition;
            return ((TargetPos - OP)).magnitude;
        }

        UILabel Label;
        if(LabelMap.TryGetValue(Name, out Label)) {
            Vector2 OP = Label.RT.anchoredPosition;
            return ((TargetPos - OP)).magnitude;
        }

        // Default to 1.
        return 1;
    }

    // =====================================================================
    // =====================================================================
    public Tweener Move(string Name, Vector2 TargetPos, float Duration, int Acceleration, TweenCallback Complete, out bool bFound) {

        // bFound tells the caller whether the name matched. If not, null is returned and Complete
        // is never called.
        bFound = false;

        // Need to negate the Y for this, since we are working with Anchored position.
        // Targetted Y doesn't have the same sign to start from.
        var Img = GetImageByName(Name);
        if(Img != null) {
            bFound = true;
            Vector3 OP = Img.RT.anchoredPosition;

            // Script coordinates are turned into an anchored target by keeping X and negating Y. z
            // comes from the Vector3 copy of a Vector2 and is 0.
            OP.x = TargetPos.x;
            OP.y = -TargetPos.y;

            // The Acceleration value picks the ease curve, for example 600 gives InOutSine.
            Ease EM = GetEaseModeFromAcceleration(Acceleration);

            // Durations under 0.01 s jump straight to the target, call Complete synchronously and
            // return null. Callers must handle a null Tweener.
            if(Duration < 0.01f) {
                Img.RT.anchoredPosition = OP;
                Complete();
                return null;
            }
            else {
                return Img.RT.DOAnchorPos(OP, Duration).SetEase(EM).OnComplete(Complete);
            }
        }

        UIButton Butt;
        if(ButtonMap.TryGetValue(Name, out Butt)) {
            bFound = true;
            Vector3 OP = Butt.RT.anchoredPosition;

            OP.x = TargetPos.x;
            OP.y = -TargetPos.y;

            Ease EM = GetEaseModeFromAcceleration(Acceleration);

            if(Duration < 0.01f) {
                Butt.RT.anchoredPosition = OP;
                Complete();
                return null;
            }
            else {
                return Butt.RT.DOAnchorPos(OP, Duration).SetEase(EM).OnComplete(Complete);
            }
        }

        UILabel Label;
        if(LabelMap.TryGetValue(Name, out Label)) {
            bFound = true;
            Vector3 OP = Label.RT.anchoredPosition;

            OP.x = TargetPos.x;
            OP.y = -TargetPos.y;

            Ease EM = GetEaseModeFromAcceleration(Acceleration);

            if(Duration < 0.01f) {
                Label.RT.anchoredPosition = OP;
                Complete();
                return null;
            }
            else {
                return Label.RT.DOAnchorPos(OP, Duration).SetEase(EM).OnComplete(Complete);
            }
        }

        return null;
    }
    
    // =====================================================================
    // =====================================================================
    protected Ease GetEaseModeFromAcceleration(int A) {
                 // Acceleration is bucketed in steps of 250. Anything under 250, negatives
                 // included, is linear, and 1750 or more gives InOutQuint.
                 if(A <  250) { return  Ease.Linear; }
        else     if(A <  500) { return Ease.InOutQuad; } 
        else     if(A <  750) { return Ease.InOutSine; } 
        else     if(A < 1000) { return Ease.InOutExpo; } 
        else     if(A < 1250) { return Ease.InOutCirc; } 
        else     if(A < 1500) { return Ease.InOutCubic; } 
        else     if(A < 1750) { return Ease.InOutQuart; } 

        return Ease.InOutQuint;        
    }
    
    // =====================================================================
    // =====================================================================
    public Tweener Rotate(string Name, float TargetAngle, float Duration, TweenCallback Complete, out bool bFound) {

        // Only the z angle is set. x and y are read from the world rotation and written back as
        // local angles.
        bFound = false;

        var Img = GetImageByName(Name);
        
        if(Img != null) {
            bFound = true;
            Vector3 OR = Img.RT.rotation.eulerAngles;
            OR.z = TargetAngle;

            // Near-zero durations snap the rotation and call Complete at once, the same as in
            // Move.
            if(Duration < 0.01f) {
                Img.RT.localRotation = Quaternion.Euler(OR);
                Complete();
                return null;
            }
            else {
                return Img.RT.DOLocalRotate(OR, Duration).OnComplete(Complete);
            }
        }

        UIButton Butt;
        if(ButtonMap.TryGetValue(Name, out Butt)) {
            bFound = true;
            Vector3 OR = Butt.RT.rotation.eulerAngles;
            OR.z = TargetAngle;

            if(Duration < 0.01f) {
                Butt.RT.localRotation = Quaternion.Euler(OR);
                Complete();
                return null;
            }
            else {
                return Butt.RT.DOLocalRotate(OR, Duration).OnComplete(Complete);
            }
        }

        UILabel Label;
        if(LabelMap.TryGetValue(Name, out Label)) {
            bFound = true;
            Vector3 OR = Label.RT.rotation.eulerAngles;
            OR.z = TargetAngle;

            if(Duration < 0.01f) {
                Label.RT.localRotation = Quaternion.Euler(OR);
                Complete();
                return null;
            }
            else {
                return Label.RT.DOLocalRotate(OR, Duration).OnComplete(Complete);
            }
        }

        return null;
    }
    
    // =====================================================================
    // =====================================================================
    public Tweener Size(string Name, Vector2 Multiplier, float Duration, TweenCallback Complete, out bool bFound) {
        // Despite the parameter name, the scale is set to Multiplier and not multiplied: (2, 2)
        // means scale 2 whatever the current scale is. z is kept.
        bFound = false;

        var Img = GetImageByName(Name);
        if(Img != null) {
            bFound = true;
            Vector3 OS = Img.RT.localScale;
            OS.x = Multiplier.x;
            OS.y = Multiplier.y;

            // Short durations apply the scale immediately, call Complete and return null.
            if(Duration < 0.01f) {
                Img.RT.localScale = OS;
                Complete();
                return null;
            }
            else {
                return Img.RT.DOScale(OS, Duration).OnComplete(Complete);
            }
        }

        UIButton Butt;
        if(ButtonMap.TryGetValue(Name, out Butt)) {
            bFound = true;
            Vector3 OS = Butt.RT.localScale;
            OS.x = Multiplier.x;
            OS.y = Multiplier.y;

            if(Duration < 0.01f) {
                Butt.RT.localScale = OS;
                Complete();
                return null;
            }
            else {
                return Butt.RT.DOScale(OS, Duration).OnComplete(Complete);
            }
        }

        UILabel Label;
        if(LabelMap.TryGetValue(Name, out Label)) {
            bFound = true;
            Vector3 OS = Label.RT.localScale;
            OS.x = Multiplier.x;
            OS.y = Multiplier.y;

            if(Duration < 0.01f) {
                Label.RT.localScale = OS;
                Complete();
                return null;
            }
            else {
                return Label.RT.DOScale(OS, Duration).OnComplete(Complete);
            }
        }

        return null;
    }

    // ===========================================================================================
    // ===========================================================================================
    public Tweener FadeIn(string Name, float Duration, TweenCallback Complete) {
        var Item = GetImageByName(Name);
        if(Item != null) {
            // The item is taken off the pending list so that a later MakeNewlyCreateCGsOpaque does
            // not jump it to full opacity during the fade.
            if(NewlyCreatedCGList.Contains(Item)) { NewlyCreatedCGList.Remove(Item); }

            // The Image component is enabled first, in case something else switched it off.
            if(!Item.MyImage.enabled) {
                Item.MyImage.enabled = true;
            }

            // Ordinary images restart from transparent white and tween to opaque white, which
            // drops any tint. The text box instead fades to the TextWindow alpha from the game
            // options.
            if(Item != InGamePanel.Instance.GetTextBoxImageItem()) {
                // Need to remove that invisible color temporarily
                Item.MyImage.color = new Color(1,1,1,0);
                return Item.MyImage.DOColor(new Color(1,1,1,1), Duration).SetEase(Ease.Linear).OnComplete(Complete);
            }
            else {
                Item.MyImage.color = new Color(1,1,1,0);
                return Item.MyImage.DOColor(new Color(1,1,1, GameOptionsManager.Instance.TextWindow), Duration).SetEase(Ease.Linear).OnComplete(Complete);
            }                    
        }

        UIButton Butt;
        if(ButtonMap.TryGetValue(Name, out Butt)) {
            if(NewlyCreatedButtonList.Contains(Butt)) { NewlyCreatedButtonList.Remove(Butt); }

            // Need to remove that invisible color temporarily
            Butt.MyImage.color = new Color(1,1,1,0);
            // Buttons also restart at transparent white and end at plain white. Unlike FadeOut,
            // there is no early return for tiny durations.
            return Butt.MyImage.DOColor(Color.white, Duration).SetEase(Ease.Linear).OnComplete(Complete);
        }

        UILabel Label;
        if(LabelMap.TryGetValue(Name, out Label)) {
            if(NewlyCreatedLabelList.Contains(Label)) { NewlyCreatedLabelList.Remove(Label); }

            // This is just to refresh?
            Label.Caption = Label.Caption;
        
            // Need to remove that invisible color temporarily
            Color C = Label.Label.color;
            // The label's RGB is kept and only the alpha goes from 0 to 1.
            C.a = 0;
            Label.Label.color = C;

            C.a = 1;
            return Label.Label.DOColor(C, Duration).SetEase(Ease.Linear).OnComplete(Complete);
        }

        // Unknown names return null, and Complete is not called.
        return null;
    }

    // =====================================================================
    // =====================================================================
    public bool Transparency(string Name, int Alpha) {
        Debug.Log("CanvasManager->Transparency()::" + Name);
        // Alpha is 0..255, for example 128 gives a ≈ 0.502, while RGB is left as it is. The item
        // is taken off its pending list so that the bulk reveal does not override the value.
        var Item = GetImageByName(Name);
        if(Item != null) {
            if(NewlyCreatedCGList.Contains(Item)) { NewlyCreatedCGList.Remove(Item); }

            if(!Item.MyImage.enabled) {
                Item.MyImage.enabled = true;
            }

            var C = Item.MyImage.color;
            C.a = Alpha/255.00f;
            Item.MyImage.color = C;

            return true;
        }

        UIButton Butt;
        if(ButtonMap.TryGetValue(Name, out Butt)) {
            if(NewlyCreatedButtonList.Contains(Butt)) { NewlyCreatedButtonList.Remove(Butt); }

            var C = Butt.MyImage.color;
            C.a = Alpha/255.00f;
            Butt.MyImage.color = C;

            return true;
        }

        UILabel Label;
        if(LabelMap.TryGetValue(Name, out Label)) {
            if(NewlyCreatedLabelList.Contains(Label)) { NewlyCreatedLabelList.Remove(Label); }

            // This is just to refresh?
            Label.Caption = Label.Caption;
        
            var C = Label.Label.color;
            C.a = Alpha/255.00f;
            Label.Label.color = C;

            return true;
        }

        // Returns false when no image, button or label has this name. Trackbars are not searched.
        return false;
    }
}
