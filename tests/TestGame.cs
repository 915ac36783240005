using System;
using System.IO;
using System.Text;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// A game folder made for one test, run through the host's own Session as the start command
	/// would run it.
	/// </summary>
	public sealed class TestGame : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		public readonly StringWriter Output = new StringWriter();
		public Session Run;

		public TestGame(params string[] StartLines)
		{
			Directory.CreateDirectory(Path.Combine(Folder, "scripts"));
			Directory.CreateDirectory(Path.Combine(Folder, "Resources"));
			Script("start.txt", StartLines);
		}

		public TestGame Script(string Name, params string[] Lines)
		{
			File.WriteAllText(Path.Combine(Folder, "scripts", Name), string.Join("\n", Lines));
			return this;
		}

		public TestGame Start(string Scene = "Game")
		{
			Run = new Session(Folder, Scene, null, Output);
			return this;
		}

		// Runs host commands, one a line, and returns what they printed.
		public string Do(params string[] Commands)
		{
			StringBuilder Before = Output.GetStringBuilder();
			int From = Before.Length;
			foreach (string C in Commands)
			{
				Run.Run(C);
			}
			return Output.ToString().Substring(From);
		}

		public void Dispose()
		{
			Directory.Delete(Folder, true);
		}
	}
}
