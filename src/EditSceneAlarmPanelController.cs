/*
 * Edits one scene alarm. SetNewEdit or EditExistAlarmInfo loads an AlarmInfo into the hour and
 * minute pickers, the scene buttons and the ringtone label. Show and Hide slide the panel between
 * x=600 and x=0 over 0.4 seconds with iTween, and the panel is deactivated when the slide-out
 * finishes. GoSave copies the widgets back into the AlarmInfo, adds it if it is new, persists the
 * list and asks the main panel to rebuild notifications.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditSceneAlarmPanelController : MonoBehaviour
{

	public OWAlarm.UiController uiController;
	public AlarmMainPanelController alarmMainPanelController;
	public AlertPageController alertPageController;

	/// <summary>
	/// For an existing alarm this is the list's own object, so GoSave's writes change it in place
	/// and a refresh is enough.
	/// </summary>
	public AlarmInfo alarmInfo;
	public InputField hourInputField;
	public InputField minInputField;
	public SmartPickerController hourPicker;
	public SmartPickerController minPicker;
	public Button[] sceneButtons;
	public Button addButton;
	/// <summary>
	/// Index into sceneButtons; SetSceneButtonColor indexes with it, so it must stay below
	/// sceneButtons.Length.
	/// </summary>
	public int selectScene = 0;
	public Text ringtoneText;
	public float volume = 1.0f;
	public string ringtoneName = "Sound 01";
	public bool isNew = true;

	void Start ()
	{
		hourPicker.value = 12;
		hourPicker.MoveTo(12);
		// Labels come from sceneName, which needs at least as many entries as there are buttons.
		for(int i = 0 ; i < sceneButtons.Length ; i++)
		{
			Transform tr = sceneButtons[i].transform.GetChild(0);
			Text text = tr.GetComponent<Text>();
			text.text = AlarmDataController.sceneName[i];
		}

		SetSceneButtonColor();
	}
	void Update ()
	{
		
	}

	public void OnClickBackButton()
	{
		Hide();
		ZenriNex.ButtonSoundController.Instance.PlayOn();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		// Starts off to the right at x=600 and slides to x=0.
		transform.localPosition = new Vector3(600,0,0);
		iTween.MoveTo(gameObject,iTween.Hash("isLocal",true,"x",0,"time",0.4f,"onCompleteTarget",gameObject,"onComplete","CompleteShow"));
	}
	public void CompleteShow()
	{

	}

	public void Hide()
	{
		// Re-activates the top panel as the slide back out to x=600 begins.
		uiController.topPanel.SetActive(true);
		transform.localPosition = new Vector3(0,0,0);
		iTween.MoveTo(gameObject,iTween.Hash("isLocal",true,"x",600,"time",0.4f,"onCompleteTarget",gameObject,"onComplete","CompleteHide"));
	}
	public void CompleteHide()
	{
		gameObject.SetActive(false);
	}

	public void SetNewEdit()
	{
		isNew = true;
		alarmInfo = new AlarmInfo();
		SetEditAlarmInfo();
	}
	public void EditExistAlarmInfo(AlarmInfo alarmInfo)
	{
		isNew = false;
		this.alarmInfo = alarmInfo;
		SetEditAlarmInfo();
	}
	/// <summary>
	/// Resets every button to white with the light text, then highlights only the selected one in
	/// pink with yellowish text.
	/// </summary>
	public void SetSceneButtonColor()
	{
		for(int i = 0 ; i < sceneButtons.Length ; i++)
		{
			sceneButtons[i].image.color = Color.white;
			Transform tr = sceneButtons[i].transform.GetChild(0);
			Text text = tr.GetComponent<Text>();
			text.color = new Color(1,0.992f,0.886f);
		}
		Color selected = new Color(1,0.5f,0.5f);
		Color textyellowish = new Color(1,0.9f,0.6f);
		sceneButtons[selectScene].image.color = selected;
		Transform tr1 = sceneButtons[selectScene].transform.GetChild(0);
		Text text1 = tr1.GetComponent<Text>();
		text1.color = textyellowish;

	}

	public void SetSelectScene(int select)
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		selectScene = select;
		SetSceneButtonColor();
	}

	public void SetEditAlarmInfo()
	{
		selectScene = alarmInfo.scene;
		hourPicker.MoveTo(alarmInfo.hour);
		minPicker.MoveTo(alarmInfo.min);
		uiController.ringtoneDataController.SetSelectorByKey(alarmInfo.ringtone);
		// Takes the name the selector settled on after the key lookup, not alarmInfo.ringtone
		// directly.
		ringtoneName = uiController.ringtoneDataController.selectRingtoneName;
		ringtoneText.text = ringtoneName;
		volume = alarmInfo.volume;
		SetSceneButtonColor();

	}
	void UiToAlarmInfo()
	{
		alarmInfo.scene = selectScene;
		alarmInfo.hour = hourPicker.value;
		alarmInfo.min = minPicker.value;
		alarmInfo.ringtone = ringtoneName;
		alarmInfo.volume = volume;
	
	}
	public void AddNew()
	{
		uiController.alarmDataController.Add(alarmInfo);
	}

	/// <summary>
	/// Only shows the alert page; the writing is done by GoSave.
	/// </summary>
	public void OnClickSaveButton()
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		alertPageController.PopUp("Scene Save OK Image");
	}

	/// <summary>
	/// Resets lastCallTime before SaveAll so the reset is stored. The GetCloseTime(6,0) result is
	/// discarded.
	/// </summary>
	public void GoSave()
	{
		UiToAlarmInfo();
		if(isNew)
		{
			AddNew();
			// A new alarm changes the row count, so the view is reloaded; an edited one only needs
			// a refresh.
			uiController.SceneAlarmScrollViewReloadData();
		}else{
			uiController.SceneAlarmScrollViewRefresh();
		}
		Hide();
		alarmInfo.lastCallTime = 0;
		uiController.alarmDataController.SaveAll();
		WakeUpDataController.Instance.GetCloseTime(6,0);
		alarmMainPanelController.NewSendAlarmNotification();
		alarmMainPanelController.SetAddButton();
	}

	public void CheckHour()
	{
		// Text that is empty or not a number reads as 0; values are clamped and padded to two
		// digits, so 7 shows as "07".
		int.TryParse(hourInputField.text, out int hour);
		if(hour < 0)
		{
			hour = 0;
		}else if(hour > 23)
		{
			hour = 23;
		}
		hourInputField.text = hour.ToString("00");
	}

	/// <summary>
	/// Same parsing as CheckHour, clamped to 0..59.
	/// </summary>
	public void CheckMin()
	{
		int.TryParse(minInputField.text, out int min);
		if(min < 0)
		{
			min = 0;
		}else if(min > 59)
		{
			min = 59;
		}
		minInputField.text = min.ToString("00");
	}

	/// <summary>
	/// Kept until GoSave writes it into the alarm.
	/// </summary>
	public void SetRingtone(string ringtoneName,float volume)
	{
		this.ringtoneName = ringtoneName;
		this.volume = volume;
		ringtoneText.text = ringtoneName;
	}

	/// <summary>
	/// Wraps 23 to 0 and 0 to 23; the minute methods wrap at 59.
	/// </summary>
	public void AddHour()
	{
		hourPicker.value++;
		if(hourPicker.value > 23)
			hourPicker.value = 0;
		hourPicker.MoveTo(hourPicker.value);
	}
	public void SubHour()
	{
		hourPicker.value--;
		if(hourPicker.value < 0)
			hourPicker.value = 23;
		hourPicker.MoveTo(hourPicker.value);
	}
	public void AddMin()
	{
		minPicker.value++;
		if(minPicker.value > 59)
			minPicker.value = 0;
		minPicker.MoveTo(minPicker.value);
	}
	public void SubMin()
	{
		minPicker.value--;
		if(minPicker.value < 0)
			minPicker.value = 59;
		minPicker.MoveTo(minPicker.value);
	}
}
