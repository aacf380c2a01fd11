/*
 * Collects a player's name, birth date and job on a registration panel, stores them in the shared
 * user info and hands them to the network controller. Awake fills the year and day dropdowns,
 * OnChangeValue keeps the day list matched to the chosen year and month, and the Add/Sub methods
 * step the month and day pickers with wraparound. On OK the picker values, not the dropdowns,
 * supply the birth date. SetOldAccout must be called before OK because its flag picks which
 * network request is sent.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterPage : MonoBehaviour {

    public Dropdown yearDropDown;
    public Dropdown monthDropDown;
    public Dropdown dayDropDown;
    public Dropdown jobsDropDown;
    public InputField firstNameInputField;
    public InputField lastNameInputField;
    public GameObject alertPanel;

    [Header("Other Panel")]
    public GameObject loginPanel;
    public GameObject signUpPanel;

    [Header("Date Picker")]
    public SmartPickerController yearPicker;
    public SmartPickerController monthPicker;
    public SmartPickerController dayPicker;

    [Header("Controller")]
    public NetController netController;

    /// <summary>
    /// Set only through SetOldAccout; true sends RequestLoginAndNewGame and false sends
    /// PatchPlayerdataAndGotoMain in OnClickOkButton.
    /// </summary>
    private bool isOldAccount;

    void Awake() {
        // Years are appended newest first, 2017 down to 1900, giving 118 options after any already
        // in the dropdown.
        for (int i = 2017; i >= 1900; i--) {
            Dropdown.OptionData data = new Dropdown.OptionData();
            data.text = i.ToString();
            yearDropDown.options.Add(data);
        }

        // Appends 2 through 31 after the dropdown's existing options; OnChangeValue later replaces
        // the whole list with 1 to N.
        for (int i = 2; i <= 31; i++) {
            Dropdown.OptionData data = new Dropdown.OptionData();
            data.text = i.ToString();
            dayDropDown.options.Add(data);
        }
    }

    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    public void SetOldAccout(bool flag) {
        isOldAccount = flag;
    }

    public void OnChangeValue() {
        // Both captions must hold plain integers or int.Parse throws; the day count then comes
        // from the calendar, e.g. year 2000 and month 2 give 29, and 2001 and 2 give 28.
        int year = int.Parse(yearDropDown.captionText.text);
        int month = int.Parse(monthDropDown.captionText.text);

        int dayInMonth = System.DateTime.DaysInMonth(year, month);
        // The list is rebuilt only when its size differs from the month length, so switching
        // between two 31-day months leaves the selection untouched.
        if (dayInMonth != dayDropDown.options.Count) {
            int originalValue = dayDropDown.value;
            // Selection is parked at index 0 while the options are cleared and refilled, so it
            // never points past the list being rebuilt.
            dayDropDown.value = 0;

            dayDropDown.options.Clear();
            for (int i = 0; i < dayInMonth; i++) {
                Dropdown.OptionData data = new Dropdown.OptionData();
                data.text = (i + 1).ToString();
                dayDropDown.options.Add(data);
            }

            // Clamps a selection that no longer exists: day 31 (index 30) moving to a 28-day
            // February gives index 27, shown as 28.
            if (originalValue >= dayInMonth) {
                dayDropDown.value = dayInMonth - 1;
            } else {
                dayDropDown.value = originalValue;
            }
            // The caption is written directly so it matches the new list even when the index ends
            // where it started, such as 0.
            dayDropDown.captionText.text = dayDropDown.options[dayDropDown.value].text;
        }
    }

    public void OnClickOkButton() {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        // Both names must be non-empty; otherwise the first empty one, first name checked before
        // last name, gets an error message and nothing is saved or sent.
        if (firstNameInputField.text != string.Empty && lastNameInputField.text != string.Empty) {
            UserInfo userInfo = UserInfoController.Instance.userInfo;
            userInfo.firstName = firstNameInputField.text;
            userInfo.lastName = lastNameInputField.text;
            userInfo.year = yearPicker.value;
            userInfo.month = monthPicker.value;
            userInfo.day = dayPicker.value;
            userInfo.jobs = jobsDropDown.value;
            Debug.Log("firstNameInputField.text " + firstNameInputField.text);
            Debug.Log("lastNameInputField.text " + lastNameInputField.text);
            Debug.Log("<" + userInfo.firstName + ">");
            Debug.Log("<" + userInfo.lastName + ">");

            // The saved story progress is removed before the new profile is written, so a later
            // read of that key finds nothing.
            PlayerPrefs.DeleteKey("Story Progress");

            Debug.Log("<" + userInfo.firstName + ">");
            Debug.Log("<" + userInfo.lastName + ">");
            userInfo.SaveKey();
            Debug.Log("<" + userInfo.firstName + ">");
            Debug.Log("<" + userInfo.lastName + ">");

            if (isOldAccount) {
                netController.updateInfo.first_name = userInfo.firstName;
                netController.updateInfo.last_name = userInfo.lastName;
                // The job is sent as the job dropdown index followed by a fixed suffix, e.g. index
                // 3 becomes "3," plus that suffix.
                netController.updateInfo.job = userInfo.jobs.ToString() + ",師奶";
                netController.updateInfo.doy = userInfo.year;
                netController.updateInfo.dom = userInfo.month;
                netController.updateInfo.dod = userInfo.day;
                netController.RequestLoginAndNewGame();
            } else {
                netController.updateInfo.first_name = userInfo.firstName;
                netController.updateInfo.last_name = userInfo.lastName;
                netController.updateInfo.job = userInfo.jobs.ToString() + ",師奶";
                netController.updateInfo.doy = userInfo.year;
                netController.updateInfo.dom = userInfo.month;
                netController.updateInfo.dod = userInfo.day;
                Debug.Log($"netController.RequestSignIn();                       ->  OK" );
                // This object is handed to the controller only on the new-account path, before the
                // patch request.
                netController.receiptObject = this.gameObject;
                netController.PatchPlayerdataAndGotoMain();
            }
        } else if (firstNameInputField.text == string.Empty) {
            netController.ShowNetMsg("請輸入姓氏", true);
        } else if (lastNameInputField.text == string.Empty) {
            netController.ShowNetMsg("請輸入名字", true);
        }
    }

    public void GotoMainGame() {
        // The open alert popup is closed before the switch to the main game scene.
        alertPanel.GetComponent<AlertPageController>().CancelPopUp();
        Debug.Log("GotoMainGame()");
        EasyLoading.Instance.ChangeScene("Main Game");
    }

    public void AddMonth() {
        // Month wraps from 12 to 1, and the picker scrolls to the zero-based index, so month 1 is
        // MoveTo(0).
        monthPicker.value += 1;
        if (monthPicker.value > 12) {
            monthPicker.value = 1;
        }
        monthPicker.MoveTo(monthPicker.value - 1);
    }

    public void SubMonth() {
        // Stepping below 1 wraps to 12.
        monthPicker.value -= 1;
        if (monthPicker.value <= 0) {
            monthPicker.value = 12;
        }
        monthPicker.MoveTo(monthPicker.value - 1);
    }

    public void AddDay() {
        // Days wrap at 31 whatever month is selected; no month-length check is made here.
        dayPicker.value += 1;
        if (dayPicker.value > 31) {
            dayPicker.value = 1;
        }
        dayPicker.MoveTo(dayPicker.value - 1);
    }

    public void SubDay() {
        // Stepping below 1 wraps to 31.
        dayPicker.value -= 1;
        if (dayPicker.value <= 0) {
            dayPicker.value = 31;
        }
        dayPicker.MoveTo(dayPicker.value - 1);
    }
}
