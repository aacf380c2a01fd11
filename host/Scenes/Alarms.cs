// The "Alarms" scene: the weekly wake-up panel, the scene alarms and their editor, the ringtone picker.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		static void Alarms()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			// "Main Data Controller" is kept from the scene before; started here, it is made now, as UiController.Awake
			// would, so that the scene wiring makes no second data controllers for the fields that point at it.
			if (GameObject.Find("Main Data Controller") == null)
				Object.Instantiate(Resources.Load<GameObject>("Prefabs/Loading Screen Landscape Canvas")).name = "Loading Screen Landscape Canvas";
			// The lookup runs after the instantiate on purpose: it then finds the object whichever
			// way it came to exist.
			GameObject data = GameObject.Find("Main Data Controller");

			// The two panels start, as in the saved scene, before UiController.Start hides them.
			var edit = Add<EditSceneAlarmPanelController>("Edit Scene Alarm Panel");
			var ringtones = Add<RingtonePanelController>("Ringtone Panel");
			var ui = Add<OWAlarm.UiController>("Alarm UI");
			// Both data controllers are taken from the shared data object rather than added here,
			// so the alarm UI and the other scenes hold the same components.
			ui.alarmDataController = data.GetComponent<AlarmDataController>();
			ui.wakeUpDataController = data.GetComponent<WakeUpDataController>();
			ui.weekSelect = Resources.Load<Sprite>("Alarm/Week Select");
			ui.weekNoSelect = Resources.Load<Sprite>("Alarm/Week No Select");
			// The alert page is built with these five pop-up names, and only its object is handed
			// to the UI.
			AlertPageController alert = AlertPage("Alram Image", "Save OK Image", "Scene Save OK Image", "Save Ringtone Image", "Save Unchange Image");
			ui.alertPanel = alert.gameObject;

			var main = Add<AlarmMainPanelController>("Alarm Main Panel", ui.gameObject);
			// Unlike the two controllers above, the ringtone data controller is added to the main
			// panel object, so a new one is made each time this scene is built.
			ui.ringtoneDataController = main.gameObject.AddComponent<RingtoneDataController>();
			main.alramButton = LabelButton("Alarm Button", main.gameObject);
			main.sceneButton = LabelButton("Scene Button", main.gameObject);
			main.mainBoard = Obj("Main Board", main.gameObject);
			// These three main-board switches pass the alarm UI object as their callBackObj, so
			// they report to the UI object, not to the panel they sit under.
			main.alarmOnOffButton = Switch("Alarm Switch", main.mainBoard, ui.gameObject);
			// Seven weekday buttons, indexes 0 to 6, each carrying a WeekDayButtonController as
			// well as its image and label.
			main.weekdayButton = new Button[7];
			for (int i = 0; i < 7; i++)
			{
				main.weekdayButton[i] = LabelButton("Weekday " + i, main.mainBoard);
				main.weekdayButton[i].gameObject.AddComponent<WeekDayButtonController>();
			}
			// Hour pickers here are passed 0, 23 and 12, and minute pickers 0, 59 and 0. The edit
			// panel's pickers below use the same values.
			main.wakeUpHourPicker = Picker("Wake Up Hour Picker", main.mainBoard, 0, 23, 12);
			main.wakeUpMinPicker = Picker("Wake Up Min Picker", main.mainBoard, 0, 59, 0);
			main.sleepHourPicker = Picker("Sleep Hour Picker", main.mainBoard, 0, 23, 12);
			main.sleepMinPicker = Picker("Sleep Min Picker", main.mainBoard, 0, 59, 0);
			main.sleepMoreButton = Switch("Sleep More Switch", main.mainBoard, ui.gameObject);
			main.ringtoneButton = LabelButton("Ringtone Button", main.mainBoard);
			main.bgmIsOnButton = Switch("BGM Switch", main.mainBoard, ui.gameObject);

			main.sceneBoard = Obj("Scene Board", main.gameObject);
			var sceneList = Add<SceneAlarmScrollerController>("Scene Alarm List", main.sceneBoard);
			// The chained assignment hands one EnhancedScroller to both the list controller and
			// the main panel, so the two fields hold the same object.
			sceneList.scroller = main.scroller = Add<EnhancedUI.EnhancedScroller.EnhancedScroller>("Scroller", sceneList.gameObject);
			main.bottomPanel = Obj("Bottom Panel", main.gameObject);
			main.selectButton = LabelButton("Select Button", main.bottomPanel);
			// The delete button is a bare Button, without the image and label that LabelButton
			// adds.
			main.delButton = Add<Button>("Delete Button", main.bottomPanel);

			edit.hourPicker = Picker("Hour Picker", edit.gameObject, 0, 23, 12);
			edit.minPicker = Picker("Min Picker", edit.gameObject, 0, 59, 0);
			// The edit panel gets one button per entry in AlarmDataController.sceneName, so the
			// count follows that array's length, and an empty array gives no scene buttons.
			edit.sceneButtons = new Button[AlarmDataController.sceneName.Length];
			for (int i = 0; i < edit.sceneButtons.Length; i++) edit.sceneButtons[i] = LabelButton("Scene " + i, edit.gameObject);
			// Only the label is kept. The button object carries an Image but no Text, so
			// GetComponentInChildren reaches the "Text" child that LabelButton adds.
			edit.ringtoneText = LabelButton("Scene Ringtone Button", edit.gameObject).GetComponentInChildren<Text>();

			main.ringTonePanel = ringtones.gameObject;
			ringtones.audioSource = ringtones.gameObject.AddComponent<AudioSource>();
			ringtones.volumeSlider = Add<Slider>("Volume Slider", ringtones.gameObject);
			// The listener ignores the value it is passed and calls ChangeVolume with no argument,
			// so a set on volumeSlider through Commands reaches that method.
			ringtones.volumeSlider.onValueChanged.AddListener(v => ringtones.ChangeVolume());
			var ringtoneList = Add<RingtoneScrollerController>("Ringtone List", ringtones.gameObject);
			ringtoneList.scroller = Add<EnhancedUI.EnhancedScroller.EnhancedScroller>("Scroller", ringtoneList.gameObject);

			// The cell prefabs the two lists clone.
			GameObject cells = Obj("Cell Prefabs", null, false);
			// "Cell Prefabs" is an inactive root, so both cell templates under it are inactive in
			// the hierarchy and never show. The lists only get them as cellViewPrefab.
			var sceneCell = Add<SceneAlarmCellView>("Scene Alarm Cell", cells);
			// The cell's switch passes the cell itself as its callBackObj, not the alarm UI the
			// main-board switches use.
			sceneCell.isOnButton = Switch("Is On Switch", sceneCell.gameObject, sceneCell.gameObject);
			sceneList.cellViewPrefab = sceneCell;
			var ringtoneCell = Add<RingtoneCellView>("Ringtone Cell", cells);
			// The ringtone cell's tappable part is a child named "Button", not the cell object
			// itself.
			Add<Button>("Button", ringtoneCell.gameObject);
			ringtoneList.cellViewPrefab = ringtoneCell;
		}

		/// <summary>A button with an image and its label as child 0.</summary>
		static Button LabelButton(string name, GameObject parent)
		{
			// The Image goes on the button's own object and the Text on its only child, so a label
			// looked up by child index 0 or by GetComponentInChildren is found.
			var button = Add<Button>(name, parent);
			button.gameObject.AddComponent<Image>();
			Add<Text>("Text", button.gameObject);
			return button;
		}

		/// <summary>An on/off switch that tells callBack of each change.</summary>
		static OnOffButtonController Switch(string name, GameObject parent, GameObject callBack)
		{
			var s = Add<OnOffButtonController>(name, parent);
			s.callBackObj = callBack;
			return s;
		}
	}
}
