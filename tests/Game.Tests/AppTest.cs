using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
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

		/// <summary>A copy of src/Data for a server that a test changes; its folder.</summary>
		protected string ServerData()
		{
			string data = Path.Combine(DataDir, "server"), source = Resources.FindUp(Path.Combine("src", "Data"));
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(data, Path.GetRelativePath(source, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			return data;
		}

		protected const string Email = "mei@example.com", Password = "secret1";

		/// <summary>An account made earlier, on another phone, with its profile filled in, and this phone holding its login; its access token.</summary>
		protected string ExistingAccount()
		{
			string reply = Server("POST", "/api/auth/signup", "{\"email\":\"" + Email + "\",\"password\":\"" + Password + "\",\"password_confirmation\":\"" + Password + "\",\"first_name\":\"Mei\",\"last_name\":\"Chan\",\"job\":\"2,師奶\",\"doy\":2000,\"dom\":7,\"dod\":1}");
			PlayerPrefs.SetString("UserInfo.firstName", "Mei");
			PlayerPrefs.SetString("login_email", Email);
			PlayerPrefs.SetString("access_token", JsonNode.Parse(reply)["access_token"].ToString());
			return PlayerPrefs.GetString("access_token");
		}

		/// <summary>The app started with that login: it downloads the bundles and goes on to the main screen by itself.</summary>
		protected void LogInByItself()
		{
			Load("Start Page");
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
		}

		/// <summary>A parameter the model was last given (the character's outfit and face), read as the renderer would.</summary>
		protected static float Param(SimpleModel model, string name) =>
			((Dictionary<string, float>)typeof(SimpleModel).GetField("parameters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model))[name];

		/// <summary>A call to the server as another phone of the same player makes it, with that token, else the app's; the reply, which must succeed.</summary>
		protected string Server(string method, string path, string body = null, string token = null)
		{
			using var http = new HttpClient();
			http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token ?? PlayerPrefs.GetString("access_token"));
			var request = new HttpRequestMessage(new HttpMethod(method), ServerAddress + path);
			if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
			return http.Send(request).EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
		}

		/// <summary>The player as the server holds it, asked with the app's token.</summary>
		protected string PlayerData() => Server("GET", "/api/playerdata");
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
