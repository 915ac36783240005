using System;
using System.Globalization;

namespace Host
{
	/// <summary>
	/// dotnet run --project host -- GAMEFOLDER [--scene Splash|Menu|Game] [--data DIR] [--screen WxH]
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
				else if (Args[i] == "--screen" && i + 1 < Args.Length)
				{
					string[] Size = Args[++i].Split('x');
					UnityEngine.Screen.width = int.Parse(Size[0]);
					UnityEngine.Screen.height = int.Parse(Size[1]);
				}
				else
				{
					Folder = Args[i];
				}
			}
			if (Folder == null)
			{
				Console.Error.WriteLine("usage: host GAMEFOLDER [--scene Splash|Menu|Game] [--data DIR] [--screen WxH]");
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
