/*
 * Load picks one of three builders by scene name and runs it between Player.BeginLoad and
 * Player.EndLoad. Each builder creates GameObjects through Node and Add and sizes UI rectangles
 * with Place. Art gives each image a blank sprite, and Wire turns an image into a button. The
 * builders then fill the project components' public fields and link panels to one another, for
 * example MenuPanel.Options and OptionsPanel.Menu. Game also reads the game folder's scripts
 * directory twice: once in Fonts to collect font names, and once to create one GameScriptReader
 * per file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host
{
	/// <summary>
	/// Builds in code, from the project's classes, the objects the engine's scenes would hold, and
	/// sets the fields the scene files would set. Objects wake together once a scene is built.
	/// </summary>
	public static class Scenes
	{
		public static void Load(string Name, string GameFolder)
		{
			// EndLoad runs for every name, so an unknown name only logs an error and builds
			// nothing in between.
			Player.BeginLoad();
			switch (Name)
			{
				case "Splash":
					Splash();
					break;
				case "Menu":
					Menu();
					break;
				case "Game":
					Game(GameFolder);
					break;
				default:
					Debug.LogError("Unknown scene:" + Name);
					break;
			}
			Player.EndLoad();
		}

		static void Splash()
		{
			Node("Main Camera", null).AddComponent<Camera>();
			Transform UI = Add<Canvas>("Canvas", null).transform;
			// The image covers the whole 1280x720 layout these builders use, and the "Menu" it
			// names is one of the cases Load accepts.
			Art("Splash", UI, 0, 0, 1280, 720).gameObject.AddComponent<FadeAndLoad>().LevelToLoad = "Menu";
		}

		static void Menu()
		{
			Add<VariableManager>("VariableManager", null);
			Add<GameOptionsManager>("GameOptionsManager", null);
			AudioManager Audio = Add<AudioManager>("AudioManager", null);
			// Sound objects are meant to hang under this child node of the AudioManager object.
			Audio.SFXParent = Node("Sounds", Audio.transform).transform;
			Node("Main Camera", null).AddComponent<Camera>();
			Transform UI = Add<Canvas>("Canvas", null).transform;

			MenuPanel Menu = Add<MenuPanel>("MenuPanel", UI);
			Transform M = Menu.transform;
			Menu.Background = Art("MenuBackground", M, 0, 0, 1280, 720);
			Menu.Lucy = Art("Character", M, 300, 0, 600, 720);
			Menu.TheEternity = Art("Title", M, -300, 220, 560, 160);
			// The five menu buttons form a column at x=-400 whose y steps down by 70: 60, -10,
			// -80, -150, -220.
			Menu.StartGameButtonImage = Art("StartButton", M, -400, 60, 300, 60);
			Menu.StartGameButton = Wire(Menu.StartGameButtonImage, Menu.StartGame);
			Menu.LoadGameButtonImage = Art("LoadButton", M, -400, -10, 300, 60);
			Menu.LoadGameButton = Wire(Menu.LoadGameButtonImage, Menu.OpenLoadPanel);
			Menu.OptionsButtonImage = Art("OptionsButton", M, -400, -80, 300, 60);
			Menu.OptionsButton = Wire(Menu.OptionsButtonImage, Menu.OpenOptionsPanel);
			Menu.ExtrasButtonImage = Art("ExtrasButton", M, -400, -150, 300, 60);
			// With a null call, Wire adds a Button with no click listener, so Extras and Exit do
			// nothing when clicked unless MenuPanel adds listeners itself.
			Menu.ExtrasButton = Wire(Menu.ExtrasButtonImage, null);
			Menu.ExitButtonImage = Art("ExitButton", M, -400, -220, 300, 60);
			Menu.ExitButton = Wire(Menu.ExitButtonImage, null);
			Menu.HelpButtonImage = Art("HelpButton", M, 580, 300, 80, 80);
			Menu.HelpButton = Wire(Menu.HelpButtonImage, Menu.OpenHelpPanel);
			// Images holds all nine menu images, Lucy2 excluded. Buttons holds the six buttons in
			// the same top-to-bottom order, with Help last in both.
			Menu.Images = new[] { Menu.Background, Menu.Lucy, Menu.TheEternity, Menu.StartGameButtonImage, Menu.LoadGameButtonImage, Menu.OptionsButtonImage, Menu.ExtrasButtonImage, Menu.ExitButtonImage, Menu.HelpButtonImage };
			Menu.Buttons = new[] { Menu.StartGameButton, Menu.LoadGameButton, Menu.OptionsButton, Menu.ExtrasButton, Menu.ExitButton, Menu.HelpButton };

			// The panel's own full-screen image comes first: OptionsPanel never fades its first image in.
			OptionsPanel Options = Add<OptionsPanel>("OptionsPanel", UI);
			Transform O = Options.transform;
			Options.Menu = Menu;
			Menu.Options = Options;
			// Place returns the RectTransform, hence the GetComponent to get back the Image. Shown
			// then collects the background and, through Slider, each slider image.
			List<Image> Shown = new List<Image> { Place(O.gameObject.AddComponent<Image>(), 0, 0, 1280, 720).GetComponent<Image>(), Art("OptionsBackground", O, 0, 0, 1000, 640) };
			// The sliders sit at x=150 with y stepping down by 70, from 220 to -60.
			Options.TextSpeedScroller = Slider("TextSpeedSlider", O, 220, Shown);
			Options.BGMScroller = Slider("BGMSlider", O, 150, Shown);
			Options.SFXScroller = Slider("SFXSlider", O, 80, Shown);
			Options.VoiceScroller = Slider("VoiceSlider", O, 10, Shown);
			Options.TextWindowScroller = Slider("TextWindowSlider", O, -60, Shown);
			Shown.Add(Art("OptionsBackButton", O, 400, -260, 160, 60));
			// Shown's last entry is the back button image just added. ToArray runs after it, so
			// the back button is in Images, while the toggle images made below are not.
			Options.BackButton = Wire(Shown[Shown.Count - 1], Options.Close);
			Options.Images = Shown.ToArray();
			Options.JapaneseToggleButton = Toggle("JapaneseToggle", O, -100, -140);
			Options.KoreanToggleButton = Toggle("KoreanToggle", O, 100, -140);
			Options.FullscreenOnToggleButton = Toggle("FullscreenOnToggle", O, -100, -210);
			Options.FullscreenOffToggleButton = Toggle("FullscreenOffToggle", O, 100, -210);
			// These listeners run after the ToggleButton.Click listener that Toggle already added,
			// so a fullscreen toggle both switches its pair and sets the option. The language
			// toggles get only Click.
			Options.FullscreenOnToggleButton.GetComponent<Button>().onClick.AddListener(() => GameOptionsManager.Instance.Fullscreen = true);
			Options.FullscreenOffToggleButton.GetComponent<Button>().onClick.AddListener(() => GameOptionsManager.Instance.Fullscreen = false);
			// Each toggle names the other in its pair as Partner, both ways.
			Options.JapaneseToggleButton.Partner = Options.KoreanToggleButton;
			Options.KoreanToggleButton.Partner = Options.JapaneseToggleButton;
			Options.FullscreenOnToggleButton.Partner = Options.FullscreenOffToggleButton;
			Options.FullscreenOffToggleButton.Partner = Options.FullscreenOnToggleButton;
			Options.ToggleButtons = new[] { Options.JapaneseToggleButton, Options.KoreanToggleButton, Options.FullscreenOnToggleButton, Options.FullscreenOffToggleButton };

			LoadSavePanel LoadSave = Add<LoadSavePanel>("LoadSavePanel", UI);
			Transform L = LoadSave.transform;
			LoadSave.Menu = Menu;
			// The menu and each panel hold references to each other, so either side can reach the
			// other.
			Menu.LoadSave = LoadSave;
			LoadSave.BG1 = Art("LoadSaveBackground1", L, 0, 0, 1280, 720);
			LoadSave.BG2 = Art("LoadSaveBackground2", L, 0, 290, 1280, 140);
			LoadSave.BG3 = Art("LoadSaveBackground3", L, 0, -20, 1100, 460);
			LoadSave.BG4 = Art("LoadSaveBackground4", L, 0, -300, 1280, 120);
			LoadSave.LoadLogo = Art("LoadLogo", L, -400, 290, 300, 100);
			// LoadLogo and SaveLogo share one rectangle. Both start active, so whichever one is
			// shown depends on LoadSavePanel.
			LoadSave.SaveLogo = Art("SaveLogo", L, -400, 290, 300, 100);
			LoadSave.Slots = new LoadSaveSlot[6];
			for (int i = 0; i < LoadSave.Slots.Length; i++)
			{
				// Even slots go in the left column and odd slots in the right, three rows 150
				// apart. For example, i=0 is at (-270,130), i=1 at (270,130), i=2 at (-270,-20)
				// and i=5 at (270,-170). The names run LoadSaveSlot1 to LoadSaveSlot6.
				Image Slot = Art("LoadSaveSlot" + (i + 1), L, i % 2 == 0 ? -270 : 270, 130 - 150 * (i / 2), 500, 130);
				LoadSaveSlot S = LoadSave.Slots[i] = Slot.gameObject.AddComponent<LoadSaveSlot>();
				S.MyImage = Slot;
				// The slot buttons get no listener here, so a click reaches the slot only through
				// whatever LoadSaveSlot or LoadSavePanel attaches.
				S.MyButton = Wire(Slot, null);
				// The date and chapter labels are children of the slot image, so their positions
				// are relative to the slot.
				S.DateLabel = Label("Date", Slot.transform, 40, 30, 380, 40);
				S.ChapterLabel = Label("Chapter", Slot.transform, 40, -30, 380, 40);
			}
			// The page label sits at y=-300 between the left and right page buttons at x=-160 and
			// x=160.
			LoadSave.PageLabel = Label("PageLabel", L, 0, -300, 160, 50);
			LoadSave.PageLeftButtonImage = Art("PageLeftButton", L, -160, -300, 80, 60);
			LoadSave.PageLeftButton = Wire(LoadSave.PageLeftButtonImage, LoadSave.PreviousPage);
			LoadSave.PageRightButtonImage = Art("PageRightButton", L, 160, -300, 80, 60);
			LoadSave.PageRightButton = Wire(LoadSave.PageRightButtonImage, LoadSave.NextPage);
			LoadSave.BackButtonImage = Art("LoadSaveBackButton", L, 500, -300, 160, 60);
			LoadSave.BackButton = Wire(LoadSave.BackButtonImage, LoadSave.Close);

			HelpPanel Help = Add<HelpPanel>("HelpPanel", UI);
			Help.Menu = Menu;
			Menu.Help = Help;
			Help.Images = new[] { Art("HelpBackground", Help.transform, 0, 0, 1000, 640), Art("HelpContents", Help.transform, 0, 40, 900, 460), Art("HelpBackButton", Help.transform, 400, -260, 160, 60) };
			// Images[2] is the HelpBackButton created just above.
			Help.Buttons = new[] { Wire(Help.Images[2], Help.Close) };

			// Lucy2 is parented to the canvas, not to MenuPanel, and is created last, so it is the
			// canvas's last child and follows every panel in hierarchy order.
			Menu.Lucy2 = Art("StartSequence", UI, 0, 0, 1280, 720);
		}

		static void Game(string Folder)
		{
			// The scene holds its own GameOptionsManager, whose Load hands Config.xml's globals to this
			// scene's VariableManager; one from the Menu lives on beside it.
			Add<VariableManager>("VariableManager", null);
			Add<GameOptionsManager>("GameOptionsManager", null);
			AudioManager Audio = Add<AudioManager>("AudioManager", null);
			Audio.SFXParent = Node("Sounds", Audio.transform).transform;
			ResourceManager Res = Add<ResourceManager>("ResourceManager", null);
			// Empty arrays rather than null, so code that loops over the loaded clips and textures
			// starts with nothing to walk.
			Res.LoadedClips = new AudioClip[0];
			Res.LoadedTextures = new Texture2D[0];
			// Gestures are made before KeyManager polls them, and both update before the script does.
			Add<TouchInputManager>("TouchInputManager", null);
			Add<KeyManager>("KeyManager", null);
			Add<SnapshotManager>("SnapshotManager", null);
			// Fonts must run before any Text is made, because the Text helper reads MyFont from
			// the TextFont it returns. A missing scripts folder makes Directory.GetFiles throw
			// here.
			TextFont Arial = Fonts(Folder);
			ImageManager Images = Add<ImageManager>("ImageManager", null);
			Images.CGParent = Node("CGs", Images.transform).transform;
			Images.BGParent = Node("Backgrounds", Images.transform).transform;
			GameObject Cam = Node("Main Camera", null);
			Cam.AddComponent<Camera>();
			Cam.AddComponent<ScreenshotManager>();
			Cam.AddComponent<CameraAspect>();
			// All five camera components share the one Main Camera object.
			Cam.AddComponent<BlurOptimized>();
			Cam.AddComponent<BlurManager>();

			CanvasManager Canvases = Add<CanvasManager>("CanvasManager", null);
			Canvases.BackCanvas = Layer("BackCanvas", Canvases.transform);
			Canvases.Background = Add<Image>("Background", Canvases.BackCanvas.transform);
			// An opaque black full-screen background sits first on the back canvas.
			Canvases.Background.color = new Color(0, 0, 0, 1);
			Place(Canvases.Background, 0, 0, 1280, 720);
			RawImage Wipe = Add<RawImage>("Transition", Canvases.BackCanvas.transform);
			// The transition image starts white with alpha 0, so it is invisible until something
			// changes its color. EMTransition and TransitionManager live on the same object.
			Wipe.color = new Color(1, 1, 1, 0);
			Place(Wipe, 0, 0, 1280, 720);
			Wipe.gameObject.AddComponent<EMTransition>();
			Wipe.gameObject.AddComponent<TransitionManager>();

			// UICanvas is created after BackCanvas, so its objects follow the back layer in
			// hierarchy order.
			Canvases.UICanvas = Layer("UICanvas", Canvases.transform);
			Transform UI = Canvases.UICanvas.transform;
			InGamePanel Panel = Add<InGamePanel>("InGamePanel", UI);
			Panel.PausePanelImages = new Image[0];
			Panel.PausePanelButtons = new Button[0];
			Panel.DefaultFont = Arial;
			Panel.TextBox = Add<Image>("TextBox", Panel.transform);
			Place(Panel.TextBox, 0, -250, 1200, 200);
			// The ImageItem points back at the textbox's own RectTransform and Image, under the
			// name "textbox" and on the UI layer, so it is reachable by that name like other image
			// items.
			Panel.TextBoxImageItem = Panel.TextBox.gameObject.AddComponent<ImageItem>();
			Panel.TextBoxImageItem.Name = "textbox";
			Panel.TextBoxImageItem.RT = Panel.TextBox.rectTransform;
			Panel.TextBoxImageItem.MyImage = Panel.TextBox;
			Panel.TextBoxImageItem.Layer = Canvases.UICanvas;
			Panel.TextBoxLabel = Text("TextBoxLabel", Panel.transform, Arial);
			Place(Panel.TextBoxLabel, -580, -180, 1160, 160);
			// Shadow is added before Outline, and Session's Describe lists the effects in that
			// component order.
			Panel.TextBoxLabel.gameObject.AddComponent<Shadow>();
			Panel.TextBoxLabel.gameObject.AddComponent<Outline>();

			GameObject Bar = Node("TrackbarTemplate", UI);
			Bar.AddComponent<UITrackbar>();
			Bar.AddComponent<CanvasRenderer>();
			Bar.AddComponent<Scrollbar>();
			// The template is sized 0x0, so Session.Collect, which skips zero-area graphics, never
			// lists it in show.
			Place(Bar.AddComponent<Image>(), 0, 0, 0, 0);
			Canvases.TrackbarTemplate = Bar;

			InputFieldPanel Input = Add<InputFieldPanel>("InputFieldPanel", UI);
			Input.MyInputFieldImage = Add<Image>("InputField", Input.transform);
			Input.MyInputField = Input.MyInputFieldImage.gameObject.AddComponent<InputField>();
			Input.MyInputFieldPlaceholderLabel = Text("Placeholder", Input.MyInputField.transform, Arial);
			Input.MyInputFieldLabel = Text("Text", Input.MyInputField.transform, Arial);
			// Only the "Text" child is set as the field's textComponent. The placeholder label is
			// created but not assigned to the field.
			Input.MyInputField.textComponent = Input.MyInputFieldLabel;
			// Session's "type" command sets the text and then invokes onEndEdit itself, so
			// OnInputFieldEnd runs even without real editing.
			Input.MyInputField.onValueChanged.AddListener(Input.OnInputFieldChange);
			Input.MyInputField.onEndEdit.AddListener(Input.OnInputFieldEnd);

			Canvases.BacklogObj = Place(Add<Image>("Backlog", UI), 0, 0, 1280, 720).gameObject;
			Canvases.BacklogScrollRect = Canvases.BacklogObj.AddComponent<ScrollRect>();
			// Adding RectTransform explicitly lets Place cast this object's transform.
			Canvases.BacklogViewport = Place(Add<RectTransform>("Viewport", Canvases.BacklogObj.transform), 0, 0, 1200, 600);
			Canvases.BacklogText = Text("BacklogText", Node("Content", Canvases.BacklogViewport).transform, Arial);
			// The backlog text starts inactive, which hides it and everything under it from Active
			// and show.
			Canvases.BacklogText.gameObject.SetActive(false);

			Canvases.PopupObj = Place(Add<Image>("Popup", UI), 0, 0, 600, 300).gameObject;
			Canvases.PopupCaption = Text("PopupCaption", Canvases.PopupObj.transform, Arial);
			// The Yes and No buttons sit 300 apart below the caption and call the CanvasManager's
			// handlers.
			Place(Button("PopupYes", Canvases.PopupObj.transform), -150, -100, 200, 60).GetComponent<Button>().onClick.AddListener(Canvases.PopupYesButtonClicked);
			Place(Button("PopupNo", Canvases.PopupObj.transform), 150, -100, 200, 60).GetComponent<Button>().onClick.AddListener(Canvases.PopupNoButtonClicked);

			Canvases.TemplateCanvas = Layer("TemplateCanvas", Canvases.transform);

			GameScriptManager Manager = Add<GameScriptManager>("GameScriptManager", null);
			// The same folder was already read by Fonts. Ordinal sorting makes the file order
			// independent of the file system.
			string[] Files = Directory.GetFiles(Path.Combine(Folder, "scripts"));
			Array.Sort(Files, StringComparer.Ordinal);
			foreach (string File in Files)
			{
				// The reader object keeps the file name with its extension, while the TextAsset's
				// name drops it.
				GameScriptReader Reader = Add<GameScriptReader>(Path.GetFileName(File), Manager.transform);
				Reader.GameScript = new TextAsset(System.IO.File.ReadAllText(File));
				Reader.GameScript.name = Path.GetFileNameWithoutExtension(File);
				// The first file in sorted order becomes the start unless a file named start.txt
				// exists, which always wins. For example, with a.txt, start.txt and z.txt, a.txt
				// is chosen first, start.txt replaces it, and z.txt does not.
				if (Manager.StartingScript == null || Reader.name == "start.txt")
				{
					Manager.StartingScript = Reader;
				}
			}
		}

		// Arial, and every font the scripts name for textfont, labelproperties and input.
		static TextFont Fonts(string Folder)
		{
			Transform Manager = Add<TextFontManager>("TextFontManager", null).transform;
			// The set ignores case and already holds "Arial", so "arial" found in a script is not
			// added again and only the "Arial" spelling stays.
			HashSet<string> Names = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "Arial" };
			foreach (string File in Directory.GetFiles(Path.Combine(Folder, "scripts")))
			{
				foreach (string Raw in System.IO.File.ReadAllLines(File))
				{
					string[] Words = Raw.TrimEnd('\r').Split(' ');
					// The font name starts at word 1 after textfont, at word 4 after
					// labelproperties and at word 15 after input. Any other first word gives 0,
					// which skips the line.
					int At = Words[0] == "textfont" ? 1 : Words[0] == "labelproperties" ? 4 : Words[0] == "input" ? 15 : 0;
					if (At > 0 && Words.Length > At)
					{
						// The rest of the line is joined back with spaces, so "textfont Times New
						// Roman" yields "Times New Roman". A line with no word at that index is
						// skipped.
						Names.Add(string.Join(" ", Words, At, Words.Length - At));
					}
				}
			}
			TextFont Arial = null;
			foreach (string Name in Names)
			{
				// Each name gets its own TextFont object under the TextFontManager, named after
				// the font.
				TextFont F = Add<TextFont>(Name, Manager);
				F.MyFont = new Font(Name);
				// This exact-case test still finds the Arial entry because of the set's original
				// spelling.
				Arial = Name == "Arial" ? F : Arial;
			}
			return Arial;
		}

		// A blank placeholder image: its sprite is made in code and named after the object.
		static Image Art(string Name, Transform Parent, float X, float Y, float W, float H)
		{
			Image I = Add<Image>(Name, Parent);
			// The texture size truncates W and H to whole pixels, while the sprite rect uses them
			// as given, with the pivot in the centre. Session's Name falls back to this texture
			// name when the sprite has none.
			Texture2D Blank = new Texture2D((int)W, (int)H);
			Blank.name = Name;
			I.sprite = Sprite.Create(Blank, new Rect(0, 0, W, H), new Vector2(0.5f, 0.5f));
			Place(I, X, Y, W, H);
			return I;
		}

		// A button on the image, its click wired to the method the code offers, if any.
		static Button Wire(Image I, UnityAction Call)
		{
			Button B = I.gameObject.AddComponent<Button>();
			if (Call != null)
			{
				B.onClick.AddListener(Call);
			}
			return B;
		}

		static Text Label(string Name, Transform Parent, float X, float Y, float W, float H)
		{
			Text T = Add<Text>(Name, Parent);
			// A fresh Arial Font per label, not a TextFontManager entry. The Menu scene builds no
			// TextFontManager.
			T.font = new Font("Arial");
			Place(T, X, Y, W, H);
			return T;
		}

		static Scrollbar Slider(string Name, Transform Parent, float Y, List<Image> Images)
		{
			// Every slider is 500x40 at x=150. Its image is added to the caller's list before the
			// Scrollbar is attached.
			Image I = Art(Name, Parent, 150, Y, 500, 40);
			Images.Add(I);
			return I.gameObject.AddComponent<Scrollbar>();
		}

		// One half of a toggle pair: its image and button, and its highlight at the same place.
		static ToggleButton Toggle(string Name, Transform Parent, float X, float Y)
		{
			Image I = Art(Name, Parent, X, Y, 160, 50);
			ToggleButton T = I.gameObject.AddComponent<ToggleButton>();
			// The highlight is a separate sibling image with the same rectangle, created right
			// after the toggle, so it follows the toggle in hierarchy order.
			T.Highlight = Art(Name + "Highlight", Parent, X, Y, 160, 50);
			Wire(I, T.Click);
			return T;
		}

		static GameObject Node(string Name, Transform Parent)
		{
			GameObject G = new GameObject(Name);
			if (Parent != null)
			{
				G.transform.SetParent(Parent);
			}
			return G;
		}

		static T Add<T>(string Name, Transform Parent) where T : Component
		{
			return Node(Name, Parent).AddComponent<T>();
		}

		static RectTransform Place(Component C, float X, float Y, float W, float H)
		{
			// The cast throws InvalidCastException for an object whose transform is not a
			// RectTransform, so Place works only on UI objects.
			RectTransform R = (RectTransform)C.transform;
			R.anchoredPosition = new Vector2(X, Y);
			R.sizeDelta = new Vector2(W, H);
			return R;
		}

		static CanvasLayer Layer(string Name, Transform Parent)
		{
			CanvasLayer L = Add<CanvasLayer>(Name, Parent);
			// The Canvas sits on the same object as the CanvasLayer, and MyCanvas points to it.
			L.MyCanvas = L.gameObject.AddComponent<Canvas>();
			return L;
		}

		static Text Text(string Name, Transform Parent, TextFont F)
		{
			Text T = Add<Text>(Name, Parent);
			T.font = F.MyFont;
			return T;
		}

		static Image Button(string Name, Transform Parent)
		{
			// Returns the Image so callers can Place it and then fetch the Button.
			Image I = Add<Image>(Name, Parent);
			I.gameObject.AddComponent<Button>();
			return I;
		}
	}
}
