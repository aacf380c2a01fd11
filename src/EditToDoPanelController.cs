using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JalteVia;
public class EditToDoPanelController : MonoBehaviour
{

    public ToDoDataController toDoDataController;
    public IconDataController iconDataController;
    /// <summary>
    /// True while a slide tween runs; MoveEditPage ignores calls until LeftPanelComplete or
    /// RightPanelComplete clears it.
    /// </summary>
    public bool locked;
    public System.DateTime currentDateTime;
    public Text dateText;
    public InputField content;
    /// <summary>
    /// Icon chosen for the entry; a new entry starts with 0.
    /// </summary>
    public int iconId;
    public int iconGroup;
    public Image iconImage;
    public OnOffButtonController allDayButton;
    public TimePicker startTimerPicker;
    public InputField startHour;
    public InputField startMin;
    public TimePicker endTimerPicker;
    public InputField endHour;
    public InputField endMin;
    public OnOffButtonController everyWeek;
    public Button delButton;
    /// <summary>
    /// True for an entry being created. It chooses between AddNewToDoInfo and UpdateToDoInfo on
    /// save, and decides whether the save button appears when the slide-in ends.
    /// </summary>
    public bool isNew;
    public Button saveButton;
    /// <summary>
    /// These picker values, not the hour and minute text fields, are what UiToToDoInfo reads when
    /// saving.
    /// </summary>
    [Header("Time Picker")]
    public SmartPickerController startHourPicker;
    public SmartPickerController startMinPicker;
    /// <summary>
    /// The covers are active while time editing is off; the step methods below check them and
    /// refuse changes.
    /// </summary>
    public GameObject startTimePickerCover;
    public SmartPickerController endHourPicker;
    public SmartPickerController endMinPicker;
    public GameObject endTimePickerCover;
    private JalteVia.UiController uiController;
    /// <summary>
    /// Entry being edited, or null while a new one is created.
    /// </summary>
    private ToDoInfo editToDoInfo;
    public AlertPageController alertPage;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Also takes the data controller from the UI controller, replacing any reference set on the
    /// field.
    /// </summary>
    public void SetupUiController(JalteVia.UiController uiController)
    {
        this.uiController = uiController;
        toDoDataController = uiController.toDoDataController;
    }

    public void OnClickAddNewToDoButton()
    {
        iconId = 0;
        iconGroup = 0;
        // Icon id 0 supplies the default sprite for a new entry.
        iconImage.sprite = iconDataController.FindImageById(0).sprite;
        editToDoInfo = null;
        ResetUi();
        // No stored entry exists yet, so delete is hidden.
        delButton.gameObject.SetActive(false);
        MoveEditPage();
        // Setting isNew after MoveEditPage is still in time, because LeftPanelComplete reads it
        // only when the 0.4 second slide ends.
        isNew = true;
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    public void OnClickDelButton()
    {
        DelToDoInfo();
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    public void OnClickToDoList(ToDoInfo toDoInfo)
    {
        editToDoInfo = toDoInfo;
        // The form is filled before the slide, so the fields are already right when the panel
        // appears.
        ToDoInfoToUi();
        delButton.gameObject.SetActive(true);
        MoveEditPage();
        isNew = false;

        iconId = toDoInfo.iconId;
        iconGroup = toDoInfo.iconGroup;
        iconImage.sprite = iconDataController.FindImageById(iconId).sprite;
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    public void OnClickBackButton()
    {
        // With the panel active, this slides it out to the right without saving.
        MoveEditPage();
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    /// <summary>
    /// Toggles on whether the panel object is active. Inactive means slide in to x 0 and hide the
    /// bottom panel; active means slide out to x 640, where RightPanelComplete deactivates it.
    /// Calls made during a running slide are dropped, so a double tap does not start two tweens.
    /// </summary>
    private void MoveEditPage()
    {
        if (!locked)
        {
            locked = true;
            if (!gameObject.activeSelf)
            {
                // The save button stays hidden during either slide; the completion callbacks
                // decide whether it comes back.
                saveButton.gameObject.SetActive(false);
                gameObject.SetActive(true);
                iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "x", 0, "time", .4f, "onCompleteTarget", gameObject, "onComplete", "LeftPanelComplete"));
                uiController.bottomPanel.SetActive(false);
            }
            else
            {
                saveButton.gameObject.SetActive(false);
                iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "x", 640, "time", .4f, "onCompleteTarget", gameObject, "onComplete", "RightPanelComplete"));
            }
        }
    }

    /// <summary>
    /// iTween calls this by name when the slide-in ends. For an existing entry the save button
    /// stays hidden until OWCheckChange reveals it after an edit.
    /// </summary>
    void LeftPanelComplete()
    {
        locked = false;
        saveButton.gameObject.SetActive(isNew);
    }

    /// <summary>
    /// iTween calls this by name when the slide-out ends. Deactivating the panel here is what makes
    /// the next MoveEditPage slide it in again.
    /// </summary>
    void RightPanelComplete()
    {
        locked = false;
        gameObject.SetActive(false);
        uiController.bottomPanel.SetActive(true);
        saveButton.gameObject.SetActive(false);
    }

    public void OnClickSaveButton()
    {
        bool inverseTime = false;
        ToDoInfo todoInfo = new ToDoInfo();
        // The scratch entry is used only to compare times; passing false keeps RenewWeekList from
        // seeing this throwaway copy.
        UiToToDoInfo(todoInfo, false);

        if (!todoInfo.allDay)
        {
            // Equal start and end pass the check. Example: start 14:30 and end 09:00 give larger
            // start ticks, so the alert pops up and nothing is stored or sent.
            inverseTime = todoInfo.startTimeTicks > todoInfo.endTimeTicks;
            Debug.Log("S " + todoInfo.startTimeTicks + " E " + todoInfo.endTimeTicks + " " + inverseTime);
        }

        if (inverseTime)
        {
            alertPage.PopUp();
        }
        else
        {
            if (isNew)
            {
                AddNewToDoInfo();
            }
            else
            {
                UpdateToDoInfo();
            }
        }

        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    private void AddNewToDoInfo()
    {
        ToDoInfo toDoInfo = new ToDoInfo();
        UiToToDoInfo(toDoInfo);

        long ticks = currentDateTime.Ticks;
        Dictionary<long, ToDoInfoList> toDoDic = toDoDataController.toDoDic;
        if (toDoDic.ContainsKey(ticks))
        {
            ToDoInfoList toDoInfoList = toDoDic[ticks];
            toDoInfoList.toDoInfos.Add(toDoInfo);
        }
        else
        {
            ToDoInfoList toDoInfoList = new ToDoInfoList();
            toDoInfoList.toDoInfos.Add(toDoInfo);
            toDoDic.Add(ticks, toDoInfoList);
            toDoDataController.SetCurrentToDoInfoListByKey(ticks);
        }
        toDoDataController.RenewTempList();
        MoveEditPage();

        // notificationId is set after the entry is in the list but before SaveAll, so the saved
        // entry keeps the id. All-day entries get 0 and no notification.
        if (toDoInfo.allDay)
        {
            toDoInfo.notificationId = 0;
        }
        else
        {
            // Now.Ticks / 10 counts microseconds, and % 1000000000 keeps the last nine digits, so
            // the id stays below 1,000,000,000 and fits an int. Example: ticks 637000000012345678
            // become 63700000001234567, kept as 1234567.
            toDoInfo.notificationId = (int)(System.DateTime.Now.Ticks / 10 % 1000000000);
            toDoDataController.SendLocalPushNotification(toDoInfo);
        }

        toDoDataController.SaveAll();
        Debug.Log("................... is  new 2");
        uiController.ReloadScrollerData();
    }

    /// <summary>
    /// UiToToDoInfo copies the edited fields first, so allDay and the times the notification sees
    /// are the values of this edit.
    /// </summary>
    private void UpdateToDoInfo()
    {
        UiToToDoInfo(editToDoInfo);
        if (editToDoInfo.allDay)
        {
            editToDoInfo.notificationId = 0;
        }
        else
        {
            // Same id scheme as AddNewToDoInfo: the last nine digits of the current time in
            // microseconds.
            editToDoInfo.notificationId = (int)(System.DateTime.Now.Ticks / 10 % 1000000000);
            toDoDataController.SendLocalPushNotification(editToDoInfo);
        }

        toDoDataController.RenewTempList();
        MoveEditPage();
        uiController.ReloadScrollerData();
        toDoDataController.SaveAll();

    }

    /// <summary>
    /// Copies every form field into the given entry. For a timed entry, start and end are midnight
    /// of currentDateTime plus the picker hour and minute; for example, pickers 9 and 30 give that
    /// midnight plus 9 h 30 min, in ticks. All-day entries store 0 for both, and flag true also
    /// passes the entry to RenewWeekList.
    /// </summary>
    private void UiToToDoInfo(ToDoInfo todoInfo, bool flag = true)
    {
        todoInfo.ticks = currentDateTime.Date.Ticks;
        todoInfo.content = content.text;
        todoInfo.iconId = iconId;
        todoInfo.iconGroup = iconGroup;
        todoInfo.allDay = allDayButton.isOn;
        if (todoInfo.allDay)
        {
            todoInfo.startTimeTicks = 0;
            todoInfo.endTimeTicks = 0;
        }
        else
        {
            int startHourTime = startHourPicker.value;
            int startMinTime = startMinPicker.value;
            int endHourTime = endHourPicker.value;
            int endMinTime = endMinPicker.value;
            System.DateTime startDT = currentDateTime.Date;
            System.DateTime endDT = currentDateTime.Date;
            startDT = startDT.AddHours(startHourTime).AddMinutes(startMinTime);
            endDT = endDT.AddHours(endHourTime).AddMinutes(endMinTime);
            todoInfo.startTimeTicks = startDT.Ticks;
            todoInfo.endTimeTicks = endDT.Ticks;
        }
        todoInfo.everyWeek = everyWeek.isOn;

        if(flag)
            toDoDataController.RenewWeekList(todoInfo);
    }

    public void SetDateTime(System.DateTime dateTime, string dateString)
    {
        // The time of day is dropped so that currentDateTime stays a midnight value usable as the
        // day key. The label text is shown as the caller passes it.
        currentDateTime = dateTime.Date;
        dateText.text = dateString;
    }

    /// <summary>
    /// Defaults for a new entry are the fixed placeholder content, all day on and weekly off. The
    /// all-day state then zeroes and locks the time inputs.
    /// </summary>
    public void ResetUi()
    {
        content.text = "預設值";
        allDayButton.SetIsOn(true);
        everyWeek.SetIsOn(false);
        SetTimeEditInteractableByButtonState();
    }

    /// <summary>
    /// Requires editToDoInfo to be set. Times are rebuilt from the stored ticks and written to the
    /// text fields, the timer pickers and the hour and minute pickers, so all three show the same
    /// value; a stored 09:05 shows "09" and "05".
    /// </summary>
    public void ToDoInfoToUi()
    {
        content.text = editToDoInfo.content;
        allDayButton.SetIsOn(editToDoInfo.allDay);
        everyWeek.SetIsOn(editToDoInfo.everyWeek);
        System.DateTime startTime = new System.DateTime(editToDoInfo.startTimeTicks);
        System.DateTime endTime = new System.DateTime(editToDoInfo.endTimeTicks);
        // All-day entries store 0 ticks, so their times are not copied; the call below zeroes the
        // inputs instead.
        if (!editToDoInfo.allDay)
        {
            startHour.text = startTime.Hour.ToString("00");
            startMin.text = startTime.Minute.ToString("00");
            endHour.text = endTime.Hour.ToString("00");
            endMin.text = endTime.Minute.ToString("00");

            startTimerPicker.SetTime(startTime.Hour, startTime.Minute);
            endTimerPicker.SetTime(endTime.Hour, endTime.Minute);

            startHourPicker.MoveTo(startTime.Hour);
            startMinPicker.MoveTo(startTime.Minute);
            endHourPicker.MoveTo(endTime.Hour);
            endMinPicker.MoveTo(endTime.Minute);
        }
        SetTimeEditInteractableByButtonState();
    }

    /// <summary>
    /// true enables editing. The inverted flag locks the timer pickers and shows the covers that
    /// the step methods check.
    /// </summary>
    public void SetTimeEditInteractable(bool flag)
    {
        startHour.interactable = flag;
        startMin.interactable = flag;
        endHour.interactable = flag;
        endMin.interactable = flag;
        startTimerPicker.SetLock(!flag);
        endTimerPicker.SetLock(!flag);
        startTimePickerCover.SetActive(!flag);
        endTimePickerCover.SetActive(!flag);
    }

    /// <summary>
    /// Keeps the time inputs in step with the all-day button. When it is on, they are locked and
    /// set to 00:00 everywhere, so a later switch to timed starts from midnight.
    /// </summary>
    public void SetTimeEditInteractableByButtonState()
    {
        SetTimeEditInteractable(!allDayButton.isOn);
        if (allDayButton.isOn)
        {
            startHour.text = "00";
            startMin.text = "00";
            endHour.text = "00";
            endMin.text = "00";
            startTimerPicker.SetTime(0, 0);
            endTimerPicker.SetTime(0, 0);

            startHourPicker.MoveTo(0);
            startMinPicker.MoveTo(0);
            endHourPicker.MoveTo(0);
            endMinPicker.MoveTo(0);
        }
    }

    void DelToDoInfo()
    {
        toDoDataController.DelToDoInfo(editToDoInfo);

        uiController.ReloadScrollerData();
        MoveEditPage();
    }

    /// <summary>
    /// The sprite comes from the clicked icon, whose IconInfo supplies the id and group. An id
    /// different from the current one reveals the save button. With onlyIcon false, the entry text
    /// is replaced by the icon's description, which is how a new entry started from an icon gets
    /// its default text.
    /// </summary>
    public void SetIconImage(Image iconImage, bool onlyIcon)
    {
        this.iconImage.sprite = iconImage.sprite;
        IconInfo info = iconImage.GetComponent<IconInfo>();
        if (iconId != info.id)
        {
            OWCheckChange();
        }
        iconId = info.id;
        iconGroup = info.group;
        if (!onlyIcon)
        {
            content.text = info.description;
        }
    }

    /// <summary>
    /// Clamps hours to 0..23 and minutes to 0..59, then rewrites each field with two digits; "75"
    /// in a minute field becomes "59", and "7" becomes "07". Only the text fields change here; the
    /// pickers that the save path reads are not updated.
    /// </summary>
    public void OnEndEditInputField()
    {
        int sh = int.Parse(startHour.text);
        int sm = int.Parse(startMin.text);
        int eh = int.Parse(endHour.text);
        int em = int.Parse(endMin.text);

        if (sh > 23) { sh = 23; }
        if (eh > 23) { eh = 23; }
        if (sm > 59) { sm = 59; }
        if (em > 59) { em = 59; }

        if (sh < 0) { sh = 0; }
        if (eh < 0) { eh = 0; }
        if (sm < 0) { sm = 0; }
        if (em < 0) { em = 0; }

        startHour.text = sh.ToString("00");
        startMin.text = sm.ToString("00");
        endHour.text = eh.ToString("00");
        endMin.text = em.ToString("00");
    }

    /// <summary>
    /// On a new entry editToDoInfo is null, so any text counts as a change.
    /// </summary>
    public void CheckDifferentText()
    {
        if (editToDoInfo?.content != content.text)
        {
            OWCheckChange();
        }
    }

    /// <summary>
    /// Any detected change shows the save button, including for an existing entry where
    /// LeftPanelComplete left it hidden.
    /// </summary>
    void OWCheckChange()
    {
        Debug.Log("OWCheckChange");
        saveButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Step buttons are refused while the start cover is active, which is while all day is on.
    /// Hours wrap, so 23 plus one becomes 0.
    /// </summary>
    public void StartAddHour()
    {
        if (startTimePickerCover.activeSelf)
            return;

        startHourPicker.value = startHourPicker.value + 1;
        if (startHourPicker.value > 23) { startHourPicker.value = 0; }
        startHourPicker.MoveTo(startHourPicker.value);
    }

    /// <summary>
    /// 0 minus one wraps to 23.
    /// </summary>
    public void StartSubHour()
    {
        if (startTimePickerCover.activeSelf)
            return;

        startHourPicker.value = startHourPicker.value - 1;
        if (startHourPicker.value < 0) { startHourPicker.value = 23; }
        startHourPicker.MoveTo(startHourPicker.value);
    }

    /// <summary>
    /// Minutes wrap at the top: 59 plus one becomes 0.
    /// </summary>
    public void StartAddMin()
    {
        if (startTimePickerCover.activeSelf)
            return;

        startMinPicker.value = startMinPicker.value + 1;
        if (startMinPicker.value > 59) { startMinPicker.value = 0; }
        startMinPicker.MoveTo(startMinPicker.value);
    }

    /// <summary>
    /// 0 minus one wraps to 59.
    /// </summary>
    public void StartSubMin()
    {
        if (startTimePickerCover.activeSelf)
            return;

        startMinPicker.value = startMinPicker.value - 1;
        if (startMinPicker.value < 0) { startMinPicker.value = 59; }
        startMinPicker.MoveTo(startMinPicker.value);
    }

    /// <summary>
    /// Same as StartAddHour, but for the end time and gated by the end cover.
    /// </summary>
    public void EndAddHour()
    {
        if (endTimePickerCover.activeSelf)
            return;

        endHourPicker.value = endHourPicker.value + 1;
        if (endHourPicker.value > 23) { endHourPicker.value = 0; }
        endHourPicker.MoveTo(endHourPicker.value);
    }

    /// <summary>
    /// End hour 0 minus one wraps to 23.
    /// </summary>
    public void EndSubHour()
    {
        if (endTimePickerCover.activeSelf)
            return;

        endHourPicker.value = endHourPicker.value - 1;
        if (endHourPicker.value < 0) { endHourPicker.value = 23; }
        endHourPicker.MoveTo(endHourPicker.value);
    }

    /// <summary>
    /// End minute 59 plus one wraps to 0.
    /// </summary>
    public void EndAddMin()
    {
        if (endTimePickerCover.activeSelf)
            return;

        endMinPicker.value = endMinPicker.value + 1;
        if (endMinPicker.value > 59) { endMinPicker.value = 0; }
        endMinPicker.MoveTo(endMinPicker.value);
    }
    /// <summary>
    /// End minute 0 minus one wraps to 59.
    /// </summary>
    public void EndSubMin()
    {
        if (endTimePickerCover.activeSelf)
            return;

        endMinPicker.value = endMinPicker.value - 1;
        if (endMinPicker.value < 0) { endMinPicker.value = 59; }
        endMinPicker.MoveTo(endMinPicker.value);
    }
}
