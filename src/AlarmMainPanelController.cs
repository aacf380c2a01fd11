/*
 * Runs the alarm screen, which has two boards: the daily wake-up alarm and the list of scene
 * alarms. Tab buttons slide between the boards and swap their sprites and text colours. The shared
 * WakeUpInfo is copied into the toggles and time pickers by WakeUpInfoToUi, and copied back by
 * UiToWakeUpInfo. Saving or deleting persists the data and then calls NewSendAlarmNotification,
 * which cancels every scheduled notification and rebuilds the set. The rebuilt set holds one
 * notification per enabled weekday on Android, or six copies 8 seconds apart on other platforms,
 * plus notifications for each enabled scene alarm. Start also runs a one-shot command stored in
 * PlayerPrefs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OWAlarm;
using CYBETIX.SDK.AlarmKit;
using MobileLocalNotifications;
using CYBETIX.SDK.NotificationKit;

public class AlarmMainPanelController : MonoBehaviour
{

	[Header("Panel")]
	public UiController uiController;
	public GameObject mainBoard;
	public GameObject mainGroup;
	public GameObject sceneBoard;
	public GameObject ringTonePanel;
	public GameObject bottomPanel;
	public EditSceneAlarmPanelController editSceneAlarmPanelController;
	public AlertPageController alertPageController;
	public GameObject alarmCover;
	public SceneAlarmScrollerController sceneAlarmScollerController;
	public EnhancedUI.EnhancedScroller.EnhancedScroller scroller;

	[Header("UI Item")]
	public Button alramButton;
	public Button sceneButton;
	public Button selectButton;
	public Button delButton;
	public GameObject addButton;
	public OnOffButtonController alarmOnOffButton;
	public Button[] weekdayButton;
	public InputField wakeupHourInputFiled;
	public InputField wakeupMinInputFiled;
	public OnOffButtonController sleepMoreButton;
	public Button ringtoneButton;
	public InputField sleepHourInputFiled;
	public InputField sleepMinInputFiled;
	public OnOffButtonController bgmIsOnButton;

	[Header("Time Picker")]
	public SmartPickerController wakeUpHourPicker;
	public SmartPickerController wakeUpMinPicker;
	public SmartPickerController sleepHourPicker;
	public SmartPickerController sleepMinPicker;

	[Header("Value")]
	public Sprite selectButtonSprite;
	public Sprite noSelectButtonSprite;
	/// <summary>
	/// Toggled by OnClickSelectButton; leaving select mode clears the selected flag on the alarm
	/// rows.
	/// </summary>
	public bool selectMode = false;
	/// <summary>
	/// Seeded from wakeUpInfo.alramIsOn in Start and flipped by ResetAlarmCover; OnClickMainButton
	/// hides the cover while it is true.
	/// </summary>
	public bool buttonOnOff = false;

	[Header("Info")]
	public AlarmDataController alarmDataController;
	public RingtoneDataController ringtoneDataController;
	/// <summary>
	/// Read from and written back to WakeUpInfo; nothing else in this class changes it.
	/// </summary>
	public float volume = 1.0f;

	/// <summary>
	/// Text colour for the selected tab; the unselected tab uses (1, 0.992, 0.886).
	/// </summary>
	public Color lightYellow = new Color(1,0.9f,0.6f);

	private void Awake()
	{
		// Replaces any inspector value with uiController's instance, so uiController must be
		// assigned before Awake runs.
		alarmDataController = uiController.alarmDataController;
		LocalNotificationsManager.InitNotifications();

		DateTime dt = DateTime.Now;
		Debug.Log("dt = " + dt.ToString());
		DateTime dt2 = dt.AddDays(5).AddMonths(2);
		Debug.Log("dt2 = " + dt2.ToString());
		TimeSpan ts = dt2 - dt;
		Debug.Log("dt3 = " + ts.ToString());

	}
	void Start ()
	{

		// Gives the hour pickers a starting position before the stored values are loaded.
		wakeUpHourPicker.value = 12;
		wakeUpHourPicker.MoveTo(12);
		sleepHourPicker.value = 12;
		sleepHourPicker.MoveTo(12);
		WakeUpInfo wakeUpInfo = uiController.wakeUpDataController.wakeUpInfo;
		// Read before LoadAll runs, so this reflects WakeUpInfo as it stood before loading.
		buttonOnOff = wakeUpInfo.alramIsOn;
		SetupPanel();
		// Loading must happen before WakeUpInfoToUi, which pushes the loaded values into the
		// widgets.
		uiController.wakeUpDataController.LoadAll();
		WakeUpInfoToUi();
		// The command is consumed once: it is deleted and saved right after, so the next Start
		// does not repeat it.
		string command = PlayerPrefs.GetString("Alarm Command", string.Empty);
		if(command == "GoToSceneAlarm")
		{
			OnClickSceneButton();
		}else if(command == "GoToAlarmCloseAll")
		{
			OnClickAddButton();
		}
		PlayerPrefs.DeleteKey("Alarm Command");
		PlayerPrefs.Save();
		// Moves the four pickers to the stored values again one second later, repeating the moves
		// made by WakeUpInfoToUi.
		Invoke("RefreshPicker",1.0f);
	}
	
	void Update ()
	{
		
	}
	void RefreshPicker()
	{
		WakeUpInfo wakeUpInfo = uiController.wakeUpDataController.wakeUpInfo;
		wakeUpHourPicker.MoveTo(wakeUpInfo.wakeUpHour);
		wakeUpMinPicker.MoveTo(wakeUpInfo.wakeUpMin);
		sleepHourPicker.MoveTo(wakeUpInfo.sleepHour);
		sleepMinPicker.MoveTo(wakeUpInfo.sleepMin);
	}


	public void OnClickMainButton()
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		WakeUpInfo wakeUpInfo = uiController.wakeUpDataController.wakeUpInfo;
		// The cover is hidden while buttonOnOff is true and shown while it is false.
		if(buttonOnOff)
		{
			alarmCover.gameObject.SetActive(false);
		}else{
			alarmCover.gameObject.SetActive(true);

		}
		SetupPanel();
	}
	/// <summary>
	/// Puts the main board at x=0 and parks the scene board at x=600, inactive; OnClickSceneButton
	/// does the mirror image.
	/// </summary>
	void SetupPanel()
	{
		mainBoard.transform.localPosition = new Vector3(0,mainBoard.transform.localPosition.y,0);
		mainBoard.SetActive(true);
		sceneBoard.transform.localPosition = new Vector3(600,sceneBoard.transform.localPosition.y,0);
		sceneBoard.SetActive(false);
		bottomPanel.SetActive(false);

		alramButton.GetComponent<Image>().sprite = selectButtonSprite;
		Transform tr = alramButton.transform.GetChild(0);
		Text text = tr.GetComponent<Text>();
		text.color = lightYellow;

		sceneButton.GetComponent<Image>().sprite = noSelectButtonSprite;
		tr = sceneButton.transform.GetChild(0);
		text = tr.GetComponent<Text>();
		text.color = new Color(1,0.992f,0.886f);
	}

	public void OnClickBackButton()
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		// If the editor is open, only the editor is closed; otherwise the scene changes.
		if(editSceneAlarmPanelController.gameObject.activeSelf)
		{
			editSceneAlarmPanelController.OnClickBackButton();
		}else if(sceneBoard.activeSelf)
		{
			EasyLoading.Instance.ChangeScene("Main Game");
		}else{
			EasyLoading.Instance.ChangeScene("Main Game");
		}
	}
	public void OnClickSceneButton()
	{
		SetAddButton();
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		mainBoard.transform.localPosition = new Vector3(600,mainBoard.transform.localPosition.y,0);
		mainBoard.SetActive(false);
		sceneBoard.transform.localPosition = new Vector3(0,sceneBoard.transform.localPosition.y,0);
		sceneBoard.SetActive(true);
		bottomPanel.SetActive(true);

		alramButton.GetComponent<Image>().sprite = noSelectButtonSprite;
		Transform tr = alramButton.transform.GetChild(0);
		Text text = tr.GetComponent<Text>();
		text.color = new Color(1,0.992f,0.886f);

		sceneButton.GetComponent<Image>().sprite = selectButtonSprite;
		tr = sceneButton.transform.GetChild(0);
		text = tr.GetComponent<Text>();
		text.color = lightYellow;


	}

	public void OnClickAddButton()
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		SetAddButton();
		editSceneAlarmPanelController.Show();
		editSceneAlarmPanelController.SetNewEdit();
	}
	/// <summary>
	/// With no alarms and select mode off, the click does nothing. With select mode on, the click
	/// clears every row's flag and switches the mode off.
	/// </summary>
	public void OnClickSelectButton()
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		int infosCount = uiController.alarmDataController.GetInfosCount();
		if(infosCount == 0 && !selectMode)
		{
			return;
		}
		if(selectMode)
		{
			for(int i = 0 ; i < uiController.sceneAlarmScrollerController.GetNumberOfCells(uiController.sceneAlarmScrollerController.scroller); i++)
			{
				// The data is cleared, not the cells, which the scroller recycles for the rows in view.
				uiController.alarmDataController.GetAlarmInfo(i).selected = false;
			}
		}
		selectMode = !selectMode;
		// The label switches between the cancel and select texts.
		selectButton.transform.GetChild(0).GetComponent<Text>().text = selectMode ? "取消" : "選擇" ;
		infosCount = uiController.alarmDataController.GetSelectedCount();

		delButton.gameObject.SetActive(infosCount > 0);
		uiController.SceneAlarmScrollViewRefresh();
		delButton.gameObject.SetActive(false);


	}
	/// <summary>
	/// Removes, reloads the view, saves, then reschedules so that notifications for deleted alarms
	/// are dropped. SetAddButton then shows the add button if the list is empty.
	/// </summary>
	public void OnClickDelButton()
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		uiController.alarmDataController.RemoveAllSelected();
		uiController.SceneAlarmScrollViewReloadData();
		uiController.alarmDataController.SaveAll();
		NewSendAlarmNotification();
		SetAddButton();
	}

	/// <summary>
	/// Copies the UI into WakeUpInfo before saving, so the stored and scheduled data match the
	/// widgets. It also resets the "Sleep Five Mins" preference to 0.
	/// </summary>
	public void OnClickSaveButton()
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();


		Debug.Log("OnClickSaveButton()");
		UiToWakeUpInfo();
		uiController.wakeUpDataController.SaveAll();
		NewSendAlarmNotification();
		alertPageController.PopUp("Save OK Image");
		PlayerPrefs.SetInt("Sleep Five Mins", 0);
		PlayerPrefs.Save();


	}

	/// <summary>
	/// Schedules the wake-up for weekday index (0 = Sunday, as DayOfWeek) if that day's button is
	/// on. Example: on Wednesday at 10:00 with wake-up 07:30, index 1 gives this week's Monday
	/// 07:30. That time has passed, so it becomes next Monday. Index 5 gives this Friday 07:30,
	/// unchanged.
	/// </summary>
	void AndroidWakupRing(int index)
	{
		DateTime now = DateTime.Now;
		DateTime utcNow = DateTime.UtcNow;
		int today = (int)now.DayOfWeek;
		WakeUpInfo wakeUpInfo = uiController.wakeUpDataController.wakeUpInfo;

		DateTime sundayDate = now.Date.AddDays(-today);
		WeekDayButtonController weekDay = weekdayButton[index].GetComponent<WeekDayButtonController>();
		if(weekDay.isOn)
		{
			DateTime wakeupTime = sundayDate.AddDays(index);
			wakeupTime = wakeupTime.AddHours(wakeUpInfo.wakeUpHour).AddMinutes(wakeUpInfo.wakeUpMin);
			// The comparison is strict, so a time exactly equal to now stays in this week.
			if(wakeupTime.Ticks < now.Ticks)
			{
				wakeupTime = wakeupTime.AddDays(7);
			}
			Debug.Log("Wake Time = " + wakeupTime.ToString() + " " + index.ToString());
			TimeSpan ts = wakeupTime - now;
			Notification note = new Notification();
			note.title = "鬧鐘";
			note.message = "起床了";
			// The gap is measured in local time and then added to UtcNow, so the fire date is a
			// UTC instant.
			note.fireDate = utcNow.AddSeconds(ts.TotalSeconds);
			note.repeat = NotificationRepeat.Weekday;
			// An empty file name is replaced in the shared WakeUpInfo itself, not just for this
			// notification.
			if(wakeUpInfo.soundFile == string.Empty)
			{
				wakeUpInfo.soundFile = "alarm01";
			}
			// Android gets a full path under persistentDataPath/Sound, while iOSWakupRing passes
			// the bare file name.
			string path = Path.Combine(Application.persistentDataPath, "Sound");
			path = Path.Combine(path, wakeUpInfo.soundFile);
			Debug.Log("Sound Path = " + path);

			note.ringtone = path;
			NotificationDataController.ScheduleNotification(note);

		}


	}
	/// <summary>
	/// Same next-weekday calculation as AndroidWakupRing, with delaySeconds added to the fire date.
	/// NewSendAlarmNotification calls it with 0, 8, 16, 24, 32 and 40 for each day.
	/// </summary>
	void iOSWakupRing(int index,int delaySeconds)
	{
		DateTime now = DateTime.Now;
		DateTime utcNow = DateTime.UtcNow;
		int today = (int)now.DayOfWeek;
		WakeUpInfo wakeUpInfo = uiController.wakeUpDataController.wakeUpInfo;

		DateTime sundayDate = now.Date.AddDays(-today);
		WeekDayButtonController weekDay = weekdayButton[index].GetComponent<WeekDayButtonController>();
		if(weekDay.isOn)
		{
			DateTime wakeupTime = sundayDate.AddDays(index);
			wakeupTime = wakeupTime.AddHours(wakeUpInfo.wakeUpHour).AddMinutes(wakeUpInfo.wakeUpMin);
			if(wakeupTime.Ticks < now.Ticks)
			{
				wakeupTime = wakeupTime.AddDays(7);
			}
			Debug.Log("Wake Time = " + wakeupTime.ToString() + " " + index.ToString());
			if(wakeUpInfo.soundFile == string.Empty)
			{
				wakeUpInfo.soundFile = "alarm01";
			}
			TimeSpan ts = wakeupTime - now;
			Notification note = new Notification();
			note.title = "鬧鐘";
			note.message = "起床了";
			note.fireDate = utcNow.AddSeconds(ts.TotalSeconds + delaySeconds);
			note.repeat = NotificationRepeat.Weekday;
			note.ringtone = wakeUpInfo.soundFile;
			NotificationDataController.ScheduleNotification(note);
			Debug.Log("iOS Wake Up Real Time -> " + note.fireDate.ToString() + " ->" + note.ringtone);
		}
	}

	/// <summary>
	/// Cancelling everything first means each call rebuilds the full set, so it must run after the
	/// alarm data has been changed or saved.
	/// </summary>
	public void NewSendAlarmNotification()
	{

		Notification[] noteList = NotificationDataController.GetNotifications();
		foreach(Notification note in noteList)
		{
			NotificationDataController.CancelNotification(note);
		}
		DateTime now = DateTime.Now;
		DateTime utcNow = DateTime.UtcNow;
		WakeUpInfo wakeUpInfo = uiController.wakeUpDataController.wakeUpInfo;

		if(wakeUpInfo.alramIsOn)
		{

			// Android schedules one weekly notification per weekday; every other platform takes
			// the else branch.
			if(Application.platform == RuntimePlatform.Android)
			{
				for(int i = 0 ; i < 7 ; i++)
				{
					AndroidWakupRing(i);
				}
			}else{
				for(int i = 0 ; i < 7 ; i++)
				{
					for(int j = 0 ; j < 6 ; j ++)
					{
						// j runs 0..5, giving six notifications per day at offsets 0 to 40
						// seconds.
						iOSWakupRing(i,8 * j);
					}
				}
			}
		}

		// Uses this class's alarmDataController, which Awake set to uiController's instance.
		List<AlarmInfo> alarmInfos = alarmDataController.GetAlarmInfos();
		foreach(AlarmInfo info in alarmInfos)
		{
			if(info.isOn)
			{
				// The next occurrence is today or tomorrow. Example: at 22:00, an alarm set for
				// 06:30 moves to tomorrow, 8.5 hours ahead.
				DateTime alarmTime = now.Date;
				alarmTime = alarmTime.AddHours(info.hour);
				alarmTime = alarmTime.AddMinutes(info.min);
				if(now.Ticks > alarmTime.Ticks)
				{
					alarmTime = alarmTime.AddDays(1);
				}
				TimeSpan otherTS = alarmTime - now;


				Notification otherNote = new Notification();
				otherNote.title = "其他鬧鐘";
				// The message is the scene name looked up by info.scene, so scene must be a valid
				// index into sceneName.
				otherNote.message = AlarmDataController.sceneName[info.scene];
				otherNote.fireDate = utcNow.AddSeconds(otherTS.TotalSeconds);
				otherNote.repeat = NotificationRepeat.None;
				// Maps the stored ringtone display name to a file name, falling back to "alarm01"
				// when the lookup is empty.
				string soundFile = ringtoneDataController.GetFileName(info.ringtone);
				if(soundFile == string.Empty)
				{
					soundFile = "alarm01";
				}

				if(Application.platform == RuntimePlatform.Android)
				{
					string path = Path.Combine(Application.persistentDataPath, "Sound");
					path = Path.Combine(path, soundFile);

					otherNote.ringtone = path;
					NotificationDataController.ScheduleNotification(otherNote);
				}else{
					otherNote.ringtone = soundFile;
					// Six one-shot copies at 0, 8, ..., 40 seconds after the alarm time.
					for(int i = 0 ; i < 6 ; i ++)
					{
						Notification newNote = new Notification();
						newNote.title = otherNote.title;
						newNote.message = otherNote.message;
						newNote.fireDate = otherNote.fireDate.AddSeconds(i*8);
						newNote.repeat = otherNote.repeat;
						newNote.ringtone = otherNote.ringtone;
						NotificationDataController.ScheduleNotification(newNote);
					}
				}


			}
		}
	}

	/// <summary>
	/// Schedules through AlarmKit one minute ahead, with the time given in Unix milliseconds.
	/// Example: a UtcNow of 1,000,000 ms past the epoch gives 1,060,000.
	/// </summary>
	void SendAlarmNotification()
	{
		long currentAlarmScheduleTimestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds +
			(1 * 60 * 1000); // 1 分鐘之後 
		Debug.Log(currentAlarmScheduleTimestamp);
		CYBETIX.SDK.AlarmKit.AlarmDataController.ScheduleAlarm(
			currentAlarmScheduleTimestamp,
			0,
			"OWSDK",
			"Alarm Message",
			"a001");
	}

	/// <summary>
	/// Sends one notification at wakeupTime with the given sound file, always under id 47.
	/// </summary>
	void SendNotificationBody(DateTime wakeupTime,string wavName)
	{
		LocalNotificationsManager.SendNotificationByDate( 
			47, 
			wakeupTime,
			"醒來吧！美女", 
			"不要再睡了", 
			"msg2", 
			"mln_blank_notification", 
			"apple", 
			true, true, false, default(Color32),
			wavName);
	}
	/// <summary>
	/// The id is 50 plus days, so for example days 3 uses id 53.
	/// </summary>
	void SendRepeatNotificationBody(DateTime wakeupTime,string wavName,int days)
	{
		Debug.Log("Repeat Notification " + days);
		LocalNotificationsManager.SendRepeatNotificationByDate( 
			50 + days, 
			wakeupTime,
			"醒來吧！美女", 
			"不要再睡了", 
			"msg2", 
			"mln_blank_notification", 
			"apple", 
			true, true, false, default(Color32),
			wavName);
	}

	/// <summary>
	/// The ringtone button's label holds the chosen ringtone name; GetRingtoneName reads it back
	/// for UiToWakeUpInfo.
	/// </summary>
	public void SetRingtoneName(string ringtoneName)
	{
		ringtoneButton.transform.GetChild(0).GetComponent<Text>().text = ringtoneName;
	}
	public string GetRingtoneName()
	{
		Debug.Log("Ringtone name : " + ringtoneButton.transform.GetChild(0).GetComponent<Text>().text);
		return ringtoneButton.transform.GetChild(0).GetComponent<Text>().text;
	}

	/// <summary>
	/// Needs weekdayOnCall and weekdayButton to have at least 7 entries. Syncs the ringtone
	/// selector and the ringtone panel's index to the stored name, and shows the cover when the
	/// alarm switch is off.
	/// </summary>
	public void WakeUpInfoToUi()
	{
		WakeUpInfo wakeUpInfo = uiController.wakeUpDataController.wakeUpInfo;
		alarmOnOffButton.SetIsOn(wakeUpInfo.alramIsOn);
		for(int i = 0 ; i < 7 ; i++)
		{
			WeekDayButtonController weekDay = weekdayButton[i].GetComponent<WeekDayButtonController>();
			weekDay.SetState(wakeUpInfo.weekdayOnCall[i]);
		}
		sleepMoreButton.SetIsOn(wakeUpInfo.sleepMoreIsOn);
		SetRingtoneName(wakeUpInfo.ringtone);
		uiController.ringtoneDataController.SetSelectorByKey(wakeUpInfo.ringtone);
		uiController.ringtonePanelController.index = uiController.ringtoneDataController.selectRingtoneIndex;
		bgmIsOnButton.SetIsOn(wakeUpInfo.bgmIsOn);
		volume = wakeUpInfo.volume;
		wakeUpHourPicker.MoveTo(wakeUpInfo.wakeUpHour);
		wakeUpMinPicker.MoveTo(wakeUpInfo.wakeUpMin);
		sleepHourPicker.MoveTo(wakeUpInfo.sleepHour);
		sleepMinPicker.MoveTo(wakeUpInfo.sleepMin);
		alarmCover.gameObject.SetActive(!alarmOnOffButton.isOn);
	}
	/// <summary>
	/// Empty values fall back to "Sound 01" and "alarm01". Times come from the picker values, not
	/// the input fields.
	/// </summary>
	public void UiToWakeUpInfo()
	{
		WakeUpInfo wakeUpInfo = uiController.wakeUpDataController.wakeUpInfo;
		Debug.Log("alarmOnOffButton.isOn  " + alarmOnOffButton.isOn);
		wakeUpInfo.alramIsOn = alarmOnOffButton.isOn;
		for(int i = 0 ; i < 7 ; i++)
		{
			WeekDayButtonController weekDay = weekdayButton[i].GetComponent<WeekDayButtonController>();
			wakeUpInfo.weekdayOnCall[i] = weekDay.isOn;
		}
		wakeUpInfo.sleepMoreIsOn = sleepMoreButton.isOn;
		wakeUpInfo.ringtone = GetRingtoneName();
		if(wakeUpInfo.ringtone == string.Empty)
		{
			wakeUpInfo.ringtone = "Sound 01";
		}
		wakeUpInfo.soundFile = uiController.ringtoneDataController.GetFileName(wakeUpInfo.ringtone);
		if(wakeUpInfo.soundFile == string.Empty)
		{
			wakeUpInfo.soundFile = "alarm01";
		}
		wakeUpInfo.bgmIsOn = bgmIsOnButton.isOn;
		wakeUpInfo.volume = volume;
		wakeUpInfo.wakeUpHour = wakeUpHourPicker.value;
		wakeUpInfo.wakeUpMin = wakeUpMinPicker.value;
		wakeUpInfo.sleepHour = sleepHourPicker.value;
		wakeUpInfo.sleepMin = sleepMinPicker.value;
	}

	public void SetRingtonSelector()
	{
		uiController.ringtoneDataController.SetSelectorByKey(GetRingtoneName());
	}
	/// <summary>
	/// The add button is visible only while the scene alarm list is empty.
	/// </summary>
	public void SetAddButton()
	{
		if(sceneAlarmScollerController.GetNumberOfCells(scroller) > 0 )
		{
			addButton.SetActive(false);
		}else{
			addButton.SetActive(true);
		}
		Debug.Log("Thie number of cells is " + sceneAlarmScollerController.GetNumberOfCells(scroller));
	}

	/// <summary>
	/// Sends one notification with id 1, the number 10, hard-coded texts and "004.WAV".
	/// </summary>
	public void SendNotification()
	{
		Debug.Log("送出 Notification");
		LocalNotificationsManager.SendNotification(1,10,"title","mss1","msg2","mln_blank_notification","apple",true,true,false,default(Color32),"004.WAV");

	}
	/// <summary>
	/// The cover follows the switch, while buttonOnOff is flipped on its own without reading the
	/// switch.
	/// </summary>
	public void ResetAlarmCover()
	{
		alarmCover.gameObject.SetActive(!alarmOnOffButton.isOn);
		buttonOnOff = !buttonOnOff;
	}

	/// <summary>
	/// Hours wrap 23 to 0 and 0 to 23; the minute methods wrap at 59 the same way, and the sleep
	/// pickers behave alike.
	/// </summary>
	public void WakeUpAddHour()
	{
		wakeUpHourPicker.value++;
		if(wakeUpHourPicker.value > 23)
			wakeUpHourPicker.value = 0;
		wakeUpHourPicker.MoveTo(wakeUpHourPicker.value);
	}
	public void WakeUpSubHour()
	{
		wakeUpHourPicker.value--;
		if(wakeUpHourPicker.value < 0)
			wakeUpHourPicker.value = 23;
		wakeUpHourPicker.MoveTo(wakeUpHourPicker.value);
	}
	public void WakeUpAddMin()
	{
		wakeUpMinPicker.value++;
		if(wakeUpMinPicker.value > 59)
			wakeUpMinPicker.value = 0;
		wakeUpMinPicker.MoveTo(wakeUpMinPicker.value);
	}
	public void WakeUpSubMin()
	{
		wakeUpMinPicker.value--;
		if(wakeUpMinPicker.value < 0)
			wakeUpMinPicker.value = 59;
		wakeUpMinPicker.MoveTo(wakeUpMinPicker.value);
	}
	public void SleepAddHour()
	{
		sleepHourPicker.value++;
		if(sleepHourPicker.value > 23)
			sleepHourPicker.value = 0;
		sleepHourPicker.MoveTo(sleepHourPicker.value);
	}
	public void SleepSubHour()
	{
		sleepHourPicker.value--;
		if(sleepHourPicker.value < 0)
			sleepHourPicker.value = 23;
		sleepHourPicker.MoveTo(sleepHourPicker.value);
	}
	public void SleepAddMin()
	{
		sleepMinPicker.value++;
		if(sleepMinPicker.value > 59)
			sleepMinPicker.value = 0;
		sleepMinPicker.MoveTo(sleepMinPicker.value);
	}
	public void SleepSubMin()
	{
		sleepMinPicker.value--;
		if(sleepMinPicker.value < 0)
			sleepMinPicker.value = 59;
		sleepMinPicker.MoveTo(sleepMinPicker.value);
	}

}
