/*
 * Checks how scripts run: frame timing, jumps and calls between files, delays and holds, variable
 * scopes, triggers, threads and if. Most steps are labels made by L whose caption is their own
 * name. Labels turns a printed screen into a sorted list of the labels that are up, so each test
 * compares one string that says what ran, though not in what order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

namespace Tests
{
	public class FlowTests
	{
		// A label line whose caption is its name, so show lists what ran.
		static string L(string Name)
		{
			// After the name come x and y, then red, green, blue and alpha from 0 to 255, then the
			// caption.
			return "label " + Name + " 0 0 255 255 255 255 " + Name;
		}

		// The captions of the labels show prints, sorted.
		static string Labels(string Screen)
		{
			// Takes the quoted caption of each size=20 text line, drops empty ones and sorts
			// ordinally, so labels a and b give "a,b" whatever order they ran in and whatever the
			// culture.
			return string.Join(",", Regex.Matches(Screen, "text (\\S+) \"([^\"]*)\" size=20").Select(M => M.Groups[2].Value).Where(C => C != "").OrderBy(C => C, StringComparer.Ordinal));
		}

		static string Str(string Name)
		{
			return VariableManager.Instance.GetStringValue(Name);
		}

		[Fact]
		public void J6_ScriptsRunInOrderOneFrameAfterStart()
		{
			// stderr is captured to catch the unknown-command message, and it is restored in
			// finally so later tests write to the real stream.
			TextWriter Err = Console.Error;
			StringWriter Log = new StringWriter();
			Console.SetError(Log);
			try
			{
				using (TestGame G = new TestGame("// a comment", "label cap 0 0 255 255 255 255 Caption with  spaces", "bogus command here", "  // indented", L("b"), "hold").Script("other.txt", L("o")).Start())
				{
					Assert.Equal("", Labels(G.Do("show")));
					// The first command begins at the end of the first frame, after the Updates; the
					// instant ones after it all run in the next frame.
					G.Run.Frames(1);
					Assert.Equal("Caption with  spaces", Labels(G.Do("show")));
					G.Run.Frames(1);
					Assert.Equal("Caption with  spaces,b", Labels(G.Do("show")));
					// The unknown command is logged and the script goes on past it.
					Assert.Contains("Unknown command:bogus.", Log.ToString());
					Assert.Equal(new[] { "other.txt", "start.txt" }, GameScriptManager.Instance.GetComponentsInChildren<GameScriptReader>().Select(R => R.name).OrderBy(N => N, StringComparer.Ordinal));
				}
			}
			finally
			{
				Console.SetError(Err);
			}
		}

		[Fact]
		public void J13_JumpsAndCallsReturnAtTheEndOfTheFile()
		{
			using (TestGame G = new TestGame("jump skip", L("bad1"), "bookmark skip", L("a"), "script other.txt part2", L("c"), "jump other.txt part3", L("bad2"), "bookmark back", L("e"), "hold")
				.Script("other.txt", L("bad3"), "bookmark part3", L("d"), "jump start.txt back", "bookmark part2", L("b"), "script third.txt", L("b2"))
				.Script("third.txt", L("t")).Start())
			{
				// The jump skips bad1 and a runs. The call enters other.txt at part2 for b, and
				// that file's call runs third.txt for t, then returns for b2. other.txt ends and
				// returns after its call for c. The jumps to part3 and back give d and e, and bad2
				// and bad3 are never reached.
				Assert.Equal("a,b,b2,c,d,e,t", Labels(G.Do("wait 0.1", "show")));
			}
		}

		[Fact]
		public void J13_DelayDelayAssetHoldNullClear()
		{
			using (TestGame G = new TestGame(L("x"), "thread A", "delay 500", "label x -999 -999 0 0 0 0 gone", "thread", "threadbegin",
				"delayasset x", L("gone"), "delay 300", L("delayed"), "null", "hold", "text words", "bgm 1 music", "hold", "clear", L("cleared"), "hold").Sound("music", 5).Start())
			{
				// The main script does not pass delayasset x until thread A's 500 ms delay has
				// run. At 0.4 s only x is listed, at 0.6 s gone is, and the 300 ms delay brings
				// delayed at 0.9 s.
				Assert.Equal("x", Labels(G.Do("wait 0.4", "show")));
				Assert.Equal("gone", Labels(G.Do("wait 0.2", "show")));
				Assert.Equal("delayed,gone", Labels(G.Do("wait 0.3", "show")));
				string Screen = G.Do("wait 1", "tap", "wait 0.5", "show");
				Assert.Contains("words", Screen);
				Assert.Contains("audio music", Screen);
				Screen = G.Do("tap", "wait 0.2", "show");
				Assert.Equal("cleared", Labels(Screen));
				Assert.DoesNotContain("words", Screen);
				Assert.DoesNotContain("audio", Screen);
			}
		}

		[Fact]
		public void J14_VariablesCopyInEachScopeAndGlobalsPersist()
		{
			using (TestGame G = new TestGame("variable ls = \"loc\"", "variable $gs = \"glob\"", "variable li = 11", "variable $gi = 22", "localvariable lv = \"lv\"",
				"copyvariable a ls", "copyvariable $b ls", "copyvariable c $gs", "copyvariable $d $gs",
				"copyvariable e li", "copyvariable $f li", "copyvariable g $gi", "copyvariable $h $gi",
				"label v 0 0 255 255 255 255 {{a}}{{$b}}{{c}}{{d}}{{lv}}", "variable idx = \"2\"", "variable slot{{idx}} = \"two\"", "label w{{idx}} 0 0 255 255 255 255 {{slot2}}{{%page}}{{%slotdate3}}", "hold").Start())
			{
				string Screen = G.Do("wait 0.1", "show");
				// In a name being set, $ marks a global, while {{d}} without it still finds the
				// global d. idx builds the names slot2 and w2, and here %page gives 1 and
				// %slotdate3 gives -.
				Assert.Equal("loclocglobgloblv,two1-", Labels(Screen));
				Assert.Contains("text w2 ", Screen);
				Assert.Equal(0, Player.Exceptions);
				// The flag chooses the global store: b and f were set as $b and $f, and c as a
				// local.
				Assert.Equal("loc", ((VariableString)VariableManager.Instance.GetVariable("b", true)).Value);
				Assert.Equal("glob", ((VariableString)VariableManager.Instance.GetVariable("c", false)).Value);
				Assert.Equal(11, ((VariableInt)VariableManager.Instance.GetVariable("f", true)).Value);
				Assert.Equal(new[] { 11, 22, 22 }, new[] { "e", "g", "h" }.Select(VariableManager.Instance.GetIntValue));
				Assert.Contains("Name=\"d\" Value=\"glob\"", File.ReadAllText(Path.Combine(G.Folder, "SaveData", "Config.xml")));

				// A new run on the same folder reads the $ globals back from Config.xml; locals are gone.
				G.Script("start.txt", "label v 0 0 255 255 255 255 {{gs}}/{{d}}/{{ls}}/", "if $gi = 22 currentscript yes _", L("no"), "hold", "bookmark yes", L("yes"), "hold").Start();
				// gs and d come back from Config.xml, ls is empty, and $gi = 22 takes the jump to
				// yes.
				Assert.Equal("glob/glob//,yes", Labels(G.Do("wait 0.1", "show")));
			}
		}

		[Fact]
		public void J14_TriggerVariableJumpsWhenTheVariableIsNextSet()
		{
			using (TestGame G = new TestGame("triggervariable x other.txt hit1", L("s1"), "variable x = 1", L("bad1"), "bookmark back1",
				"variable y = 2", "triggervariable y other.txt hit2", "variable y = 3", L("bad2"), "bookmark back2",
				"triggervariable $g other.txt hit3", "variable $g = 5", L("bad3"), "bookmark back3", "hold")
				.Script("other.txt", "bookmark hit1", L("h1"), "jump start.txt back1", "bookmark hit2", L("h2"), "jump start.txt back2",
					"bookmark hit3", L("h3"), "jump start.txt back3").Start())
			{
				// Each trigger jumps at the next set of its variable, so bad1, bad2 and bad3 are
				// skipped; x and $g are watched before they exist, and y after it does.
				Assert.Equal("h1,h2,h3,s1", Labels(G.Do("wait 0.1", "show")));
				Assert.Equal(3, VariableManager.Instance.GetIntValue("y"));
			}
		}

		[Fact]
		public void ATriggerOnAGlobalThatExistsFires()
		{
			using (TestGame G = new TestGame("variable $g2 = 1", "triggervariable $g2 start.txt fired", "variable $g2 = 2", L("nofire"), "hold", "bookmark fired", L("fired"), "hold").Start())
			{
				Assert.Equal("fired", Labels(G.Do("wait 0.1", "show")));
			}
		}

		[Fact]
		public void J15_ThreadsRunBesideTheMainScript()
		{
			using (TestGame G = new TestGame(L("m0"), "thread A", "delay 300", L("a"), "thread", "thread B", "delay 600", "jump done", "thread", "threadbegin",
				L("m1"), "hold", L("bad"), "hold", "bookmark done", L("jumped"), "hold").Start())
			{
				// threadbegin starts the threads and lets the main script go straight on to m1.
				Assert.Equal("m0,m1", Labels(G.Do("wait 0.1", "show")));
				Assert.Equal("a,m0,m1", Labels(G.Do("wait 0.3", "show")));
				// B's jump at 0.6 s lands on bookmark done, so jumped shows and bad never does.
				Assert.Equal("a,jumped,m0,m1", Labels(G.Do("wait 0.3", "show")));
			}
		}

		[Fact]
		public void AScriptCallInAThreadBlockRunsTheFilesFirstCommand()
		{
			using (TestGame G = new TestGame("thread A", "delay 900", L("a"), "thread", "threadbegin", L("m"), "script sub.txt", L("back"), "hold")
				.Script("sub.txt", "delay 300", L("c")).Start())
			{
				Assert.Equal("m", Labels(G.Do("wait 0.2", "show")));
				// The call runs sub.txt from its first line, so c and the return to back both wait
				// on its 300 ms delay; thread A's 900 ms delay has not ended by 0.5 s.
				Assert.Equal("back,c,m", Labels(G.Do("wait 0.3", "show")));
			}
		}

		[Fact]
		public void ParametersSplitOnSpacesWithQuotesDefaultsAndLineEnds()
		{
			using (TestGame G = new TestGame("variable s = \"a b\"\r", "if s = \"a b\" currentscript Quoted _ currentscript nope\r", L("unquoted"), "bookmark quoted\r",
				"label pos 5 7 255 0 0 255  two  spaces \r", "delay", "script other.txt x", "hold")
				.Script("other.txt", L("top"), "bookmark x", L("x")).Start())
			{
				string Screen = G.Do("wait 0.1", "show");
				// The \r is dropped, the quoted "a b" compares as a whole, Quoted finds bookmark
				// quoted, the caption keeps its outer and inner spaces, the bare delay does not
				// stop the script, and the call to other.txt x lists top as well as x.
				Assert.Equal(" two  spaces ,top,x", Labels(Screen));
				Assert.Contains("text pos \" two  spaces \" size=20 font=Arial pos=(5,-7) size=(1280,40) color=(1,0,0,1)", Screen);
			}
		}

		[Fact]
		public void IfComparesIntsStringsAndGlobals()
		{
			// Each case is read against n = 5, m = 7, s = s2 = "abc", $g = 3 and $gs = "xy"; an
			// unset name compares equal to 0, and unquoted abc does not equal the string abc.
			string[] Cases = { "n = 5", "n = 4", "n != 4", "n < 7", "n < 5", "n > 4", "n > 5", "n <= 5", "n <= 4", "n >= 5", "n >= 6", "n < m", "m > n", "$g = 3", "n > $g",
				"s = \"abc\"", "s != \"abc\"", "s = s2", "s != s2", "s < s2", "s = abc", "$gs = \"xy\"", "unset = 0", "unset = 1", "n < {{m}}" };
			var Lines = new[] { "variable n = 5", "variable m = 7", "variable s = \"abc\"", "variable s2 = \"abc\"", "variable $g = 3", "variable $gs = \"xy\"" }.ToList();
			for (int i = 0; i < Cases.Length; i++)
			{
				// Each case jumps to its yes or no bookmark, sets label c<i> to iT or iF, and
				// joins the next case at next<i>.
				Lines.AddRange(new[] { "if " + Cases[i] + " currentscript yes" + i + " _ currentscript no" + i, "bookmark yes" + i, "label c" + i + " 0 0 255 255 255 255 " + i + "T", "jump next" + i,
					"bookmark no" + i, "label c" + i + " 0 0 255 255 255 255 " + i + "F", "bookmark next" + i });
			}
			Lines.AddRange(new[] { "if n = 4 currentscript yes0 _", L("fell"), "hold" });
			using (TestGame G = new TestGame(Lines.ToArray()).Start())
			{
				string Screen = G.Do("wait 0.1", "show");
				string Got = string.Join(" ", Cases.Select((C, i) => Regex.Match(Screen, "\"" + i + "([TF])\"").Groups[1].Value));
				Assert.Equal("T F T T F T F T F T F T T T T T F T F F F T T F T", Got);
				Assert.Contains("fell", Labels(Screen));
			}
		}

		[Fact]
		public void CallsReturnAfterTheCallingLineAndNotIntoTheCall()
		{
			using (TestGame G = new TestGame("script one.txt", L("after1"), "variable n = 1", "if n = 1 two.txt _ _", L("after2"), "script one.txt")
				.Script("one.txt", "label oneEnd -999 -999 0 0 0 0 x", L("one"), "script two.txt", L("oneEnd"))
				.Script("two.txt", L("two"), "hold").Start())
			{
				Assert.Equal("one,two", Labels(G.Do("wait 0.1", "show")));
				// After the tap, two.txt returns after its call in one.txt for oneEnd, one.txt
				// returns to start.txt for after1, and the if enters two.txt again.
				Assert.Equal("after1,one,oneEnd,two", Labels(G.Do("tap", "wait 0.1", "show")));
				// The if returns for after2, and the last line calls one.txt again, whose first
				// line gives oneEnd the caption x, so oneEnd drops from the list.
				Assert.Equal("after1,after2,one,two", Labels(G.Do("tap", "wait 0.1", "show")));
				// The call on the last line pushed no return, so the game runs out of script here.
				Assert.Equal("after1,after2,one,oneEnd,two", Labels(G.Do("tap", "wait 0.1", "show")));
				Assert.Equal("after1,after2,one,oneEnd,two", Labels(G.Do("tap", "wait 0.1", "show")));
			}
		}

		[Fact]
		public void ThreadHoldWaitsForTheThreadsAndThreadBeginDoesNot()
		{
			string[] Block = { L("m0"), "thread A", "delay 300", L("a"), "thread", L("between"), "thread B", "delay 600", L("b"), "thread", "threadhold", L("m1"),
				"thread C", "delay 200", L("c"), "thread", "threadbegin", L("m2"), "hold" };
			// A blank line after the label spliced in front of the manager leaves it there.
			Block[5] += "\n";
			using (TestGame G = new TestGame(Block).Start())
			{
				Assert.Equal("between,m0", Labels(G.Do("wait 0.1", "show")));
				Assert.Equal("a,between,m0", Labels(G.Do("wait 0.3", "show")));
				// threadhold starts A and B and waits for both, so m1 and m2 come only after B's
				// 600 ms; C's threadbegin lets m2 run ahead of c.
				Assert.Equal("a,b,between,m0,m1,m2", Labels(G.Do("wait 0.3", "show")));
				Assert.Equal("a,b,between,c,m0,m1,m2", Labels(G.Do("wait 0.3", "show")));
			}
			Block[10] = "threadbegin";
			using (TestGame G = new TestGame(Block).Start())
			{
				// With threadbegin in place of threadhold, nothing waits for A and B.
				Assert.Equal("between,m0,m1,m2", Labels(G.Do("wait 0.1", "show")));
			}
		}

		[Fact]
		public void ThreadIfLoopsInsideItsOwnThread()
		{
			using (TestGame G = new TestGame("variable stop = 0", "thread A", "bookmark top", "delay 100", "if stop = 1 currentscript out _ currentscript top", "bookmark out", L("out"), "thread", "threadbegin",
				L("m1"), "hold", "variable stop = 1", "hold").Start())
			{
				Assert.Equal("m1", Labels(G.Do("wait 0.5", "show")));
				// The tap lets the main script set stop to 1, and the thread's next pass, within
				// 100 ms, jumps to out.
				Assert.Equal("m1,out", Labels(G.Do("tap", "wait 0.3", "show")));
			}
		}

		[Fact]
		public void TriggersFireOnEverySetUntilCleared()
		{
			using (TestGame G = new TestGame("variable k = 1", "triggervariable k other.txt hit", "variable k = 2", L("bad2"), "bookmark back2", "variable k = 3", L("bad3"), "bookmark back3",
				"triggervariable k", "variable k = 4", L("end"), "hold")
				.Script("other.txt", "bookmark hit", "if k = 2 currentscript second _ currentscript third", "bookmark second", L("h2"), "jump start.txt back2", "bookmark third", L("h3"), "jump start.txt back3").Start())
			{
				// k = 2 and k = 3 both jump to hit, which picks h2 or h3 by the value and jumps
				// back. The bare triggervariable k clears the trigger, so k = 4 goes on to end.
				Assert.Equal("end,h2,h3", Labels(G.Do("wait 0.1", "show")));
				Assert.Equal(4, VariableManager.Instance.GetIntValue("k"));
			}
		}
	}
}
