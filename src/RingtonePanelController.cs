/*
 * Drives the ringtone picker panel, which both the main alarm panel and the scene alarm editor
 * open. SetFromMainPanel or SetFormSceneAlarmPanel records the caller in isFromMainPanel and seeds
 * the name, volume and highlighted index. Row clicks then preview sounds and update file, index
 * and name, and OnClickEnterButton writes the choice back to the caller and saves it. Show and
 * Hide slide the panel 800 units vertically with iTween, and the oldIndex captured in Show lets
 * BackToMain detect an unconfirmed change.
 */
using UnityEngine;
using UnityEngine.UI;


using OWAlarm;
using OWAlarm.UI;

public class RingtonePanelController : MonoBehaviour
{
    public UiController uiController;

    public AudioClip audioClip;

    public AudioSource audioSource;

    public Slider volumeSlider;

    public string file;
    public int index;
    /// <summary>
    /// Shares its name with UnityEngine.Object.name, so inside this class it means this field: the
    /// pending ringtone display name.
    /// </summary>
    public string name;

    /// <summary>
    /// The index at the time the panel was shown; BackToMain compares index against it and
    /// remainUnchange restores it.
    /// </summary>
    public int oldIndex;


    public bool isFromMainPanel = true;

    public RingtoneDataController ringtoneDataController;

    public string ringtoneName = string.Empty;
    public float volume = 1.0f;

    void Start()
    {
        // PlayerPrefs returns 0 here if the key was never stored.
        volume = PlayerPrefs.GetFloat("config.soundEffectVolume");
        ringtoneName = ringtoneDataController.selectRingtoneName;

        volumeSlider.value = volume;
        oldIndex = index;

    }

    void Update()
    {

    }

    public void SetFromMainPanel()
    {
		ZenriNex.ButtonSoundController.Instance.PlayOn();
        ringtoneName = uiController.alarmMainPanelController.GetRingtoneName();
        isFromMainPanel = true;
        volume = uiController.alarmMainPanelController.volume;
        volumeSlider.value = volume;
        uiController.alarmMainPanelController.SetRingtonSelector();
        uiController.ringtoneDataController.SetSelectorByKey(ringtoneName);
        // The selector resolves the name to its list position, e.g. "Sound 05" gives 4, and that
        // drives the row highlight after the refresh.
        index = uiController.ringtoneDataController.selectRingtoneIndex;
        uiController.RingtoneScrollViewRefresh();
    }

    public void SetFormSceneAlarmPanel()
    {
		ZenriNex.ButtonSoundController.Instance.PlayOn();
        ringtoneName = uiController.editSceneAlarmPanelController.ringtoneName;
        Debug.Log("SetFormSceneAlarmPanel()"+ringtoneName);
		ZenriNex.ButtonSoundController.Instance.PlayOn();
        isFromMainPanel = false;
        volume = uiController.editSceneAlarmPanelController.volume;
        volumeSlider.value = volume;

        // GameObject.Find needs an active object named "Scene Ringtone Button" whose first child
        // carries a Text.
        GameObject.Find("Scene Ringtone Button").transform.GetChild(0).GetComponent<Text>().text = ringtoneName;
        uiController.ringtoneDataController.SetSelectorByKey(ringtoneName);
        index = uiController.ringtoneDataController.selectRingtoneIndex;
        uiController.RingtoneScrollViewRefresh();
    }


    public void Show()
    {
        BGMController.Instance.SetTempVolume();
        oldIndex = index;
        gameObject.SetActive(true);
        // Starts 800 units below and tweens up to y 0 over 0.4 seconds, then calls CompleteShow.
        transform.localPosition = new Vector3(0f, -800f, 0f);
        iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "y", 0, "time", 0.4f, "onCompleteTarget", gameObject, "onComplete", "CompleteShow"));
    }
    public void CompleteShow()
    {

    }


    public void Hide()
    {
        BGMController.Instance.RestoreVolume();
        uiController.topPanel.SetActive(true);
        transform.localPosition = new Vector3(0f, 0.0f, 0f);
        // CompleteHide deactivates the panel only after the slide-down finishes.
        iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "y", -800, "time", 0.4f, "onCompleteTarget", gameObject, "onComplete", "CompleteHide"));
    }

    public void BackToMain()
    {
		ZenriNex.ButtonSoundController.Instance.PlayOn();
        audioSource.Stop();
        // A differing index means a row was clicked but not confirmed, so a save prompt appears
        // instead of closing.
        if (index != oldIndex)
        {
            uiController.alertPanel.GetComponent<AlertPageController>().PopUp("Save Unchange Image");
        }
        else
        {
            Hide();
        }
    }

    public void remainUnchange()
    {
        index = oldIndex;
    }

    public void CompleteHide()
    {
        gameObject.SetActive(false);
    }

    public void SetAudio(string file)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/Ringtone/" + file);
        audioSource.clip = clip;
        audioSource.Play();
        // The volume comes from the data controller, which ChangeVolume keeps in step with the
        // slider.
        audioSource.volume = ringtoneDataController.volume;
    }

    public void ChangeVolume()
    {
        ringtoneDataController.volume = volumeSlider.value;
        audioSource.volume = volumeSlider.value;
    }


    public void SetRingtoneName(string ringtoneName)
    {
        this.ringtoneName = ringtoneName;
    }

    public void SetRingtoneData(string inFile, int inIndex, string inName)
    {
        file = inFile;
        index = inIndex;
        name = inName;
    }


    /// <summary>
    /// Commits the pending choice: the row's file, index and name become the shared selection and
    /// the caller's button label is updated. The caller then persists it, the main panel through
    /// UiToWakeUpInfo and SaveAll, the scene editor through GoSave.
    /// </summary>
    public void OnClickEnterButton()
    {
		Debug.Log("OnClickEnterButton() "+file);
        uiController.ringtonePanelController.SetAudio(file);
        uiController.ringtoneDataController.selectRingtoneIndex = index;
        uiController.ringtoneDataController.selectRingtoneName = name;
        // ringtoneName must be set here, before the label updates below read it.
        uiController.ringtonePanelController.SetRingtoneName(name);
        if (isFromMainPanel)
        {
            GameObject.Find("Ringtone Button").transform.GetChild(0).GetComponent<Text>().text = ringtoneName;
        }
        else {
            GameObject.Find("Scene Ringtone Button").transform.GetChild(0).GetComponent<Text>().text = ringtoneName;
            uiController.editSceneAlarmPanelController.ringtoneName=ringtoneName;
            uiController.editSceneAlarmPanelController.volume = volumeSlider.value;
        }
        // The slider volume goes to the panel that opened the picker.
        if (isFromMainPanel) uiController.alarmMainPanelController.volume = volumeSlider.value;
        uiController.RingtoneScrollViewRefresh();
        uiController.alertPanel.GetComponent<AlertPageController>().PopUp("Save Ringtone Image");
        if (isFromMainPanel)
        {
            uiController.alarmMainPanelController.UiToWakeUpInfo();
            WakeUpDataController.Instance.SaveAll();
        }
        else
        {
            uiController.editSceneAlarmPanelController.GoSave();
        }
    }
}
