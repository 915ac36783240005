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

		// A blank PNG of the given size under Resources/.
		public TestGame Image(string Name, int Width, int Height)
		{
			using (MemoryStream S = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(new byte[Width * Height * 3], Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlue, S);
				File.WriteAllBytes(Path.Combine(Folder, "Resources", Name + ".png"), S.ToArray());
			}
			return this;
		}

		// A silent 8 kHz mono WAV of the given length under Resources/.
		public TestGame Sound(string Name, float Seconds)
		{
			int Bytes = (int)(Seconds * 8000) * 2;
			using (BinaryWriter W = new BinaryWriter(File.Create(Path.Combine(Folder, "Resources", Name + ".wav"))))
			{
				W.Write(Encoding.ASCII.GetBytes("RIFF"));
				W.Write(36 + Bytes);
				W.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				W.Write(16);
				W.Write((short)1);
				W.Write((short)1);
				W.Write(8000);
				W.Write(16000);
				W.Write((short)2);
				W.Write((short)16);
				W.Write(Encoding.ASCII.GetBytes("data"));
				W.Write(Bytes);
				W.Write(new byte[Bytes]);
			}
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
