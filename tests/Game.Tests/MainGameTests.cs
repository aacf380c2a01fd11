using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Main Game jobs against the game server stand-in.</summary>
	public class MainGameTests : AppTest
	{
		const string Email = "mei@example.com", Password = "secret1";

		/// <summary>A returning player: an account made earlier, logged in by itself from the Start Page, which downloads the bundles.</summary>
		void ReturningPlayer()
		{
			StartServer();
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

		static T Get<T>() where T : Object => Object.FindObjectOfType<T>();

		/// <summary>The data files already up to date, so no download is offered.</summary>
		void UpToDate()
		{
			Directory.CreateDirectory(Path.Combine(DataDir, "Info"));
			File.Copy(Path.Combine(Resources.FindUp(Path.Combine("src", "Data")), "Info", "version.info"), Path.Combine(DataDir, "Info", "version.info"));
		}

		static float Param(SimpleModel model, string name) =>
			((Dictionary<string, float>)typeof(SimpleModel).GetField("parameters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model))[name];

		[Fact]
		public void J07_the_main_screen_shows_the_server_player_the_saved_outfit_and_the_right_talk()
		{
			UpToDate();
			Directory.CreateDirectory(Path.Combine(DataDir, "UserData"));
			File.WriteAllText(Path.Combine(DataDir, "UserData", "ChararterWear.db"), "{\"typeId\":1,\"itemId\":102}\n{\"typeId\":2,\"itemId\":202}\n");
			ReturningPlayer();
			Engine.Run(2f);
			var game = Get<OWMainGame.GameUiController>();
			Assert.Equal(1.2f, Param(game.mainCharacter, "PARAM_PARTS_CLOTHES"));
			Assert.Equal(1.2f, Param(game.mainCharacter, "PARAM_PARTS_HAIR"));
			Assert.Equal("100", Shown("Point Ui Controller/soulPointText"));
			Assert.Equal("10", Shown("Point Ui Controller/guardianPointText"));
			Assert.Equal(System.DateTime.Now.ToString("HH"), Shown("Game Ui Controller/nowTimeText").Substring(0, 2));
			Assert.False(Get<NightModeController>().nightMode);
			Assert.Equal("OW_P1_OPEN_GAME", Get<DialogueManager>().currentDialogue);
			Assert.Contains(Shown("Dialogue Manager/Dialogue Container/NPC Container/NPC Text"), new[] { "主人，歡迎回來。", "今天也要加油喔。" });

			PlayerPrefs.SetInt("NightMode", 1);
			Restart();
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			Engine.Run(2f);
			Assert.True(Get<NightModeController>().nightMode);
			Assert.False(Get<DialogueManager>().dialogueContainer.activeSelf);

			PlayerPrefs.SetInt("NightMode", 0);
			PlayerPrefs.SetString("create_email", Email);
			Restart();
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			Engine.Run(6f);
			Assert.Equal("OW_P1_Chapter_1", Get<DialogueManager>().currentDialogue);
			Assert.Equal(0f, Param(Get<OWMainGame.GameUiController>().mainCharacter, "PARAM_EYE_L_OPEN") - 1f);
		}
	}
}
