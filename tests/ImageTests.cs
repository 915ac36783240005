/*
 * Checks backgrounds, CGs, buttons, labels, their effects and the camera through the lines that
 * show prints. Each drawn object is a line giving its sprite, position, size, colour and alpha,
 * indented under the canvas line that holds it. Line, Value and CanvasOf read those lines, and
 * Images registers the sprite sizes the scripts load before Start. Positions print with y negated,
 * so a script's 100 50 shows as pos=(100,-50). Timed effects are sampled mid-way against a range
 * and checked exactly once they end.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ImageTests
	{
		// The shown line that starts with Start (after its indent), or null.
		static string Line(string Screen, string Start)
		{
			// Returns the first match only, or null when no line starts that way, which the tests
			// take to mean the object is not drawn; ordinal matching keeps the culture out of it.
			return Screen.Split('\n').Select(L => L.Trim()).FirstOrDefault(L => L.StartsWith(Start, StringComparison.Ordinal));
		}

		// A number printed after Key on the shown line that starts with Start; for pos= and
		// scale= the first coordinate.
		static float Value(string Screen, string Start, string Key)
		{
			string L = Line(Screen, Start);
			Assert.True(L != null, Start + " is not shown in:\n" + Screen);
			// The pattern takes a space, the key, an optional open bracket and a signed decimal.
			// So key pos= on pos=(400,-300) gives 400, and key color=(1,1,1, gives the alpha at
			// the end of the colour.
			return float.Parse(Regex.Match(L, " " + Regex.Escape(Key) + "\\(?(-?[0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
		}

		// The canvas a shown line is drawn in.
		static string CanvasOf(string Screen, string Start)
		{
			// Remembers the last canvas line passed while scanning down, so the answer relies on
			// show printing each canvas before what it holds; returns null if the line is absent.
			string Canvas = null;
			foreach (string L in Screen.Split('\n').Select(L => L.Trim()))
			{
				Canvas = L.StartsWith("canvas ") ? L : Canvas;
				if (L.StartsWith(Start, StringComparison.Ordinal))
				{
					return Canvas;
				}
			}
			return null;
		}

		static TestGame Images(TestGame G)
		{
			// These sizes are what show prints as size=, such as (30,50) for girl.
			return G.Image("room", 64, 36).Image("street", 64, 36).Image("mask", 16, 16).Image("girl", 30, 50).Image("cg2", 20, 10).Image("btn", 10, 4).Image("btnon", 10, 4).Image("omake", 16, 9);
		}

		[Fact]
		public void BackgroundShowsReplacesAndIsRemovedByAnEmptyFile()
		{
			using (TestGame G = Images(new TestGame("background bg room.png", "hold", "background bg2 street.png", "hold", "background bg2", "hold")).Start())
			{
				string S = G.Do("wait 0.2", "show");
				Assert.Contains("background bg sprite=room order=-300 color=(1,1,1,1) pos=(0,720) scale=(100,100)", S);
				S = G.Do("tap", "wait 0.2", "show");
				// Showing bg2 removed bg and left street on the Transition image; bg2 draws at
				// order -299, one above bg's -300.
				Assert.Null(Line(S, "background bg "));
				Assert.Contains("background bg2 sprite=street order=-299 color=(1,1,1,1)", S);
				Assert.Contains("rawimage Transition texture=street", S);
				S = G.Do("tap", "wait 0.2", "show");
				// background bg2 with no file removes it.
				Assert.Null(Line(S, "background "));
			}
		}

		[Fact]
		public void BackgroundWipesInThroughTheMaskAndWipesOut()
		{
			using (TestGame G = Images(new TestGame("background bg room.png", "backgroundanimationfadein mask.png 640", "background bg2 street.png", "text in", "hold", "backgroundanimationfadeout mask.png 1280", "hold")).Start())
			{
				// 1280 / 640 gives a wipe of 2 s; the old background stays beneath until it ends.
				string S = G.Do("wait 1", "show");
				// At 1 s the wipe and bg2's alpha are both near half, the old background is still
				// drawn, and the text waits for the wipe to finish.
				Assert.InRange(Value(S, "rawimage Transition texture=street", "wipe="), 0.45f, 0.55f);
				Assert.Equal(1f, Value(S, "rawimage Transition", "alpha="));
				Assert.InRange(Value(S, "background bg2 ", "color=(1,1,1,"), 0.45f, 0.55f);
				Assert.NotNull(Line(S, "background bg sprite=room"));
				Assert.DoesNotContain(">in<", InGamePanel.Instance.TextBoxLabel.text);
				S = G.Do("wait 1.4", "show");
				// At 2.4 s the wipe is over: bg is gone, and the Transition image stays at wipe=1
				// with alpha 0.
				Assert.Null(Line(S, "background bg "));
				Assert.Contains("background bg2 sprite=street order=-299 color=(1,1,1,1)", S);
				Assert.Contains("rawimage Transition texture=street wipe=1 pos=(0,0) size=(1280,720) color=(1,1,1,0)", S);
				Assert.Contains(">in<", InGamePanel.Instance.TextBoxLabel.text);
				// The fade-out takes the backgrounds away and wipes the last one out over 1 s.
				S = G.Do("tap", "wait 0.5", "show");
				Assert.Null(Line(S, "background "));
				Assert.InRange(Value(S, "rawimage Transition texture=street", "wipe="), 0.4f, 0.6f);
				S = G.Do("wait 1", "show");
				// Once the wipe-out ends, the Transition image is fully transparent.
				Assert.Equal(0f, Value(S, "rawimage Transition", "alpha="));
			}
		}

		[Fact]
		public void TheWipeStaysForLaterBackgroundsUntilAShortMaskNameResetsIt()
		{
			using (TestGame G = Images(new TestGame("backgroundanimationfadeout mask.png", "background bg street.png", "hold", "background bg2 room.png", "hold", "backgroundanimationfadein no", "background bg3 street.png", "hold")).Start())
			{
				// The fade-out's default speed, 0.5 s, also drives the next backgrounds.
				string S = G.Do("wait 0.8", "show");
				Assert.InRange(Value(S, "background bg ", "color=(1,1,1,"), 0.3f, 0.8f);
				S = G.Do("wait 0.4", "tap", "wait 0.2", "show");
				// bg2 wipes in the same way, with bg still drawn beneath it.
				Assert.InRange(Value(S, "background bg2 ", "color=(1,1,1,"), 0.2f, 0.6f);
				Assert.NotNull(Line(S, "background bg "));
				S = G.Do("wait 0.5", "tap", "wait 0.05", "show");
				// After backgroundanimationfadein no, bg3 is opaque at once, bg2 is gone and the
				// Transition image is clear.
				Assert.Contains("background bg3 sprite=street order=-299 color=(1,1,1,1)", S);
				Assert.Null(Line(S, "background bg2"));
				Assert.Equal(0f, Value(S, "rawimage Transition", "alpha="));
			}
		}

		[Fact]
		public void CGsAreShownWhereTheScriptPutsThem()
		{
			using (TestGame G = Images(new TestGame("CG a girl.png", "CG b girl.png 100 50", "startcoordinate 300 200", "CG c cg2.png", "CG d cg2.png 10 10 Y 5",
				"CG e cg2.png", "fadein e 1000", "CG f cg2.png", "donotmakeopaque", "omakeCG om 20 30 160 90 omake.png", "screencolor 255 0 0 128", "text hi", "hold",
				"variable pic = \"\"", "CG a {{pic}}", "hold")).Start())
			{
				string S = G.Do("wait 0.5", "show");
				// At 0.5 s e is mid-way through its 1000 ms fade-in.
				Assert.InRange(Value(S, "image e ", "alpha="), 0.3f, 0.6f);
				S = G.Do("wait 1", "show");
				// A CG given no coordinates goes to (0,0). After startcoordinate 300 200, c, e and
				// f go to (300,200), while d keeps its own 10 10.
				Assert.Contains("image a sprite=girl pos=(0,0) size=(30,50) color=(1,1,1,1) alpha=1", S);
				Assert.Contains("image b sprite=girl pos=(100,-50) size=(30,50) color=(1,1,1,1) alpha=1", S);
				Assert.Contains("image c sprite=cg2 pos=(300,-200) size=(20,10) color=(1,1,1,1) alpha=1", S);
				Assert.Contains("image e sprite=cg2 pos=(300,-200) size=(20,10) color=(1,1,1,1) alpha=1", S);
				// f stays at alpha 0 because of donotmakeopaque.
				Assert.Contains("image f sprite=cg2 pos=(300,-200) size=(20,10) color=(1,1,1,0) alpha=0", S);
				Assert.Contains("image d sprite=cg2 pos=(10,-10) size=(20,10) color=(1,1,1,1) alpha=1", S);
				// A CG's canvas is named by its layer, 100 by default, and sorted at minus that
				// layer. So layer 5 gives order -5, and the omake CG's -200 gives 200.
				Assert.Equal("canvas Canvas Layer::100 order=-100", CanvasOf(S, "image a "));
				Assert.Equal("canvas Canvas Layer::5 order=-5", CanvasOf(S, "image d "));
				Assert.Contains("image om sprite=omake pos=(20,-30) size=(16,9) color=(1,1,1,1) alpha=1", S);
				Assert.Equal("canvas Canvas Layer::-200 order=200", CanvasOf(S, "image om "));
				// screencolor always paints the screen opaque.
				Assert.Contains("image Background sprite=none pos=(0,0) size=(1280,720) color=(1,0,0,1)", S);
				var Saved = CanvasManager.Instance.GetSnapshot().CGList;
				// d, given Y, and the omake CG om are marked to show on saves; a is not.
				Assert.True(Saved.Single(C => C.Name == "d").ShowOnSaves);
				Assert.True(Saved.Single(C => C.Name == "om").ShowOnSaves);
				Assert.False(Saved.Single(C => C.Name == "a").ShowOnSaves);
				// A file name that comes out empty removes the CG.
				Assert.Null(Line(G.Do("tap", "wait 0.2", "show"), "image a "));
			}
		}

		// Scripts write decimals with a point, whatever the device's culture.
		[Fact]
		public void ADecimalPointReadsAlikeUnderACommaCulture()
		{
			CultureInfo Culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				using (TestGame G = Images(new TestGame("CG a girl.png", "size a 1.5 0.5 0", "hold")).Start())
				{
					Assert.Contains("scale=(1.5,0.5)", Line(G.Do("wait 0.2", "show"), "image a "));
				}
			}
			finally
			{
				// Restored in finally so a failure does not leave the comma culture in place for
				// other tests.
				CultureInfo.CurrentCulture = Culture;
			}
		}

		[Fact]
		public void EffectsActOnCGsButtonsLabelsAndBackgrounds()
		{
			using (TestGame G = Images(new TestGame("background bg room.png", "CG a girl.png 100 100", "button b1 500 500 100 40 none btn.png btnon.png btn.png",
				"label l1 50 60 255 255 0 255 Hello", "null",
				"transparency a 128", "transparency bg 64", "transparency b1 200", "transparency l1 100", "hold",
				"move a 400 300 1000 0", "move b1 600 100 1000 0", "move l1 0 0 1000 0", "size a 2 0.5 200", "size b1 1.5 1.5 0", "size l1 3 3 200",
				"layerorder a 5", "layerorder b1 300", "layerorder l1 -50", "hold",
				"shake bg 2 3 1000 40", "shake a 2 3 1000 40", "hold",
				"fadeout a 300", "fadeout bg 300", "fadeout b1 0", "fadeout l1 300", "hold",
				"background bg room.png", "fadein bg 1000", "button b2 500 500 100 40 none btn.png btnon.png btn.png", "fadein b2 1000", "hold")).Start())
			{
				string S = G.Do("wait 0.3", "show");
				// Transparency runs from 0 to 255: 128/255 ≈ 0.502, 64/255 ≈ 0.251, 200/255 ≈
				// 0.784, and on the label's colour 100/255 ≈ 0.392.
				Assert.Equal(0.502f, Value(S, "image a ", "alpha="));
				Assert.Equal(0.251f, Value(S, "background bg ", "color=(1,1,1,"));
				Assert.Equal(0.784f, Value(S, "image b1 ", "alpha="));
				Assert.Contains("text l1 \"Hello\" size=20 font=Arial pos=(50,-60) size=(1280,40) color=(1,1,0,0.392)", S);

				// After 2 s the moves, scalings and layer changes have all finished.
				S = G.Do("tap", "wait 2", "show");
				Assert.Contains("image a sprite=girl pos=(400,-300) size=(30,50) scale=(2,0.5)", S);
				Assert.Contains("image b1 sprite=btn pos=(600,-100) size=(100,40) scale=(1.5,1.5)", S);
				Assert.Contains("text l1 \"Hello\" size=20 font=Arial pos=(0,0) size=(1280,40) scale=(3,3)", S);
				// Each layer order gives a canvas at minus that order: 5 gives -5, 300 gives -300
				// and -50 gives 50.
				Assert.Equal("canvas Canvas Layer::5 order=-5", CanvasOf(S, "image a "));
				Assert.Equal("canvas Canvas Layer::300 order=-300", CanvasOf(S, "image b1 "));
				Assert.Equal("canvas Canvas Layer::-50 order=50", CanvasOf(S, "text l1 "));

				// Shakes run one after the other and end where they began.
				S = G.Do("tap", "wait 0.3", "show");
				// At 0.3 s the background is shaking and a has not begun.
				Assert.NotEqual(0f, Value(S, "background bg ", "pos="));
				Assert.Contains("image a sprite=girl pos=(400,-300)", S);
				S = G.Do("wait 1", "show");
				// At 1.3 s a shakes while the background is back at (0,720) with the alpha it had
				// before.
				Assert.NotEqual(400f, Value(S, "image a ", "pos="));
				Assert.Contains("background bg sprite=room order=-300 color=(1,1,1,0.251) pos=(0,720)", S);
				S = G.Do("wait 1", "show");
				Assert.Contains("image a sprite=girl pos=(400,-300)", S);

				S = G.Do("tap", "wait 0.15", "show");
				// a is part way through its 300 ms fade-out.
				Assert.InRange(Value(S, "image a ", "alpha="), 0.1f, 0.4f);
				S = G.Do("wait 1.2", "show");
				// Once faded out, the CG, the background and the label are removed, not just
				// hidden.
				Assert.Null(Line(S, "image a "));
				Assert.Null(Line(S, "background "));
				Assert.Null(Line(S, "text l1 "));

				S = G.Do("tap", "wait 0.5", "show");
				Assert.InRange(Value(S, "background bg ", "color=(1,1,1,"), 0.35f, 0.65f);
				// b2 is not drawn until the background's 1 s fade-in is over, and then it fades in
				// over its own second.
				Assert.Null(Line(S, "image b2 "));
				S = G.Do("wait 1", "show");
				Assert.InRange(Value(S, "image b2 ", "alpha="), 0.3f, 0.7f);
				S = G.Do("wait 1", "show");
				Assert.Contains("background bg sprite=room order=-300 color=(1,1,1,1)", S);
				Assert.Equal(1f, Value(S, "image b2 ", "alpha="));
			}
		}

		[Fact]
		public void ScreenModeButtonsSwitchFullscreenAndTheCameraKeeps16By9()
		{
			using (TestGame G = Images(new TestGame("button full 100 100 100 40 screenmode fullscreen btn.png btnon.png btn.png",
				"button win 300 100 100 40 screenmode window btn.png btnon.png btn.png", "buttonhold")).Start())
			{
				string S = G.Do("wait 0.5", "click full", "show");
				// Clicking full turns fullscreen on, draws that button with its second sprite
				// btnon, and stores the mode in the screenmode variable.
				Assert.StartsWith("screen fullscreen=True camera=(x:0, y:0, width:1, height:1)", S);
				Assert.Contains("image full sprite=btnon", S);
				Assert.Contains("image win sprite=btn ", S);
				Assert.Equal("fullscreen", VariableManager.Instance.GetStringValue("screenmode"));
				S = G.Do("click win", "show");
				// Clicking win turns fullscreen off and moves the btnon sprite over to win.
				Assert.StartsWith("screen fullscreen=False", S);
				Assert.Contains("image full sprite=btn ", S);
				Assert.Contains("image win sprite=btnon", S);
			}
			try
			{
				// A 4:3 screen gets bars above and below, a 21:9 one at the sides.
				foreach (int[] Size in new[] { new[] { 1024, 768, 0, 125, 1000, 750 }, new[] { 2560, 1080, 125, 0, 750, 1000 } })
				{
					Screen.width = Size[0];
					Screen.height = Size[1];
					using (TestGame G = new TestGame("hold").Start())
					{
						Rect R = Player.RootObjects.First(T => T.name == "Main Camera").GetComponent<Camera>().rect;
						// Rounding the rect to thousandths lets the float values compare as ints.
						Assert.Equal(new[] { Size[2], Size[3], Size[4], Size[5] }, new[] { R.x, R.y, R.width, R.height }.Select(V => (int)Math.Round(V * 1000)));
					}
				}
			}
			finally
			{
				// Restoring 1280x720 in finally keeps the changed screen size from reaching other
				// tests.
				Screen.width = 1280;
				Screen.height = 720;
			}
		}

		[Fact]
		public void ACGTurnsOpaqueAtTheNextCommandUnlessItIsFadedInOrKeptTransparent()
		{
			using (TestGame G = Images(new TestGame("CG a cg2.png", "CG b cg2.png", "fadein b 1000", "hold",
				"CG d cg2.png", "donotmakeopaque", "background bg room.png", "fadein bg 1000", "hold", "transparency d 51", "hold")).Start())
			{
				// A fade-in makes nothing opaque: a waits for the command after the fade of b.
				string S = G.Do("wait 0.5", "show");
				Assert.InRange(Value(S, "image b ", "alpha="), 0.3f, 0.6f);
				Assert.Equal(0f, Value(S, "image a ", "alpha="));
				S = G.Do("wait 0.8", "show");
				Assert.Equal(1f, Value(S, "image b ", "alpha="));
				Assert.Equal(1f, Value(S, "image a ", "alpha="));
				// A background followed by its own fade-in starts transparent too.
				S = G.Do("tap", "wait 0.3", "show");
				Assert.InRange(Value(S, "background bg ", "color=(1,1,1,"), 0.1f, 0.4f);
				S = G.Do("wait 1", "show");
				// donotmakeopaque keeps d at 0 through the background's fade and the hold after
				// it.
				Assert.Equal(0f, Value(S, "image d ", "alpha="));
				Assert.Contains("background bg sprite=room order=-300 color=(1,1,1,1)", S);
				S = G.Do("tap", "wait 0.1", "show");
				// transparency d 51 sets 51/255 = 0.2.
				Assert.Equal(0.2f, Value(S, "image d ", "alpha="));
			}
		}

		[Fact]
		public void ACGWithAMissingFileStaysTransparent()
		{
			using (TestGame G = Images(new TestGame("CG c4 nosuchfile.png 30 30", "text next", "hold")).Start())
			{
				// The next command passes without making c4 opaque.
				Assert.Equal(0f, Value(G.Do("wait 0.5", "show"), "image c4 ", "alpha="));
			}
		}

		[Fact]
		public void AZeroLengthFadeOutRemovesOnlyWhatTheFirstManagerFinds()
		{
			using (TestGame G = Images(new TestGame("background x room.png", "CG x girl.png 0 0", "sfx y rain.wav repeat", "CG y cg2.png 0 0", "fadeout x 0", "fadeout y 0", "hold")).Sound("rain", 0.3f).Start())
			{
				string S = G.Do("wait 0.2", "show");
				// x names both a background and a CG, and y both an effect and a CG; a zero-length
				// fadeout removes the background and the effect and leaves both CGs.
				Assert.Null(Line(S, "background x "));
				Assert.Null(Line(S, "audio y "));
				Assert.NotNull(Line(S, "image x "));
				Assert.NotNull(Line(S, "image y "));
			}
		}

		[Fact]
		public void AShortFileNameRemovesTheCGAndAnEmptyOneTheBackground()
		{
			using (TestGame G = Images(new TestGame("variable n = \"bg\"", "CG a cg2.png", "CG b cg2.png", "CG c cg2.png", "CG x none", "background bg room.png", "null", "hold",
				"CG a", "CG b abc", "background {{n}}", "CG c room.png 5 5", "null", "hold")).Start())
			{
				string S = G.Do("wait 0.3", "show");
				Assert.NotNull(Line(S, "image a "));
				// "none" is long enough to be a file name: the CG is made, without a sprite.
				Assert.True(CanvasManager.Instance.AssetExists("x"));
				S = G.Do("tap", "wait 0.3", "show");
				// CG a with no file and CG b with the short abc remove those CGs, and {{n}} makes
				// background bg with no file, which removes it.
				Assert.Null(Line(S, "image a "));
				Assert.Null(Line(S, "image b "));
				Assert.Null(Line(S, "background "));
				// A new file under a used name replaces the CG.
				Assert.Contains("image c sprite=room pos=(5,-5) size=(64,36) color=(1,1,1,1)", S);
				// The replaced c leaves a single line, with no new one beside the old.
				Assert.Single(S.Split('\n').Where(L => L.Contains("image c ")));
			}
		}

		[Fact]
		public void LayersDrawInFrontByLowerNumber()
		{
			using (TestGame G = Images(new TestGame("CG a cg2.png 0 0 N 150", "CG b cg2.png 0 0 N 99", "CG c cg2.png 0 0 N -1", "CG d cg2.png", "CG e cg2.png", "null", "hold",
				"layerorder c 200", "layerorder textbox 0", "layerorder b 150", "CG a", "null", "hold")).Start())
			{
				string S = G.Do("wait 0.3", "show");
				// Takes the second word, the name, of each canvas and image line in printed order.
				string[] Order = S.Split('\n').Select(L => L.Trim()).Where(L => L.StartsWith("canvas ") || L.StartsWith("image ")).Select(L => L.Split(' ')[1]).ToArray();
				// The back canvas is layer 200, the UI canvas 99; the default CG layer is 100.
				Assert.Equal(new[] { "BackCanvas", "Background", "Canvas", "a", "Canvas", "d", "e", "UICanvas", "TextBox", "b", "Canvas", "c" }, Order.Where(N => N != "Transition").ToArray());
				S = G.Do("tap", "wait 0.3", "show");
				// c joins the back canvas, the reserved text box stays, and b keeps the layer
				// a left.
				Assert.Equal("canvas BackCanvas order=-200", CanvasOf(S, "image c "));
				Assert.Equal("canvas UICanvas order=-99", CanvasOf(S, "image TextBox "));
				Assert.Equal("canvas Canvas Layer::150 order=-150", CanvasOf(S, "image b "));
				Assert.Null(Line(S, "image a "));
			}
		}

		[Fact]
		public void MoveTakesDistanceOverSpeedWithAnEaseChosenByAccelerationBands()
		{
			string[] Script = { "CG a cg2.png 0 0", "CG b cg2.png 0 100", "CG c cg2.png 0 200", "CG d cg2.png 0 300", "null",
				"thread t1", "move a 400 0 400 249", "thread", "thread t2", "move b 400 100 400 250", "thread",
				"thread t3", "move c 400 200 400 600", "thread", "thread t4", "move d 400 300 400 1750", "thread", "threadhold", "hold" };
			using (TestGame G = Images(new TestGame(Script)).Start())
			{
				// 400 px at speed 400 take 1 s; a quarter of the way in each ease is at its own point.
				string S = G.Do("wait 0.35", "show");
				float[] X = { Value(S, "image a ", "pos="), Value(S, "image b ", "pos="), Value(S, "image c ", "pos="), Value(S, "image d ", "pos=") };
				// P is a's fraction of the way, and the other CGs are checked against it as the
				// time fraction. With P = 0.3, b's quadratic ease is at 2·0.09·400 = 72, c's
				// cosine ease at (1 − cos 0.3π)/2·400 ≈ 82, and d's fifth-power ease at
				// 16·0.00243·400 ≈ 16.
				float P = X[0] / 400;
				Assert.InRange(P, 0.2f, 0.4f);
				Assert.InRange(X[1] - 2 * P * P * 400, -0.5f, 0.5f);
				Assert.InRange(X[2] - (float)(1 - Math.Cos(Math.PI * P)) / 2 * 400, -0.5f, 0.5f);
				Assert.InRange(X[3] - 16 * (float)Math.Pow(P, 5) * 400, -0.5f, 0.5f);
				// At 1.35 s every move has ended at its target, with y printed negated.
				S = G.Do("wait 1", "show");
				Assert.Contains("image a sprite=cg2 pos=(400,0)", S);
				Assert.Contains("image d sprite=cg2 pos=(400,-300)", S);
			}
		}
	}
}
