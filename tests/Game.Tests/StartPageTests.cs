/*
 * Checks the offline start: the logo shows first and then the start panel. Without a network the
 * start button shows an error and stays on Start Page. With a first name, e-mail and token stored,
 * the next start reaches Main Game.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class StartPageTests : AppTest
	{
		[Fact]
		public void J01_offline_start_shows_the_logo_then_the_start_page_and_goes_on_only_with_a_stored_login()
		{
			Load("Start Page");
			Engine.Run(1.5f);
			Assert.True(Find("Logo").activeSelf);
			Assert.Null(Find("Start Panel"));
			Engine.Run(1f);
			Assert.Null(Find("Logo"));
			Assert.NotNull(Find("Start Panel"));

			Type("call StartGame OnClickStartButton", "wait 1");
			Assert.Equal("未連接互聯網\n無法登入遊戲", Find("Net Msg Image/Text").GetComponent<Text>().text);
			Assert.Equal("Start Page", Engine.ActiveScene);

			PlayerPrefs.SetString("UserInfo.firstName", "Mei");
			PlayerPrefs.SetString("login_email", "mei@example.com");
			PlayerPrefs.SetString("access_token", "token1");
			Restart();
			// Three seconds cover the logo and the move to the main scene.
			Engine.Run(3f);
			Assert.Equal("Main Game", Engine.ActiveScene);
			// No bundles downloaded yet: the character comes from the app's own resources.
			Assert.NotNull(Find("Tsuchizaki"));
		}
	}
}
