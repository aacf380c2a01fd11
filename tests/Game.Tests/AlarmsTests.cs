/*
 * Drives the Alarms scene, and once the main screen, through typed host commands that call a
 * method, set a field or wait. It then reads back what the app persisted: the
 * one-JSON-object-per-line files under UserData, the notifications the adapter scheduled, and live
 * scene objects. AppTest gives each run an empty data folder and a reset engine, so the values
 * found are the scene's defaults plus the typed steps. Two tests depend on the wall clock and
 * first sleep past a minute or day edge.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Alarms scene: the weekly wake-up, scene alarms, and an alarm ringing.</summary>
	public class AlarmsTests : AppTest
	{
		/// <summary>
		/// Saved files live under UserData in the per-test folder that AppTest points
		/// UNITY_DATA_DIR at.
		/// </summary>
		string UserData(string file) => Path.Combine(DataDir, "UserData", file);

		AlarmInfo[] SavedAlarms() => File.ReadAllLines(UserData("alarm.db")).Select(JsonUtility.FromJson<AlarmInfo>).ToArray();

		/// <summary>The notifications on the device with that title.</summary>
		static JsonObject[] Notes(string title) => ow.sdk.notification.UnityNotificationAdapter.Scheduled
			.Select(n => JsonNode.Parse(n).AsObject()).Where(n => (string)n["title"] == title).ToArray();

		/// <summary>
		/// The date field is epoch milliseconds, rounded to the nearest minute so a time a few
		/// milliseconds off still has a whole-minute TimeOfDay: 1,700,000,029,999 / 60000 =
		/// 28,333,333.83, rounded to 28,333,334, back to 1,700,000,040,000.
		/// </summary>
		static DateTime LocalFireTime(JsonObject note) =>
			DateTimeOffset.FromUnixTimeMilliseconds((long)Math.Round((double)note["date"] / 60000) * 60000).LocalDateTime;

		/// <summary>
		/// Saving and picking a ringtone open an alert page; the half-second waits let it appear
		/// and go before the next command.
		/// </summary>
		void CloseAlert() => Type("wait 0.5", "call AlertPageController OnClickCancelButton", "wait 0.5");

		[Fact]
		public void J21_the_weekly_wake_up_is_saved_and_one_notification_a_chosen_weekday_replaces_the_old_ones()
		{
			Load("Alarms");
			Type("wait 1.5");
			// Wake-up and bedtime start at 12:00: five hour steps down and two minute steps up
			// give 7:02; bedtime one hour up is 13:00, and one minute down wraps the minutes to 59
			// without lowering the hour, so 13:59 is saved.
			for (int i = 0; i < 5; i++) Type("call AlarmMainPanelController WakeUpSubHour");
			// Weekdays are indexed from Sunday as in DayOfWeek, with Monday to Friday on at first;
			// toggling #3 (Wednesday) off and #6 (Saturday) on leaves the five days asserted.
			// Ringtone cell #2 is Sound 03, alarm03.
			Type("call AlarmMainPanelController WakeUpAddMin", "call AlarmMainPanelController WakeUpAddMin",
				"call AlarmMainPanelController SleepAddHour", "call AlarmMainPanelController SleepSubMin",
				"call WeekDayButtonController#3 ChangeState", "call WeekDayButtonController#6 ChangeState",
				"call OnOffButtonController#1 OnClick", "call OnOffButtonController#2 OnClick",
				"call RingtonePanelController Show", "call RingtonePanelController SetFromMainPanel",
				"call RingtoneCellView#2 OnClickRingtoneButton", "set RingtonePanelController volumeSlider 0.6",
				"call RingtonePanelController OnClickEnterButton");
			Assert.Equal("Sounds/Ringtone/alarm03", GameObject.FindObjectOfType<RingtonePanelController>().audioSource.clip.name);
			CloseAlert();
			Type("call AlarmMainPanelController OnClickSaveButton");
			CloseAlert();
			Type("call AlarmMainPanelController OnClickSaveButton");

			var saved = JsonUtility.FromJson<WakeUpInfo>(File.ReadAllText(UserData("WakeUp.db")));
			Assert.Equal((7, 2, 13, 59), (saved.wakeUpHour, saved.wakeUpMin, saved.sleepHour, saved.sleepMin));
			Assert.Equal(new[] { false, true, true, false, true, true, true }, saved.weekdayOnCall);
			Assert.True(saved.sleepMoreIsOn);
			Assert.False(saved.bgmIsOn);
			Assert.Equal(("Sound 03", "alarm03", 0.6f), (saved.ringtone, saved.soundFile, saved.volume));
			// Exactly one notification per chosen weekday is expected although saving ran twice,
			// so the earlier save's notifications must have been replaced; the days are sorted
			// because scheduling order is not checked.
			JsonObject[] notes = Notes("鬧鐘");
			Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday },
				notes.Select(n => LocalFireTime(n).DayOfWeek).OrderBy(d => d));
			Assert.All(notes, n => Assert.Equal(new TimeSpan(7, 2, 0), LocalFireTime(n).TimeOfDay));
			Assert.All(notes, n => Assert.EndsWith(Path.Combine("Sound", "alarm03"), (string)n["ringtone"]));
		}

		[Fact]
		public void J21_a_weekday_switched_on_shows_the_selected_sprite_and_one_switched_off_the_other()
		{
			Load("Alarms");
			// Sunday starts off and Monday on, so one toggle switches a day on and the other
			// switches one off.
			Type("wait 1.5", "call WeekDayButtonController#0 ChangeState", "call WeekDayButtonController#1 ChangeState");
			var ui = OWAlarm.UiController.Instance;
			Button[] days = GameObject.FindObjectOfType<AlarmMainPanelController>().weekdayButton;
			Assert.Equal((ui.weekSelect, ui.weekNoSelect), (days[0].image.sprite, days[1].image.sprite));
		}

		[Fact]
		public void J21_the_main_menu_command_opens_the_scene_alarm_tab_or_a_new_alarm_once()
		{
			// The scene acts on the command and deletes the key, so the third Load, with no
			// command, comes back to the main board.
			PlayerPrefs.SetString("Alarm Command", "GoToSceneAlarm");
			Load("Alarms");
			Type("wait 0.1");
			var main = GameObject.FindObjectOfType<AlarmMainPanelController>();
			Assert.True(main.sceneBoard.activeSelf);
			Assert.False(main.mainBoard.activeSelf);
			Assert.False(PlayerPrefs.HasKey("Alarm Command"));

			PlayerPrefs.SetString("Alarm Command", "GoToAlarmCloseAll");
			Load("Alarms");
			Type("wait 0.1");
			Assert.True(GameObject.FindObjectOfType<EditSceneAlarmPanelController>().isNew);
			Assert.NotNull(Find("Edit Scene Alarm Panel"));

			Load("Alarms");
			Type("wait 0.1");
			Assert.Null(Find("Edit Scene Alarm Panel"));
			Assert.True(GameObject.FindObjectOfType<AlarmMainPanelController>().mainBoard.activeSelf);
		}

		[Fact]
		public void J22_scene_alarms_are_added_edited_switched_and_deleted_and_the_notifications_follow()
		{
			Load("Alarms");
			// First scene alarm: scene 2 at 12:00 plus one hour, ringtone cell #4 (Sound 05) at
			// volume 0.3.
			Type("wait 1.5", "call AlarmMainPanelController OnClickSceneButton",
				"call AlarmMainPanelController OnClickAddButton", "wait 0.5",
				"call EditSceneAlarmPanelController SetSelectScene 2", "call EditSceneAlarmPanelController AddHour",
				"call RingtonePanelController Show", "call RingtonePanelController SetFormSceneAlarmPanel",
				"call RingtoneCellView#4 OnClickRingtoneButton", "set RingtonePanelController volumeSlider 0.3",
				"call RingtonePanelController OnClickEnterButton");
			CloseAlert();
			// The second keeps scene 0 and the default ringtone and goes one minute down, wrapping
			// 12:00 to 12:59.
			Type("call AlarmMainPanelController OnClickAddButton", "wait 0.5", "call EditSceneAlarmPanelController SubMin",
				"call EditSceneAlarmPanelController OnClickSaveButton", "call EditSceneAlarmPanelController GoSave");
			CloseAlert();
			Type("call OnOffButtonController#0 OnClick", "call SceneAlarmCellView#0 OnClickIsOnButton",
				"call OnOffButtonController#1 OnClick", "call SceneAlarmCellView#1 OnClickIsOnButton");

			AlarmInfo[] alarms = SavedAlarms();
			Assert.Equal((2, 13, 0, "Sound 05", 0.3f, true), (alarms[0].scene, alarms[0].hour, alarms[0].min, alarms[0].ringtone, alarms[0].volume, alarms[0].isOn));
			Assert.Equal((0, 12, 59, "Sound 01", 1f, true), (alarms[1].scene, alarms[1].hour, alarms[1].min, alarms[1].ringtone, alarms[1].volume, alarms[1].isOn));
			// The wake-up panel's volume stays 1, so a scene alarm's volume does not carry over to
			// it.
			Assert.Equal(1f, GameObject.FindObjectOfType<AlarmMainPanelController>().volume);
			// Notification messages carry scene names: 2 is 午睡, 0 is 出門 and, further on, 3 is 學習.
			Assert.Equal(new[] { "午睡", "出門" }, Notes("其他鬧鐘").Select(n => (string)n["message"]));
			Assert.Equal(new TimeSpan(13, 0, 0), LocalFireTime(Notes("其他鬧鐘")[0]).TimeOfDay);
			Assert.EndsWith("alarm05", (string)Notes("其他鬧鐘")[0]["ringtone"]);

			// Editing the second alarm to scene 3 and switching the first off leaves one
			// notification, the edited one.
			Type("call SceneAlarmCellView#1 OnClickEditButton", "wait 0.5", "call EditSceneAlarmPanelController SetSelectScene 3",
				"call EditSceneAlarmPanelController OnClickSaveButton", "call EditSceneAlarmPanelController GoSave");
			CloseAlert();
			Type("call OnOffButtonController#0 OnClick", "call SceneAlarmCellView#0 OnClickIsOnButton");
			Assert.Equal(new[] { 2, 3 }, SavedAlarms().Select(a => a.scene));
			Assert.False(SavedAlarms()[0].isOn);
			Assert.Equal(new[] { "學習" }, Notes("其他鬧鐘").Select(n => (string)n["message"]));

			// Cell #1 (scene 3) is deleted; the alarm left is off, so no notification remains.
			Type("call AlarmMainPanelController OnClickSelectButton", "call SceneAlarmCellView#1 OnClickSelectButton",
				"call AlarmMainPanelController OnClickDelButton");
			Assert.Equal(new[] { 2 }, SavedAlarms().Select(a => a.scene));
			Assert.Empty(Notes("其他鬧鐘"));
			Assert.Single(GameObject.FindObjectsOfType<SceneAlarmCellView>());
		}

		[Fact]
		public void J22_the_main_screen_shows_the_next_scene_alarm_to_ring()
		{
			Directory.CreateDirectory(UserData(""));
			File.WriteAllLines(UserData("alarm.db"), new[] { "{\"scene\":0,\"hour\":0,\"min\":0,\"isOn\":true,\"notificationId\":1000}",
				"{\"scene\":3,\"hour\":23,\"min\":59,\"isOn\":true,\"notificationId\":1001}" });
			// Before 23:59 the 23:59 alarm is next; from 23:59 on, the next one is at midnight.
			string next = DateTime.Now.TimeOfDay < new TimeSpan(23, 59, 0) ? "學習" : "出門";
			Load("Main Game");
			Assert.Equal(next, Shown("Time Tips Controller/sceneTitle"));
		}

		/// <summary>A new scene alarm for that scene at that time, its editor left open.</summary>
		void NewSceneAlarm(int scene, DateTime at)
		{
			// The editor starts at 12:00, so (Hour + 12) % 24 hour steps reach the hour: for 9:30,
			// 21 steps take 12 to 33, that is 9, then 30 minute steps.
			Type("call AlarmMainPanelController OnClickAddButton", "wait 0.5", "call EditSceneAlarmPanelController SetSelectScene " + scene);
			for (int i = 0; i < (at.Hour + 12) % 24; i++) Type("call EditSceneAlarmPanelController AddHour");
			for (int i = 0; i < at.Minute; i++) Type("call EditSceneAlarmPanelController AddMin");
		}

		[Fact]
		public void J23_after_an_earlier_alarm_rings_the_wake_up_still_ahead_today_comes_next()
		{
			// Near midnight this sleeps into the next day so that today cannot change between
			// setting the wake-up and checking it.
			if (DateTime.Now.TimeOfDay >= new TimeSpan(23, 58, 50)) Thread.Sleep(TimeSpan.FromDays(1) - DateTime.Now.TimeOfDay + TimeSpan.FromSeconds(1));
			Load("Alarms");
			// One minute down wraps 12:00 to 12:59; thirteen hour steps down take 12 to 23, and
			// twelve hour steps up take the bedtime from 12 to 0.
			Type("wait 1.5", "call AlarmMainPanelController WakeUpSubMin");
			// Wake-up today at 23:59, bedtime at 00:00.
			for (int i = 0; i < 13; i++) Type("call AlarmMainPanelController WakeUpSubHour", i < 12 ? "call AlarmMainPanelController SleepAddHour" : "");
			int today = (int)DateTime.Now.DayOfWeek;
			// Saturday and Sunday start off, so on a weekend today is switched on for the wake-up
			// to fall today.
			if (today == 0 || today == 6) Type("call WeekDayButtonController#" + today + " ChangeState");
			Type("call AlarmMainPanelController OnClickSaveButton");
			CloseAlert();
			var wakeUp = Find("Main Data Controller").GetComponent<WakeUpDataController>();
			Assert.Equal(DateTime.Today.AddHours(23).AddMinutes(59), wakeUp.closeTime);

			// The moment of an earlier alarm (bedtime or a scene alarm) has come.
			wakeUp.closeTime = DateTime.Now.AddSeconds(-1);
			Engine.Run(0.5f);
			Assert.NotNull(Find("Alram Image"));
			Assert.Equal(DateTime.Today.AddHours(23).AddMinutes(59), wakeUp.closeTime);
		}

		[Fact]
		public void J23_a_scene_alarm_switched_on_with_no_weekday_wake_up_rings_in_Alarms_named_and_closing_it_stops_the_ringtone()
		{
			// In a minute's last ten seconds this sleeps to one second past it, e.g. 6 s at second
			// 55, so due, the start of the next minute, lies over fifty seconds ahead.
			if (DateTime.Now.Second >= 50) Thread.Sleep((61 - DateTime.Now.Second) * 1000);
			DateTime due = DateTime.Now.Date.AddHours(DateTime.Now.Hour).AddMinutes(DateTime.Now.Minute + 1);
			Load("Alarms");
			Type("wait 1.5");
			// Monday to Friday are switched off, leaving no weekday with a wake-up.
			for (int i = 1; i <= 5; i++) Type("call WeekDayButtonController#" + i + " ChangeState");
			// Bedtime (12:00 unless moved) away from the alarm.
			Type(due.TimeOfDay == new TimeSpan(12, 0, 0) ? "call AlarmMainPanelController SleepAddHour" : "", "call AlarmMainPanelController OnClickSaveButton");
			CloseAlert();
			// 出門 at the same minute, listed first and left off.
			Type("call AlarmMainPanelController OnClickSceneButton");
			NewSceneAlarm(0, due);
			Type("call EditSceneAlarmPanelController OnClickSaveButton", "call EditSceneAlarmPanelController GoSave");
			CloseAlert();
			// The second alarm uses scene 1 and ringtone cell #1, alarm02.
			NewSceneAlarm(1, due);
			Type("call RingtonePanelController Show", "call RingtonePanelController SetFormSceneAlarmPanel",
				"call RingtoneCellView#1 OnClickRingtoneButton", "call RingtonePanelController OnClickEnterButton");
			CloseAlert();
			// Only the second alarm is switched on; the first, at the same minute, must not be the
			// one that rings.
			Type("call OnOffButtonController#1 OnClick", "call SceneAlarmCellView#1 OnClickIsOnButton");
			Assert.Equal(new[] { false, true }, SavedAlarms().Select(a => a.isOn));
			Assert.Null(Find("Alram Image"));

			// The engine keeps stepping while real time reaches due, then half a second more lets
			// the ringing page appear.
			while (DateTime.Now < due) { Thread.Sleep(200); Engine.Step(); }
			Engine.Run(0.5f);
			Assert.Equal("尾班車的時間到了", Shown("Alram Image/Text"));
			AudioSource ringing = Find("Main Data Controller").GetComponent<PlayAlarmController>().audioSource;
			Assert.True(ringing.isPlaying && ringing.loop);
			Assert.Equal("Sounds/Ringtone/alarm02", ringing.clip.name);

			// Going back from the alarm page stops the ringtone and hides the page, yet the scene
			// stays Alarms.
			Type("call OWAlarm.UiController GotoMainGame", "wait 0.5");
			Assert.False(ringing.isPlaying);
			Assert.Null(Find("Alram Image"));
			Assert.Equal("Alarms", Engine.ActiveScene);
		}
	}
}
