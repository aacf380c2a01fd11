// The "Calendar" scene: the month grid, the day's to-do list, the edit page, the icon list and its names, periods.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		/// <summary>The to-do icons, four groups (pages) of three: ids 0 to 11, id 0 being a new to-do's icon.</summary>
		static readonly string[] IconNames = { "待辦", "工作", "會議", "購物", "用餐", "約會", "運動", "看醫生", "生日", "旅行", "學習", "休息" };

		/// <summary>
		/// Registered for "Calendar". Every panel here is a root object, and each is tied to the
		/// others only through the fields assigned below.
		/// </summary>
		static void Calendar()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			AlertPageController alert = AlertPage("Alram Image");
			var ui = Add<JalteVia.UiController>("Ui Controller");
			ui.alertPanel = alert.gameObject;
			Add<CalendarController>("Calendar Controller");
			var menstruationData = Add<MenstruationDataController>("Menstruation Data Controller");
			// Recorded period days get a deeper red (0.9, 0.3, 0.4) and expected ones a lighter
			// pink (1, 0.75, 0.8).
			menstruationData.mDayColor = new Color(0.9f, 0.3f, 0.4f);
			menstruationData.expectMDayColor = new Color(1f, 0.75f, 0.8f);

			// The day cell the grid clones: "Day", the to-do mark "ToDo" and the period mark "Period".
			var calendar = Add<Calendar>("Calendar");
			// The template starts inactive under the calendar, so it never shows itself. The
			// grid's clones go under the "Days" holder set below.
			GameObject cell = Obj("Day Cell", calendar.gameObject, false);
			cell.AddComponent<Button>();
			cell.AddComponent<DayCellInfo>();
			cell.AddComponent<DragAndDropCell>();
			Add<Text>("Day", cell);
			Add<Text>("ToDo", cell).text = "•";
			// "Mark" is a child of the "Period" image, not of the cell, so its path from the cell
			// is "Period/Mark".
			Add<Text>("Mark", Add<Image>("Period", cell).gameObject).text = "○";
			calendar.dayCellPrefab = cell;
			calendar.dayCellHolder = Obj("Days", calendar.gameObject).transform;

			var list = Add<ToDoListPanelController>("To Do List Panel");
			var rows = list.gameObject.AddComponent<ToDoListScrollerController>();
			// The to-do row template starts inactive under the list panel that clones it.
			rows.cellViewPrefab = Add<ToDoCellView>("To Do Cell", list.gameObject, false);

			// The icon pages slide in a strip under the icon list panel; each icon is dragged onto a day or tapped.
			var icons = Add<IconListPanelController>("Icon List Panel");
			icons.iconListObject = Obj("Icon Groups", icons.gameObject);
			icons.leftButton = Add<Button>("Left Button", icons.gameObject);
			icons.leftButton.gameObject.AddComponent<Image>();
			icons.rightButton = Add<Button>("Right Button", icons.gameObject);
			icons.rightButton.gameObject.AddComponent<Image>();
			var iconData = Add<JalteVia.IconDataController>("Icon Data Controller");
			iconData.iconListObject = new GameObject[4];
			// Each icon's group is its id divided by three, and a group object is made the first
			// time one of its ids comes up. For example, ids 6 to 8 give group 2 and land under
			// "Group 3", so twelve names fill all four slots.
			for (int id = 0; id < IconNames.Length; id++)
			{
				int group = id / 3;
				if (iconData.iconListObject[group] == null) iconData.iconListObject[group] = Obj("Group " + (group + 1), icons.iconListObject);
				var icon = Add<IconInfo>("Icon " + id, iconData.iconListObject[group]);
				icon.group = group;
				icon.id = id;
				icon.description = IconNames[id];
				icon.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Calendar/Icon " + id);
				// Each icon carries DragAndDropItem, and each day cell above carries
				// DragAndDropCell: the two ends of dragging an icon onto a day.
				icon.gameObject.AddComponent<DragAndDropItem>();
			}

			var editIcons = Add<EditIconPanelController>("Edit Icon Panel");
			var iconRows = editIcons.gameObject.AddComponent<IconInfoScrollerController>();
			// The row template starts inactive. Each row's name is edited in the InputField under
			// it.
			var iconRow = Add<IconInfoCellView>("Icon Info Cell", editIcons.gameObject, false);
			iconRow.inputField = Add<InputField>("Input Field", iconRow.gameObject);
			iconRows.cellViewPrefab = iconRow;

			var edit = Add<EditToDoPanelController>("Edit To Do Panel");
			edit.content = Add<InputField>("Content", edit.gameObject);
			// The listener ignores the text and calls CheckDifferentText. Commands' set on an
			// InputField invokes onEndEdit, so a typed value reaches this check.
			edit.content.onEndEdit.AddListener(text => edit.CheckDifferentText());
			// Both edit-panel switches pass the edit panel object as their callBackObj.
			edit.allDayButton = Switch("All Day Button", edit.gameObject, edit.gameObject);
			edit.everyWeek = Switch("Every Week Button", edit.gameObject, edit.gameObject);
			// Each TimePicker also carries an Image on its own object.
			edit.startTimerPicker = Add<TimePicker>("Start Time Picker", edit.gameObject);
			edit.startTimerPicker.gameObject.AddComponent<Image>();
			edit.endTimerPicker = Add<TimePicker>("End Time Picker", edit.gameObject);
			edit.endTimerPicker.gameObject.AddComponent<Image>();
			edit.startHourPicker = Picker("Start Hour Picker", edit.gameObject, 0, 23, 0);
			edit.startMinPicker = Picker("Start Min Picker", edit.gameObject, 0, 59, 0);
			edit.endHourPicker = Picker("End Hour Picker", edit.gameObject, 0, 23, 0);
			edit.endMinPicker = Picker("End Min Picker", edit.gameObject, 0, 59, 0);

			var menstruation = Add<MenstruationPanelcController>("Menstruation Panel");
			// TempOWCheckChange sits on the same object as the controller, and both switches below
			// pass that object as their callBackObj.
			menstruation.gameObject.AddComponent<TempOWCheckChange>();
			menstruation.alertSetting = Switch("Alert Setting", menstruation.gameObject, menstruation.gameObject);
			menstruation.perviewSetting = Switch("Perview Setting", menstruation.gameObject, menstruation.gameObject);
		}
	}
}
