/*
 * Drives the Calendar scene through typed commands and checks the month grid, the to-do rows and
 * the JSON-per-line files under UserData. Restart keeps the data folder but resets objects and
 * reloads PlayerPrefs, so asserts after it see what was persisted rather than what stayed in
 * memory. Commands take day-of-month numbers, while grid checks use Month.AddDays(n), which is day
 * n + 1.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Calendar jobs: to-dos on the month grid, the icon names, periods.</summary>
	public class CalendarTests : AppTest
	{
		/// <summary>
		/// The first of the current month, fixed when the class loads; AddDays(19) is the 20th.
		/// </summary>
		static readonly DateTime Month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

		ToDoInfo[] Saved() => File.ReadAllLines(Path.Combine(DataDir, "UserData", "toDoList.db")).Select(JsonUtility.FromJson<ToDoInfo>).ToArray();

		static string[] Rows() => UnityEngine.Object.FindObjectsOfType<ToDoCellView>().Select(r => r.conText.text).ToArray();

		/// <summary>The day's mark ("ToDo" or "Period") on the grid, null when not shown.</summary>
		static GameObject Mark(DateTime day, string mark)
		{
			// A date can match more than one cell; only a clickable one counts, and First throws
			// when none does.
			DayCellInfo cell = UnityEngine.Object.FindObjectsOfType<DayCellInfo>().First(c => c.dateTime == day && c.GetComponent<Button>().interactable);
			GameObject g = cell.transform.Find(mark).gameObject;
			return g.activeSelf ? g : null;
		}

		/// <summary>A new to-do on that day, typed in and saved; the commands come between opening and saving.</summary>
		void AddToDo(int day, string content, params string[] commands)
		{
			Type("call Calendar OnClickDay " + day, "call EditToDoPanelController OnClickAddNewToDoButton", "wait 1", "set EditToDoPanelController content " + content);
			Type(commands);
			Type("call EditToDoPanelController OnClickSaveButton", "wait 1");
		}

		[Fact]
		public void J16_to_dos_are_added_refused_when_ending_first_repeated_weekly_dropped_and_marked_done()
		{
			Load("Calendar");
			// Switch #0 turns all-day off, #1 turns weekly repeat on, and icon 6 is picked. Times
			// start at 00:00: start two hours up and end one hour up make the end come first, so
			// the alert shows and nothing is saved.
			AddToDo(3, "游泳班", "call OnOffButtonController#0 OnClick", "call EditToDoPanelController SetTimeEditInteractableByButtonState",
				"call OnOffButtonController#1 OnClick", "call IconListPanelController OnClickChangeIconPanelButton", "wait 1",
				"call IconListPanelController OnClickIcon Icon 6", "wait 1",
				"call EditToDoPanelController StartAddHour", "call EditToDoPanelController StartAddHour", "call EditToDoPanelController EndAddHour");
			Assert.True(Find("Alert Image").activeSelf);
			Assert.Empty(Rows());

			// Two more end hours and a minute give 03:01 after the 02:00 start, which saves.
			Type("call EditToDoPanelController EndAddHour", "call EditToDoPanelController EndAddHour", "call EditToDoPanelController EndAddMin",
				"call EditToDoPanelController OnClickSaveButton", "wait 1");
			// Dropping icon item #4 on grid cell #19 adds a to-do on the 20th, the 用餐 row checked
			// after the restart.
			Type("call IconListPanelController OnClickAddIconPanelButton", "wait 1",
				"call DragAndDropItem#4 OnBeginDrag", "call DragAndDropCell#19 OnDrop", "call DragAndDropItem#4 OnEndDrag");
			Assert.NotNull(Mark(Month.AddDays(19), "ToDo"));
			Type("call Calendar OnClickNextMonth", "call Calendar OnClickPrevMonth");
			Assert.NotNull(Mark(Month.AddDays(19), "ToDo"));
			Assert.Null(Mark(Month.AddDays(2), "ToDo"));

			// The 17th is two weeks after the 3rd, so the weekly to-do shows there with its times.
			Type("call Calendar OnClickDay 17");
			Assert.Equal(new[] { "游泳班" }, Rows());
			Assert.Equal("02:00 ~ 03:01", Shown("To Do List Panel/scroller/Container/To Do Cell(Clone)/startTimeText"));
			// Marking it done from the 17th sets complete on the one stored to-do, which keeps the
			// 3rd as its date and end time.
			Type("call ToDoCellView#0 OnClickIcon");

			Restart("Calendar");
			Type("call Calendar OnClickDay 20");
			Assert.Equal(new[] { "用餐" }, Rows());
			ToDoInfo weekly = Saved().Single(t => t.everyWeek);
			Assert.Equal((Month.AddDays(2).Ticks, 6, false, true), (weekly.ticks, weekly.iconId, weekly.allDay, weekly.complete));
			Assert.Equal(Month.AddDays(2).AddHours(3).AddMinutes(1).Ticks, weekly.endTimeTicks);
		}

		[Fact]
		public void J16_an_edit_made_timed_gets_its_reminder_from_the_edited_times()
		{
			Load("Calendar");
			AddToDo(5, "買牛奶");
			// An all-day to-do gets no reminder, so its notificationId is 0.
			Assert.Equal(0, Saved()[0].notificationId);
			// Turning all-day off and moving the end time must schedule a reminder on save.
			Type("call ToDoCellView#0 OnClick", "wait 1", "call OnOffButtonController#0 OnClick",
				"call EditToDoPanelController SetTimeEditInteractableByButtonState", "call EditToDoPanelController EndAddHour",
				"call EditToDoPanelController OnClickSaveButton", "wait 1");
			ToDoInfo edited = Saved().Single();
			Assert.False(edited.allDay);
			Assert.NotEqual(0, edited.notificationId);
		}

		[Fact]
		public void J16_a_weekly_to_do_deleted_from_a_later_week_stays_deleted()
		{
			Load("Calendar");
			AddToDo(2, "游泳班", "call OnOffButtonController#1 OnClick");
			AddToDo(9, "看書");
			// The 16th is two weeks after the 2nd; deleting there removes the weekly to-do itself,
			// as the file shows after the restart.
			Type("call Calendar OnClickDay 16");
			Assert.Equal(new[] { "游泳班" }, Rows());
			Type("call ToDoCellView#0 OnClick", "wait 1", "call EditToDoPanelController OnClickDelButton", "wait 1");
			Assert.Empty(Rows());

			Restart("Calendar");
			Type("call Calendar OnClickDay 9");
			Assert.Equal(new[] { "看書" }, Rows());
			Assert.Equal("看書", Saved().Single().content);
		}

		[Fact]
		public void J17_icon_names_are_kept_when_committed_and_undone_otherwise()
		{
			Load("Calendar");
			// Cell #1's new name is committed by UpdateDescription; cell #2's is undone by
			// ReverseDescription, so it keeps 會議.
			Type("set IconInfoCellView#1 inputField 開會", "call IconInfoCellView#1 OnEndEditInputField", "call IconDataController UpdateDescription",
				"set IconInfoCellView#2 inputField 午睡", "call IconInfoCellView#2 OnEndEditInputField", "call IconDataController ReverseDescription");
			Assert.Equal("會議", UnityEngine.Object.FindObjectOfType<JalteVia.IconDataController>().GetIconInfo(0, 2).description);

			Restart("Calendar");
			Assert.Equal(new[] { "待辦", "開會", "會議" }, UnityEngine.Object.FindObjectsOfType<IconInfoCellView>().Select(c => c.inputField.text));
			Assert.Contains("{\"id\":1,\"description\":\"開會\"}", File.ReadAllLines(Path.Combine(DataDir, "UserData", "IconInfo.db")));
		}

		[Fact]
		public void J17_names_saved_before_an_icon_was_added_still_load()
		{
			Directory.CreateDirectory(Path.Combine(DataDir, "UserData"));
			// Id 1 is missing: names are matched by id, so id 1 takes its default 工作 and 開會 lands
			// on the third cell.
			File.WriteAllLines(Path.Combine(DataDir, "UserData", "IconInfo.db"), new[] { "{\"id\":0,\"description\":\"待辦\"}", "{\"id\":2,\"description\":\"開會\"}" });
			Load("Calendar");
			Assert.Equal(new[] { "待辦", "工作", "開會" }, UnityEngine.Object.FindObjectsOfType<IconInfoCellView>().Select(c => c.inputField.text));
		}

		[Fact]
		public void J18_periods_are_added_edited_deleted_and_shown_with_the_alert_settings()
		{
			Load("Calendar");
			var data = UnityEngine.Object.FindObjectOfType<MenstruationDataController>();
			// A period started on the 3rd runs with the default length to the 8th (Month + 7); the
			// 9th stays unmarked.
			Type("call Calendar OnClickDay 3", "call MenstruationPanelcController OnClickMenstruationButton",
				"call MenstruationPanelcController AddButton", "call MenstruationPanelcController OnClickOkButton");
			Assert.Equal(data.mDayColor, Mark(Month.AddDays(7), "Period").GetComponent<Image>().color);
			Assert.Null(Mark(Month.AddDays(8), "Period"));

			// Opening the same period from the 5th and shortening it ends it on the 7th; after the
			// restart the file holds one period, edited rather than added.
			Type("call Calendar OnClickDay 5", "call MenstruationPanelcController OnClickMenstruationButton",
				"call MenstruationPanelcController SubButton", "call MenstruationPanelcController OnClickOkButton");
			Assert.Null(Mark(Month.AddDays(7), "Period"));
			Restart("Calendar");
			Assert.NotNull(Mark(Month.AddDays(6), "Period"));
			Assert.Single(File.ReadAllLines(Path.Combine(DataDir, "UserData", "MenstruationInfo.db")));

			// Deleting from the 4th removes the period; switching #0 off and saving sets
			// MenstruatAlert to 0 while MenstruatPerview stays 1.
			Type("call Calendar OnClickDay 4", "call MenstruationPanelcController OnClickMenstruationButton", "call MenstruationPanelcController OnClickDelButton",
				"call MenstruationPanelcController OnClickMenstruationButton", "call OnOffButtonController#0 OnClick", "call MenstruationPanelcController OnClickSaveButton");
			Assert.Null(Mark(Month.AddDays(2), "Period"));
			Assert.Empty(File.ReadAllLines(Path.Combine(DataDir, "UserData", "MenstruationInfo.db")));
			Assert.Equal((0, 1), (PlayerPrefs.GetInt("MenstruatAlert"), PlayerPrefs.GetInt("MenstruatPerview")));
		}

		[Fact]
		public void J18_the_next_period_is_expected_a_cycle_after_the_latest_start_also_after_a_restart()
		{
			Load("Calendar");
			// Periods start on the 1st and the 20th; after the restart the forecast is 28 days
			// after the latest start, Month + 47, on next month's grid.
			Type("call Calendar OnClickDay 1", "call MenstruationPanelcController OnClickMenstruationButton", "call MenstruationPanelcController OnClickOkButton",
				"call Calendar OnClickDay 20", "call MenstruationPanelcController OnClickMenstruationButton", "call MenstruationPanelcController OnClickOkButton");
			Restart("Calendar");
			var data = UnityEngine.Object.FindObjectOfType<MenstruationDataController>();
			Type("call Calendar OnClickNextMonth");
			DateTime expected = Month.AddDays(19 + 28);
			Assert.Equal(data.expectMDayColor, Mark(expected, "Period").GetComponent<Image>().color);
			Assert.Null(Mark(expected.AddDays(-1), "Period"));

			// Switching #1 off and saving hides the forecast once the month is drawn again.
			Type("call MenstruationPanelcController OnClickMenstruationButton", "call OnOffButtonController#1 OnClick",
				"call MenstruationPanelcController OnClickSaveButton", "call Calendar OnClickPrevMonth", "call Calendar OnClickNextMonth");
			Assert.Null(Mark(expected, "Period"));
		}
	}
}
