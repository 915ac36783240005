/*
 * Boots the Splash and Menu scenes through TestGame and follows their panels by the alpha and
 * button state that "show" prints for each graphic. The waits follow the fade timings, so a test
 * reads a graphic mid-fade, after the fade, or after it has been removed. Options are checked in
 * Config.xml and read again by a second Start("Menu") on the same folder.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	public class SceneTests
	{
		// The show line of the graphic NAME, or null when it is not shown.
		static string Line(string Screen, string Name)
		{
			// The two leading spaces and the trailing space keep a name from matching a longer
			// one, such as StartButton inside StartButtonX.
			return Screen.Split('\n').FirstOrDefault(L => L.StartsWith("  image " + Name + " ") || L.StartsWith("  text " + Name + " "));
		}

		static TestGame Menu()
		{
			// Starts the Menu scene instead of the game scene; start.txt holds one line, for the
			// tests that press Start.
			TestGame G = new TestGame("text The first line.", "hold").Start("Menu");
			G.Do("wait 1");
			return G;
		}

		[Fact]
		public void SplashFadesInHoldsFadesOutThenLoadsTheMenu()
		{
			// Measured from the start, the splash is at alpha 0.75 at 1 s, full at 3.5 s, 0.2 at 5
			// s, and gone at 8 s, when the Start button is fully shown.
			using (TestGame G = new TestGame("hold").Start("Splash"))
			{
				Assert.Contains("alpha=0.75", Line(G.Do("wait 1", "show"), "Splash"));
				Assert.Contains("alpha=1", Line(G.Do("wait 2.5", "show"), "Splash"));
				Assert.Contains("alpha=0.2", Line(G.Do("wait 1.5", "show"), "Splash"));
				string Screen = G.Do("wait 3", "show");
				Assert.Null(Line(Screen, "Splash"));
				Assert.Contains("alpha=1 button", Line(Screen, "StartButton"));
			}
		}

		[Fact]
		public void StartRunsTheStartSequenceAndTheGameScript()
		{
			using (TestGame G = Menu())
			{
				// At 3 s the start sequence is opaque and the Start button has faded to 0 but
				// still exists; by 6.5 s the button is gone and start.txt is running.
				string Screen = G.Do("click StartButton", "wait 3", "show");
				Assert.Contains("alpha=1", Line(Screen, "StartSequence"));
				Assert.Contains("alpha=0 button", Line(Screen, "StartButton"));
				Screen = G.Do("wait 3.5", "show");
				Assert.Null(Line(Screen, "StartButton"));
				Assert.Contains("The first line.", Line(Screen, "TextBoxLabel"));
			}
		}

		[Fact]
		public void EachSliderSavesItsOptionWhichANewManagerReadsBack()
		{
			using (TestGame G = Menu())
			{
				G.Do("click OptionsButton", "wait 1", "slide TextSpeedSlider 0.1", "slide BGMSlider 0.2", "slide SFXSlider 0.3", "slide VoiceSlider 0.4", "slide TextWindowSlider 0.6", "click OptionsBackButton");
				string Screen = G.Do("wait 1.1", "show");
				string Config = File.ReadAllText(Path.Combine(G.Folder, "SaveData", "Config.xml"));
				// The attributes are matched as one string, so their order in Config.xml matters
				// here.
				Assert.Contains("BGMVolume=\"0.2\" SFXVolume=\"0.3\" VoiceVolume=\"0.4\" TextSpeed=\"0.1\" TextWindow=\"0.6\"", Config);
				Assert.Null(Line(Screen, "BGMSlider"));
				Assert.Contains("alpha=1 button", Line(Screen, "OptionsButton"));
				// A new Menu start must read the option values back from Config.xml.
				G.Start("Menu");
				Assert.Equal(0.2f, GameOptionsManager.Instance.BGMVolume);
				Assert.Contains("value=0.6", Line(G.Do("wait 1", "click OptionsButton", "wait 1", "show"), "TextWindowSlider"));
			}
		}

		[Fact]
		public void LoadPanelPagesWithinOneToTenAndBackCloses()
		{
			using (TestGame G = Menu())
			{
				// The load panel opens on page 1 of 10 with the load logo and without the save
				// logo.
				string Screen = G.Do("click LoadButton", "wait 1", "show");
				Assert.Contains("\"1/10\" size=14 font=Arial pos=(0,-300) size=(160,50) color=(1,1,1,1)", Line(Screen, "PageLabel"));
				Assert.Contains("alpha=1", Line(Screen, "LoadLogo"));
				Assert.Null(Line(Screen, "SaveLogo"));
				// Paging stops at the ends: two rights from 1 give 3, three lefts give 1, and ten
				// rights give 10.
				Assert.Contains("\"3/10\"", Line(G.Do("click PageRightButton", "click PageRightButton", "show"), "PageLabel"));
				Assert.Contains("\"1/10\"", Line(G.Do("click PageLeftButton", "click PageLeftButton", "click PageLeftButton", "show"), "PageLabel"));
				for (int i = 0; i < 10; i++)
				{
					G.Do("click PageRightButton");
				}
				Assert.Contains("\"10/10\"", Line(G.Do("show"), "PageLabel"));
				Screen = G.Do("click LoadSaveBackButton", "wait 1.1", "show");
				Assert.Null(Line(Screen, "PageLabel"));
				Assert.Null(Line(Screen, "LoadSaveSlot1"));
				Assert.Contains("alpha=1 button", Line(Screen, "LoadButton"));
			}
		}

		[Fact]
		public void HelpStaysOpenUntilBack()
		{
			using (TestGame G = Menu())
			{
				string Screen = G.Do("click HelpButton", "wait 2", "show");
				Assert.Contains("alpha=1", Line(Screen, "HelpBackground"));
				Assert.Contains("alpha=1 button", Line(Screen, "HelpBackButton"));
				Assert.Contains("alpha=0 button", Line(Screen, "HelpButton"));
				Screen = G.Do("click HelpBackButton", "wait 1.1", "show");
				Assert.Null(Line(Screen, "HelpBackground"));
				Assert.Contains("alpha=1 button", Line(Screen, "HelpButton"));
			}
		}

		[Fact]
		public void TogglePairsShowOneHalfEachAndNoneAfterBack()
		{
			using (TestGame G = Menu())
			{
				// Choosing a toggle swaps it for its highlight and leaves the other of the pair
				// clickable; fullscreen starts with Off highlighted.
				string Screen = G.Do("click OptionsButton", "wait 1", "click KoreanToggle", "show");
				Assert.Contains("alpha=1", Line(Screen, "KoreanToggleHighlight"));
				Assert.Contains("alpha=1 button", Line(Screen, "JapaneseToggle"));
				Assert.Null(Line(Screen, "KoreanToggle"));
				Assert.Null(Line(Screen, "JapaneseToggleHighlight"));
				Assert.Contains("alpha=1", Line(Screen, "FullscreenOffToggleHighlight"));
				Assert.DoesNotContain("Toggle", G.Do("click OptionsBackButton", "wait 1.1", "show"));
				Screen = G.Do("click OptionsButton", "wait 1", "show");
				// Reopening shows one half of each of the two pairs, four graphics in all, with
				// the earlier choice kept.
				Assert.Equal(4, Screen.Split('\n').Count(L => L.Contains("Toggle")));
				Assert.Contains("alpha=1", Line(Screen, "KoreanToggleHighlight"));
				Assert.Contains("alpha=1 button", Line(Screen, "JapaneseToggle"));
				Screen = G.Do("click JapaneseToggle", "show");
				Assert.Contains("alpha=1", Line(Screen, "JapaneseToggleHighlight"));
				Assert.Contains("alpha=1 button", Line(Screen, "KoreanToggle"));
				Assert.Null(Line(Screen, "KoreanToggleHighlight"));
			}
		}

		[Fact]
		public void TheFullscreenToggleIsSavedAndHighlightedAtTheNextStart()
		{
			using (TestGame G = Menu())
			{
				G.Do("click OptionsButton", "wait 1", "click FullscreenOnToggle", "click OptionsBackButton", "wait 1.1");
				Assert.Contains("Fullscreen=\"True\"", File.ReadAllText(Path.Combine(G.Folder, "SaveData", "Config.xml")));
				G.Start("Menu");
				Assert.Contains("alpha=1", Line(G.Do("wait 1", "click OptionsButton", "wait 1", "show"), "FullscreenOnToggleHighlight"));
			}
		}

		[Fact]
		public void GlobalsInConfigReachTheGameSceneFromTheMenu()
		{
			// The game scene stores $count first; then start.txt is replaced and the menu's Start
			// path runs it, so $count can only come from Config.xml.
			using (TestGame G = new TestGame("variable $count = 5", "hold").Start())
			{
				G.Do("wait 0.2");
				GameOptionsManager.Instance.BGMVolume = 0.3f;
				// Seven seconds covers the start sequence, so the new start.txt has run and added
				// $other.
				G.Script("start.txt", "variable $other = 1", "hold").Start("Menu").Do("wait 1", "click StartButton", "wait 7");
				Assert.Equal(5, VariableManager.Instance.GetIntValue("count"));
				string Config = File.ReadAllText(Path.Combine(G.Folder, "SaveData", "Config.xml"));
				Assert.Contains("Name=\"count\" CurrentValue=\"5\"", Config);
				Assert.Contains("Name=\"other\" CurrentValue=\"1\"", Config);
				Assert.Contains("BGMVolume=\"0.3\"", Config);
			}
		}
	}
}
