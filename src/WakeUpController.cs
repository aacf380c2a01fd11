/*
 * Handles the alarm's wake/snooze slider. ChangeValue reacts to the slider reaching either end,
 * shows an effect, and through ShowSlider starts a two-second wait before taking the wake path or
 * the five-minute snooze path. Snooze stops the alarm, schedules a local notification five minutes
 * ahead with the alarm's sound file, then after a short Invoke plays the sleep dialogue and
 * increments the PlayerPrefs snooze counter. Waking plays the get-up dialogue and resets that
 * counter to 0, and ChangeValue reads the counter to allow at most three snoozes.
 */
using OWMainGame;
using CYBETIX.SDK.NotificationKit;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class WakeUpController : MonoBehaviour
{
    public GameUiController gameUiController;
    public DialogueManager dialogueManager;
    public Slider wakeUpSlider;
    
    //Data
    public AudioClip audioClip;

    public GameObject sleepEffect;
    public GameObject wakeupEffect;

    void Start()
    {
    }

    void Update()
    {

    }

    public void StartPlaySound()
    {
        Debug.Log("StartPlaySound()");
        gameUiController.playAlarmController.Play(string.Empty);
    }

    public void ChangeValue()
    {
        // Slider value 0 is the snooze side: after three or more snoozes the user is only allowed to
        // wake, so the snooze path (type 1) is skipped even on this side.
        if(wakeUpSlider.value == 0)
        {
            int sleepTime = PlayerPrefs.GetInt("Sleep Five Mins", 0);
            Debug.Log("Sleep Times " + sleepTime);
            sleepEffect.SetActive(true);
            if(sleepTime >= 3)
            {
                ShowSlider(false, 0);
            }
            else
            {
                ShowSlider(false, 1);
            }
        }
        else if (wakeUpSlider.value == 1)
        {
            wakeupEffect.SetActive(true);
            ShowSlider(false, 0);
        }
    }

    /// <summary>
    /// Stops the alarm and recentres the slider at 0.5, a value neither branch of ChangeValue acts
    /// on. In night mode the scene switches to day first, and the follow-up runs after 0.7 s
    /// instead of 0.2 s.
    /// </summary>
    private void WillWakeUp()
    {
        Debug.Log("Wake up now");
        gameUiController.mainCharacter.PlayAction(34);
        gameUiController.mainCharacter.SetPoseState();
        ShowSlider(false, 0);
        wakeUpSlider.value = 0.5f;
        gameUiController.playAlarmController.Stop();

        NightModeController nightModeController = gameUiController.GetComponent<NightModeController>();

        if (nightModeController.nightMode)
        {
            nightModeController.WakeUpForController();
            gameUiController.mainCharacter.SetToDay(false);
            // Invoke takes method names as strings, so WakeUpNow and Sleep5Mins must keep their
            // names.
            Invoke("WakeUpNow", 0.7f);
            gameUiController.GetComponent<HideGroupController>().MoveGroupForWakeUp();
        }
        else
        {
            Invoke("WakeUpNow", 0.2f);
        }
    }

    private void WillSleep5Min()
    {
        Debug.Log("Sleep 5 mins");

        NightModeController nightModeController = gameUiController.GetComponent<NightModeController>();
        // The common pose is played only outside night mode.
        if (nightModeController.nightMode == false)
        {
            gameUiController.mainCharacter.PlayCommon(0);
            gameUiController.mainCharacter.SetPoseState();
        }

        Invoke("Sleep5Mins", 0.2f);

        ShowSlider(false, 1);
        wakeUpSlider.value = 0.5f;
        gameUiController.playAlarmController.Stop();

        //Register Notification After 5 Mins
        DateTime utcNow = DateTime.UtcNow;
        Notification notification = new Notification();
        notification.title = "鬧鐘";
        notification.message = "起床了";
        // The fire time is UTC now plus five minutes.
        notification.fireDate = utcNow.AddMinutes(5);
        notification.repeat = NotificationRepeat.None;
        notification.ringtone = string.Empty;
        // The ringtone is the alarm's sound file under persistentDataPath/Sound.
        string fullPath = Path.Combine(Application.persistentDataPath, "Sound");
        fullPath = Path.Combine(fullPath, WakeUpDataController.Instance.wakeUpInfo.soundFile);
        Debug.Log("Sound Path = " + fullPath);
        notification.ringtone = fullPath;
        NotificationDataController.ScheduleNotification(notification);
    }

    public void ShowSlider(bool flag)
    {
        this.wakeUpSlider.gameObject.SetActive(flag);
    }

    public void ShowSlider(bool flag, int type)
    {
        StartCoroutine(WaitForEffect(flag, type));
    }

    /// <summary>
    /// Waits two seconds so the effect can play, then sets the slider visibility and runs the path
    /// chosen by type: 1 snoozes, any other value wakes.
    /// </summary>
    System.Collections.IEnumerator WaitForEffect(bool flag, int type)
    {
        yield return new WaitForSeconds(2f);

        this.wakeUpSlider.gameObject.SetActive(flag);

        if(type == 1)
        {
            //5 min
            WillSleep5Min();
        }
        else
        {
            WillWakeUp();
        }
    }

    private void Sleep5Mins()
    {
        gameObject.SetActive(false);

        dialogueManager.NextDialogue("OW_P1_Sleep_001");
        dialogueManager.isAsk = true;
        dialogueManager.Interact(dialogueManager.GetComponent<VIDE_Assign>(), 13, -1);

        gameUiController.mainCharacter.PlayAction(36); // Sleep
        gameUiController.GetComponent<HideGroupController>().ShowGroupForWakeUp();

        // After the third snooze the counter reads 3, and ChangeValue then sends the snooze side
        // to the wake path.
        int sleepTime = PlayerPrefs.GetInt("Sleep Five Mins", 0);
        PlayerPrefs.SetInt("Sleep Five Mins", ++sleepTime);
        PlayerPrefs.Save();
        WakeUpDataController.Instance.SetCloseTime5Min();

        if (NightModeController.Instance.nightMode == false)
        {
            NightModeController.Instance.SetToNightMode();
        }
    }

    private void WakeUpNow()
    {
        gameObject.SetActive(false);

        NightModeController nightModeController = gameUiController.GetComponent<NightModeController>();
        // nightMode is true only around the Interact call for dialogue node 14 and is false
        // afterwards.
        nightModeController.nightMode = true;
        dialogueManager.NextDialogue("OW_P1_Sleep_001");
        dialogueManager.isAsk = true;
        dialogueManager.Interact(dialogueManager.GetComponent<VIDE_Assign>(), 14, -1);
        nightModeController.nightMode = false;

        gameUiController.mainCharacter.PlayAction(37); // Get up
        gameUiController.GetComponent<HideGroupController>().ShowGroupForWakeUp();

        // Waking resets the snooze count, so the next alarm allows three snoozes again.
        PlayerPrefs.SetInt("Sleep Five Mins", 0);
        PlayerPrefs.Save();
    }
}
