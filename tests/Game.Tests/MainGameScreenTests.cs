/*
 * Checks the main screen's night mode, alarms, stone shop and screenshot sharing against the game
 * server. The properties look up the dialogue manager, the night controller, the music and
 * ringtone sources, and the left-eye open parameter, which is used to tell sleep from waking.
 * AlarmInAMinute writes a WakeUp.db with one alarm a minute away, and ComesDue makes it fire at
 * once by moving the controller's closeTime into the past. Each test calls UpToDate,
 * ReturningPlayer and AfterWelcome, writing any alarm file before ReturningPlayer, and checks
 * balances in PlayerData.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>The main screen's night and waking, stone shop, and screenshot and share, against the game server stand-in.</summary>
	public class MainGameScreenTests : MainScreenTest
	{
		DialogueManager Talk => Get<DialogueManager>();
		NightModeController Night => Get<NightModeController>();
		AudioSource Bgm => Find("Main Data Controller").GetComponent<AudioSource>();
		AudioSource Ringtone => Find("Main Data Controller").GetComponent<PlayAlarmController>().audioSource;
		float Eyes => Param(Get<OWMainGame.GameUiController>().mainCharacter, "PARAM_EYE_L_OPEN");

		/// <summary>The weekly wake-up (every day) or, with none, the bedtime set a minute from now; the other twelve hours away.</summary>
		void AlarmInAMinute(bool wakeUp)
		{
			// Worked through at 10:30: at is 10:31 and away is 22:31. A wake-up rings at 10:31 on
			// all seven days with bedtime at 22:31. A bedtime uses 10:31, with every weekday off
			// and the wake-up at 22:31.
			DateTime at = DateTime.Now.AddMinutes(1), away = at.AddHours(12);
			// Both alarms take the minute of at; only their hours differ.
			var info = new WakeUpInfo { weekdayOnCall = Enumerable.Repeat(wakeUp, 7).ToArray(), wakeUpHour = wakeUp ? at.Hour : away.Hour, wakeUpMin = at.Minute, sleepHour = wakeUp ? away.Hour : at.Hour, sleepMin = at.Minute };
			Directory.CreateDirectory(Path.Combine(DataDir, "UserData"));
			File.WriteAllText(Path.Combine(DataDir, "UserData", "WakeUp.db"), JsonUtility.ToJson(info) + "\n");
		}

		/// <summary>The minute of the alarm the data controller waits for comes.</summary>
		void ComesDue()
		{
			// A closeTime one second in the past makes the controller treat the alarm as due.
			Get<WakeUpDataController>().closeTime = DateTime.Now.AddSeconds(-1);
			// One and a half seconds lets the controller see it and start ringing.
			Engine.Run(1.5f);
		}

		void TalkToEnd()
		{
			// The cap of ten steps makes an endless talk fail the assert below instead of hanging.
			for (int i = 0; i < 10 && Talk.dialogueContainer.activeSelf; i++) Type("call DialogueManager CallNext", "wait 0.5");
			Assert.False(Talk.dialogueContainer.activeSelf);
		}

		string NpcText => Shown("Dialogue Manager/Dialogue Container/NPC Container/NPC Text");

		[Fact]
		public void J11_the_good_night_talk_turns_night_after_its_delay_and_the_wake_button_talk_wakes_with_the_daily_reward_and_the_ad_one()
		{
			UpToDate();
			ReturningPlayer();
			AfterWelcome();
			Type("call NightModeController SetNightTalk");
			// The talk's action node asks for night two seconds on.
			Assert.True(Engine.RunUntil(() => VIDE_Data.VD.nodeData?.nodeID == 2, 10f));
			// 1.5 seconds after node 2 it is still day, and by 2.5 seconds it is night, which
			// brackets the two-second delay.
			Engine.Run(1.5f);
			Assert.False(Night.nightMode);
			Engine.Run(1f);
			Assert.True(Night.nightMode);
			// Night stores 1, plays bgm_3 and closes the eyes (parameter 0).
			Assert.Equal((1, "Sounds/BGM/bgm_3", 0f), (PlayerPrefs.GetInt("NightMode"), Bgm.clip.name, Eyes));
			// The wake button moves from x 245 to -245 at night and back by day.
			Assert.Equal(-245f, Get<FunctionMenuController>().wakeUpButton.transform.localPosition.x);
			Assert.True(Engine.RunUntil(() => !Talk.dialogueContainer.activeSelf, 10f));

			Type("call NightModeController OnClickSetToDay");
			Assert.True(Engine.RunUntil(() => !Talk.dialogueContainer.activeSelf, 15f));
			Assert.False(Night.nightMode);
			Assert.Equal((0, "Sounds/BGM/bgm_1", 1f), (PlayerPrefs.GetInt("NightMode"), Bgm.clip.name, Eyes));
			Assert.Equal(245f, Get<FunctionMenuController>().wakeUpButton.transform.localPosition.x);
			Assert.True(Engine.RunUntil(() => Find("Alert Page/Ads Reward Image/soultext") != null, 3f));
			// The daily wake reward is 50 soul, 1 guardian and 100 good.
			Assert.Equal(("X 50", "X 1", "X 100"), (Shown("Alert Page/Ads Reward Image/soultext"), Shown("Alert Page/Ads Reward Image/guardText"), Shown("Alert Page/Ads Reward Image/goodText")));

			Type("call OWMainGame.GameUiController PlayAdvertising");
			Assert.True(Engine.RunUntil(() => Find("Alert Page/Reward Image/soultext") != null, 5f));
			// The ad reward adds 30 soul more.
			Assert.Equal(("X 30", "X 1"), (Shown("Alert Page/Reward Image/soultext"), Shown("Alert Page/Reward Image/upGoodText")));
			Type("wait 1", "call OWMainGame.GameUiController CloseWakeUpReward", "wait 1");
			// Worked through: the starting 100 + 50 + 30 = 180 soul on the server.
			Assert.Contains("\"soul\":180", PlayerData());

			// Once a day: the button asks no more today.
			Type("call OWMainGame.GameUiController GetWakeUpReward", "wait 1");
			Assert.Null(Find("Alert Page/Wake Up Msg Image"));
			Assert.Contains("\"soul\":180", PlayerData());
		}

		[Fact]
		public void J11_a_wake_up_due_here_rings_snoozes_three_times_each_with_a_notification_then_only_wakes_and_pays()
		{
			UpToDate();
			AlarmInAMinute(wakeUp: true);
			ReturningPlayer();
			AfterWelcome();
			var slider = Get<OWMainGame.GameUiController>().wakeUpController.wakeUpSlider;
			// Each pass rings, snoozes with the slider at 0, and ends the talk.
			for (int snooze = 1; snooze <= 3; snooze++)
			{
				ComesDue();
				Assert.True(slider.gameObject.activeInHierarchy && Ringtone.isPlaying);
				Type("set WakeUpController wakeUpSlider 0", "wait 3");
				Assert.False(Ringtone.isPlaying);
				// The snooze count goes 1, 2, 3 across the passes.
				Assert.Equal(snooze, PlayerPrefs.GetInt("Sleep Five Mins"));
				Assert.Equal("好……再睡五分鐘……呼……", NpcText);
				Assert.True(Night.nightMode);
				// The next ring is five minutes away; the lower bound allows for the time already
				// passed.
				Assert.InRange((Get<WakeUpDataController>().closeTime - DateTime.Now).TotalMinutes, 4.9, 5);
				TalkToEnd();
			}
			// One notification is scheduled per snooze, three in all.
			Assert.Equal(3, ow.sdk.notification.UnityNotificationAdapter.Scheduled.Count(n => n.Contains("\"message\":\"起床了\"")));

			// A fourth snooze is not offered: the snooze side wakes.
			ComesDue();
			Type("set WakeUpController wakeUpSlider 0", "wait 3");
			Assert.Equal("早安，主人！今天也要精神滿滿喔。", NpcText);
			Assert.False(Night.nightMode);
			// Waking resets the snooze count to 0.
			Assert.Equal(0, PlayerPrefs.GetInt("Sleep Five Mins"));
			TalkToEnd();
			Assert.True(Engine.RunUntil(() => Find("Alert Page/Ads Reward Image/soultext") != null, 3f));
			Assert.Equal("X 50", Shown("Alert Page/Ads Reward Image/soultext"));
			// The talk settings put aside while it rang come back, auto-play included.
			Assert.False(Talk.spLock);
			Assert.True(Talk.isAuto);

			// Auto-play switched off, a later wake-up in the same visit leaves it off.
			Type("set DialogueManager isAuto false", "wait 1", "call OWMainGame.GameUiController CloseWakeUpReward", "wait 1",
				"set WakeUpDataController alarmState WAKE_UP");
			ComesDue();
			// Slider at 1 wakes at once.
			Type("set WakeUpController wakeUpSlider 1", "wait 3");
			TalkToEnd();
			Assert.False(Talk.spLock);
			Assert.False(Talk.isAuto);
		}

		[Fact]
		public void J11_a_bedtime_due_here_pops_up_its_message_and_the_button_stops_the_ringtone_for_the_alarm_talk()
		{
			UpToDate();
			AlarmInAMinute(wakeUp: false);
			ReturningPlayer();
			AfterWelcome();
			ComesDue();
			Assert.Equal("睡覺的時間到了", Shown("Alert Page/Scene Alarm Image/Text"));
			Assert.True(Ringtone.isPlaying);

			// The Yes button stops the ringtone and starts the alarm talk.
			Type("tap Alert Page/Scene Alarm Image/Yes Button", "wait 1");
			Assert.False(Ringtone.isPlaying);
			Assert.Equal("OW_P1_SCENE_ALARM", Talk.currentDialogue);
			Assert.Equal("主人，鬧鐘響了，時間到囉！", NpcText);
		}

		[Fact]
		public void J13_the_currency_button_lists_the_stones_an_unpaid_purchase_is_lost_and_a_paid_one_adds_its_stones()
		{
			UpToDate();
			ReturningPlayer();
			AfterWelcome();
			Type("call FunctionMenuController OnClickCurreny", "wait 1");
			// Stone 2's row gives its amount and price.
			Assert.Equal(("330 桔梗石:", "HKD$ 38"), (Shown("Stone Shop/Stone 2/Desc"), Shown("Stone Shop/Stone 2/Dollar")));
			Type("call StoneShop BuyStone 1", "wait 1");
			// With no payment, the purchase is reported cancelled and the server's stone count
			// stays at 0.
			Assert.Equal("已取消購買", Shown("Alert Page/Buy Lost Image/Text"));
			Assert.Contains("\"stone\":0", PlayerData());

			// TestPays is static, so the finally block turns it off again and later tests see
			// purchases unpaid.
			UnityPurchasing.TestPays = true;
			try
			{
				Type("call AlertPageController OnClickCancelButton", "wait 0.5", "call FunctionMenuController OnClickCurreny", "wait 1", "call StoneShop BuyStone 1", "wait 1");
				Assert.Equal("操作完成\n已成功購入\n330 桔梗石", Shown("Alert Page/Buy Sucess Image/Text"));
				// A paid purchase of 330 stones is on the server and on the menu.
				Assert.Contains("\"stone\":330", PlayerData());
				Assert.Equal("330", Shown("Function Menu/stoneText"));
			}
			finally { UnityPurchasing.TestPays = false; }
		}

		[Fact]
		public void J14_a_full_screen_capture_is_a_png_on_the_share_panel_and_only_the_first_share_of_the_day_pays_talismans()
		{
			UpToDate();
			ReturningPlayer();
			AfterWelcome();
			// The group is hidden first, then the capture button writes one file to the Cap
			// folder.
			Type("call HideGroupController HideOrShowGroupForCap", "wait 1", "tap Screen Cap Button", "wait 1");
			string file = Directory.GetFiles(Path.Combine(DataDir, "Cap")).Single();
			byte[] png = File.ReadAllBytes(file);
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
			// The IHDR width is bytes 16 to 19 and the height bytes 20 to 23. 1080 and 1920 fit in
			// the low two bytes of each.
			Assert.Equal((1080, 1920), (png[18] << 8 | png[19], png[22] << 8 | png[23]));
			Assert.True(Get<SharePanelController>().gameObject.activeInHierarchy);

			Type("call SharePanelController ShareFacebook", "wait 1");
			Assert.Equal(file, ow.sdk.share.UnityFBAdapter.Shared.Last().Image);
			// The first share of the day pays 3 talismans: 10 + 3 = 13 on the server.
			Assert.Equal("取得護符 3個", Shown("Alert Page/Net Msg Image/Text"));
			Assert.Contains("\"talisman\":13", PlayerData());
			// Sharing closes the share panel.
			Assert.Null(Find("Share Panel"));

			Type("call AlertPageController OnClickCancelButton", "call SharePanelController OnClickShareButton", "wait 0.5",
				"call SharePanelController ShareTwitter", "call SharePanelController ShareLine", "wait 1");
			Assert.Equal(file, ow.sdk.share.UnityTWAdapter.Shared.Last().Image);
			Assert.Equal(file, ow.sdk.share.UnityLKAdapter.Shared.Last().Image);
			// Later shares that day still leave the talismans at 13.
			Assert.Contains("\"talisman\":13", PlayerData());
		}
	}
}
