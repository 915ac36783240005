using TouchScript;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class InputTests
	{
		// The text box's words after the host commands and a second for the script to settle.
		static string After(TestGame G, params string[] Commands)
		{
			G.Do(Commands);
			G.Do("wait 1");
			return InGamePanel.Instance.TextBoxLabel.text;
		}

		// A touch from the centre that moves Dx, Dy at once and ends after the given frames.
		static string Touch(TestGame G, float Dx, float Dy, int Frames)
		{
			Vector2 From = new Vector2(640, 360);
			TouchManager.Touch(0, 99, From);
			G.Run.Frames(1);
			TouchManager.Touch(1, 99, From + new Vector2(Dx, Dy));
			G.Run.Frames(Frames);
			TouchManager.Touch(2, 99, From + new Vector2(Dx, Dy));
			return After(G);
		}

		// Each bookmark says its name, then the script waits again at "top".
		static TestGame Bound(params string[] Keys)
		{
			string[] Lines = new string[Keys.Length * 4 + 3];
			int i = 0;
			foreach (string K in Keys)
			{
				string[] Pair = K.Split('=');
				Lines[i++] = "setkey " + Pair[0] + " currentscript " + Pair[1];
			}
			Lines[i++] = "bookmark top";
			Lines[i++] = "hold";
			Lines[i++] = "jump top";
			foreach (string K in Keys)
			{
				string Name = K.Split('=')[1];
				Lines[i++] = "bookmark " + Name;
				Lines[i++] = "text " + Name;
				Lines[i++] = "jump top";
			}
			return new TestGame(Lines);
		}

		[Fact]
		public void KeysAndEventsReachTheirBookmarksWhileAHoldWaits()
		{
			using (TestGame G = new TestGame("setkey 13 menu.txt menu", "setkey 27 currentscript esc", "text Waiting", "hold", "text After", "hold", "bookmark esc", "text Escaped", "setkey 13", "hold", "text End", "hold").Script("menu.txt", "bookmark menu", "text In menu", "hold").Start())
			{
				Assert.Contains("Waiting", After(G));
				Assert.Contains("In menu", After(G, "key Return"));
				// The called script ends and the interrupted hold goes on waiting.
				Assert.Contains("In menu", After(G, "tap"));
				Assert.Contains("After", After(G, "tap"));
				Assert.Contains("Escaped", After(G, "key Escape"));
				Assert.Contains("Escaped", After(G, "key Return"));
				Assert.Contains("End", After(G, "tap"));
			}
		}

		[Fact]
		public void SkipShowsTextAtOnceAndEndsHoldsAutoWaitsOtherStopsBoth()
		{
			using (TestGame G = new TestGame("gamestatus skipmode", "text A long first line that would type for a while", "hold", "text Second", "hold", "text Third", "gamestatus other", "text Normal", "hold", "gamestatus automode", "text Auto", "hold", "text Auto two", "hold").Start())
			{
				G.Do("wait 0.1");
				Assert.Contains("A long first line that would type for a while", InGamePanel.Instance.TextBoxLabel.text);
				Assert.Equal(4f, Time.timeScale);
				G.Do("wait 0.4");
				Assert.Contains("Third", InGamePanel.Instance.TextBoxLabel.text);
				Assert.Contains("Normal", After(G, "wait 1"));
				Assert.Equal(1f, Time.timeScale);
				Assert.False(GameScriptManager.Instance.SkipMode);
				Assert.Contains("Auto", After(G, "tap"));
				// The line's auto delay and then the hold's, two seconds each from their begin.
				Assert.DoesNotContain("Auto two", After(G, "wait 2"));
				Assert.Contains("Auto two", After(G, "wait 1"));
			}
		}

		[Fact]
		public void SkipAndAutoButtonsSwitchTheModes()
		{
			using (TestGame G = new TestGame("button skipon 100 100 100 40 skip T btn btn btn", "button skipoff 300 100 100 40 skip F btn btn btn", "button autoon 500 100 100 40 auto T btn btn btn", "text Choose", "buttonhold", "text One", "hold", "text Two", "buttonhold", "text Three", "buttonbegin", "hold", "text Four", "hold").Image("btn", 100, 40).Start())
			{
				// Skip ends the hold but not the button hold.
				Assert.Contains("Two", After(G, "wait 1", "click skipon"));
				Assert.Contains("Three", After(G, "click skipoff"));
				Assert.False(GameScriptManager.Instance.SkipMode);
				// buttonbegin left itself as the receiver of the next press.
				Assert.Contains("Three", After(G, "click autoon"));
				Assert.True(GameScriptManager.Instance.AutoMode);
				Assert.Contains("Four", After(G, "wait 1"));
			}
		}

		// A line begun in skip mode has no tween; a tap on it after skip ends still ends it.
		[Fact]
		public void ATapEndsALineBegunInSkipMode()
		{
			using (TestGame G = new TestGame("button sk 0 0 200 50 skip T btn none none none none", "button sf 0 100 200 50 skip F btn none none none none", "buttonbegin", "text Line one", "hold", "buttonbegin", "text Line two", "hold", "buttonbegin", "text Line three", "hold").Image("btn", 200, 50).Start())
			{
				Assert.Contains("Line two", After(G, "wait 0.5", "click sk", "click sf", "wait 1", "tap"));
				Assert.Contains("Line three", After(G, "tap"));
			}
		}

		[Fact]
		public void KeyNumbersMapToKeysMouseButtonsWheelAndGestures()
		{
			using (TestGame G = Bound("16=shift", "202=wheelup", "203=wheeldown", "254=tapped", "2=mouseright", "301=swipeup", "65=swiperight", "76=swipeleft", "90=pressed").Start())
			{
				Assert.Contains("shift", After(G, "key RightShift"));
				Assert.Contains("wheelup", After(G, "wheel up"));
				Assert.Contains("wheeldown", After(G, "wheel down"));
				Assert.Contains("tapped", After(G, "tap"));
				Assert.Contains("mouseright", After(G, "swipe down"));
				Assert.Contains("swipeup", After(G, "swipe up"));
				Assert.Contains("swiperight", After(G, "swipe right"));
				Assert.Contains("swipeleft", After(G, "swipe left"));
				Assert.Contains("pressed", After(G, "press"));
				// A, L and Z stand for gestures, not their keys.
				Assert.Contains("pressed", After(G, "key A", "key L", "key Z"));
				Assert.Null(KeyManager.Instance.GetTriggerFromKey(5));
			}
		}

		// A key number with no key leaves the other keys working.
		[Fact]
		public void AnUnknownKeyNumberDoesNotStopTheOthers()
		{
			using (TestGame G = Bound("5=five", "13=enter").Start())
			{
				Assert.Contains("enter", After(G, "wait 0.5", "key Return"));
				Assert.Equal(0, StandIn.Player.Exceptions);
			}
		}

		[Fact]
		public void GesturesFollowTheirThresholds()
		{
			using (TestGame G = Bound("1=tapped", "65=swiperight", "76=swipeleft", "32=swipedown", "90=pressed").Start())
			{
				G.Do("wait 1");
				Assert.Contains("swiperight", Touch(G, 150, 0, 1));
				// A left move must pass 200 px; a shorter one is a tap.
				Assert.Contains("tapped", Touch(G, -150, 0, 1));
				Assert.Contains("swipeleft", Touch(G, -250, 0, 1));
				Assert.Contains("tapped", Touch(G, 100, 0, 1));
				// Equal axes count as vertical.
				Assert.Contains("swipedown", Touch(G, 120, -120, 1));
				// Held over a second it is a press, held a second it is not; held long but moved
				// away it ends as a swipe.
				Assert.Contains("pressed", Touch(G, 0, 0, 62));
				Assert.Contains("tapped", Touch(G, 0, 0, 58));
				Assert.Contains("swiperight", Touch(G, 300, 0, 70));
			}
		}

		[Fact]
		public void DisabledKeysStayQuietUntilRestored()
		{
			using (TestGame G = new TestGame("setkey 13 currentscript enter", "setkey 27 currentscript esc", "tempdisablekey 13", "tempdisablekeys", "restorekeys", "hold", "restorekey 13", "tempdisablekeys", "hold", "restorekeys", "gamestatus skipmode", "delay 2000", "gamestatus other", "text Skipped", "hold", "bookmark enter", "text Enter", "hold", "bookmark esc", "text Esc", "hold").Start())
			{
				G.Do("wait 1");
				// restorekeys lifts only the global disable; key 13 stays off by itself.
				Assert.DoesNotContain("Enter", After(G, "key Return"));
				// tempdisablekeys overrides a key that is on.
				Assert.DoesNotContain("Enter", After(G, "tap", "wait 0.5", "key Return"));
				// Skip mode turns Escape off and back on.
				G.Do("tap", "wait 0.1", "key Escape");
				Assert.Contains("Skipped", After(G, "wait 1"));
				Assert.Contains("Esc", After(G, "key Escape"));
			}
		}

		[Fact]
		public void QueuedPressesFireAtTheNextHoldButNotAtAButtonHold()
		{
			using (TestGame G = new TestGame("setkey 1 currentscript tapped", "setkey 13 currentscript enter", "button go 100 100 100 40 jump currentscript chosen btn btn btn", "delay 1000", "text Choose", "buttonhold", "bookmark chosen", "text Chosen", "delay 1000", "hold", "bookmark tapped", "text Tapped", "hold", "bookmark enter", "text Enter", "hold").Image("btn", 100, 40).Start())
			{
				// An old tap is flushed by buttonhold, which only a button ends.
				Assert.Contains("Choose", After(G, "wait 0.3", "tap"));
				Assert.Contains("Chosen", After(G, "click go"));
				// A key pressed during a delay waits for the next hold.
				G.Do("wait 0.1", "key Return");
				Assert.Contains("Chosen", InGamePanel.Instance.TextBoxLabel.text);
				Assert.Contains("Enter", After(G));
			}
		}

		// A key's call that returns to the buttonhold it interrupted ends the hold and gives back
		// key 1, which the hold had turned off.
		[Fact]
		public void AButtonHoldEndedByAKeysCallGivesKey1Back()
		{
			using (TestGame G = new TestGame("setkey 1 currentscript tapped", "setkey 13 menu.txt menu", "buttonhold", "text After", "hold", "text Plain", "hold", "bookmark tapped", "text Tapped", "hold")
				.Script("menu.txt", "bookmark menu", "text In menu", "delay 1000").Start())
			{
				Assert.Contains("In menu", After(G, "wait 0.5", "key Return"));
				Assert.Contains("After", After(G, "wait 1"));
				Assert.Contains("Tapped", After(G, "tap"));
			}
		}

		[Fact]
		public void APopupEventIsKeptButALonePopupEventIsDropped()
		{
			using (TestGame G = new TestGame("event popup other.txt yes", "event quit other.txt yes", "event quit", "popup Sure?", "text After", "hold").Script("other.txt", "bookmark yes", "text Event fired", "hold").Start())
			{
				Assert.Contains("PopupCaption \"Sure?\"", G.Do("wait 1", "show"));
				Assert.Contains("After", After(G, "click PopupYes"));
				Assert.Equal(1, VariableManager.Instance.GetIntValue("popupresponse"));
				SnapshotEventTrigger Event = Assert.Single(KeyManager.Instance.GetSnapshot().EventList);
				Assert.Equal("popup", Event.EventType);
			}
		}
	}
}
