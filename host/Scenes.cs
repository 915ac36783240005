using System;
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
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
			Player.BeginLoad();
			switch (Name)
			{
				case "Game":
					Game(GameFolder);
					break;
				default:
					Debug.LogError("Unknown scene:" + Name);
					break;
			}
			Player.EndLoad();
		}

		static void Game(string Folder)
		{
			Add<VariableManager>("VariableManager", null);
			if (GameOptionsManager.Instance == null)
			{
				Add<GameOptionsManager>("GameOptionsManager", null);
			}
			AudioManager Audio = Add<AudioManager>("AudioManager", null);
			Audio.SFXParent = Node("Sounds", Audio.transform).transform;
			ResourceManager Res = Add<ResourceManager>("ResourceManager", null);
			Res.LoadedClips = new AudioClip[0];
			Res.LoadedTextures = new Texture2D[0];
			// Gestures are made before KeyManager polls them, and both update before the script does.
			Add<TouchInputManager>("TouchInputManager", null);
			Add<KeyManager>("KeyManager", null);
			Add<SnapshotManager>("SnapshotManager", null);
			TextFont Arial = Fonts(Folder);
			ImageManager Images = Add<ImageManager>("ImageManager", null);
			Images.CGParent = Node("CGs", Images.transform).transform;
			Images.BGParent = Node("Backgrounds", Images.transform).transform;
			GameObject Cam = Node("Main Camera", null);
			Cam.AddComponent<Camera>();
			Cam.AddComponent<ScreenshotManager>();
			Cam.AddComponent<CameraAspect>();
			Cam.AddComponent<BlurOptimized>();
			Cam.AddComponent<BlurManager>();

			CanvasManager Canvases = Add<CanvasManager>("CanvasManager", null);
			Canvases.BackCanvas = Layer("BackCanvas", Canvases.transform);
			Canvases.Background = Add<Image>("Background", Canvases.BackCanvas.transform);
			Canvases.Background.color = new Color(0, 0, 0, 1);
			Place(Canvases.Background, 0, 0, 1280, 720);
			RawImage Wipe = Add<RawImage>("Transition", Canvases.BackCanvas.transform);
			Wipe.color = new Color(1, 1, 1, 0);
			Place(Wipe, 0, 0, 1280, 720);
			Wipe.gameObject.AddComponent<EMTransition>();
			Wipe.gameObject.AddComponent<TransitionManager>();

			Canvases.UICanvas = Layer("UICanvas", Canvases.transform);
			Transform UI = Canvases.UICanvas.transform;
			InGamePanel Panel = Add<InGamePanel>("InGamePanel", UI);
			Panel.PausePanelImages = new Image[0];
			Panel.PausePanelButtons = new Button[0];
			Panel.DefaultFont = Arial;
			Panel.TextBox = Add<Image>("TextBox", Panel.transform);
			Place(Panel.TextBox, 0, -250, 1200, 200);
			Panel.TextBoxImageItem = Panel.TextBox.gameObject.AddComponent<ImageItem>();
			Panel.TextBoxImageItem.Name = "textbox";
			Panel.TextBoxImageItem.RT = Panel.TextBox.rectTransform;
			Panel.TextBoxImageItem.MyImage = Panel.TextBox;
			Panel.TextBoxImageItem.Layer = Canvases.UICanvas;
			Panel.TextBoxLabel = Text("TextBoxLabel", Panel.transform, Arial);
			Place(Panel.TextBoxLabel, -580, -180, 1160, 160);
			Panel.TextBoxLabel.gameObject.AddComponent<Shadow>();
			Panel.TextBoxLabel.gameObject.AddComponent<Outline>();

			GameObject Bar = Node("TrackbarTemplate", UI);
			Bar.AddComponent<UITrackbar>();
			Bar.AddComponent<CanvasRenderer>();
			Bar.AddComponent<Scrollbar>();
			Place(Bar.AddComponent<Image>(), 0, 0, 0, 0);
			Canvases.TrackbarTemplate = Bar;

			InputFieldPanel Input = Add<InputFieldPanel>("InputFieldPanel", UI);
			Input.MyInputFieldImage = Add<Image>("InputField", Input.transform);
			Input.MyInputField = Input.MyInputFieldImage.gameObject.AddComponent<InputField>();
			Input.MyInputFieldPlaceholderLabel = Text("Placeholder", Input.MyInputField.transform, Arial);
			Input.MyInputFieldLabel = Text("Text", Input.MyInputField.transform, Arial);
			Input.MyInputField.textComponent = Input.MyInputFieldLabel;
			Input.MyInputField.onValueChanged.AddListener(Input.OnInputFieldChange);
			Input.MyInputField.onEndEdit.AddListener(Input.OnInputFieldEnd);

			Canvases.BacklogObj = Place(Add<Image>("Backlog", UI), 0, 0, 1280, 720).gameObject;
			Canvases.BacklogScrollRect = Canvases.BacklogObj.AddComponent<ScrollRect>();
			Canvases.BacklogViewport = Place(Add<RectTransform>("Viewport", Canvases.BacklogObj.transform), 0, 0, 1200, 600);
			Canvases.BacklogText = Text("BacklogText", Node("Content", Canvases.BacklogViewport).transform, Arial);
			Canvases.BacklogText.gameObject.SetActive(false);

			Canvases.PopupObj = Place(Add<Image>("Popup", UI), 0, 0, 600, 300).gameObject;
			Canvases.PopupCaption = Text("PopupCaption", Canvases.PopupObj.transform, Arial);
			Place(Button("PopupYes", Canvases.PopupObj.transform), -150, -100, 200, 60).GetComponent<Button>().onClick.AddListener(Canvases.PopupYesButtonClicked);
			Place(Button("PopupNo", Canvases.PopupObj.transform), 150, -100, 200, 60).GetComponent<Button>().onClick.AddListener(Canvases.PopupNoButtonClicked);

			Canvases.TemplateCanvas = Layer("TemplateCanvas", Canvases.transform);

			GameScriptManager Manager = Add<GameScriptManager>("GameScriptManager", null);
			string[] Files = Directory.GetFiles(Path.Combine(Folder, "scripts"));
			Array.Sort(Files, StringComparer.Ordinal);
			foreach (string File in Files)
			{
				GameScriptReader Reader = Add<GameScriptReader>(Path.GetFileName(File), Manager.transform);
				Reader.GameScript = new TextAsset(System.IO.File.ReadAllText(File));
				Reader.GameScript.name = Path.GetFileNameWithoutExtension(File);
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
			HashSet<string> Names = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "Arial" };
			foreach (string File in Directory.GetFiles(Path.Combine(Folder, "scripts")))
			{
				foreach (string Raw in System.IO.File.ReadAllLines(File))
				{
					string[] Words = Raw.TrimEnd('\r').Split(' ');
					int At = Words[0] == "textfont" ? 1 : Words[0] == "labelproperties" ? 4 : Words[0] == "input" ? 15 : 0;
					if (At > 0 && Words.Length > At)
					{
						Names.Add(string.Join(" ", Words, At, Words.Length - At));
					}
				}
			}
			TextFont Arial = null;
			foreach (string Name in Names)
			{
				TextFont F = Add<TextFont>(Name, Manager);
				F.MyFont = new Font(Name);
				Arial = Name == "Arial" ? F : Arial;
			}
			return Arial;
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
			RectTransform R = (RectTransform)C.transform;
			R.anchoredPosition = new Vector2(X, Y);
			R.sizeDelta = new Vector2(W, H);
			return R;
		}

		static CanvasLayer Layer(string Name, Transform Parent)
		{
			CanvasLayer L = Add<CanvasLayer>(Name, Parent);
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
			Image I = Add<Image>(Name, Parent);
			I.gameObject.AddComponent<Button>();
			return I;
		}
	}
}
