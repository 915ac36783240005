/*
 * Drives the script's UI commands for buttons, labels, trackbars, popups, input and the backlog,
 * then checks them in the "show" dump or in CanvasManager's snapshot. Script coordinates appear in
 * the dump with y negated, so "100 200" shows as pos=(100,-200). Game adds the button and bar
 * images under names without an extension, which the scripts use as they are. Button reads the
 * parsed fields of a button, such as its images, type and parameters, which the dump does not
 * show.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class UITests
	{
		static TestGame Game(params string[] Lines)
		{
			return new TestGame(Lines).Image("btn", 100, 40).Image("btn_over", 100, 40).Image("btn_down", 100, 40).Image("bar", 300, 30);
		}

		// The show line of the graphic with that object name, or null.
		static string Line(string Screen, string Name)
		{
			// Matches any kind of graphic, image or text, by exact name; Regex.Escape keeps names
			// holding #, ( or ) literal.
			return Screen.Split('\n').FirstOrDefault(L => Regex.IsMatch(L, "^  \\w+ " + Regex.Escape(Name) + " "));
		}

		static SnapshotButton Button(string Name)
		{
			// First throws when no button has that name, so a missing button fails the test.
			return CanvasManager.Instance.GetSnapshot().ButtonList.First(B => B.Name == Name);
		}

		[Fact]
		public void J16_ButtonHoldShowsRolloverAndClickJumps()
		{
			using (TestGame G = Game("button go 100 200 100 40 jump start.txt there btn btn_over btn_down none none", "buttonhold", "text not reached", "hold", "bookmark there", "text jumped", "hold").Start())
			{
				string Screen = G.Do("wait 0.2", "show");
				Assert.Contains("image go sprite=btn pos=(100,-200) size=(100,40) color=(1,1,1,1) alpha=1 button", Screen);
				// Hovering swaps in the rollover sprite; the clicked image only shows in the
				// snapshot.
				Assert.Contains("sprite=btn_over", Line(G.Do("hover go", "show"), "go"));
				Assert.Equal("btn_down", Button("go").ClickedImageFilename);
				// Leaving restores the normal sprite, which stays after the jump to bookmark
				// there.
				Screen = G.Do("leave go", "click go", "wait 0.5", "show");
				Assert.Contains(">jumped<", Screen);
				Assert.Contains("sprite=btn pos", Line(Screen, "go"));
			}
		}

		[Fact]
		public void J17_LabelCaptionPropertiesAndRemoval()
		{
			// Both labels have properties set with Y, which shows as bold; removal at -999 -999
			// works with or without the four color numbers.
			using (TestGame G = Game("variable lang = \"en\"", "label cap 10 400 255 0 0 255 lang is {{lang}}", "labelproperties cap 30 Y Georgia",
				"label n{{lang}} 10 100 0 0 255 255 named", "labelproperties n{{lang}} 30 Y Georgia", "hold", "label cap -999 -999 0 0 0 0", "label n{{lang}} -999 -999", "hold").Start())
			{
				string Screen = G.Do("wait 0.2", "show");
				Assert.Contains("text cap \"<b>lang is en</b>\" size=25 font=Georgia pos=(10,-400) size=(1280,60) color=(1,0,0,1) alpha=1", Screen);
				// A name with a variable in it is expanded alike when the label is added, set and removed.
				Assert.Contains("text nen \"<b>named</b>\" size=25 font=Georgia", Screen);
				Screen = G.Do("tap", "wait 0.2", "show");
				Assert.Null(Line(Screen, "cap"));
				Assert.Null(Line(Screen, "nen"));
			}
		}

		[Fact]
		public void J18_TrackbarShowsAndSetsItsOption()
		{
			using (TestGame G = Game("trackbar 100 400 300 30 BGMVolume bar", "hold").Start())
			{
				// The option is set before the first frame, and the trackbar shows that value.
				GameOptionsManager.Instance.BGMVolume = 0.5f;
				string Screen = G.Do("wait 0.2", "show");
				Assert.Contains("image Trackbar sprite=bar pos=(100,-400) size=(300,30) color=(1,1,1,1) alpha=1 value=0.5", Screen);
				G.Do("slide Trackbar 0.25");
				Assert.Equal(0.25f, GameOptionsManager.Instance.BGMVolume);
			}
		}

		// Every trackbar is named Trackbar; NAME#N reaches the Nth as show lists them.
		[Fact]
		public void TheSecondOfTwoTrackbarsSetsOnlyItsOption()
		{
			using (TestGame G = Game("trackbar 100 100 300 20 textspeed bar", "trackbar 100 200 300 20 sfxvolume bar", "hold").Start())
			{
				// Both trackbars have the same name, so #2 picks the second in show order; only
				// SFXVolume changes and the first keeps its own value.
				string Screen = G.Do("wait 0.2", "slide Trackbar#2 0.4", "show");
				Assert.Equal(0.4f, GameOptionsManager.Instance.SFXVolume);
				Assert.Contains("pos=(100,-100) size=(300,20) color=(1,1,1,1) alpha=1 value=0.87", Screen);
				Assert.Contains("pos=(100,-200) size=(300,20) color=(1,1,1,1) alpha=1 value=0.4", Screen);
			}
		}

		[Fact]
		public void J19_PopupAnswersSetTheVariables()
		{
			// Each popup holds the script until it is answered.
			using (TestGame G = Game("popup Really?", "text after yes", "popup Again?", "text after no", "hold").Start())
			{
				string Screen = G.Do("wait 0.2", "show");
				Assert.Contains("text PopupCaption \"Really?\"", Screen);
				Assert.Contains("image PopupYes", Screen);
				G.Do("click PopupYes", "wait 0.5");
				// Yes sets popupYanswer 1, popupNanswer 0 and popupresponse 1; No gives 0, 1 and
				// 0.
				Assert.Equal(new[] { 1, 0, 1 }, new[] { "popupYanswer", "popupNanswer", "popupresponse" }.Select(VariableManager.Instance.GetIntValue));
				Assert.Contains("\"Again?\"", G.Do("show"));
				Screen = G.Do("click PopupNo", "wait 0.3", "show");
				Assert.Equal(new[] { 0, 1, 0 }, new[] { "popupYanswer", "popupNanswer", "popupresponse" }.Select(VariableManager.Instance.GetIntValue));
				Assert.Null(Line(Screen, "Popup"));
				Assert.Contains(">after no<", Screen);
			}
		}

		[Fact]
		public void J20_InputWaitsForTextAndStoresIt()
		{
			// The variable is given as $pname but stored and read as pname.
			using (TestGame G = Game("input $pname 400 300 480 60 12 none none none 255 0 0 40 0 Georgia", "text hello {{pname}}", "hold").Start())
			{
				string Screen = G.Do("wait 0.2", "show");
				Assert.Contains("image InputField sprite=none pos=(-240,60) size=(480,60)", Screen);
				Assert.Contains("text Text \"\" size=30 font=Georgia", Screen);
				// Typing nothing leaves the field open; only real text closes it and stores the
				// value.
				Assert.NotNull(Line(G.Do("type", "wait 0.2", "show"), "InputField"));
				Screen = G.Do("type Alice", "wait 0.3", "show");
				Assert.Null(Line(Screen, "InputField"));
				Assert.Contains(">hello Alice<", Screen);
				Assert.Equal("Alice", VariableManager.Instance.GetStringValue("pname"));
			}
		}

		[Fact]
		public void InputAndCopyVariableSetATriggeredVariableWithoutFiringIt()
		{
			// copyvariable tc ti gives tc the old value of ti, x, and the typed text replaces ti;
			// neither change jumps to bookmark fired, so the text line prints both values.
			using (TestGame G = Game("variable ti = \"x\"", "variable tc = \"y\"", "triggervariable ti start.txt fired", "triggervariable tc start.txt fired", "copyvariable tc ti",
				"input ti 0 0 300 50 10 none none none 255 255 255 20 0 Arial", "text ti=[{{ti}}{{tc}}]", "hold", "bookmark fired", "text fired", "hold").Start())
			{
				Assert.Contains(">ti=[Bobx]<", G.Do("wait 0.2", "type Bob", "wait 0.5", "show"));
				Assert.Equal(0, StandIn.Player.Exceptions);
			}
		}

		[Fact]
		public void J21_BacklogShowsHidesAndClears()
		{
			using (TestGame G = Game("text first line", "hold", "backlog log 0 0 0 0 none", "hold", "hidebacklog", "backlogclear", "backlog log 0 0 0 0 none", "hold").Start())
			{
				// The backlog shows the logged first line after a newline; after hidebacklog and
				// backlogclear a reopened backlog is there with no entries.
				string Screen = G.Do("wait 0.5", "tap", "wait 0.3", "show");
				Assert.Contains("text BacklogText(Clone) \"\\nfirst line\"", Screen);
				Assert.NotNull(Line(Screen, "Backlog"));
				Screen = G.Do("tap", "wait 0.3", "show");
				Assert.NotNull(Line(Screen, "Backlog"));
				Assert.DoesNotContain("BacklogText", Screen);
			}
		}

		// Quit, none, backlog and paging types read images from 7; jump and variable read two
		// parameters first; every other type reads one. Slot buttons parse and place the same way.
		[Fact]
		public void ButtonParameterShapesByType()
		{
			using (TestGame G = Game(
				"button q 0 0 10 10 quit btn btn_over btn_down",
				"systembutton n 0 0 10 10 nextpage btn btn_over btn_down",
				"button j 0 0 10 10 jump a.txt mark btn btn_over btn_down r c",
				"button v 0 0 10 10 variable x 5 btn btn_over btn_down",
				"button s 0 0 10 10 script a.txt btn btn_over btn_down r c",
				"button k 0 0 10 10 skip Y btn btn_over btn_down",
				"button save_load_slot2 20 30 100 40 saveslot 2 btn btn_over btn_down none none",
				"button l 0 0 10 10 loadslot 2 btn btn_over btn_down none none",
				"button d 0 0 10 10 slotremove 2 btn btn_over btn_down none none",
				"hold").Start())
			{
				G.Do("wait 0.2");
				foreach (string Name in new[] { "q", "n", "j", "v", "s", "k", "save_load_slot2", "l", "d" })
				{
					SnapshotButton B = Button(Name);
					Assert.Equal(new[] { "btn", "btn_over", "btn_down" }, new[] { B.ImageFilename, B.RolloverImageFilename, B.ClickedImageFilename });
				}
				// quit takes no parameters, so both are empty; script takes one file, so
				// Parameter2 stays empty while its sounds still parse.
				Assert.Equal(new[] { "quit", "", "" }, new[] { Button("q").ButtonType, Button("q").Parameter1, Button("q").Parameter2 });
				Assert.True(Button("n").bSystem);
				Assert.Equal(new[] { "a.txt", "mark", "r", "c" }, new[] { Button("j").Parameter1, Button("j").Parameter2, Button("j").RolloverSoundFilename, Button("j").ClickedSoundFilename });
				Assert.Equal(new[] { "x", "5" }, new[] { Button("v").Parameter1, Button("v").Parameter2 });
				Assert.Equal(new[] { "a.txt", "", "r", "c" }, new[] { Button("s").Parameter1, Button("s").Parameter2, Button("s").RolloverSoundFilename, Button("s").ClickedSoundFilename });
				Assert.Equal("Y", Button("k").Parameter1);
				Assert.Equal(new[] { "saveslot", "2" }, new[] { Button("save_load_slot2").ButtonType, Button("save_load_slot2").Parameter1 });
				Assert.Equal(new[] { "loadslot", "slotremove" }, new[] { Button("l").ButtonType, Button("d").ButtonType });
				Assert.Contains("image save_load_slot2 sprite=btn pos=(20,-30) size=(100,40)", G.Do("show"));
			}
		}

		// Auto, skip and quit act at once and end a buttonhold; a script button calls its file.
		[Fact]
		public void ButtonHoldActionsByType()
		{
			// Each of the four buttonholds is ended by one of the four buttons, in click order.
			using (TestGame G = Game(
				"button au 0 0 10 10 auto Y btn btn_over btn_down none none",
				"button sk 0 0 10 10 skip Y btn btn_over btn_down none none",
				"button sc 0 0 10 10 script other.txt btn btn_over btn_down none none",
				"button q 0 0 10 10 quit btn btn_over btn_down",
				"buttonhold", "buttonhold", "buttonhold", "buttonhold").Script("other.txt", "text in other", "buttonhold").Start())
			{
				// auto and skip act at once and turn on their modes.
				G.Do("wait 0.2", "click au", "wait 0.1", "click sk", "wait 0.1");
				Assert.True(GameScriptManager.Instance.AutoMode);
				Assert.True(GameScriptManager.Instance.SkipMode);
				Assert.Contains(">in other<", G.Do("click sc", "wait 0.5", "show"));
				G.Do("click q");
				// quit ends the run.
				Assert.True(G.Run.Ended);
			}
		}

		// A button takes clicks unless its text file is none.txt or all its images are none; an open
		// popup turns every button off until it is answered.
		[Fact]
		public void ClickabilityOfButtons()
		{
			using (TestGame G = Game(
				"button nc 0 0 10 10 script none.txt btn btn_over btn_down none none",
				"button ni 0 0 10 10 jump start.txt there none none none none none",
				"button ok 0 0 10 10 none btn btn_over btn_down",
				"delay 100",
				"popup Sure?",
				"buttonhold",
				"text released",
				"hold").Start())
			{
				// The delay keeps the popup closed at 0.05 s, and it is open by 0.25 s.
				string Screen = G.Do("wait 0.05", "show");
				// A button whose file is none.txt, or whose images are all none, is never
				// clickable; the one with no images is also drawn at alpha 0.
				Assert.EndsWith("button(off)", Line(Screen, "nc").TrimEnd());
				Assert.EndsWith("button(off)", Line(Screen, "ni").TrimEnd());
				Assert.Contains("alpha=0", Line(Screen, "ni"));
				Assert.EndsWith("button", Line(Screen, "ok").TrimEnd());
				// Once the popup opens, even the clickable button is turned off.
				Assert.EndsWith("button(off)", Line(G.Do("wait 0.2", "show"), "ok").TrimEnd());
				// After No, clicks on the two buttons that are always off do nothing, so the
				// buttonhold waits until ok is clicked.
				G.Do("click ok", "click PopupNo", "click nc", "click ni", "wait 0.2");
				Assert.DoesNotContain("released", G.Do("show"));
				Assert.Contains(">released<", G.Do("click ok", "wait 0.2", "show"));
			}
		}

		// buttonclear keeps system buttons (which can still be faded out or removed) and drops
		// trackbars; systembuttonclear removes the rest; -999 -999 removes one button.
		[Fact]
		public void SystemButtonsSurviveAClear()
		{
			using (TestGame G = Game(
				"systembutton s1 0 0 10 10 none btn btn_over btn_down",
				"systembutton s2 0 0 10 10 none btn btn_over btn_down",
				"systembutton s3 0 0 10 10 none btn btn_over btn_down",
				"button b 0 0 10 10 none btn btn_over btn_down",
				"trackbar 100 400 300 30 BGMVolume bar",
				"hold",
				"buttonclear",
				"hold",
				"fadeout s1 100",
				"button s2 -999 -999",
				"hold",
				"systembuttonclear",
				"hold").Start())
			{
				// The tap runs buttonclear: the system buttons stay, while the plain button and
				// the trackbar go.
				string Screen = G.Do("wait 0.2", "tap", "wait 0.2", "show");
				Assert.Equal(new[] { true, true, true, false, false }, new[] { "s1", "s2", "s3", "b", "Trackbar" }.Select(N => Line(Screen, N) != null));
				// fadeout and -999 -999 each remove one system button; s3 is left for
				// systembuttonclear.
				Screen = G.Do("tap", "wait 1", "show");
				Assert.Equal(new[] { false, false, true }, new[] { "s1", "s2", "s3" }.Select(N => Line(Screen, N) != null));
				Assert.Null(Line(G.Do("tap", "wait 0.2", "show"), "s3"));
			}
		}

		// Page buttons move %page within 1..10 and refresh label captions; variable and screenmode
		// buttons show their rollover image as the selected one.
		[Fact]
		public void CaptionsAndSelectedImagesRefreshFromButtons()
		{
			using (TestGame G = Game(
				"variable lang = \"en\"",
				"label pg 10 600 255 255 255 255 page {{%page}} lang {{lang}}",
				"button en 0 0 10 10 variable lang \"en\" btn btn_over btn_down none none",
				"button jp 0 0 10 10 variable lang \"jp\" btn btn_over btn_down none none",
				"button full 0 0 10 10 screenmode fullscreen btn btn_over btn_down none none",
				"button next 0 0 10 10 nextpage btn btn_over btn_down",
				"button prev 0 0 10 10 previouspage btn btn_over btn_down",
				"buttonhold").Start())
			{
				string Screen = G.Do("wait 0.2", "show");
				Assert.Contains("\"page 1 lang en\"", Screen);
				// A variable button shows its rollover image while the variable equals its value,
				// so en starts selected.
				Assert.Equal(new[] { "btn_over", "btn", "btn" }, new[] { "en", "jp", "full" }.Select(N => Regex.Match(Line(Screen, N), "sprite=(\\w+)").Groups[1].Value));
				// previous stops at page 1 and two nexts reach 3; the screenmode button selects
				// fullscreen and the dump's first line reports it.
				Screen = G.Do("click jp", "click full", "click prev", "click next", "click next", "wait 0.1", "show");
				Assert.Contains("\"page 3 lang jp\"", Screen);
				Assert.Equal(new[] { "btn", "btn_over", "btn_over" }, new[] { "en", "jp", "full" }.Select(N => Regex.Match(Line(Screen, N), "sprite=(\\w+)").Groups[1].Value));
				Assert.StartsWith("screen fullscreen=True", Screen);
				// Nine more steps from page 3 stop at 10.
				for (int i = 0; i < 9; i++)
				{
					G.Do("click next");
				}
				Assert.Contains("\"page 10 lang jp\"", G.Do("show"));
			}
		}

		// Under buttonbegin the script goes on; a variable button acts at once, a jump when the
		// script passes buttonbegin again.
		[Fact]
		public void ButtonBeginActsWhenTheScriptReturnsToIt()
		{
			using (TestGame G = Game(
				"button go 0 0 10 10 jump start.txt there btn btn_over btn_down none none",
				"button v 0 0 10 10 variable choice \"b\" btn btn_over btn_down none none",
				"bookmark loop",
				"buttonbegin",
				"delay 300",
				"jump loop",
				"bookmark there",
				"text jumped",
				"hold").Start())
			{
				// The variable button acts at once, while the script is still looping.
				G.Do("wait 0.2", "click v");
				Assert.Equal("b", VariableManager.Instance.GetStringValue("choice"));
				// A jump clicked now waits: 0.1 s later it has not happened, and it happens when
				// the loop comes back to buttonbegin after the delay.
				G.Do("wait 0.6", "click go", "wait 0.1");
				Assert.DoesNotContain("jumped", G.Do("show"));
				Assert.Contains(">jumped<", G.Do("wait 0.5", "show"));
			}
		}

		// A backlog page closes after more than 250 logged entries: 251 give one page, 252 two.
		[Fact]
		public void BacklogPaging()
		{
			// 251 entries fill exactly one page; hidebacklog and one more entry, 252 in all, make
			// the second backlog two pages.
			string[] Lines = Enumerable.Repeat("textnewline", 251).Concat(new[] { "backlog log 0 0 0 0 none", "hold", "hidebacklog", "textnewline", "backlog log 0 0 0 0 none", "hold" }).ToArray();
			using (TestGame G = Game(Lines).Start())
			{
				Assert.Single(Regex.Matches(G.Do("wait 0.2", "show"), "BacklogText\\(Clone\\)"));
				Assert.Equal(2, Regex.Matches(G.Do("tap", "wait 0.2", "show"), "BacklogText\\(Clone\\)").Count);
				Assert.Equal(2, GameScriptManager.Instance.GetBacklogText().Length);
			}
		}
	}
}
