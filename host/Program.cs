// The example host: does what the Unity scenes do, in code. It loads the scene named on its command line,
// runs frames, and takes one typed command a line from standard input (see Commands).
using System;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Builders.RegisterAll();
			string scene = args.Length > 0 ? args[0] : "Start Page";
			if (!Engine.HasScene(scene)) { Console.Error.WriteLine("No such scene: " + scene); return 1; }
			Engine.LoadScene(scene);
			Engine.Step();
			var commands = new Commands(Console.Out);
			Console.Out.WriteLine("[scene] " + Engine.ActiveScene);
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				if (!commands.Execute(line)) break;
				Console.Out.WriteLine("[scene] " + Engine.ActiveScene);
			}
			return 0;
		}
	}
}
