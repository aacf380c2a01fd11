using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using JalteVia;
using System;
using I2.Loc;

public class ToDoCellView : EnhancedScrollerCellView {
	public Image icon;
	public Text conText;
	public Button button;
	public Text startTimeText;


	private ToDoInfo toDoInfo;

	// Use this for initialization
	void Start () {
		// Start runs once per cell object, so a reused cell keeps a single listener.
		button.onClick.AddListener(OnClick);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClick() {
		Debug.Log ("On Click " + gameObject.name);
		EditToDoPanelController editToDoPanelController = UiController.Instance.editToDoPanel.GetComponent<EditToDoPanelController>();
		editToDoPanelController.OnClickToDoList (toDoInfo);

		ZenriNex.ButtonSoundController.Instance.PlayOn ();

	}

	public void OnClickIcon() {
		// Changes the shared object, then saves every to-do.
		toDoInfo.complete = !toDoInfo.complete;
		UiController.Instance.toDoDataController.SaveAll ();
		// Gray marks a completed item, matching the tint SetData applies.
		icon.color = toDoInfo.complete ? Color.gray : Color.white;
		UiController.Instance.calendar.UpdateDayPanel ();

		ZenriNex.ButtonSoundController.Instance.PlayOn ();
	}

	public void SetData(ToDoInfo toDoInfo, Image iconImage) {
		this.toDoInfo = toDoInfo;
		conText.text = toDoInfo.content;
		// A null image clears the sprite rather than keeping the icon from the row this view
		// showed before.
		if (iconImage == null) {
			icon.sprite = null;
			Debug.Log ("No Icon Image");
		} else {
			icon.sprite = iconImage.sprite;
		}
		if (toDoInfo.allDay) {
			startTimeText.text = LocalizationManager.GetTranslation ("Full-Day");
		} else {
			DateTime startTime = new DateTime (toDoInfo.startTimeTicks);
			DateTime endTime = new DateTime (toDoInfo.endTimeTicks);
			Debug.Log ("startTime " + startTime.ToString ());
			// Fields are two digits, so 9:05 to 10:30 shows "09:05 ~ 10:30".
			startTimeText.text = startTime.Hour.ToString ("00") + ":" + startTime.Minute.ToString ("00") + " ~ " + endTime.Hour.ToString ("00") + ":" + endTime.Minute.ToString("00");
		}

		icon.color = toDoInfo.complete ? Color.gray : Color.white;
	}
}
