/*
 * Edits one menstruation period for the date selected on the calendar. OnClickMenstruationButton
 * opens the panel and chooses between editing the period FindInfo returns for that date and
 * creating a new one. The day count buttons and SetDateTimeText then preview the range. OK or
 * delete writes through MenstruationDataController and refreshes the calendar. Alert and preview
 * toggles are stored separately in PlayerPrefs by OnClickSaveButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenstruationPanelcController : MonoBehaviour {
	public Text startDateText;
	public Text daysText;
	public int days = 5;
	public DateTime startTime;

	public JalteVia.UiController uiController;
	public MenstruationDataController menstruationDataController;

	public bool inDuration;
	MenstruationInfo currentMenstruationInfo;

	public Button delButton;
	public Button okButton;

	public Text yearText;

	public OnOffButtonController alertSetting;
	public OnOffButtonController perviewSetting;

	// Use this for initialization
	void Start () {
		daysText.text = days.ToString ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void AddButton () {
		ZenriNex.ButtonSoundController.Instance.PlayOn ();
		// Through these buttons the day count stays between 1 and 8.
		if (days < 8) {
			days++;
			daysText.text = days.ToString ();
			SetDateTimeText ();
		}
	}

	public void SubButton () {
		ZenriNex.ButtonSoundController.Instance.PlayOn ();
		if (days > 1) {
			days--;
			daysText.text = days.ToString ();
			SetDateTimeText ();
		}
	}

	public void ShowPanel(bool flag) {
		this.gameObject.SetActive (flag);
	}
		
	public void SetDateTime(DateTime dt) {
		startTime = dt;
		SetDateTimeText ();
	}

	void SetDateTimeText() {
		DateTime endTime = startTime.AddDays (days - 1);
		// Uses the first three letters of the English weekday name, and a start on the 10th with 5
		// days shows an end on the 14th.
		startDateText.text = startTime.Month + "/" + startTime.Day + " " + startTime.DayOfWeek.ToString ().Substring(0,3) + " ~ " + endTime.Month + "/" + endTime.Day + " " + endTime.DayOfWeek.ToString ().Substring(0,3);
	}

	public void OnClickOkButton() {
		ZenriNex.ButtonSoundController.Instance.PlayOn ();

		if (inDuration) {
			// Edits the stored object in place, so saving picks up the change without adding an
			// entry.
			currentMenstruationInfo.startDate = startTime.Ticks;
			DateTime endTime = startTime.AddDays (days - 1);
			currentMenstruationInfo.endDate = endTime.Ticks;
			menstruationDataController.SaveAll ();
		} else {
			menstruationDataController.AddDuration (startTime, days);	
		}

		uiController.calendar.UpdateDayPanel ();
		this.gameObject.SetActive (false);
		delButton.gameObject.SetActive (true);
		okButton.gameObject.SetActive (false);
	}

	public void OnClickMenstruationButton() {
		ZenriNex.ButtonSoundController.Instance.PlayOn ();
		this.gameObject.SetActive (true);

		DateTime selectDAte = uiController.calendar.SelectedDate;
		long startDayTicks = selectDAte.Ticks;
		long endDayTicks = selectDAte.AddDays (1).Ticks;

		// One day's width in ticks, used to turn a stored span back into a count.
		long oneDay = endDayTicks - startDayTicks;

		currentMenstruationInfo = menstruationDataController.FindInfo (selectDAte);
			

		if (currentMenstruationInfo != null) {
			selectDAte = new DateTime (currentMenstruationInfo.startDate);
			// The count is inclusive, so a start and end four days apart give days 5.
			days = (int)((currentMenstruationInfo.endDate - currentMenstruationInfo.startDate) / oneDay) + 1;
			inDuration = true;
			delButton.gameObject.SetActive (true);
			okButton.gameObject.SetActive (false);
		} else {
			inDuration = false;
			delButton.gameObject.SetActive (false);
			okButton.gameObject.SetActive (true);
		}
		delButton.gameObject.SetActive (inDuration);

		yearText.text = selectDAte.Year.ToString ();
		SetDateTime (selectDAte);
		daysText.text = days.ToString ();

		// Both settings default to 1, shown as on, until saved.
		int id = PlayerPrefs.GetInt ("MenstruatAlert", 1);
		alertSetting.SetIsOn (id == 1);

		id = PlayerPrefs.GetInt ("MenstruatPerview", 1);
		perviewSetting.SetIsOn (id == 1);
	}

	public void OnClickDelButton() {
		ZenriNex.ButtonSoundController.Instance.PlayOn ();

		if (currentMenstruationInfo != null) {
			menstruationDataController.DelInfo (currentMenstruationInfo);
			this.gameObject.SetActive (false);

			uiController.calendar.UpdateDayPanel ();

		}
		// Buttons switch back to create mode even when no entry was loaded.
		delButton.gameObject.SetActive (false);
		okButton.gameObject.SetActive (true);
	}

	public void OnClickSaveButton() {
		ZenriNex.ButtonSoundController.Instance.PlayOn ();

		PlayerPrefs.SetInt ("MenstruatAlert",alertSetting.isOn ? 1 : 0);
		PlayerPrefs.SetInt ("MenstruatPerview", perviewSetting.isOn ? 1 : 0);
		PlayerPrefs.Save ();
	}
}
