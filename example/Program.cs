using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game on a data folder (first argument, default ~/.babybubblebird) and reads commands
/// from standard input: wait SECONDS, click NAME, pause, resume, quit.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string folder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".babybubblebird");
		Launcher.Launch(folder);
		Host.RealTime = true;
		Console.WriteLine("Data folder: " + folder);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2);
			switch (words[0])
			{
				case "wait":
					Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "click":
					// The +1 button is the device's own, drawn over the game: PlusOne presses it.
					bool clicked = words[1] == "PlusOne" ? AN_PlusButton.Click() : Host.Click(words[1]);
					Console.WriteLine(clicked ? "> clicked " + words[1] : "> no active button named " + words[1]);
					Host.Frame();
					break;
				case "pause":
					Host.Pause();
					break;
				case "resume":
					Host.Resume();
					Host.Frame();
					break;
				case "quit":
					Host.Quit();
					return;
				case "":
					break;
				default:
					Console.WriteLine("> commands: wait SECONDS, click NAME, pause, resume, quit");
					break;
			}
		}
		Host.Quit();
	}
}
