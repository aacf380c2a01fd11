using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A fresh start of the app for each test: an empty data folder, no objects, the host's builders.</summary>
	public abstract class AppTest : IDisposable
	{
		protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		protected readonly StringWriter Output = new StringWriter();
		protected readonly Commands Commands;

		protected AppTest()
		{
			Environment.SetEnvironmentVariable("UNITY_DATA_DIR", DataDir);
			Environment.SetEnvironmentVariable("GAME_SERVER", null);
			Engine.Reset();
			PlayerPrefs.Reload();
			Builders.RegisterAll();
			Commands = new Commands(Output);
		}

		protected void Load(string scene)
		{
			Engine.LoadScene(scene);
			Engine.Step();
		}

		/// <summary>Runs typed host commands, one a line.</summary>
		protected void Type(params string[] lines)
		{
			foreach (string line in lines) Commands.Execute(line);
		}

		protected static GameObject Find(string name) => GameObject.Find(name);

		public virtual void Dispose()
		{
			Engine.Reset();
			Environment.SetEnvironmentVariable("GAME_SERVER", null);
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}
	}
}
