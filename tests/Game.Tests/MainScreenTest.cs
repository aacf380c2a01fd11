using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>A player on the main screen, with the game server stand-in.</summary>
	public abstract class MainScreenTest : AppTest
	{
		protected const string Email = "mei@example.com", Password = "secret1";

		/// <summary>A returning player: an account made earlier, logged in by itself from the Start Page, which downloads the bundles.</summary>
		protected void ReturningPlayer(string serverData = null)
		{
			StartServer(serverData);
			using (var http = new HttpClient())
			{
				string body = "{\"email\":\"" + Email + "\",\"password\":\"" + Password + "\",\"password_confirmation\":\"" + Password + "\",\"first_name\":\"Mei\",\"last_name\":\"Chan\",\"job\":\"2,師奶\",\"doy\":2000,\"dom\":7,\"dod\":1}";
				http.PostAsync(ServerAddress + "/api/auth/signup", new StringContent(body, System.Text.Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
			}
			PlayerPrefs.SetString("UserInfo.firstName", "Mei");
			PlayerPrefs.SetString("login_email", Email);
			PlayerPrefs.SetString("login_password", Password);
			Load("Start Page");
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			Engine.Step();
		}

		protected static T Get<T>() where T : Object => Object.FindObjectOfType<T>();

		/// <summary>The data files already up to date, so no download is offered.</summary>
		protected void UpToDate()
		{
			Directory.CreateDirectory(Path.Combine(DataDir, "Info"));
			File.Copy(Path.Combine(Resources.FindUp(Path.Combine("src", "Data")), "Info", "version.info"), Path.Combine(DataDir, "Info", "version.info"));
		}

		protected static float Param(SimpleModel model, string name) =>
			((Dictionary<string, float>)typeof(SimpleModel).GetField("parameters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model))[name];

		protected string PlayerData()
		{
			using var http = new HttpClient();
			http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", PlayerPrefs.GetString("access_token"));
			return http.GetStringAsync(ServerAddress + "/api/playerdata").Result;
		}

		/// <summary>Lets the welcome talk end by itself, then waits past the second in which a closed talk blocks a new one (real time).</summary>
		protected void AfterWelcome()
		{
			Assert.True(Engine.RunUntil(() => Get<DialogueManager>().currentDialogue == "OW_P1_OPEN_GAME", 3f));
			Assert.True(Engine.RunUntil(() => !Get<DialogueManager>().dialogueContainer.activeSelf, 10f));
			Thread.Sleep(1100);
		}
	}
}
