// The host's part: what Unity does for a player. Loads the first scene, then reads commands, one a line.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = args.Length > 0 ? args[0]
				: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".volleyball");
			Directory.CreateDirectory(data);
			Scenes.Start(data);
			Console.WriteLine("Scene " + Application.loadedLevelName + ". Commands: click, press, drag, release, swipe, slide, key escape, wait, show, net on|off, quit.");
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit")
					break;
				Commands.Run(line, Console.Out);
			}
			EngineHost.Quit();
			return 0;
		}
	}
}
