/*
 * Keeps the user's wake-up settings, saves and loads them as one JSON line in UserData/WakeUp.db,
 * and works out the next moment an alarm should fire. GetCloseTime takes the earliest of the next
 * enabled weekday wake-up, the next bedtime and the scene alarm from AlarmDataController, storing
 * the moment in closeTime and its kind in alarmState. Update polls the clock each frame; once
 * closeTime passes, it copies the kind into checkAlarmState, asks the active scene's controller to
 * start its wake-up flow and schedules the next alarm. GetAlarmMsg and IsWakeUpState read
 * checkAlarmState to describe what rang.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;
using System;

public class WakeUpDataController : MonoBehaviour
{
    private static WakeUpDataController s_Instance = null;
    public WakeUpInfo wakeUpInfo = new WakeUpInfo();
    /// <summary>
    /// A default DateTime has zero ticks, which Update treats as nothing scheduled.
    /// </summary>
    public System.DateTime closeTime = new System.DateTime();
    public ALARM_STATE alarmState = ALARM_STATE.NONE;
    /// <summary>
    /// Scene alarm found by the last GetCloseTime; it becomes currentAlarmInfo when an alarm fires.
    /// </summary>
    private AlarmInfo closeAlarmInfo = null;
    public AlarmInfo currentAlarmInfo = null;

    /* 
     * This defines a static instance property that attempts to find the manager object in the scene and
     * returns it to the caller.
     */
    public static WakeUpDataController Instance
    {
        get
        {
            // This is a lazy initialization: the instance is created when it is needed the first time
            // a caller tries to use it.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(WakeUpDataController)) as WakeUpDataController;
                if (s_Instance == null)
                {
                    //Create a new singleton game object.
                    GameObject singletonGO = new GameObject("WakeUpDataController");

                    //Add the singleton object to the scene.
                    s_Instance = singletonGO.AddComponent<WakeUpDataController>();
                }
            }
            return s_Instance;
        }
    }

    //Awake is called when the script instance is being loaded.
    void Awake()
    {
        // Loading here schedules closeTime before the first Update, but only when a saved file
        // exists.
        LoadAll();
    }

    public enum ALARM_STATE
    {
        NONE,
        WAKE_UP,
        SLEEP,
        SCENE
    }
    /// <summary>
    /// Snapshot of alarmState taken when an alarm fires; it keeps that kind while GetCloseTime
    /// moves alarmState on to the next alarm.
    /// </summary>
    public ALARM_STATE checkAlarmState = ALARM_STATE.NONE;
    private string alarmMsg = string.Empty;
    public string displayAlarmMsg = string.Empty;


    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The positive-ticks test skips the unscheduled default value.
        if (DateTime.Now.Ticks > closeTime.Ticks && closeTime.Ticks > 0)
        {
            Debug.Log(closeTime.ToString());
            BackToWakeUp();
            closeTime = closeTime.AddYears(1);

            // Searches day offsets 7 down to 0: a wake-up that just rang is past and skipped, one
            // still ahead today is kept; bedtime and scene alarms below can still pull closeTime earlier.
            GetCloseTime(7, 0);
        }
    }

    void BackToWakeUp()
    {
        Scene thisScene = SceneManager.GetActiveScene();
        Debug.Log("Active scene is '" + thisScene.name + "'.");
        checkAlarmState = alarmState;
        currentAlarmInfo = closeAlarmInfo;

        // Each scene has its own UI controller singleton; a scene not listed here gets no wake-up
        // flow, though the alarm still counts as fired.
        switch (thisScene.name)
        {
            case "Main Game":
                OWMainGame.GameUiController.Instance.StartWakeUpFunc();
                break;
            case "Album Scene":
                DaltaLor.UiController.Instance.StartWakeUpFunc();
                break;
            case "Calendar":
                JalteVia.UiController.Instance.StartWakeUpFunc();
                break;
            case "Memo001":
                ValdeZo.UiController.Instance.StartWakeUpFunc();
                break;
            case "Alarms":
                OWAlarm.UiController.Instance.StartWakeUpFunc();
                break;
            case "Gacha":
                GachaPanelCtrl.Instance.StartWakeUpFunc();
                break;
            case "Camera Scene":
                WebCamController.Instance.StartWakeUpFunc();
                break;
            case "Setting Scene":
                SettingController.Instance.StartWakeUpFunc();
                break;
            case "Take To Walk":
                RendaLia.UiController.Instance.StartWakeUpFunc();
                break;
            case "Wear Cloth":
                OWWearCloth.UiController.Instance.StartWakeUpFunc();
                break;
        }
    }


    public void SaveAll()
    {
        // 檢查是否存在可用路徑
        string dirpath = Path.Combine(Application.persistentDataPath, "UserData");
        if (!Directory.Exists(dirpath))
        {
            Directory.CreateDirectory(dirpath);
        }
        string filepath = Path.Combine(dirpath, "WakeUp.db");

        // 寫入文字資料
        StreamWriter writer = new StreamWriter(filepath);
        string json = JsonUtility.ToJson(wakeUpInfo);
        writer.WriteLine(json);
        // The next alarm is recomputed from the settings just written.
        GetCloseTime();
        writer.Close();
        return;
    }

    public void LoadAll()
    {
        // 檢查是否存在可用路徑
        string dirpath = Path.Combine(Application.persistentDataPath, "UserData");
        // A missing folder means nothing was saved, so it is created and the default settings
        // stay, with nothing scheduled.
        if (!Directory.Exists(dirpath))
        {
            Directory.CreateDirectory(dirpath);
            return;
        }
        string filepath = Path.Combine(dirpath, "WakeUp.db");

        if (File.Exists(filepath))
        {
            string data = string.Empty;
            StreamReader reader = new StreamReader(filepath);
            // Only the first line is parsed; the loop exits after one read.
            while ((data = reader.ReadLine()) != null)
            {
                wakeUpInfo = JsonUtility.FromJson<WakeUpInfo>(data);
                break;
            }
            reader.Close();
            GetCloseTime();
        }
    }


    public bool GetWakeUpStatus()
    {
        DateTime currentTime = System.DateTime.Now;
        int currentWeekDay = (int)(currentTime.DayOfWeek);

        // A ring window opens at the set time plus 5 minutes per snooze saved in Sleep Five Mins
        // and lasts five minutes; a 07:00 alarm with 2 snoozes rings from 07:10 to 07:15.
        if (wakeUpInfo.alramIsOn && wakeUpInfo.weekdayOnCall[currentWeekDay])
        {
            DateTime wakeUpTime = currentTime.Date;

            wakeUpTime = wakeUpTime.AddHours(wakeUpInfo.wakeUpHour);
            wakeUpTime = wakeUpTime.AddMinutes(wakeUpInfo.wakeUpMin);

            int goOnSleepMinute = PlayerPrefs.GetInt("Sleep Five Mins", 0);
            if (goOnSleepMinute > 0)
            {
                wakeUpTime = wakeUpTime.AddMinutes(5.0f * goOnSleepMinute);
            }

            TimeSpan ts = currentTime - wakeUpTime;
            Debug.Log("wakeUpInfo ts " + ts.ToString());


            // Wake Up Time holds the ticks of the last ring, so one ring is reported per window;
            // later calls see lastTime past wakeUpTime and return false.
            long lastTime = long.Parse(PlayerPrefs.GetString("Wake Up Time", "0"));
            if ((ts.TotalSeconds > 0.0f && ts.TotalSeconds < 5.0 * 60.0f) && (lastTime < wakeUpTime.Ticks))
            {
                long beginTicks = currentTime.Ticks;
                PlayerPrefs.SetString("Wake Up Time", beginTicks.ToString());
                return true;
            }
            else if (wakeUpInfo.sleepMoreIsOn && ts.TotalSeconds >= 5 * 60.0f && ts.TotalSeconds < 10 * 60.0f)
            {
                // A second ring 5 to 10 minutes after the set time needs the previous one within
                // 30 seconds of it: a first ring 10 seconds late allows it, a first ring 60
                // seconds late does not.
                if (lastTime < wakeUpTime.AddMinutes(0.5f).Ticks)
                {
                    long beginTicks = currentTime.Ticks;
                    PlayerPrefs.SetString("Wake Up Time", beginTicks.ToString());
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// start and end are day offsets from today, searched from start down to end so the match kept
    /// is the nearest; on a Friday with only Monday enabled, offset 3 is chosen.
    /// </summary>
    public void GetCloseTime(int start = 6, int end = 0)
    {
        alarmState = ALARM_STATE.NONE;

        DateTime currentTime = System.DateTime.Now;
        DateTime sleepTime = currentTime.Date;
        sleepTime = sleepTime.AddHours(wakeUpInfo.sleepHour);
        sleepTime = sleepTime.AddMinutes(wakeUpInfo.sleepMin);
        // Bedtime already past today moves to tomorrow, so sleepTime is not behind now.
        if (sleepTime.Ticks < currentTime.Ticks)
        {
            sleepTime = sleepTime.AddDays(1);
        }

        int currentWeekDay = (int)(currentTime.DayOfWeek);
		
        bool haveOnWakeUp = haveWakeUp();
        int selDay = -1;
        for (int i = start; i >= end; i--)
        {
            if (wakeUpInfo.weekdayOnCall[(currentWeekDay + i) % 7])
            {
                DateTime wakeUpTime = currentTime.Date.AddDays(i);

                wakeUpTime = wakeUpTime.AddHours(wakeUpInfo.wakeUpHour);
                wakeUpTime = wakeUpTime.AddMinutes(wakeUpInfo.wakeUpMin);
                // A wake-up at or before now is skipped, so offset 0 only counts while today's
                // time is still ahead.
                if (currentTime.Ticks < wakeUpTime.Ticks)
                {
                    selDay = i;
                }
            }
        }
        // With no wake-up found, closeTime starts at the latest time, so bedtime or a scene alarm comes first.
        if (selDay == -1)
        {
            closeTime = DateTime.MaxValue;
        }
        else
        {
            closeTime = currentTime.Date.AddDays(selDay);
            
            closeTime = closeTime.AddHours(wakeUpInfo.wakeUpHour);
            closeTime = closeTime.AddMinutes(wakeUpInfo.wakeUpMin);
            alarmState = ALARM_STATE.WAKE_UP;
        }

        Debug.Log("----------------------------------------sleepTime.Ticks " + sleepTime.ToString());
        Debug.Log("========================================closeTime.Ticks " + closeTime.ToString() + (closeTime.Ticks > sleepTime.Ticks).ToString());

        alarmState = ALARM_STATE.WAKE_UP;
        // The earlier of bedtime and wake-up wins.
        if (closeTime.Ticks > sleepTime.Ticks)
        {
            closeTime = sleepTime;
            alarmState = ALARM_STATE.SLEEP;
        }
        else
        {
            alarmState = ALARM_STATE.WAKE_UP;
        }

        closeAlarmInfo = AlarmDataController.Instance.GetCloseTimeForWakeUp();
        if (closeAlarmInfo != null)
        {
            Debug.Log("alarmInfo.ringtone=" + closeAlarmInfo.ringtone + " -> " + closeAlarmInfo.scene.ToString());
            DateTime sceneAlarmTime = currentTime.Date.AddHours(closeAlarmInfo.hour);
            sceneAlarmTime = sceneAlarmTime.AddMinutes(closeAlarmInfo.min);
            // Scene alarms carry only hours and minutes, so a time already past today is taken as
            // tomorrow's.
            if (sceneAlarmTime.Ticks < currentTime.Ticks)
            {
                sceneAlarmTime = sceneAlarmTime.AddDays(1);
            }

            Debug.Log("----------------------------------------sceneAlarmTime.Ticks " + sceneAlarmTime.ToString());
            Debug.Log("========================================closeTime.Ticks " + closeTime.ToString() + sceneAlarmTime.ToString() + (closeTime.Ticks > sceneAlarmTime.Ticks).ToString());

            // When the scene alarm wins, displayAlarmMsg gets the previous scene message and
            // alarmMsg the new one; on the first win both hold the new text.
            if (closeTime.Ticks > sceneAlarmTime.Ticks)
            {
                displayAlarmMsg = alarmMsg;
                closeTime = sceneAlarmTime;
                alarmState = ALARM_STATE.SCENE;
                alarmMsg = AlarmDataController.sceneName[closeAlarmInfo.scene] + "的時間到了";

                Debug.Log("alarmMsg=>" + alarmMsg);
                if (displayAlarmMsg == string.Empty)
                {
                    displayAlarmMsg = alarmMsg;
                }
            }
        }
        

        Debug.Log("Wake Up closeTime.Ticks " + closeTime.ToString());
        Debug.Log("Wake Up Sound " + wakeUpInfo.ringtone + " " + alarmState.ToString());
    }

    public void SetCloseTime5Min()
    {
        Debug.Log("SetCloseTime5Min()............."); 
        // Snooze: the next firing is five minutes from now and counts as a wake-up; the saved
        // settings are not changed.
        closeTime = System.DateTime.Now.AddMinutes(5.0f); 
        alarmState = ALARM_STATE.WAKE_UP;
    }

    /// <summary>
    /// True when any weekday is enabled, whether or not the alarm switch is on.
    /// </summary>
    public bool haveWakeUp()
    {
        for (int j = 0; j < 7; j++)
        {
            if (wakeUpInfo.weekdayOnCall[j])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Message for the alarm that last fired: bedtime, scene, or the wake-up text for both WAKE_UP
    /// and NONE.
    /// </summary>
    public string GetAlarmMsg()
    {
        switch (checkAlarmState)
        {
            case ALARM_STATE.SLEEP:
                return "睡覺的時間到了";
            case ALARM_STATE.SCENE:
               
                // The message is rebuilt from the alarm that rings, falling back to a generic
                // text when none is held.
                AlarmInfo alarmInfo = currentAlarmInfo;
                if (alarmInfo != null)
                {
                    displayAlarmMsg = AlarmDataController.sceneName[alarmInfo.scene] + "的時間到了";
                }
                else
                {
                    displayAlarmMsg = "時間到了";
                }
                return displayAlarmMsg;
        }

        return "起床時間到了";
    }

    public bool IsWakeUpState()
    {
        Debug.Log("checkAlarmState = " + checkAlarmState.ToString());
        // NONE also counts as wake-up, so this is true before any alarm has fired.
        return (checkAlarmState == ALARM_STATE.WAKE_UP || checkAlarmState == ALARM_STATE.NONE);
    }

    /// <summary>
    /// Marks the state as a scene alarm with a message built from the given name, leaving closeTime
    /// unchanged.
    /// </summary>
    public void SetStateScene(string sceneAlarmName)
    {
        displayAlarmMsg = sceneAlarmName + "的時間到了";
        checkAlarmState = ALARM_STATE.SCENE;
    }
}
