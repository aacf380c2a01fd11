/*
 * Covers the Setting Scene and the Main Test scene. The tests save settings and profile, switch
 * language, redeem exchange codes, reset to a chapter, open help and about pages, log out, and
 * press the Main Test scene's buttons. OpenSettings starts the server, has an existing account log
 * in by itself and switches to Setting Scene. Results are read from three places: the server's
 * player data through Player, the config.sys file and PlayerPrefs.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using I2.Loc;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Setting Scene and Main Test jobs, after a login against the game server stand-in.</summary>
	public class SettingTests : AppTest
	{
		/// <summary>An account made earlier; the app logs in by itself at the start (downloading the bundles), then the settings are opened.</summary>
		void OpenSettings()
		{
			// The account is made before the app starts, so LogInByItself finds a stored login and
			// reaches the main screen before the scene switch.
			StartServer();
			ExistingAccount();
			LogInByItself();
			Type("scene Setting Scene", "wait 1");
		}

		/// <summary>
		/// Each call fetches and parses the server's player data afresh, so it reflects the latest
		/// patch.
		/// </summary>
		JsonObject Player() => JsonNode.Parse(PlayerData()).AsObject();

		[Fact]
		public void J32_settings_are_kept_the_profile_patched_and_back_asks_before_dropping_changes()
		{
			OpenSettings();
			// The first name is set empty while the other fields change. The year picker's 95
			// becomes 1995, AddMonth and SubDay give month 8 and day 31, job index 3 is stored
			// with its label, BGM turns off and auto play turns on.
			Type("set MainSettingController firstNameInputField ", "set MainSettingController lastNameInputField Lin",
				"call SmartPickerController OnClick 95", "call MainSettingController AddMonth", "call MainSettingController SubDay",
				"set MainSettingController jobsDropDown 3", "call OnOffButtonController@BgmOnOff OnClick", "call OnOffButtonController@AutoPlayOnOff OnClick",
				"set MainSettingController playSecondSilder 5", "set MainSettingController mcVolumeSlider 0.2");
			// The emptied first name field shows "Mei" again, so an empty first name is not taken.
			Assert.Equal("Mei", Find("Main Setting Board/First Name").GetComponent<UnityEngine.UI.InputField>().text);

			// Back with unsaved changes opens the save prompt and stays in the scene.
			Type("call SettingController OnClickBackButton", "wait 1");
			Assert.NotNull(Find("Ask Save Panel"));
			Assert.Equal("Setting Scene", Engine.ActiveScene);

			Type("call MainSettingController OnClickSaveButton", "wait 1");
			// config.sys is JSON that JsonUtility reads into ConfigInfo; the two switches are also
			// mirrored as 0/1 ints in PlayerPrefs.
			var config = JsonUtility.FromJson<ConfigInfo>(File.ReadAllText(Path.Combine(DataDir, "UserData", "config.sys")));
			Assert.False(config.isBgm);
			Assert.True(config.isAutoPlay);
			Assert.Equal(5f, config.playSeconds);
			Assert.Equal(0.2f, config.mcVolume);
			Assert.Equal(1, PlayerPrefs.GetInt("config.isAutoPlay"));
			Assert.Equal(0, PlayerPrefs.GetInt("config.isBgm"));
			JsonObject player = Player();
			Assert.Equal("Lin", (string)player["last_name"]);
			// The job is stored as its index and label joined by a comma.
			Assert.Equal("3,師奶", (string)player["job"]);
			Assert.Equal("{\"year\":1995,\"month\":8,\"day\":31}", player["dob"].ToJsonString());

			// Once saved, back leaves for the main screen without asking.
			Type("call SettingController OnClickBackButton", "wait 1");
			Assert.Equal("Main Game", Engine.ActiveScene);
		}

		[Fact]
		public void J33_the_language_is_kept_and_the_terms_follow_it()
		{
			OpenSettings();
			// Each switch changes the translation of WEEK_DAY_0 at once.
			Type("call LanguageController OnClickChange English");
			Assert.Equal("Sunday", LocalizationManager.GetTranslation("WEEK_DAY_0"));
			Type("call LanguageController OnClickChange Chinese");
			Assert.Equal("星期日", LocalizationManager.GetTranslation("WEEK_DAY_0"));

			// The next start's main screen, before the settings are opened again; the plug-in starts afresh with the app.
			Type("call LanguageController OnClickChange English");
			// Every non-public, non-constant static field of LocalizationManager is set to null,
			// or to the default for value types. Its cached state is then gone before Restart, and
			// the main screen must read the kept choice.
			foreach (var field in typeof(LocalizationManager).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
				if (!field.IsLiteral) field.SetValue(null, null);
			Restart();
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			Engine.Run(1f);
			// DayOfWeek.ToString gives the English day name, which the label shows only if English
			// was kept.
			Assert.Equal(System.DateTime.Now.DayOfWeek.ToString(), Shown("Game Ui Controller/nowWeekDaytext"));
		}

		[Fact]
		public void J34_a_good_code_rewards_once_with_its_wear_item_and_a_used_or_unknown_one_asks_again()
		{
			OpenSettings();
			// OMAMORI100 pays 100 soul and has no wear item, so the item name is absent. YUKATA
			// pays 50 good feel and names its wear item.
			Type("set ExchangeController inputField OMAMORI100", "call ExchangeController OnClickExchange", "wait 2");
			Assert.Equal("X 100", Shown("Reward Image/soultext"));
			Assert.Null(Find("Reward Image/wearItemName"));
			Type("set ExchangeController inputField YUKATA", "call ExchangeController OnClickExchange", "wait 2");
			Assert.Equal("X 50", Shown("Reward Image/goodText"));
			Assert.Equal("浴衣", Shown("Reward Image/wearItemName"));
			// Good feel fades by the second once the main screen has started it.
			int goodFeel = CurrencyInfoController.Instance.currencyInfo.goodFeelingPoint;
			// The balance is read at once, and it lies between 40 and 50 because it has begun to
			// fade from the 50 just paid.
			Assert.InRange(goodFeel, 40, 50);
			// The code's wear item, id 103, is added to the server inventory.
			Assert.Contains(103, Player()["inventory"].AsArray().GetValues<int>());

			// The field still holds YUKATA, so the same code is sent again and refused as used;
			// good feel does not rise.
			Type("call ExchangeController OnClickExchange", "wait 2");
			Assert.Equal("此序號已被使用, 請輸入其他序號", Shown("Net Msg Image/Text"));
			Assert.True(CurrencyInfoController.Instance.currencyInfo.goodFeelingPoint <= goodFeel);
			Type("call NetController OnClickYesButton", "wait 1");
			// Dismissing the message brings the exchange image back to full scale, ready for
			// another code.
			Assert.Equal(Vector3.one, Find("Exchange Image").transform.localScale);

			Type("set ExchangeController inputField NOSUCHCODE", "call ExchangeController OnClickExchange", "wait 2");
			Assert.Equal("此序號不存在, 請輸入其他序號", Shown("Net Msg Image/Text"));

			// With the session ended elsewhere, the bare error leaves the balances as they are.
			Server("GET", "/api/auth/logout");
			// After the logout, the exchange gets the network error, and soul stays at 200: the
			// starting 100 plus OMAMORI100's 100.
			Type("call NetController OnClickYesButton", "set ExchangeController inputField OMAMORI100", "call ExchangeController OnClickExchange", "wait 2");
			Assert.Equal("網絡發生異常, 請重試", Shown("Net Msg Image/Text"));
			Assert.Equal(200, CurrencyInfoController.Instance.currencyInfo.soulPoint);
		}

		[Fact]
		public void J35_a_reset_costs_talisman_and_main_game_starts_from_that_chapter_while_too_few_are_refused()
		{
			OpenSettings();
			// Chapter 6 costs more talisman than the account holds, so the shortage image appears
			// and Story Progress stays 1.
			Type("call ResetController SetResetChapter 6", "call ResetController SetResetChapterMsg 2", "call AlertPageController PopUp Reset Panel", "call ResetController OnClickResetButton", "wait 1");
			Assert.NotNull(Find("Not Enough Image"));
			Assert.Equal(1, PlayerPrefs.GetInt("Story Progress"));

			Type("call ResetController SetResetChapter 3", "call ResetController SetResetChapterMsg 1");
			// For chapter 3 with message 1, the title shows a price of 10.
			Assert.Equal("X 10 從第二章開始?", ((ResetController)Engine.FindComponent("ResetController")).titleText.text);
			// The reset is confirmed: PlayerPrefs and the server's story_stage both become 3, and
			// the 10 talisman spent leave 0.
			Type("call AlertPageController PopUp Reset Panel", "call ResetController OnClickResetButton", "wait 2");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.Equal(3, PlayerPrefs.GetInt("Story Progress"));
			JsonObject player = Player();
			Assert.Equal(3, (int)player["story_stage"]);
			Assert.Equal(0, (int)player["talisman"]);
		}

		[Fact]
		public void J36_help_pages_open_in_the_panel_and_back_closes_them_about_and_e_mail()
		{
			OpenSettings();
			// Tutorial button 3 puts a Gacha help panel into the scroll panel and hides the
			// working area; back closes the panel but stays in the scene.
			Type("call TutorialController OnClickTutorialButton 3");
			Assert.Equal("Help Panel Gacha(Clone)", Find("Tutor Scroll Panel").transform.GetChild(0).name);
			Assert.Null(Find("Working Area"));
			Type("call SettingController OnClickBackButton", "wait 1");
			Assert.Null(Find("Tutor Scroll Panel"));
			Assert.NotNull(Find("Working Area"));
			Assert.Equal("Setting Scene", Engine.ActiveScene);
			// Button 23 opens the terms of service panel instead of a scrolling help page.
			Type("call TutorialController OnClickTutorialButton 23");
			Assert.NotNull(Find("Setting Terms of Service Panel(Clone)"));

			// About button 2 shows the support page; SendEmail opens a mailto URL whose subject is
			// percent-encoded, and only its start is compared.
			Type("call AboutController OnClickAboutButton 2", "wait 1");
			Assert.Equal("客服", Shown("About Image/Title"));
			Type("call EmailSender SendEmail");
			Assert.StartsWith("mailto:support@mail.example?subject=%e8%ab%8b%e5%95%8f", Application.OpenedURL);
		}

		[Fact]
		public void J37_log_out_clears_the_user_and_the_next_start_asks_for_a_login()
		{
			OpenSettings();
			// The token is kept so that the server can be asked with it after logging out; it
			// refuses, and Server throws HttpRequestException.
			string token = PlayerPrefs.GetString("access_token");
			Type("call MainSettingController Logout", "wait 2");
			Assert.Equal("成功登出", Shown("Net Msg Image/Text"));
			Assert.Throws<HttpRequestException>(() => Server("GET", "/api/playerdata", token: token));
			// Log out deletes every UserData file except config.sys and removes login_email.
			Assert.Equal(new[] { "config.sys" }, Directory.GetFiles(Path.Combine(DataDir, "UserData")).Select(Path.GetFileName));
			Assert.False(PlayerPrefs.HasKey("login_email"));
			Type("call NetController OnClickYesButton", "wait 3", "call StartGame OnClickStartButton");
			Assert.Equal("Start Page", Engine.ActiveScene);
			Assert.NotNull(Find("Login Page"));

			PlayerPrefs.SetString("UserInfo.firstName", "Mei");
			// InitGame clears the stored first name as well.
			Type("call StartGame InitGame");
			Assert.False(PlayerPrefs.HasKey("UserInfo.firstName"));
		}

		[Fact]
		public void Log_out_forgets_the_old_users_to_dos_and_wake_up_so_the_next_save_does_not_write_them_back()
		{
			OpenSettings();
			// A to-do and a wake-up hour are set in memory before logging out. The SaveAll calls
			// afterwards must write an empty list and the hour back at 12.
			GameObject.FindObjectOfType<ToDoDataController>().AddNewToDoInfo(new ToDoInfo { ticks = 1, content = "dentist" });
			WakeUpDataController.Instance.wakeUpInfo.wakeUpHour = 6;
			Type("call MainSettingController Logout", "wait 2", "call ToDoDataController SaveAll", "call WakeUpDataController SaveAll");
			Assert.Equal("", File.ReadAllText(Path.Combine(DataDir, "UserData", "toDoList.db")));
			Assert.Contains("\"wakeUpHour\":12", File.ReadAllText(Path.Combine(DataDir, "UserData", "WakeUp.db")));
		}

		[Fact]
		public void J39_main_test_opens_each_scene_and_resets_the_story()
		{
			// ResetStory deletes the Story Progress key rather than setting it to a value.
			PlayerPrefs.SetInt("Story Progress", 5);
			Load("Main Test");
			Type("call MainTestController ResetStory");
			Assert.False(PlayerPrefs.HasKey("Story Progress"));
			foreach (var (button, scene) in new[] { ("OnClickCalanderButton", "Calendar"), ("OnClickMemoButton", "Memo001"), ("OnClickTestAndroid", "SimpleAndroidNotifications/DemoScene"),
				("OnClickAlarm", "Alarms"), ("OnClickLive2D", "Main Game"), ("GotoCamera", "Camera Scene"), ("OnClickBackToMain", "Main Test") })
			{
				// Each button is pressed from a freshly loaded Main Test, and each must change to
				// its own scene within half a second.
				Type("scene Main Test", "call MainTestController " + button, "wait 0.5");
				Assert.Equal(scene, Engine.ActiveScene);
			}
		}
	}
}
