using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class TextTests
	{
		const string White18 = "<color=#FFFFFF><size=18>";
		const string Close = "</size></color>";

		// The show line of the named graphic, or null when it is not shown.
		static string Line(string Screen, string Name)
		{
			return Screen.Split('\n').FirstOrDefault(L => L.Contains(" " + Name + " "));
		}

		static string LabelText()
		{
			return InGamePanel.Instance.TextBoxLabel.text;
		}

		// J7: text

		[Fact]
		public void TextShowsTheLineInTheBoxInsideColourAndSizeTags()
		{
			using (TestGame G = new TestGame("text Hello.", "hold").Start())
			{
				Assert.Contains("text TextBoxLabel \"" + White18 + "Hello." + Close + "\" size=14 font=Arial", G.Do("wait 1", "show"));
			}
		}

		[Fact]
		public void TextConnectAppendsToTheShownText()
		{
			using (TestGame G = new TestGame("text Hello.", "textconnect More", "hold").Start())
			{
				G.Do("wait 1");
				Assert.Equal(White18 + "Hello." + Close + White18 + "More" + Close, LabelText());
			}
		}

		[Fact]
		public void TextNewlineBreaksTheLine()
		{
			using (TestGame G = new TestGame("text One", "textnewline", "textconnect Two", "hold").Start())
			{
				Assert.Contains("\"" + White18 + "One" + Close + "\\n" + White18 + "Two" + Close + "\"", G.Do("wait 1", "show"));
			}
		}

		[Fact]
		public void TextClearEmptiesTheBoxAndTheNextTextReplacesIt()
		{
			using (TestGame G = new TestGame("text One", "textconnect Two", "hold", "textclear", "hold", "text Three", "hold").Start())
			{
				G.Do("wait 1", "tap", "wait 0.5");
				Assert.Equal(string.Empty, LabelText());
				G.Do("tap", "wait 1");
				Assert.Equal(White18 + "Three" + Close, LabelText());
			}
		}

		[Fact]
		public void HoldWaitsForTheTapBeforeTheNextLine()
		{
			using (TestGame G = new TestGame("text One", "hold", "text Two", "hold").Start())
			{
				Assert.Contains("\"" + White18 + "One" + Close + "\"", G.Do("wait 5", "show"));
				Assert.Contains("\"" + White18 + "Two" + Close + "\"", G.Do("tap", "wait 1", "show"));
			}
		}

		[Fact]
		public void VariablesAreExpandedInText()
		{
			using (TestGame G = new TestGame("variable who = \"Ann\"", "variable what = \"tea\"", "text {{who}} has {{what}}.", "hold").Start())
			{
				G.Do("wait 1");
				Assert.Equal(White18 + "Ann has tea." + Close, LabelText());
			}
		}

		[Fact]
		public void AnIntVariableIsExpandedToItsValue()
		{
			using (TestGame G = new TestGame("variable $x = 5", "text a{{$x}}b", "hold").Start())
			{
				G.Do("wait 1");
				Assert.Equal(White18 + "a5b" + Close, LabelText());
			}
		}

		[Fact]
		public void TextFontSetsTheLabelFont()
		{
			using (TestGame G = new TestGame("textfont Bookman Old", "text Styled.", "hold").Start())
			{
				Assert.Contains("font=Bookman Old", Line(G.Do("wait 1", "show"), "TextBoxLabel"));
				Assert.Equal("Bookman Old", InGamePanel.Instance.CurrentTextFont.name);
			}
		}

		[Fact]
		public void TextSizeIsScaledByThreeQuartersInTheSizeTag()
		{
			using (TestGame G = new TestGame("textsize 40", "text Big.", "textsize 25", "textconnect Small.", "hold").Start())
			{
				G.Do("wait 1");
				Assert.Equal("<color=#FFFFFF><size=30>Big." + Close + White18 + "Small." + Close, LabelText());
			}
		}

		[Fact]
		public void TextColorSetsTheColourTagWithoutAlpha()
		{
			using (TestGame G = new TestGame("textcolor 255 0 128 200", "text Pink.", "hold").Start())
			{
				G.Do("wait 1");
				Assert.Equal("<color=#FF0080><size=18>Pink." + Close, LabelText());
				Assert.Equal(200 / 255f, InGamePanel.Instance.TextColor.a, 3);
			}
		}

		// Mode 0 turns both effects off, 1 the shadow, 2 to 4 the outline; other modes are stored
		// and leave the effects as they were.
		[Fact]
		public void TextShadowModesSwitchShadowAndOutline()
		{
			using (TestGame G = new TestGame("textshadow 1", "hold", "textshadow 0", "hold", "textshadow 2", "hold", "textshadow 9", "hold", "textshadow 3", "hold", "textshadow 4", "hold").Start())
			{
				Shadow S = InGamePanel.Instance.TextBoxLabel.GetComponent<Shadow>();
				Outline O = InGamePanel.Instance.TextBoxLabel.GetComponent<Outline>();
				bool[][] Expected = { new[] { true, false }, new[] { false, false }, new[] { false, true }, new[] { false, true }, new[] { false, true }, new[] { false, true } };
				int[] Modes = { 1, 0, 2, 9, 3, 4 };
				for (int i = 0; i < Modes.Length; i++)
				{
					G.Do(i == 0 ? "wait 0.5" : "tap", "wait 0.5");
					Assert.Equal(Modes[i], InGamePanel.Instance.TextShadowMode);
					Assert.Equal(Expected[i], new[] { S.enabled, O.enabled });
				}
			}
		}

		[Fact]
		public void TextShadowColorColoursShadowAndOutline()
		{
			using (TestGame G = new TestGame("textshadowcolor 255 0 51 102", "hold").Start())
			{
				G.Do("wait 0.5");
				Color Expected = new Color(1f, 0f, 0.2f, 0.4f);
				Assert.Equal(Expected, InGamePanel.Instance.TextShadowColor);
				Assert.Equal(Expected, InGamePanel.Instance.TextBoxLabel.GetComponent<Shadow>().effectColor);
				Assert.Equal(Expected, InGamePanel.Instance.TextBoxLabel.GetComponent<Outline>().effectColor);
			}
		}

		// The spacing is added to the current (scaled) size and set as a ratio to it: 30 + 6 over 30.
		[Fact]
		public void TextSpacingSetsTheLineSpacingAsARatioToTheSize()
		{
			using (TestGame G = new TestGame("textsize 40", "textspacing 6", "hold").Start())
			{
				G.Do("wait 0.5");
				Assert.Equal(1.2f, InGamePanel.Instance.TextBoxLabel.lineSpacing, 4);
				Assert.Equal(1.2f, InGamePanel.Instance.TextSpacing, 4);
			}
		}

		// J7 rules

		// Typing takes length x 0.1 x (1 - text speed) seconds, the length being that of the text
		// with its variables expanded: 20 letters at speed 0.5 take a second; at speed 1 none.
		[Fact]
		public void TypingTimeFollowsTheLengthAndTheTextSpeedOption()
		{
			using (TestGame G = new TestGame("variable v = \"klmnopqrst\"", "trackbar 0 0 200 20 textspeed", "hold", "text abcdefghij{{v}}", "hold", "text Instant line.", "hold").Start())
			{
				G.Do("wait 0.5", "slide Trackbar 0.5", "tap", "wait 0.5");
				Assert.Equal(0.5f, GameOptionsManager.Instance.TextSpeed);
				string Half = LabelText();
				Assert.True(Half == White18 + "abcdefghij" + Close || Half == White18 + "abcdefghijk" + Close, Half);
				G.Do("wait 0.45");
				Assert.DoesNotContain("t<", LabelText());
				G.Do("wait 0.1");
				Assert.Equal(White18 + "abcdefghijklmnopqrst" + Close, LabelText());
				G.Do("slide Trackbar 1", "tap", "wait 0.1");
				Assert.Equal(White18 + "Instant line." + Close, LabelText());
			}
		}

		// Taps in a line's first quarter second are ignored (so the tap that ended the hold does not
		// skip it); a later tap shows the whole line and the script goes on without another tap.
		[Fact]
		public void ATapInTheFirstQuarterSecondIsIgnoredAndALaterOneCompletesTheLine()
		{
			string Long = "This line is long enough to be typing still when it is tapped.";
			using (TestGame G = new TestGame("text Start.", "hold", "text " + Long, "textconnect  Then.", "hold").Start())
			{
				G.Do("wait 0.5", "tap", "tap", "wait 0.1");
				Assert.DoesNotContain("tapped.", LabelText());
				G.Do("wait 0.1", "tap");
				Assert.StartsWith(White18 + Long + Close, LabelText());
				G.Do("wait 0.5");
				Assert.Equal(White18 + Long + Close + White18 + "  Then." + Close, LabelText());
			}
		}

		// Without the two spaces textconnect text joins straight on; with them it starts with the
		// space the line keeps plus the one the reader puts in front. Variables are expanded alike on
		// the screen, in skip mode and in the backlog.
		[Fact]
		public void TextConnectSpacingAndVariablesOnScreenAndInTheBacklog()
		{
			using (TestGame G = new TestGame("variable who = \"Ann\"", "text Hi", "textconnect {{who}}", "textconnect  and {{who}}", "hold", "gamestatus skipmode", "textconnect {{who}}!", "gamestatus other", "hold").Start())
			{
				G.Do("wait 1");
				Assert.Equal(White18 + "Hi" + Close + White18 + "Ann" + Close + White18 + "  and Ann" + Close, LabelText());
				Assert.Equal("\nHiAnn  and Ann", GameScriptManager.Instance.GetBacklogText()[0]);
				G.Do("tap", "wait 1");
				Assert.EndsWith(White18 + "Ann!" + Close, LabelText());
				Assert.Equal("\nHiAnn  and AnnAnn!", GameScriptManager.Instance.GetBacklogText()[0]);
			}
		}

		// J8: the text box

		[Fact]
		public void TextBoxSkinShowsTheImageByNameWithOrWithoutExtension()
		{
			using (TestGame G = new TestGame("textboxskin Frame3.png", "hold", "textboxskin Frame4", "hold").Image("Frame3", 64, 32).Image("Frame4", 64, 32).Start())
			{
				Assert.Contains("image TextBox sprite=Frame3 pos=(0,-250) size=(1200,200)", G.Do("wait 0.5", "show"));
				Assert.Contains("image TextBox sprite=Frame4", G.Do("tap", "wait 0.5", "show"));
			}
		}

		[Fact]
		public void TextBoxAreaPlacesTheBoxAsGiven()
		{
			using (TestGame G = new TestGame("textboxarea 10 -200 800 150", "hold").Start())
			{
				Assert.Contains("image TextBox sprite=none pos=(10,-200) size=(800,150)", G.Do("wait 0.5", "show"));
			}
		}

		// X and Y count from the top left of the 1280x720 screen.
		[Fact]
		public void TextAreaPlacesTheLabelFromTheTopLeft()
		{
			using (TestGame G = new TestGame("textarea 100 50 600 120", "text Here.", "hold").Start())
			{
				Assert.Contains("pos=(-540,310) size=(600,120)", Line(G.Do("wait 1", "show"), "TextBoxLabel"));
			}
		}

		// The duration is in seconds; under one frame the box goes at once. The label stays.
		[Fact]
		public void TextBoxHideFadesTheBoxOutThenHidesIt()
		{
			using (TestGame G = new TestGame("text Here.", "textboxhide 1", "hold", "fadein textbox 0", "hold", "textboxhide 0", "hold").Start())
			{
				G.Do("wait 0.5");
				float Alpha = InGamePanel.Instance.TextBox.color.a;
				Assert.InRange(Alpha, 0.3f, 0.9f);
				string Screen = G.Do("wait 1", "show");
				Assert.Null(Line(Screen, "TextBox"));
				Assert.Contains("Here.", Line(Screen, "TextBoxLabel"));
				Assert.NotNull(Line(G.Do("tap", "wait 1.2", "show"), "TextBox"));
				Assert.Null(Line(G.Do("tap", "wait 0.1", "show"), "TextBox"));
			}
		}

		// The box fades in to the text-window option's alpha, the label to its own colour.
		[Fact]
		public void FadeInTextboxFadesToTheTextWindowOption()
		{
			using (TestGame G = new TestGame("trackbar 0 0 200 20 textwindow", "textboxhide 0", "fadeout textbox 0", "hold", "fadein textbox 500", "hold").Start())
			{
				G.Do("wait 1", "slide Trackbar 0.6");
				Assert.Null(Line(G.Do("show"), "TextBox"));
				Assert.Equal(0f, InGamePanel.Instance.TextBoxLabelAlpha);
				Assert.Contains("alpha=0.6", Line(G.Do("tap", "wait 1", "show"), "TextBox"));
				Assert.Equal(1f, InGamePanel.Instance.TextBoxLabelAlpha);
			}
		}

		// A zero duration is kept to a tenth of a second for the text box; box and label end
		// transparent and the box stays enabled.
		[Fact]
		public void FadeOutTextboxFadesTheBoxAndTheLabel()
		{
			using (TestGame G = new TestGame("text Here.", "hold", "fadeout textbox 0", "hold").Start())
			{
				G.Do("wait 1", "tap", "wait 0.05");
				Assert.InRange(InGamePanel.Instance.TextBox.color.a, 0.1f, 0.9f);
				string Screen = G.Do("wait 0.5", "show");
				Assert.Contains("alpha=0", Line(Screen, "TextBox"));
				Assert.Contains("alpha=0", Line(Screen, "TextBoxLabel"));
			}
		}
	}
}
