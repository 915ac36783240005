/*
 * Drives a TestGame through bgm, sfx and voice commands and checks the audio lines that show
 * prints, each with a name, clip, volume and loop flag. Sounds keeps those lines, and Volume reads
 * one sound's volume from them. Clips are registered with Sound before Start, and each assertion
 * depends on the play time added up over the earlier Do calls.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	public class AudioTests
	{
		/// <summary>
		/// TrimEnd keeps whole-array comparisons exact when the screen has CRLF line ends.
		/// </summary>
		static string[] Sounds(string Screen)
		{
			return Screen.Split('\n').Where(L => L.StartsWith("audio ")).Select(L => L.TrimEnd('\r')).ToArray();
		}

		static float Volume(string Screen, string Name)
		{
			// Escaping makes the dot in music.wav match literally, and the space after the name
			// stops a longer name with the same prefix from matching.
			Match M = Regex.Match(Screen, "audio " + Regex.Escape(Name) + " clip=\\S+ volume=([0-9.]+)");
			Assert.True(M.Success, Name + " is not playing");
			return float.Parse(M.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
		}

		[Fact]
		public void MusicSoundsAndVoicePlayAtTheOptionVolumesUntilClear()
		{
			using (TestGame G = new TestGame("bgm repeat music.wav", "sfx rain rain.wav repeat", "voice v1 hello.wav", "delay 500", "clear", "hold"))
			{
				G.Sound("music", 1).Sound("rain", 0.3f).Sound("hello", 2).Start();
				// Lines come in start order: the music is named by its file, the effect by its sfx
				// name and the voice by its id.
				Assert.Equal(new[] { "audio music.wav clip=music volume=0.235 loop=True", "audio rain clip=rain volume=0.5 loop=True", "audio v1 clip=hello volume=0.87 loop=False" }, Sounds(G.Do("wait 0.2", "show")));
				Assert.Empty(Sounds(G.Do("wait 0.5", "show")));
			}
		}

		[Fact]
		public void SoundsPlayTheirLoopCountPlusOneAndMusicOnce()
		{
			using (TestGame G = new TestGame("sfx door door.wav 2", "sfx once door.wav", "sfx rain rain.wav repeat", "bgm 2 music.wav", "hold"))
			{
				G.Sound("door", 0.5f).Sound("rain", 0.3f).Sound("music", 0.5f).Start();
				// At 0.7 s the unlooped effect once and the bgm have ended while door is still
				// looping; at 1.4 s door still plays, and by 1.6 s only rain is left.
				string Screen = G.Do("wait 0.7", "show");
				Assert.Contains("audio door clip=door", Screen);
				Assert.DoesNotContain("audio once", Screen);
				Assert.DoesNotContain("audio music.wav", Screen);
				Screen = G.Do("wait 0.7", "show");
				Assert.Contains("audio door clip=door", Screen);
				Assert.Equal(new[] { "audio rain clip=rain volume=0.5 loop=True" }, Sounds(G.Do("wait 0.2", "show")));
			}
		}

		[Fact]
		public void ANameReplacesOrRemovesItsSoundAndOneTrackAndVoicePlay()
		{
			using (TestGame G = new TestGame("sfx rain rain.wav repeat", "sfx door door.wav repeat", "bgm repeat music.wav", "voice v1 hello.wav", "delay 200",
				"sfx rain door.wav repeat", "bgm music.mp3", "voice v2 hello.wav", "sfx door", "delay 200", "voice", "delay 200", "voice v3 hello.wav", "delay 200", "sfx", "hold"))
			{
				G.Sound("rain", 0.3f).Sound("door", 0.5f).Sound("music", 1).Sound("hello", 2).Start();
				Assert.Equal(4, Sounds(G.Do("wait 0.1", "show")).Length);
				// At 0.3 s rain plays door.wav, the new bgm has replaced the old track, v2 has
				// replaced v1, and the bare sfx door has removed door.
				Assert.Equal(new[] { "audio rain clip=door volume=0.5 loop=True", "audio music.mp3 clip=music volume=0.235 loop=False", "audio v2 clip=hello volume=0.87 loop=False" }, Sounds(G.Do("wait 0.2", "show")));
				Assert.Equal(2, Sounds(G.Do("wait 0.2", "show")).Length);
				Assert.Contains("audio v3 clip=hello", G.Do("wait 0.2", "show"));
				// A bare sfx has no name to remove and takes the current voice instead.
				string Screen = G.Do("wait 0.2", "show");
				Assert.Contains("audio rain", Screen);
				Assert.DoesNotContain("audio v3", Screen);
			}
		}

		[Fact]
		public void VolumeChangesReachWhatPlaysAndFadesEndAtTheOptionVolume()
		{
			using (TestGame G = new TestGame("trackbar 10 10 200 20 BGMVolume bar.png", "bgm repeat music.wav", "sfx rain rain.wav repeat", "delay 500",
				"fadein bgm 500", "fadein rain 500", "delay 500", "fadeout rain 500", "fadeout bgm 500", "hold"))
			{
				G.Sound("music", 1).Sound("rain", 0.3f).Image("bar", 200, 20).Start();
				// The slide sets the BGMVolume option to 0.6, and SFXVolume is set directly; both
				// changes reach sounds that are already playing.
				G.Do("wait 0.2", "slide Trackbar 0.6");
				GameOptionsManager.Instance.SFXVolume = 0.3f;
				string Screen = G.Do("show");
				Assert.Equal(0.6f, Volume(Screen, "music.wav"), 3);
				Assert.Equal(0.3f, Volume(Screen, "rain"), 3);
				float Rising = Volume(G.Do("wait 0.5", "show"), "music.wav");
				Assert.InRange(Rising, 0.05f, 0.55f);
				Screen = G.Do("wait 0.6", "show");
				// Fades run one after another: the music has finished its fade at 0.6 while the
				// rain is still rising.
				Assert.Equal(0.6f, Volume(Screen, "music.wav"), 3);
				Assert.InRange(Volume(Screen, "rain"), 0.01f, 0.29f);
				Assert.Equal(0.3f, Volume(G.Do("wait 0.4", "show"), "rain"), 3);
				Screen = G.Do("wait 1", "show");
				// By 2.7 s rain has faded out and is gone, and the music's fade-out has begun.
				Assert.DoesNotContain("audio rain", Screen);
				Assert.True(Volume(Screen, "music.wav") < 0.6f);
				Assert.Empty(Sounds(G.Do("wait 0.5", "show")));
			}
		}

		[Fact]
		public void AutoModeTextWaitsForTheVoice()
		{
			using (TestGame G = new TestGame("gamestatus automode", "voice v1 long.wav", "text Hi.", "text Next line.", "hold"))
			{
				G.Sound("long", 3).Start();
				// At 2.6 s the first line is still waiting on the voice started before it; by 3.2
				// s both are gone.
				string Screen = G.Do("wait 2.6", "show");
				Assert.Contains("Hi.", Screen);
				Assert.Contains("audio v1 clip=long", Screen);
				Screen = G.Do("wait 0.6", "show");
				Assert.DoesNotContain("Hi.", Screen);
				Assert.Empty(Sounds(Screen));
			}
		}

		[Fact]
		public void HoverAndClickPlayTheButtonsSounds()
		{
			using (TestGame G = new TestGame("button go 100 100 100 40 jump start.txt next btn.png btn.png btn.png over.wav press.wav",
				"button quiet 100 200 100 40 none btn.png btn.png btn.png", "buttonhold", "bookmark next", "hold"))
			{
				G.Image("btn", 100, 40).Sound("over", 0.2f).Sound("press", 1).Start();
				// quiet names no sounds, so hovering over it and clicking it play nothing.
				Assert.Empty(Sounds(G.Do("wait 0.2", "hover quiet", "click quiet", "show")));
				Assert.Equal(new[] { "audio go clip=over volume=1 loop=False" }, Sounds(G.Do("hover go", "show")));
				Assert.Equal(new[] { "audio go clip=press volume=1 loop=False" }, Sounds(G.Do("wait 0.3", "click go", "show")));
			}
		}
	}
}
