/*
 * One row of the alarm list, showing an AlarmInfo's time, scene name, on/off state and selection
 * checkbox. Its buttons open the alarm in the scene editor, toggle its selection for deletion, or
 * switch it on and off. The toggles write to the AlarmInfo given to SetData and then save all
 * alarms through the alarm data controller.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using OWAlarm;

public class SceneAlarmCellView : EnhancedScrollerCellView
{
    public Text sceneText;
    public Text timeText;
	public GameObject checkBox;
	public GameObject checkBoxMark;

	public OnOffButtonController isOnButton;

    public AlarmInfo alarmInfo;

    public void SetData(AlarmInfo alarmInfo)
    {
        this.alarmInfo = alarmInfo;
        RefreshCellView();
    }

    public void OnClickEditButton()
    {
		Debug.Log("OnClickEditButton");
        EditSceneAlarmPanelController editSceneAlarmPanelController = UiController.Instance.editSceneAlarmPanelController;
        editSceneAlarmPanelController.EditExistAlarmInfo(alarmInfo);
        editSceneAlarmPanelController.Show();
        Debug.Log( "Rington NAME = " + alarmInfo.ringtone);
        // Copies the alarm's ringtone name onto the editor's ringtone button label, found by
        // object name.
        GameObject.Find("Scene Ringtone Button").transform.GetChild(0).GetComponent<Text>().text = alarmInfo.ringtone;

		ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    public void OnClickSelectButton()
    {
		ZenriNex.ButtonSoundController.Instance.PlayOn();
        alarmInfo.selected = !alarmInfo.selected;
        checkBoxMark.SetActive(alarmInfo.selected);
        UiController.Instance.alarmDataController.SaveAll();

        //checkbox link BTN-DELETE
        int selCount = UiController.Instance.alarmDataController.GetSelectedCount();
        // The delete button stays visible while at least one alarm is selected, e.g. deselecting
        // the last one hides it.
        UiController.Instance.alarmMainPanelController.delButton.gameObject.SetActive((selCount>0));
    }

    public void OnClickIsOnButton()
    {
        alarmInfo.isOn = isOnButton.isOn;
		alarmInfo.lastCallTime = 0;
        UiController.Instance.alarmDataController.SaveAll();
        WakeUpDataController.Instance.GetCloseTime(6,0);
        // After saving the new on/off state, the main panel sends the alarm notification again.
        UiController.Instance.alarmMainPanelController.NewSendAlarmNotification();
		ZenriNex.ButtonSoundController.Instance.PlayOn();
    }
    
    public override void RefreshCellView()
	{
        // set the UI text
        timeText.text = alarmInfo.hour.ToString("00") + ":" + alarmInfo.min.ToString("00");
        // The time above is padded to two digits, e.g. hour 7 and minute 5 show as 07:05;
        // alarmInfo.scene is an index into AlarmDataController.sceneName.
        sceneText.text = AlarmDataController.sceneName[alarmInfo.scene];
		isOnButton.isOn = alarmInfo.isOn;
		checkBoxMark.SetActive(alarmInfo.selected);
		// Checkboxes appear only while the main panel is in select mode.
		checkBox.SetActive(UiController.Instance.alarmMainPanelController.selectMode);
	}

    public void OWCheckChange()
    {
        
    }
}
