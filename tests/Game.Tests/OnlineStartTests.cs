/*
 * Runs the Start Page flows against a game server started per test: the login page, maintenance,
 * sign-up and profile registration, login errors and stored logins, asset bundle downloads, and
 * the alternate login page. SignUp fills the app's own sign-up panel with scripted commands and
 * leaves the register page open. Where a test needs an empty device after Restart, it calls
 * PlayerPrefs.DeleteAll, which clears the stored login and tokens while the server keeps the
 * account.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Start Page jobs against the game server stand-in.</summary>
	public class OnlineStartTests : AppTest
	{
		/// <summary>Signs up through the app's own sign-up panel, leaving it on the register page.</summary>
		void SignUp(string email = Email)
		{
			// The first three seconds let the logo give way to the start panel before the start
			// button is pressed; both password fields get the same password.
			Type("wait 3", "call StartGame OnClickStartButton",
				"set SignUpInput emailInput " + email, "set SignUpInput passwordInput " + Password,
				"set SignUpInput confirmPasswordInput " + Password, "call SignUpInput OnClickOkButton", "wait 1");
		}

		[Fact]
		public void J01_online_start_opens_the_login_page()
		{
			StartServer();
			Load("Start Page");
			Type("wait 3", "call StartGame OnClickStartButton");
			// Without a stored login, the start button opens the login page.
			Assert.NotNull(Find("Login Page"));
		}

		[Fact]
		public void J01_maintenance_shows_its_pop_up_hides_the_start_button_and_starts_after_five_seconds()
		{
			string data = Path.Combine(DataDir, "server");
			Directory.CreateDirectory(Path.Combine(data, "Info"));
			// The server's version.info marks maintenance on and lists no files, so no download
			// runs.
			File.WriteAllText(Path.Combine(data, "Info", "version.info"), "{\"version\":\"1.0.1\",\"isMaintain\":true,\"filename\":[]}");
			StartServer(data);
			ExistingAccount();
			Load("Start Page");
			// At three seconds the maintenance pop-up is up and the start button is hidden. At
			// four seconds the scene is still Start Page, and within six more seconds it moves to
			// Main Game.
			Engine.Run(3f);
			Assert.NotNull(Find("Maintain Image"));
			Assert.False(GameObject.FindObjectOfType<StartGame>().startButton.activeSelf);
			Engine.Run(1f);
			Assert.Equal("Start Page", Engine.ActiveScene);
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 6f));
		}

		[Fact]
		public void J02_sign_up_refuses_a_bad_or_taken_e_mail_and_stores_the_tokens()
		{
			StartServer();
			Load("Start Page");
			SignUp("not-an-e-mail");
			// A malformed address is refused with a format message.
			Assert.Equal("請輸入正確電郵格式", Shown("Net Msg Image/Text"));

			SignUp();
			// A successful sign-up stores the access token and writes the e-mail under both
			// login_email and create_email.
			Assert.NotEmpty(PlayerPrefs.GetString("access_token"));
			Assert.Equal(Email, PlayerPrefs.GetString("login_email"));
			Assert.Equal(Email, PlayerPrefs.GetString("create_email"));
			Assert.NotNull(Find("Register Panel"));

			// The server keeps the account across Restart, so signing the same e-mail up again
			// from a cleared device returns the taken-address message.
			Restart();
			PlayerPrefs.DeleteAll();
			SignUp();
			Assert.StartsWith("電郵地址已被註冊", Shown("Net Msg Image/Text"));
		}

		[Fact]
		public void J03_the_profile_is_patched_to_the_server_and_the_game_starts()
		{
			StartServer();
			Load("Start Page");
			SignUp();
			// Two AddMonth calls and one SubDay, from the page's starting date, give month 3 and
			// day 31, as checked below. OK patches the profile and enters the game.
			Type("set RegisterPage firstNameInputField Mei", "set RegisterPage lastNameInputField Chan",
				"call RegisterPage AddMonth", "call RegisterPage AddMonth", "call RegisterPage SubDay",
				"call RegisterPage OnClickOkButton", "wait 3");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.Equal("Mei", PlayerPrefs.GetString("UserInfo.firstName"));
			Assert.Equal(3, PlayerPrefs.GetInt("UserInfo.month"));
			Assert.Equal(31, PlayerPrefs.GetInt("UserInfo.day"));
			string player = PlayerData();
			Assert.Contains("\"first_name\":\"Mei\"", player);
			Assert.Contains("\"month\":3", player);

			// On another phone the same account starts a new game: it logs in and the new profile is patched.
			Restart();
			PlayerPrefs.DeleteAll();
			// SetIsNewGame True before logging in sends the login through the register page. The
			// new name is then patched over the server's profile instead of loading the old
			// player.
			Type("wait 3", "call StartGame OnClickStartButton", "call LoginPage SetIsNewGame True",
				"set LoginPage loginNameInputField " + Email, "set LoginPage passwordInputField " + Password, "call LoginPage OnClickLoginButton",
				"set RegisterPage firstNameInputField Yu", "set RegisterPage lastNameInputField Chan", "call RegisterPage OnClickOkButton", "wait 3");
			Assert.Equal("全新遊戲登入完成", Shown("Net Msg Image/Text"));
			// The yes button on the completion message enters the game.
			Type("call NetController OnClickYesButton", "wait 3");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.Contains("\"first_name\":\"Yu\"", PlayerData());
		}

		[Fact]
		public void J04_login_refuses_empty_fields_reports_a_wrong_password_and_logs_in_by_itself_next_time()
		{
			StartServer();
			ExistingAccount();
			PlayerPrefs.DeleteAll();
			Load("Start Page");
			// Logging in with the fields empty is refused with the e-mail message before anything
			// else.
			Type("wait 3", "call StartGame OnClickStartButton", "call LoginPage OnClickLoginButton");
			Assert.Equal("請輸入電郵", Shown("Net Msg Image/Text"));

			Type("set LoginPage loginNameInputField " + Email, "set LoginPage passwordInputField wrong-one", "call LoginPage OnClickLoginButton", "wait 1");
			// After a wrong password, login_email stays empty; nothing is stored on a failed
			// login.
			Assert.Equal("帳戶無效或密碼不符\n", Shown("Net Msg Image/Text"));
			Assert.Equal("", PlayerPrefs.GetString("login_email"));

			Type("set LoginPage passwordInputField " + Password, "call LoginPage OnClickLoginButton", "wait 3");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.NotEmpty(PlayerPrefs.GetString("access_token"));
			// The saved PlayerPrefs file must not contain the password in plain text.
			Assert.DoesNotContain(Password, File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.json")));

			// With a stored first name and login, the next start goes to Main Game by itself.
			PlayerPrefs.SetString("UserInfo.firstName", "Mei");
			Restart();
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));

			// A stored login that the server no longer takes is reported, then asked for again.
			Server("GET", "/api/auth/logout");
			Restart();
			Type("wait 3", "call StartGame OnClickStartButton", "wait 1");
			Assert.Equal("帳戶無效或密碼不符\n", Shown("Net Msg Image/Text"));
			// Dismissing the report and pressing start again opens the login page.
			Type("call NetController OnClickYesButton", "call StartGame OnClickStartButton");
			Assert.NotNull(Find("Login Page"));
		}

		[Fact]
		public void J05_bundles_are_downloaded_once_per_version()
		{
			// Moving the flower bundle's folder aside makes its download fail, and the loader
			// reports that bundle by name.
			string data = ServerData(), flower = Path.Combine(data, "AB", "myomamori_flower");
			Directory.Move(flower, flower + "-away");
			StartServer(data);
			Load("Start Page");
			Engine.Run(3f);
			Assert.StartsWith("myomamori_flower Error", Shown("Asset Bundle Loader/text"));

			// With the folder back, every bundle downloads, the loader reads "All Done" and the
			// files land under DataDir/AB.
			Directory.Move(flower + "-away", flower);
			Restart();
			Engine.Run(3f);
			string ab = Path.Combine(DataDir, "AB");
			Assert.Equal("All Done", Shown("Asset Bundle Loader/text"));
			Assert.True(File.Exists(Path.Combine(ab, "myomamori_main_char")));
			Assert.True(File.Exists(Path.Combine(ab, "myomamori_info")));

			// One bundle file is deleted locally, yet the next start downloads nothing and shows
			// no loader, because downloads follow the version and not which files are present.
			File.Delete(Path.Combine(ab, "myomamori_main_char"));
			Restart();
			Engine.Run(3f);
			Assert.False(File.Exists(Path.Combine(ab, "myomamori_main_char")));
			Assert.Null(Find("Asset Bundle Loader"));
		}

		[Fact]
		public void J06_google_page_is_shown_and_the_user_button_loads_the_player()
		{
			StartServer();
			Load("Start Page");
			SignUp();
			// The alternate login opens a page in the in-app browser. The user button then loads
			// the player with first name "Default" and 100 soul.
			Type("call LoginPage OnClickGoogleLogin", "wait 1");
			Assert.NotEmpty(InAppBrowser.CurrentPage);
			Type("call LoginPage OnClickUserButton", "wait 3");
			Assert.Equal("Main Game", Engine.ActiveScene);
			Assert.Equal("Default", PlayerPrefs.GetString("UserInfo.firstName"));
			Assert.Equal(100, CurrencyInfoController.Instance.currencyInfo.soulPoint);
		}
	}
}
