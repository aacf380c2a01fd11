/*
 * Drives the main screen through scripted scenarios against a game server that each test starts.
 * The scenarios cover the outfit and currency display, the choice of opening talk, night mode,
 * touch talks, the quiz reward, stars owed while away, filter tables, data-file downloads and the
 * function menu. Most tests call UpToDate, then ReturningPlayer, and often AfterWelcome before
 * tapping anything. State passes between steps through PlayerPrefs and files under DataDir. After
 * each Restart the test waits for the "Main Game" scene before calling Get, because Get looks up
 * whatever object of that type is live at the moment.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Main Game jobs against the game server stand-in.</summary>
	public class MainGameTests : MainScreenTest
	{
		[Fact]
		public void J07_the_main_screen_shows_the_server_player_the_saved_outfit_and_the_right_talk()
		{
			// UpToDate runs before ReturningPlayer, so the local version.info is already in place
			// when the app starts and no download prompt covers the screen.
			UpToDate();
			Directory.CreateDirectory(Path.Combine(DataDir, "UserData"));
			// The outfit file holds one JSON object per line, a typeId with an itemId; clothes 102
			// and hair 202 are the outfit the two 1.2 parameter checks below expect.
			File.WriteAllText(Path.Combine(DataDir, "UserData", "ChararterWear.db"), "{\"typeId\":1,\"itemId\":102}\n{\"typeId\":2,\"itemId\":202}\n");
			ReturningPlayer();
			// Two seconds of engine time let the scene build and the opening talk choose its line
			// before anything is read.
			Engine.Run(2f);
			var game = Get<OWMainGame.GameUiController>();
			Assert.Equal(1.2f, Param(game.mainCharacter, "PARAM_PARTS_CLOTHES"));
			Assert.Equal(1.2f, Param(game.mainCharacter, "PARAM_PARTS_HAIR"));
			Assert.Equal("100", Shown("Point Ui Controller/soulPointText"));
			Assert.Equal("10", Shown("Point Ui Controller/guardianPointText"));
			// Only the first two characters of the clock label are compared, the hour as the local
			// clock formats it with HH.
			Assert.Equal(System.DateTime.Now.ToString("HH"), Shown("Game Ui Controller/nowTimeText").Substring(0, 2));
			Assert.False(Get<NightModeController>().nightMode);
			Assert.Equal("OW_P1_OPEN_GAME", Get<DialogueManager>().currentDialogue);
			// The welcome talk may open with either of these two lines, so both are accepted.
			Assert.Contains(Shown("Dialogue Manager/Dialogue Container/NPC Container/NPC Text"), new[] { "主人，歡迎回來。", "今天也要加油喔。" });

			// Night mode is read at start, so the flag is set before Restart; in night mode the
			// dialogue container stays hidden.
			PlayerPrefs.SetInt("NightMode", 1);
			Restart();
			// Restart goes back through the start flow, so the test waits up to 10 seconds for the
			// main scene before looking anything up.
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			Engine.Run(2f);
			Assert.True(Get<NightModeController>().nightMode);
			Assert.False(Get<DialogueManager>().dialogueContainer.activeSelf);

			PlayerPrefs.SetInt("NightMode", 0);
			// With create_email equal to the logged-in account's e-mail, the next start plays
			// OW_P1_Chapter_1 instead of the welcome talk, as checked below.
			PlayerPrefs.SetString("create_email", Email);
			Restart();
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			// Six seconds give the chapter talk time to begin.
			Engine.Run(6f);
			Assert.Equal("OW_P1_Chapter_1", Get<DialogueManager>().currentDialogue);
			// Subtracting 1 and comparing with 0 checks that the left-eye parameter is exactly 1.
			Assert.Equal(0f, Param(Get<OWMainGame.GameUiController>().mainCharacter, "PARAM_EYE_L_OPEN") - 1f);

			// A special day in the table that covers today is found.
			var days = Get<SPDaysController>();
			// The replacement table has one row, talk 7, with today as both its start and end in
			// yyyy-MM-dd. Awake is sent again so that the controller reads the new csv.
			days.csv = new TextAsset("talkId,startDate,endDate\n7," + System.DateTime.Now.ToString("yyyy-MM-dd") + "," + System.DateTime.Now.ToString("yyyy-MM-dd") + "\n");
			days.SendMessage("Awake");
			Assert.True(days.CheckSpDay());
			Assert.Equal(7, days.GetCurrentTalkId());

			// Turning into the flower: the cover fades in and out and then lets taps through again.
			Type("call OWMainGame.GameUiController ChangeToFlower", "wait 6");
			// The flower state is kept in PlayerPrefs as an int flag.
			Assert.Equal(1, PlayerPrefs.GetInt("Is Flower"));
			Assert.False(Get<OWMainGame.GameUiController>().coverPanel.activeSelf);
		}

		[Fact]
		public void J08_a_tap_starts_a_touch_talk_that_plays_by_itself_and_the_quiz_pays_its_reward()
		{
			UpToDate();
			Directory.CreateDirectory(Path.Combine(DataDir, "UserData"));
			// Only clothes 102 is worn; the quiz label checked later depends on this outfit.
			File.WriteAllText(Path.Combine(DataDir, "UserData", "ChararterWear.db"), "{\"typeId\":1,\"itemId\":102}\n");
			// config.playSeconds is read into DialogueManager.waitTime (checked next). At 1
			// second, a touch talk moves on by itself inside the short waits below.
			PlayerPrefs.SetFloat("config.playSeconds", 1f);
			ReturningPlayer();
			var talk = Get<DialogueManager>();
			Assert.Equal(1f, talk.waitTime);
			// AfterWelcome must finish before the first tap, or the tap would meet the welcome
			// talk or the block that follows it.
			AfterWelcome();

			// The face's tap handler is called directly, and the background panel is then tapped.
			Type("call TapBody@Face OnMouseDown", "tap Tap BG Panel", "wait 1");
			Assert.Contains(talk.currentDialogue, new[] { "OW_P1_TOUCH_NORMAL", "OW_P1_TOUCH_FACE" });
			Assert.True(talk.dialogueContainer.activeSelf);
			// Single throws unless the log holds exactly one entry, so the touch talk must have
			// said one line.
			string said = talk.logs.Single();
			Assert.DoesNotContain("[", said);
			// Opening the log scroller shows the same line in its cell; the second call below
			// hides the scroller again.
			Type("call DiaLogScrollerController ShowOrHide");
			Assert.Equal(said, Get<DiaLogCellView>().text.text);
			Type("call DiaLogScrollerController ShowOrHide");
			// The talk must close by itself within 3 seconds, because waitTime is 1.
			Assert.True(Engine.RunUntil(() => !talk.dialogueContainer.activeSelf, 3f));
			// Three taps in ten on the face get the face's own talk, the others the normal one.
			for (int i = 0; i < 30 && talk.currentDialogue != "OW_P1_TOUCH_FACE"; i++)
			{
				// Thread.Sleep passes real time, not engine time, and that is the clock the
				// one-second block after a closed talk runs on. With a 0.3 chance per try, 30
				// misses in a row have odds near 0.7^30, about 0.00002.
				Thread.Sleep(1100);
				Type("call TapBody@Face OnMouseDown", "tap Tap BG Panel", "wait 1");
				Assert.True(Engine.RunUntil(() => !talk.dialogueContainer.activeSelf, 3f));
			}
			Assert.Equal("OW_P1_TOUCH_FACE", talk.currentDialogue);

			// The quiz: the right answer gives the chapter's quiz soul and story points, and the label counts the outfit's soul bonus.
			Type("call OWMainGame.GameUiController SetSoulFullBottleflag True");
			Assert.True(Engine.RunUntil(() => talk.currentDialogue == "OW_P1_QA_SYSTEM" && VIDE_Data.VD.nodeData?.isPlayer == true, 10f));
			// GetRightCode is zero-based, while the UI names its buttons from "Choice 1", hence
			// right + 1 in the path.
			int right = talk.GetComponent<QAndAController>().GetRightCode();
			Assert.Equal(talk.GetComponent<QAndAController>().GetAnswer(right), Shown("Dialogue Manager/Dialogue Container/Player Container/Choice " + (right + 1) + "/Text"));
			// SelectChoice only marks the answer; CallNext submits it.
			Type("call DialogueManager SelectChoice " + right, "call DialogueManager CallNext", "wait 1");
			string answer = Shown("Dialogue Manager/Dialogue Container/NPC Container/NPC Text");
			// Either reply opening counts as right; the actual text is passed as the failure
			// message.
			Assert.True(answer.StartsWith("答對了！答案就是「" + talk.GetComponent<QAndAController>().GetRightAnswer()) || answer.StartsWith("主人真聰明"), answer);
			Assert.True(Engine.RunUntil(() => talk.add_Animation.activeSelf, 5f));
			// The amount label is the second child of the add animation's first child; it reads 15
			// with the outfit worn.
			Assert.Equal("15", talk.add_Animation.transform.GetChild(0).GetChild(1).GetComponent<Text>().text);
			Engine.Run(1f);
			// The server's soul rises from 100 to 110, a gain of 10, while the label showed 15.
			Assert.Contains("\"soul\":110", PlayerData());
			Assert.Contains("\"story_pts\":5", PlayerData());

			// With the session ended elsewhere, the reward's bare error leaves the balances as they are.
			int soul = CurrencyInfoController.Instance.currencyInfo.soulPoint;
			// Logging out at the server ends the session, so the PatchQaReward below gets an error
			// reply.
			Server("GET", "/api/auth/logout");
			Type("call NetController PatchQaReward 1", "wait 1");
			// The balance is compared with its value before the call.
			Assert.Equal(soul, CurrencyInfoController.Instance.currencyInfo.soulPoint);
		}

		[Fact]
		public void J10_stars_owed_while_away_appear_and_ten_caught_fill_the_bottle_and_start_the_quiz()
		{
			UpToDate();
			// Last create Soul holds DateTime ticks as a string. Five minutes before now makes
			// stars owed, and 10 are expected on screen.
			PlayerPrefs.SetString("Last create Soul", System.DateTime.Now.AddMinutes(-5).Ticks.ToString());
			ReturningPlayer();
			AfterWelcome();
			Engine.Run(1f);
			var souls = Get<SoulListController>();
			// The list is a pool, so only active objects count.
			Assert.Equal(10, souls.soulList.Count(s => s.activeSelf));

			// Each tap call catches one star, with 1.5 seconds between catches for its animation.
			for (int i = 0; i < 10; i++) Type("call TapSoul OnMouseDown", "wait 1.5");
			Assert.True(CurrencyInfoController.Instance.currencyInfo.goodFeelingPoint > 40000);
			Assert.True(Engine.RunUntil(() => Get<DialogueManager>().currentDialogue == "OW_P1_QA_SYSTEM", 5f));
			// The bottle count goes back to 0 once the quiz talk starts.
			Assert.Equal(0, PlayerPrefs.GetInt("Soul_In_Bottle"));

			// The clock put back an hour: the stars left on screen come back at once.
			PlayerPrefs.SetString("Last create Soul", System.DateTime.Now.AddHours(1).Ticks.ToString());
			// On Screen Soul records how many stars were left showing; the check below expects
			// exactly that count back.
			PlayerPrefs.SetInt("On Screen Soul", 2);
			Restart();
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			AfterWelcome();
			Engine.Run(1f);
			Assert.Equal(2, Get<SoulListController>().soulList.Count(s => s.activeSelf));
		}

		[Fact]
		public void Filter_tables_block_by_story_good_feel_and_items_each_in_its_own_part()
		{
			UpToDate();
			ReturningPlayer();
			var filter = Get<FilterController>();
			// Each Check method returns the id it is given when that id is allowed in its part,
			// and -1 when it is blocked. Id 4 is blocked for body and head but allowed as normal,
			// and id 8 passes body.
			Assert.Equal(-1, filter.CheckBody(4));
			Assert.Equal(8, filter.CheckBody(8));
			Assert.Equal(4, filter.CheckNormal(4));
			Assert.Equal(-1, filter.CheckHead(4));
			// Under the same story, good feel and items, id 1 passes normal while id 2 is blocked.
			Assert.Equal(1, filter.CheckNormal(1));
			Assert.Equal(-1, filter.CheckNormal(2));
		}

		[Fact]
		public void J05_newer_data_files_are_offered_downloaded_and_not_offered_again()
		{
			// The server's version.info is replaced with version 1.0.2 and one entry,
			// "Info,WearItem.csv,2,1.5"; its last field, 1.5, is the total the prompt shows in MB.
			string data = ServerData();
			File.WriteAllText(Path.Combine(data, "Info", "version.info"), "{\"bundle\":1,\"isMaintain\":false,\"version\":\"1.0.2\",\"maintainMsg\":\"\",\"filename\":[\"Info,WearItem.csv,2,1.5\"]}");
			// The local version.info is the app's own copy, older than the server's 1.0.2, so the
			// download is offered.
			UpToDate();
			ReturningPlayer(data);
			AfterWelcome();
			Engine.Run(1f);
			Assert.Equal("下載總量： 1.5 MB", Shown("Alert Page/Comfirm Download Image/Text"));

			Type("call DownloadController ReadyDownload", "wait 3");
			// The server keeps the file under Info/Info; after the download the local copy sits
			// under DataDir/Info and matches it byte for byte.
			Assert.Equal(File.ReadAllText(Path.Combine(data, "Info", "Info", "WearItem.csv")), File.ReadAllText(Path.Combine(DataDir, "Info", "WearItem.csv")));
			// The local list now records 1.0.2, which is why the next start offers nothing.
			Assert.Contains("1.0.2", File.ReadAllText(Path.Combine(DataDir, "Info", "version.info")));

			Restart();
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			// Eight seconds give any download prompt ample time to appear.
			Engine.Run(8f);
			Assert.False(Get<DownloadController>().waitDownload);
			Assert.Null(Find("Alert Page/Comfirm Download Image"));

			// A file that fails to come keeps the old list, so the update is offered again.
			File.WriteAllText(Path.Combine(data, "Info", "version.info"), "{\"bundle\":1,\"isMaintain\":false,\"version\":\"1.0.3\",\"maintainMsg\":\"\",\"filename\":[\"Info,WearItem.csv,3,1.5\"]}");
			// With its file deleted on the server, the 1.0.3 download fails, and the local list
			// must stay at 1.0.2.
			File.Delete(Path.Combine(data, "Info", "Info", "WearItem.csv"));
			Restart();
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 10f));
			Type("call DownloadController ReadyDownload", "wait 3");
			Assert.Contains("1.0.2", File.ReadAllText(Path.Combine(DataDir, "Info", "version.info")));
		}

		[Fact]
		public void J15_the_menu_shows_the_currencies_and_its_buttons_open_each_scene_unless_offline_or_in_maintenance()
		{
			UpToDate();
			ReturningPlayer();
			AfterWelcome();
			var menu = Get<FunctionMenuController>();
			// The stick is placed at y -300 before ResetPosition, and the check after pushDownMenu
			// expects it back at that height.
			menu.fortuneStick.transform.localPosition = new Vector3(0f, -300f, 0f);
			menu.ResetPosition();
			Type("call FunctionMenuController PullUpMenu", "wait 1");
			Assert.True(menu.isUp);
			// Once the menu is up, its labels show the same 100 soul and 10 guardian points as the
			// main screen.
			Assert.Equal("100", Shown("Function Menu/soulText"));
			Assert.Equal("10", Shown("Function Menu/GuardText"));
			Type("call FunctionMenuController pushDownMenu", "wait 1");
			Assert.False(menu.IsActive());
			Assert.Equal(-300f, menu.fortuneStick.transform.localPosition.y);

			foreach (var (button, scene) in new[] { ("GoToCalendar", "Calendar"), ("GoToMemo", "Memo001"), ("GoToAlarm", "Alarms"), ("GoToTakeToWalk", "Take To Walk"),
				("GoToWearCloth", "Wear Cloth"), ("GoToShopping", "Wear Cloth"), ("GoToGacha", "Gacha"), ("GoToCamera", "Camera Scene"), ("GoToAlbum", "Album Scene"),
				("GoToSetting", "Setting Scene"), ("OnClickBackButton", "Start Page") })
			{
				// Each button is pressed from a freshly loaded Main Game, because the previous
				// button has left the scene. Shopping and wear both lead to Wear Cloth.
				Load("Main Game");
				Type("call OWEvent.UiController " + button, "wait 0.1");
				Assert.Equal(scene, Engine.ActiveScene);
			}
			// GoToShopping left Is_Shopping_Mode at 1, and it is still set after the remaining
			// buttons.
			Assert.Equal(1, PlayerPrefs.GetInt("Is_Shopping_Mode"));

			Load("Main Game");
			Engine.Run(1f);
			// With GAME_SERVER cleared, the walk button shows the offline message and stays on the
			// main screen.
			System.Environment.SetEnvironmentVariable("GAME_SERVER", null);
			Type("call OWEvent.UiController GoToTakeToWalk", "wait 0.5");
			Assert.Equal("請連接互連網以進行散步", Shown("Net Msg Image/Text"));
			// GAME_SERVER is restored first, so the Gacha refusal below comes from the maintenance
			// flag alone.
			System.Environment.SetEnvironmentVariable("GAME_SERVER", ServerAddress);
			GameEventController.Instance.isMaintain = true;
			Type("call OWEvent.UiController GoToGacha", "wait 0.5");
			Assert.Equal("維護期間\n無法進入求籤", Shown("Net Msg Image/Text"));
			// Neither refused button left the main screen.
			Assert.Equal("Main Game", Engine.ActiveScene);
		}
	}
}
