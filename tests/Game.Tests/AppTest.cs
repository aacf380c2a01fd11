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

		protected static string Shown(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

		/// <summary>Starts the game server stand-in on a free loopback port and points the app at it.</summary>
		protected string StartServer(string dataDir = null)
		{
			server = GameServer.Server.Start("http://127.0.0.1:0", dataDir);
			ServerAddress = GameServer.Server.Address(server);
			Environment.SetEnvironmentVariable("GAME_SERVER", ServerAddress);
			return ServerAddress;
		}

		protected string ServerAddress;
		Microsoft.AspNetCore.Builder.WebApplication server;

		/// <summary>The app starting again on the same phone: objects gone, the data folder kept.</summary>
		protected void Restart(string scene = "Start Page")
		{
			Engine.Reset();
			PlayerPrefs.Reload();
			Load(scene);
		}

		public virtual void Dispose()
		{
			server?.StopAsync().Wait();
			Engine.Reset();
			Environment.SetEnvironmentVariable("GAME_SERVER", null);
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}
	}
}
