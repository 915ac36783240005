/*
 * A Session builds the save folder and resets Player, then routes later scene requests back
 * through Scenes.Load before loading the first scene. Run passes each host line to Command and
 * hands any exception to Player.Report. Input commands either push touches through
 * TouchScript.TouchManager and then run frames, or act directly on objects found by name among the
 * active hierarchy. Show walks the same hierarchy, grouping graphics under the enabled canvas
 * above them and collecting cameras, sprite renderers and playing sounds into a text snapshot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// One run of the game: loads the first scene, runs frames and turns the host's commands into
	/// what the engine would get from the player, and prints the screen on "show".
	/// </summary>
	public class Session
	{
		/// <summary>
		/// Taps, swipes and presses all start at the middle of the 1280x720 screen.
		/// </summary>
		static readonly Vector2 Centre = new Vector2(640, 360);
		readonly TextWriter Out;
		/// <summary>
		/// Touch ids start at 1 and only ever increase, so each touch in a session has a new id.
		/// </summary>
		int NextTouch = 1;

		public Session(string GameFolder, string Scene, string DataPath, TextWriter Output)
		{
			Out = Output;
			// A null DataPath means GameFolder/SaveData. CreateDirectory does nothing if the
			// folder already exists.
			string Data = DataPath ?? Path.Combine(GameFolder, "SaveData");
			Directory.CreateDirectory(Data);
			Player.Reset(Path.GetFullPath(GameFolder), Path.GetFullPath(Data));
			// Setting SceneLoader before the first Load lets scene changes the game asks for
			// rebuild through the same folder.
			Player.SceneLoader = Name => Scenes.Load(Name, GameFolder);
			Scenes.Load(Scene, GameFolder);
		}

		public bool Ended
		{
			get { return Player.QuitRequested; }
		}

		// What the game throws while a command reaches it is reported, as the engine reports it.
		public void Run(string Line)
		{
			try
			{
				Command(Line);
			}
			catch (Exception E)
			{
				Player.Report(E);
			}
		}

		void Command(string Line)
		{
			// The line splits at the first space only, so the argument keeps its inner spaces, as
			// in "click Some Name#2".
			string[] Words = Line.Trim().Split(new[] { ' ' }, 2);
			string Arg = Words.Length > 1 ? Words[1] : string.Empty;
			switch (Words[0])
			{
				case "":
					break;
				case "wait":
					// A malformed number makes float.Parse throw, and Run reports the exception.
					Wait(float.Parse(Arg, CultureInfo.InvariantCulture));
					break;
				case "tap":
					Touch(Centre, Centre, 1);
					break;
				case "swipe":
					// Any argument other than up, down or left, an empty one included, swipes
					// right by 300 pixels.
					Vector2 Way = Arg == "up" ? new Vector2(0, 300) : Arg == "down" ? new Vector2(0, -300) : Arg == "left" ? new Vector2(-300, 0) : new Vector2(300, 0);
					Touch(Centre, Centre + Way, 2);
					break;
				case "press":
					// The hold lasts enough frames to cover 1.05 s of scaled time. For example, a
					// FrameTime of 1/60 with timeScale 1 gives ceil(63) = 63 frames.
					Touch(Centre, Centre, (int)Math.Ceiling(1.05f / (Player.FrameTime * UnityEngine.Time.timeScale)));
					break;
				case "key":
					// Enum.Parse is case-sensitive and throws for a name KeyCode does not have.
					UnityEngine.Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg));
					Frames(2);
					break;
				case "wheel":
					// Only "up" scrolls up; any other argument scrolls down.
					UnityEngine.Input.MoveAxis("Mouse ScrollWheel", Arg == "up" ? 1f : -1f);
					Frames(1);
					break;
				case "hover":
				case "leave":
					Pointer(Find(Arg), Words[0] == "hover");
					Frames(1);
					break;
				case "click":
					Click(Find(Arg));
					Frames(1);
					break;
				case "slide":
					int Space = Arg.LastIndexOf(' ');
					// The last space separates the object name from the value, so names may
					// contain spaces, as in "slide BGMSlider 0.5". The value is written straight
					// into Scrollbar.value.
					Find(Arg.Substring(0, Space)).GetComponent<Scrollbar>().value = float.Parse(Arg.Substring(Space + 1), CultureInfo.InvariantCulture);
					Frames(1);
					break;
				case "type":
					// This is the first active InputField in hierarchy order. With none, First
					// throws.
					InputField Field = Active<InputField>().First();
					Field.text = Arg;
					Field.onEndEdit.Invoke(Field.text);
					Frames(1);
					break;
				case "show":
					Out.Write(Show());
					break;
				default:
					Console.Error.WriteLine("Unknown host command:" + Words[0]);
					break;
			}
		}

		// The active object of that name, or with NAME#N the Nth of them, in the order show lists them.
		static GameObject Find(string Name)
		{
			int Mark = Name.LastIndexOf('#');
			int Nth;
			// A missing or non-numeric suffix keeps the whole string, '#' included, as the name
			// and picks the first match.
			if (Mark < 0 || !int.TryParse(Name.Substring(Mark + 1), out Nth))
			{
				Mark = Name.Length;
				Nth = 1;
			}
			string Bare = Name.Substring(0, Mark);
			// OrderBy is stable, so objects on canvases with equal sortingOrder stay in hierarchy
			// order. An index past the end, or zero or below, gives null and the exception below.
			Transform Found = Active<Transform>().Where(T => T.name == Bare).OrderBy(DrawOrder).ElementAtOrDefault(Nth - 1);
			if (Found == null)
			{
				throw new ArgumentException("No active object named " + Name);
			}
			return Found.gameObject;
		}

		// Components on active objects, in hierarchy order.
		static IEnumerable<T> Active<T>()
		{
			// GetComponentsInChildren without includeInactive skips inactive objects, which is why
			// this yields only active ones.
			return Player.RootObjects.SelectMany(Root => Root.GetComponentsInChildren<T>());
		}

		// The sortingOrder of the canvas that draws the object, which orders show's groups.
		static int DrawOrder(Transform T)
		{
			for (; T != null; T = T.parent)
			{
				Canvas C = T.GetComponent<Canvas>();
				if (C != null && C.enabled)
				{
					return C.sortingOrder;
				}
			}
			// An object with no enabled canvas above it sorts before every canvas.
			return int.MinValue;
		}

		// The pointer reaches an object only where its canvas groups block raycasts.
		static bool Reachable(GameObject G)
		{
			for (Transform T = G.transform; T != null; T = T.parent)
			{
				CanvasGroup Group = T.GetComponent<CanvasGroup>();
				// One group anywhere up the chain with blocksRaycasts off blocks the pointer,
				// whatever the groups above it say.
				if (Group != null && !Group.blocksRaycasts)
				{
					return false;
				}
			}
			return true;
		}

		static void Pointer(GameObject G, bool Enter)
		{
			if (!Reachable(G))
			{
				return;
			}
			// Every MonoBehaviour on the object that implements the handler gets the call, each
			// with a fresh event that carries no position.
			foreach (MonoBehaviour M in G.GetComponents<MonoBehaviour>())
			{
				if (Enter && M is IPointerEnterHandler)
				{
					((IPointerEnterHandler)M).OnPointerEnter(new PointerEventData());
				}
				else if (!Enter && M is IPointerExitHandler)
				{
					((IPointerExitHandler)M).OnPointerExit(new PointerEventData());
				}
			}
		}

		// A click reaches only an enabled, interactable button the pointer can reach.
		static void Click(GameObject G)
		{
			Button B = G.GetComponent<Button>();
			if (B != null && B.enabled && B.interactable && Reachable(G))
			{
				B.onClick.Invoke();
			}
		}

		// Frames for the given seconds of game time.
		public void Wait(float Seconds)
		{
			// The small margin stops float rounding from adding an extra frame. For example, after
			// 60 frames of 1/60 the time may read just under 1. The loop also stops on quit, and
			// when timeScale is 0, since time would not advance.
			float End = UnityEngine.Time.time + Seconds - 0.0001f;
			while (UnityEngine.Time.time < End && !Ended && UnityEngine.Time.timeScale > 0)
			{
				Player.Frame();
			}
		}

		public void Frames(int Count)
		{
			// Frames stops early once the game has asked to quit.
			for (int i = 0; i < Count && !Ended; i++)
			{
				Player.Frame();
			}
		}

		// A touch that begins at From in one frame, is held for the given frames and ends at To.
		void Touch(Vector2 From, Vector2 To, int HeldFrames)
		{
			int Id = NextTouch++;
			TouchScript.TouchManager.Touch(0, Id, From);
			Frames(HeldFrames);
			// A tap skips the move, so it runs HeldFrames+1 frames, 2 for "tap". A swipe runs 2
			// held frames, 1 after the move and 1 after the end, 4 in all.
			if (From.x != To.x || From.y != To.y)
			{
				TouchScript.TouchManager.Touch(1, Id, To);
				Frames(1);
			}
			TouchScript.TouchManager.Touch(2, Id, To);
			Frames(1);
		}

		/// <summary>
		/// Background sprites, then every shown graphic in draw order (canvas sortingOrder, then
		/// hierarchy), then every playing sound.
		/// </summary>
		public string Show()
		{
			StringBuilder B = new StringBuilder();
			List<Component> Found = new List<Component>();
			List<KeyValuePair<Canvas, StringBuilder>> Groups = new List<KeyValuePair<Canvas, StringBuilder>>();
			foreach (Transform Root in Player.RootObjects)
			{
				Collect(Root, null, Found, Groups);
			}
			// This is the first enabled camera in hierarchy order.
			Camera Cam = (Camera)Found.Find(S => S is Camera);
			B.AppendLine("screen fullscreen=" + UnityEngine.Screen.fullScreen + (Cam != null ? " camera=" + Cam.rect : string.Empty) + " time=" + F(UnityEngine.Time.time));
			// Backgrounds sort by sortingOrder, with ties kept in hierarchy order.
			foreach (SpriteRenderer S in Found.OfType<SpriteRenderer>().OrderBy(S => S.sortingOrder))
			{
				B.AppendLine("background " + S.name + " sprite=" + Name(S.sprite) + " order=" + S.sortingOrder + " color=" + C(S.color) + " pos=" + V(S.transform.localPosition) + " scale=" + V(S.transform.localScale));
			}
			foreach (KeyValuePair<Canvas, StringBuilder> G in Groups.OrderBy(G => G.Key.sortingOrder))
			{
				// A canvas whose subtree described no graphic is left out.
				if (G.Value.Length > 0)
				{
					B.AppendLine("canvas " + G.Key.name + " order=" + G.Key.sortingOrder);
					B.Append(G.Value);
				}
			}
			foreach (AudioSource A in Found.OfType<AudioSource>())
			{
				B.AppendLine("audio " + A.name + " clip=" + A.clip.name + " volume=" + F(A.volume) + " loop=" + A.loop);
			}
			return B.ToString();
		}

		// Found gathers the shown sprite renderers, cameras and playing sounds.
		static void Collect(Transform T, StringBuilder Group, List<Component> Found, List<KeyValuePair<Canvas, StringBuilder>> Groups)
		{
			GameObject G = T.gameObject;
			// An inactive object hides its whole subtree.
			if (!G.activeInHierarchy)
			{
				return;
			}
			Canvas Own = G.GetComponent<Canvas>();
			// An enabled canvas starts a new group for itself and its children. Group is a
			// parameter, so siblings after this subtree go back to the outer group. Graphics with
			// no canvas above them are never listed.
			if (Own != null && Own.enabled)
			{
				Group = new StringBuilder();
				Groups.Add(new KeyValuePair<Canvas, StringBuilder>(Own, Group));
			}
			// Only one of SpriteRenderer and Camera is taken per object, the SpriteRenderer first.
			Behaviour S = (Behaviour)G.GetComponent<SpriteRenderer>() ?? G.GetComponent<Camera>();
			if (S != null && S.enabled)
			{
				Found.Add(S);
			}
			Found.AddRange(G.GetComponents<AudioSource>().Where(A => A.isPlaying));
			Graphic Gr = G.GetComponent<Graphic>();
			// Graphics of zero width or height are skipped.
			if (Gr != null && Gr.enabled && Group != null && Gr.rectTransform.sizeDelta.x * Gr.rectTransform.sizeDelta.y != 0)
			{
				Group.AppendLine("  " + Describe(Gr));
			}
			for (int i = 0; i < T.childCount; i++)
			{
				Collect(T.GetChild(i), Group, Found, Groups);
			}
		}

		static string Describe(Graphic Gr)
		{
			CanvasRenderer R = Gr.GetComponent<CanvasRenderer>();
			string What;
			string Effects = string.Empty;
			if (Gr is Text)
			{
				Text T = (Text)Gr;
				// Newlines are escaped so each graphic stays on one output line.
				What = "text " + Gr.name + " \"" + T.text.Replace("\n", "\\n") + "\" size=" + T.fontSize + " font=" + (T.font != null ? T.font.name : "none");
				Effects = " spacing=" + F(T.lineSpacing);
				foreach (Shadow S in Gr.GetComponents<Shadow>().Where(S => S.enabled))
				{
					// Outline derives from Shadow in Unity UI, so GetComponents<Shadow> finds both
					// and the type test tells them apart.
					Effects += (S is Outline ? " outline=" : " shadow=") + C(S.effectColor);
				}
			}
			else if (Gr is RawImage)
			{
				EMTransition E = Gr.GetComponent<EMTransition>();
				What = "rawimage " + Gr.name + " texture=" + (((RawImage)Gr).texture != null ? ((RawImage)Gr).texture.name : "none") + (E != null ? " wipe=" + F(E.Progress) : string.Empty);
				Effects = E != null && E.Gradation != null ? " mask=" + E.Gradation.name : string.Empty;
			}
			else
			{
				// An overrideSprite, when set, is what the image shows, so it is reported before
				// the base sprite.
				What = "image " + Gr.name + " sprite=" + Name(((Image)Gr).overrideSprite ?? ((Image)Gr).sprite);
			}
			Button Btn = Gr.GetComponent<Button>();
			Scrollbar Bar = Gr.GetComponent<Scrollbar>();
			InputField Field = Gr.GetComponent<InputField>();
			Vector3 Scale = Gr.rectTransform.localScale;
			// The reported alpha multiplies the color's alpha by the CanvasRenderer's, or by 1
			// when there is none. Scale appears only when it is not 1 on x or y. A button disabled
			// or not interactable shows as button(off).
			return What + " pos=" + V(Gr.rectTransform.anchoredPosition) + " size=" + V(Gr.rectTransform.sizeDelta)
				+ (Scale.x != 1 || Scale.y != 1 ? " scale=" + V(Scale) : string.Empty)
				+ " color=" + C(Gr.color) + " alpha=" + F(Gr.color.a * (R != null ? R.GetAlpha() : 1f))
				+ (Btn != null ? (Btn.interactable && Btn.enabled ? " button" : " button(off)") : string.Empty)
				+ (Bar != null ? " value=" + F(Bar.value) : string.Empty)
				+ (Field != null ? " input=\"" + Field.text + "\"" : string.Empty) + Effects;
		}

		static string Name(Sprite S)
		{
			// A sprite with an empty name is reported by its texture's name, which Art sets to the
			// object's name.
			return S == null ? "none" : (S.name != string.Empty ? S.name : (S.texture != null ? S.texture.name : "none"));
		}

		static string F(float X)
		{
			// Up to three decimals in the invariant culture: 2 gives "2", 0.5 gives "0.5" and
			// 1.23456 gives "1.235".
			return X.ToString("0.###", CultureInfo.InvariantCulture);
		}

		static string V(Vector2 X)
		{
			return "(" + F(X.x) + "," + F(X.y) + ")";
		}

		static string C(Color X)
		{
			return "(" + F(X.r) + "," + F(X.g) + "," + F(X.b) + "," + F(X.a) + ")";
		}
	}
}
