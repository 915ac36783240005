using System;
using System.Globalization;

namespace Host
{
	/// <summary>
	/// dotnet run --project host -- GAMEFOLDER [--scene Splash|Menu|Game] [--data DIR]
	/// Reads one host command a line from standard input until its end or until the game quits.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] Args)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			string Folder = null;
			string Scene = "Splash";
			string Data = null;
			for (int i = 0; i < Args.Length; i++)
			{
				if (Args[i] == "--scene" && i + 1 < Args.Length)
				{
					Scene = Args[++i];
				}
				else if (Args[i] == "--data" && i + 1 < Args.Length)
				{
					Data = Args[++i];
				}
				else
				{
					Folder = Args[i];
				}
			}
			if (Folder == null)
			{
				Console.Error.WriteLine("usage: host GAMEFOLDER [--scene Splash|Menu|Game] [--data DIR]");
				return 2;
			}
			Session Run = new Session(Folder, Scene, Data, Console.Out);
			string Line;
			while (!Run.Ended && (Line = Console.ReadLine()) != null)
			{
				Run.Run(Line);
			}
			return 0;
		}
	}
}
