/*
 * Binds the settings screen to the shared UserInfo and ConfigInfo objects. Start loads the config
 * and fills the controls through ConfigToUi, which first calls UserInfoToUi, then repositions the
 * month and day pickers again 0.25 s later. Saving copies the controls back through UiToConnfig,
 * which calls UiToUserInfo, persists them and pushes the profile fields to the server. CompConfig
 * compares every control with the stored values so the back button can ask about unsaved changes.
 * Month and day pickers hold 1-based values, while MoveTo takes a 0-based index.
 */
using UnityEngine.UI;
using UnityEngine;
using OWExtensions;

public class MainSettingController : MonoBehaviour
{
    [Header("Chararcter Info")]
    public InputField firstNameInputField;
    public InputField lastNameInputField;
    public SmartPickerController yearPicker;
    public SmartPickerController monthPicker;
    public SmartPickerController dayPicker;
    public Dropdown jobsDropDown;


    [Header("Sound Info")]
    public OnOffButtonController bgmOnOff;
    public Slider bgmVolumeSlider;
    public OnOffButtonController soundEffectOnOff;
    public Slider soundEffectVolumeSlider;
    public OnOffButtonController mcOnOff;
    public Slider mcVolumeSlider;

    [Header("Other")]
    public OnOffButtonController autoPlayOnOff;
    public Slider playSecondSilder;
    public OnOffButtonController hqOnOff;
    public OnOffButtonController shockOnOff;
    public OnOffButtonController gyroscopeOnOff;
    public OnOffButtonController savePowerOnOff;
    public Button resetButton;
    public Dropdown languageDropDown;
    public Text versionText;


    [Header("Controller")]
    public SettingController settingController;
    public ConfigInfoController configInfoController;

    public AlertPageController alertPageController;
    public GameObject msgObj;
    public Text msgText;
    public NetController netController;

    /// <summary>
    /// Last non-empty first name. UserInfoToUi seeds it, and CheckFirstName restores it when the
    /// field is cleared.
    /// </summary>
    private string oldFirstName = string.Empty;
    private string oldLastName = string.Empty;
    void Start()
    {
        configInfoController.LoadAll();
        ConfigToUi();

        // Repeats the picker MoveTo calls from UserInfoToUi after 0.25 s; Invoke finds the method
        // by name, so renaming PickerUpdate silently disables it.
        Invoke("PickerUpdate", 0.25f);
    }



    // Update is called once per frame
    void Update()
    {

    }
    public void UiToUserInfo()
    {
        UserInfo userInfo = UserInfoController.Instance.userInfo;
        userInfo.firstName = firstNameInputField.text;
        userInfo.lastName = lastNameInputField.text;
        userInfo.year = yearPicker.value;
        userInfo.month = monthPicker.value;
        userInfo.day = dayPicker.value;
        userInfo.jobs = jobsDropDown.value;

    }
    public void UserInfoToUi()
    {

        UserInfo userInfo = UserInfoController.Instance.userInfo;

        oldFirstName = userInfo.firstName;
        oldLastName = userInfo.lastName;

        firstNameInputField.text = userInfo.firstName;
        lastNameInputField.text = userInfo.lastName;
        yearPicker.value = userInfo.year;
        monthPicker.value = userInfo.month;
        dayPicker.value = userInfo.day;
        jobsDropDown.value = userInfo.jobs;

        // The value is 1-based and the picker index is 0-based: month 3 moves to index 2, day 31
        // to index 30.
        monthPicker.MoveTo(userInfo.month - 1);
        dayPicker.MoveTo(userInfo.day - 1);

    }

    public void PickerUpdate()
    {
        UserInfo userInfo = UserInfoController.Instance.userInfo;
        monthPicker.MoveTo(userInfo.month - 1);
        dayPicker.MoveTo(userInfo.day - 1);
    }

    public void ConfigToUi()
    {
        UserInfoToUi();
        Debug.Log("...................................................... ConfigToUi()");
        ConfigInfo config = configInfoController.config;
        bgmOnOff.SetIsOn(config.isBgm);
        bgmVolumeSlider.value = config.bgmVolume;
        soundEffectOnOff.SetIsOn(config.isSoundEffect);
        soundEffectVolumeSlider.value = config.soundEffectVolume;
        mcOnOff.SetIsOn(config.isMc);
        mcVolumeSlider.value = config.mcVolume;

        autoPlayOnOff.SetIsOn(config.isAutoPlay);
        playSecondSilder.value = config.playSeconds;
        hqOnOff.SetIsOn(config.isHq);
        shockOnOff.SetIsOn(config.isShock);
        gyroscopeOnOff.SetIsOn(config.isGyroscope);
        savePowerOnOff.SetIsOn(config.isSavePower);


        languageDropDown.value = config.languageCode;
        versionText.text = Application.version;

        // Hidden first so every call re-evaluates; the reset button shows only when story progress
        // is at least 13.
        resetButton.gameObject.SetActive(false);
        GameInfo gameInfo = GameInfoController.Instance.gameInfo;
        if (gameInfo.storyProgress >= 13)
        {
            resetButton.gameObject.SetActive(true);
        }
    }

    public void UiToConnfig()
    {
        UiToUserInfo();

        ConfigInfo config = configInfoController.config;
        config.isBgm = bgmOnOff.isOn;
        config.bgmVolume = bgmVolumeSlider.value;
        config.isSoundEffect = soundEffectOnOff.isOn;
        config.soundEffectVolume = soundEffectVolumeSlider.value;
        config.isMc = mcOnOff.isOn;
        config.mcVolume = mcVolumeSlider.value;

        config.isAutoPlay = autoPlayOnOff.isOn;
        config.playSeconds = playSecondSilder.value;
        config.isHq = hqOnOff.isOn;
        config.isShock = shockOnOff.isOn;
        config.isGyroscope = gyroscopeOnOff.isOn;
        config.isSavePower = savePowerOnOff.isOn;

        config.languageCode = languageDropDown.value;
        // versionText is filled from Application.version in ConfigToUi, so saving stamps the
        // running app version into the config.
        config.version = versionText.text;
    }

    /// <summary>
    /// Returns true only when no control differs from the stored values, and false at the first
    /// mismatch, config first, then user info. Slider floats are compared exactly, so any slider
    /// move counts as a change.
    /// </summary>
    public bool CompConfig()
    {
        ConfigInfo config = configInfoController.config;
        // Because ConfigToUi writes Application.version into versionText, a stored config with
        // another version always reports a change.
        if (
            config.isBgm != bgmOnOff.isOn ||
            config.bgmVolume != bgmVolumeSlider.value ||
            config.isSoundEffect != soundEffectOnOff.isOn ||
            config.soundEffectVolume != soundEffectVolumeSlider.value ||
            config.isMc != mcOnOff.isOn ||
            config.mcVolume != mcVolumeSlider.value ||

            config.isAutoPlay != autoPlayOnOff.isOn ||
            config.playSeconds != playSecondSilder.value ||
            config.isHq != hqOnOff.isOn ||
            config.isShock != shockOnOff.isOn ||
            config.isGyroscope != gyroscopeOnOff.isOn ||
            config.isSavePower != savePowerOnOff.isOn ||

            config.languageCode != languageDropDown.value ||
            config.version != versionText.text)
        {
            return false;
        }

        UserInfo userInfo = UserInfoController.Instance.userInfo;
        if (
            userInfo.firstName != firstNameInputField.text ||
            userInfo.lastName != lastNameInputField.text ||
            userInfo.year != yearPicker.value ||
            userInfo.month != monthPicker.value ||
            userInfo.day != dayPicker.value ||
            userInfo.jobs != jobsDropDown.value)
        {
            return false;
        }

        return true;
    }


    public void OnClickSaveButton()
    {

        // Must run before SaveAll so the saved config holds the control values, and before the
        // reads below so userInfo already has the edited names and date.
        UiToConnfig();
        configInfoController.SaveAll();
        configInfoController.SavePlayerPrefs();


        UserInfo userInfo = UserInfoController.Instance.userInfo;
        netController.updateInfo.first_name = userInfo.firstName;
        netController.updateInfo.last_name = userInfo.lastName;
        // The job goes out as the dropdown index followed by a comma and fixed text; for example,
        // index 2 sends "2," followed by that text.
        netController.updateInfo.job = userInfo.jobs.ToString() + ",師奶";
        netController.updateInfo.doy = userInfo.year;
        netController.updateInfo.dom = userInfo.month;
        netController.updateInfo.dod = userInfo.day;
        // Every updateInfo field is filled before this call, which sends them.
        netController.UpdatePlayerdata();
        UserInfoController.Instance.userInfo.SaveKey();

        ZenriNex.ButtonSoundController.Instance.Reset();
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    public void UpdateBgmVolume()
    {
        AudioSource mainObjAudio = settingController.mainDataObj.GetComponent<AudioSource>();
        // When switched off, the volume is forced to 0 while the slider keeps its value, so
        // switching back on restores it.
        if (bgmOnOff.isOn)
        {
            mainObjAudio.volume = bgmVolumeSlider.value;
        }
        else
        {
            mainObjAudio.volume = 0;
        }
    }

    public void Logout()
    {

        // Registers this object as the receipt object before the request, as ExchangeController
        // does.
        netController.receiptObject = gameObject;
        netController.ShowNetMsg("連接伺服器中",false,0,true);
        netController.RequestLogout();
        // The local user reset and new-game config save run right after RequestLogout returns,
        // without waiting on any reply here.
        UserInfoController.Instance.InitUser();

        ConfigInfoController.Instance.SetNewGame();
        ConfigInfoController.Instance.SaveAll();
        ConfigInfoController.Instance.SavePlayerPrefs();
    }
    public void OWCheckChange()
    {
    }
    public void CheckFirstName()
    {
        // An emptied field restores the previous name; any other text becomes the new fallback.
        if (firstNameInputField.text == string.Empty)
        {
            firstNameInputField.text = oldFirstName;
        }
        else
        {
            oldFirstName = firstNameInputField.text;
        }
    }
    public void CheckLastName()
    {
        if (lastNameInputField.text == string.Empty)
        {
            lastNameInputField.text = oldLastName;
        }
        else
        {
            oldLastName = lastNameInputField.text;
        }
    }
    public void AddMonth()
    {
        // Wraps 12 to 1: value 12 becomes 13, resets to 1 and moves to index 0.
        monthPicker.value++;
        if (monthPicker.value > 12)
        {
            monthPicker.value = 1;
        }
        monthPicker.MoveTo(monthPicker.value - 1);
    }
    public void SubMonth()
    {
        monthPicker.value--;
        // Wraps 1 to 12: value 1 becomes 0, resets to 12 and moves to index 11.
        if (monthPicker.value <= 0)
        {
            monthPicker.value = 12;
        }
        monthPicker.MoveTo(monthPicker.value - 1);
    }
    public void AddDay()
    {
        dayPicker.value++;
        // Days wrap at 31 whatever the month, so the picker does not check the date against the
        // month or year.
        if (dayPicker.value > 31)
        {
            dayPicker.value = 1;
        }
        dayPicker.MoveTo(dayPicker.value - 1);
    }
    public void SubDay()
    {
        dayPicker.value--;
        if (dayPicker.value <= 0)
        {
            // Day 1 becomes 0, wraps to 31 and moves to index 30.
            dayPicker.value = 31;
        }
        dayPicker.MoveTo(dayPicker.value - 1);
    }

}
