/*
 * Checks save slots, Config.xml persistence and the restoring of a whole game through TestGame,
 * which builds script and asset files, starts a run and takes input commands through Do. A "show"
 * command returns a text dump of the screen; the tests match that dump, files under the run's
 * SaveData folder, or the state of the manager singletons. Calling Start again on the same
 * TestGame begins a new run over the same folder, which is how persistence from one run to the
 * next is tested. In these tests, key F5 writes slot 1 of page 1 and key F1 loads it back.
 */
using System.IO;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class SaveTests
	{
		// A save/load screen called with "script menu.txt"; "back" ends the buttonhold and the
		// script returns to its caller.
		static readonly string[] Menu =
		{
			"label name1 100 90 255 255 255 255 Page {{%page}}: {{%saveslotname1}} {{%slotdate1}}",
			"button save_load_slot1 100 200 240 135 saveslot 1 slot.png none none",
			"button save_load_slot3 100 400 240 135 saveslot 3 slot.png none none",
			"button loadbtn 400 200 100 50 loadslot 1 btn.png none none",
			"button delbtn 400 300 100 50 slotremove 1 btn.png none none",
			"button nextbtn 600 200 100 50 nextpage btn.png none none",
			"button prevbtn 600 300 100 50 previouspage btn.png none none",
			"button back 800 200 100 50 none btn.png none none",
			"buttonhold",
			"buttonclear",
			"label name1 -999 -999",
		};

		/// <summary>
		/// Puts StartLines into start.txt, adds menu.txt and every image and sound the scripts
		/// name, with images at the sizes given, and leaves Start to the caller so a test can still
		/// add files first.
		/// </summary>
		static TestGame Game(params string[] StartLines)
		{
			return new TestGame(StartLines).Script("menu.txt", Menu).Image("room", 1280, 720).Image("street", 1280, 720)
				.Image("girl", 400, 600).Image("box", 1200, 200).Image("slot", 240, 135).Image("btn", 100, 50)
				.Sound("theme", 30).Sound("rain", 30).Sound("hello", 5);
		}

		/// <summary>
		/// Saves are named by page, then slot, as Save1_1.xml with thumbnail Screen1_1.jpg;
		/// Config.xml sits in the same folder.
		/// </summary>
		static string Data(TestGame G, string File)
		{
			return Path.Combine(G.Folder, "SaveData", File);
		}

		/// <summary>
		/// Finds the caption of the Menu label name1; the trailing space stops a longer name from
		/// matching, and null means the label is not on screen.
		/// </summary>
		static string Label(string Screen)
		{
			foreach (string Line in Screen.Split('\n'))
			{
				if (Line.Contains("text name1 "))
				{
					return Line;
				}
			}
			return null;
		}

		// J24: save to an empty slot, overwrite, load and delete through the Yes/No popup; the
		// slot label and the thumbnail follow each step.
		[Fact]
		public void SlotButtonsSaveOverwriteLoadAndDeleteThroughThePopup()
		{
			// The third scene sets no saveslotname, so a save made from it would still be named
			// Second; each scene captures a screenshot before calling the menu, which gives the
			// slot its thumbnail.
			using (TestGame G = Game(
				"background bg room.png",
				"variable saveslotname = \"First\"",
				"text Line A.", "hold", "capturescreenshot", "script menu.txt",
				"background bg street.png",
				"variable saveslotname = \"Second\"",
				"text Line B.", "hold", "capturescreenshot", "script menu.txt",
				"background bg room.png",
				"text Line C.", "hold", "script menu.txt",
				"text Line D.", "hold").Start())
			{
				// The tap passes the Line A hold, so the first menu is open; an empty slot shows a
				// dash for both name and date.
				string Screen = G.Do("wait 1", "tap", "wait 0.5", "show");
				Assert.Contains("Page 1: - -", Label(Screen));
				// A save to an empty slot writes at once with no popup, and the label takes the
				// current saveslotname and a timestamp shaped like 2024.01.31 12:00:00, as the
				// regex checks.
				Screen = G.Do("click save_load_slot1", "show");
				Assert.DoesNotContain("PopupYes", Screen);
				Assert.Matches("Page 1: First \\d{4}\\.\\d\\d\\.\\d\\d \\d\\d:\\d\\d:\\d\\d", Label(Screen));
				Assert.Contains("image save_load_slot1 sprite=Screen1_1 ", Screen);
				Assert.True(File.Exists(Data(G, "Save1_1.xml")) && File.Exists(Data(G, "Screen1_1.jpg")));

				// Back returns from menu.txt to the street scene; after Line B the menu opens
				// again and the now full slot asks first, with every other button off while the
				// popup is open.
				Screen = G.Do("click back", "wait 0.5", "tap", "wait 0.5", "click save_load_slot1", "show");
				Assert.Contains("image PopupYes", Screen);
				Assert.Contains("button(off)", Screen);
				Screen = G.Do("click PopupNo", "show");
				Assert.DoesNotContain("PopupYes", Screen);
				Assert.Contains("Page 1: First ", Label(Screen));
				// Yes overwrites with the name current at this point, Second.
				Screen = G.Do("click save_load_slot1", "click PopupYes", "show");
				Assert.Contains("Page 1: Second ", Label(Screen));

				Screen = G.Do("click back", "wait 0.5", "tap", "wait 0.5", "show");
				Assert.Contains("sprite=room", Screen);
				Screen = G.Do("click loadbtn", "show");
				Assert.Contains("image PopupYes", Screen);
				// Loading brings back the state saved from the street scene, including the call
				// into menu.txt, so the Back click below returns into start.txt after Line B and
				// reaches Line C.
				Screen = G.Do("click PopupYes", "wait 0.2", "show");
				Assert.Contains("background bg sprite=street", Screen);
				Assert.Contains("Line B.", Screen);
				Screen = G.Do("click back", "wait 0.5", "show");
				Assert.Contains("Line C.", Screen);

				Screen = G.Do("tap", "wait 0.5", "click delbtn", "show");
				Assert.Contains("image PopupYes", Screen);
				Screen = G.Do("click PopupYes", "show");
				// After a delete, the slot shows empty again, its button falls back to the slot
				// image, and both files are gone.
				Assert.Contains("Page 1: - -", Label(Screen));
				Assert.Contains("image save_load_slot1 sprite=slot ", Screen);
				Assert.False(File.Exists(Data(G, "Save1_1.xml")) || File.Exists(Data(G, "Screen1_1.jpg")));
				Assert.Equal(0, StandIn.Player.Exceptions);
			}
		}

		// J14: $ globals are written to Config.xml at once and read back at the next run.
		[Fact]
		public void GlobalVariablesPersistAcrossRuns()
		{
			// The first run finds $runs unset and goes to bookmark first, which stores $runs and
			// $name; the second run reads them from Config.xml and takes the second branch.
			using (TestGame G = new TestGame(
				"if $runs = 1 start.txt second _ start.txt first",
				"bookmark first", "variable $runs = 1", "variable $name = \"Bob\"",
				"text First run.", "hold",
				"bookmark second", "text Second run, {{$name}}.", "hold").Start())
			{
				Assert.Contains("First run.", G.Do("wait 1", "show"));
				Assert.Contains("Second run, Bob.", G.Start().Do("wait 1", "show"));
			}
		}

		// J3: an option changed on a slider is saved in Config.xml and read at the next start.
		[Fact]
		public void OptionsPersistInConfigXmlAcrossRuns()
		{
			using (TestGame G = Game("trackbar 100 100 300 30 textspeed btn.png", "text Options.", "hold").Start())
			{
				// Sliding sets the value to 0.25, and Config.xml holds it straight away, before
				// the run ends.
				G.Do("wait 1", "slide Trackbar 0.25");
				Assert.Contains("TextSpeed=\"0.25\"", File.ReadAllText(Data(G, "Config.xml")));
				// The new run starts the trackbar at the value read from Config.xml.
				Assert.Contains("value=0.25", G.Start().Do("wait 1", "show"));
				Assert.Equal(0.25f, GameOptionsManager.Instance.TextSpeed);
			}
		}

		[Fact]
		public void FilesAreNamedByPageAndSlotAndPagesStayWithinOneToTen()
		{
			using (TestGame G = Game("capturescreenshot", "script menu.txt").Start())
			{
				// Next page moves to page 2, so saving from slot 3 writes Save2_3 and leaves
				// Save1_3 absent.
				Assert.Contains("Page 2: -", Label(G.Do("wait 1", "click nextbtn", "show")));
				string Screen = G.Do("click save_load_slot3", "show");
				Assert.True(File.Exists(Data(G, "Save2_3.xml")) && File.Exists(Data(G, "Screen2_3.jpg")));
				Assert.False(File.Exists(Data(G, "Save1_3.xml")));
				Assert.Contains("image save_load_slot3 sprite=Screen2_3 ", Screen);
				Screen = G.Do("click prevbtn", "show");
				// Page 1 slot 3 holds no save, so its button shows the plain slot image again.
				Assert.Contains("image save_load_slot3 sprite=slot ", Screen);
				// Twelve steps either way stop at page 10 and at page 1.
				for (int i = 0; i < 12; i++)
				{
					G.Do("click nextbtn");
				}
				Assert.Contains("Page 10: -", Label(G.Do("show")));
				for (int i = 0; i < 12; i++)
				{
					G.Do("click prevbtn");
				}
				Assert.Contains("Page 1: -", Label(G.Do("show")));
			}
		}

		// Load and delete ask only for a slot that holds a save; No leaves everything as it was.
		[Fact]
		public void LoadAndDeleteAskOnlyForAFullSlotAndNoChangesNothing()
		{
			using (TestGame G = Game("variable saveslotname = \"Kept\"", "capturescreenshot", "script menu.txt").Start())
			{
				// With slot 1 empty, neither load nor delete opens a popup.
				string Screen = G.Do("wait 1", "click loadbtn", "click delbtn", "show");
				Assert.DoesNotContain("PopupYes", Screen);
				// No on the delete popup keeps the file, and No on the load popup keeps the label
				// and turns the buttons back on.
				G.Do("click save_load_slot1", "click delbtn", "click PopupNo");
				Assert.True(File.Exists(Data(G, "Save1_1.xml")));
				Screen = G.Do("click loadbtn", "click PopupNo", "show");
				Assert.DoesNotContain("PopupYes", Screen);
				Assert.Contains("Page 1: Kept ", Label(Screen));
				Assert.DoesNotContain("button(off)", Screen);
			}
		}

		// A load in a new run restores backgrounds, CGs, labels, buttons, the text box, audio,
		// variables and triggers, keys and events and the backlog, and leaves $ globals alone.
		[Fact]
		public void ALoadInANewRunRestoresEveryManager()
		{
			using (TestGame G = Game(
				"text Before.", "hold",
				"background bg room.png",
				"CG girl girl.png 100 50",
				"textboxskin box.png", "textboxarea 10 -200 1000 180", "textarea 100 500 1000 150",
				"textsize 26", "textcolor 255 0 0 255", "textshadow 2", "textshadowcolor 0 0 255 255", "textspacing 9",
				"bgm 0 theme.wav", "sfx rain rain.wav repeat", "voice v1 hello.wav",
				"variable name = \"Ann\"", "variable $count = 1", "triggervariable later start.txt bm",
				"setkey 13 start.txt bm", "event popup start.txt bm",
				"label title 100 50 255 255 0 255 Hi {{name}}",
				"button b1 400 200 100 50 jump start.txt bm btn.png none none",
				"capturescreenshot",
				"text Saved line.", "hold",
				"variable $count = 2", "text Never.", "hold",
				"bookmark bm", "text At bookmark.", "hold").Start())
			{
				// The tap passes the Before hold, and F5 saves while Saved line is held with
				// everything above set up.
				G.Do("wait 1", "tap", "wait 1", "key F5");
				InGamePanel P = InGamePanel.Instance;
				float Spacing = P.TextSpacing;
				int Size = P.TextSize;
				// The dump, the panel values and the backlog are taken before the run moves on, so
				// they describe the saved moment.
				string Saved = G.Do("show");
				string[] Backlog = GameScriptManager.Instance.GetBacklogText();
				// Passing this hold runs variable $count = 2, so Config.xml holds 2 when the next
				// run starts.
				G.Do("tap", "wait 0.5");

				// A fresh run, then F1 loads the save; every Part must match both the dump before
				// the save and the one after the load.
				string Screen = G.Start().Do("wait 1", "key F1", "wait 0.1", "show");
				P = InGamePanel.Instance;
				foreach (string Part in new[] {
					"background bg sprite=room ", "image girl sprite=girl pos=(100,-50) size=(400,600) color=(1,1,1,1)",
					"image TextBox sprite=box pos=(10,-200) size=(1000,180)",
					"text TextBoxLabel \"<color=#FF0000><size=19>Saved line.</size></color>\" size=14 font=Arial pos=(-540,-140) size=(1000,150)",
					"text title \"Hi Ann\" size=20", "image b1 sprite=btn pos=(400,-200) size=(100,50) color=(1,1,1,1) alpha=1 button",
					"audio theme.wav clip=theme volume=0.235 loop=False", "audio rain clip=rain volume=0.5 loop=True",
					"audio v1 clip=hello volume=0.87 loop=False" })
				{
					Assert.Contains(Part, Saved);
					Assert.Contains(Part, Screen);
				}
				Assert.Equal(Spacing, P.TextSpacing);
				Assert.Equal(Spacing, P.TextBoxLabel.lineSpacing);
				Assert.Equal(Size, P.TextSize);
				Assert.Equal(new UnityEngine.Color(1, 0, 0, 1), P.TextColor);
				Assert.Equal(new UnityEngine.Color(0, 0, 1, 1), P.TextShadowColor);
				Assert.Equal(2, P.TextShadowMode);
				Assert.True(P.TextBoxLabel.GetComponent<Outline>().enabled);
				Assert.Equal(Backlog, GameScriptManager.Instance.GetBacklogText());
				Assert.Equal("Ann", VariableManager.Instance.GetStringValue("name"));
				// The save held count as 1, yet 2 is read after the load: loading left the $
				// global as the later run had it.
				Assert.Equal(2, VariableManager.Instance.GetIntValue("count"));
				Assert.Equal("later", VariableManager.Instance.GetSnapshot().TriggerList[0].VariableName);
				Assert.Equal("popup", KeyManager.Instance.GetSnapshot().EventList[0].EventType);
				// The restored key binding takes the script to bookmark bm.
				Assert.Contains("At bookmark.", G.Do("key Return", "wait 0.5", "show"));
				Assert.Equal(0, StandIn.Player.Exceptions);
			}
		}

		// A game saved inside a called script goes back to its caller when that script ends.
		[Fact]
		public void ASaveInACalledScriptReturnsToTheCallerAfterALoad()
		{
			using (TestGame G = new TestGame("text First.", "hold", "script sub.txt", "text Back in start.", "hold")
				.Script("sub.txt", "text In sub.", "hold", "capturescreenshot", "text Save here.", "hold").Start())
			{
				// The taps pass the First and In sub holds, so F5 saves inside sub.txt, and the
				// save records start.txt as the caller on its stack.
				G.Do("wait 1", "tap", "wait 0.5", "tap", "wait 0.5", "key F5");
				Assert.Contains("StackEntry ScriptName=\"start.txt\"", File.ReadAllText(Data(G, "Save1_1.xml")));
				Assert.Contains("Save here.", G.Start().Do("wait 1", "key F1", "wait 0.1", "show"));
				// Once sub.txt ends after the load, the script carries on in start.txt.
				Assert.Contains("Back in start.", G.Do("tap", "wait 0.5", "show"));
			}
		}
	}
}
