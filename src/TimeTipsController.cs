/*
 * Fills two tip bars once, in Start. The scene bar shows the next entry from AlarmDataController.
 * The alarm bar shows the next wake-up time from the weekly schedule in WakeUpDataController. Both
 * bars are hidden when there is nothing upcoming.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeTipsController : MonoBehaviour
{
    public OWMainGame.GameUiController gameUiController;

    public GameObject sceneBar;
    public Text sceneTitle;
    public Text sceneTimeText;

    public GameObject alarmBar;
    public Text alarmTitle;
    public Text alarmTimeText;

    private AlarmDataController alarmDataController;

    // Use this for initialization
    void Start ()
    {
        alarmDataController = gameUiController.alarmDataController;
        AlarmInfo alarmInfo = alarmDataController.GetNextTime();
        if (alarmInfo != null) {
            sceneBar.SetActive(alarmInfo.isOn);
            // ToString("00") pads to two digits, for example 7 and 5 become "07 : 05".
            sceneTimeText.text = alarmInfo.hour.ToString("00") + " : " + alarmInfo.min.ToString("00");
            // alarmInfo.scene indexes the static sceneName array.
            sceneTitle.text = AlarmDataController.sceneName[alarmInfo.scene];
        } else {
            sceneBar.SetActive(false);

        }

        WakeUpDataController wakeUpDataController = gameUiController.wakeUpDataController;
        WakeUpInfo wakeUpInfo = wakeUpDataController.wakeUpInfo;

        if(wakeUpInfo.alramIsOn == false  )
        {
            alarmBar.SetActive(false);
        }
        else
        {
            DateTime nowTime = DateTime.Now;
            int nowDayOfWeek = (int)nowTime.DayOfWeek;

            bool isWakeUp = wakeUpDataController.haveWakeUp();

            int closeDayIndex = -1;

            // Counts i down from 6 to 0, so the last assignment is the smallest day offset whose
            // alarm is still ahead. Only today and the next six days are checked. Example: Monday
            // 08:00 with 07:00 alarms on Monday and Wednesday. i=2 (Wednesday) qualifies, but i=0
            // (today 07:00) has passed, so the result is 2.
            for (int i = 6; i >= 0; i--)
            {
                // Maps the offset to a DayOfWeek value (Sunday = 0), for example Friday (5) + 3
                // gives 1, Monday.
                int dayIndex = (nowDayOfWeek + i) % 7;

                if (wakeUpInfo.weekdayOnCall[dayIndex])
                {
                    DateTime alarmTime = nowTime.Date.AddDays(i).AddHours(wakeUpInfo.wakeUpHour).AddMinutes(wakeUpInfo.wakeUpMin);
                    if (nowTime.Ticks < alarmTime.Ticks)
                        {
                        closeDayIndex = i;
                    }
                }
                
            }

            // Indexed by DayOfWeek, so Sunday comes first.
            string[] weekNames = new string[] { "Sun", "Mon", "Tue", "Wed", "Thr", "Fri", "Sat" };

            if (closeDayIndex == -1)
            {
                alarmBar.SetActive(false);
            }
            else
            {
                alarmBar.SetActive(true);
                alarmTimeText.text = wakeUpInfo.wakeUpHour.ToString ("00") + " : " + wakeUpInfo.wakeUpMin.ToString("00");


                DateTime targetDate = nowTime.Date.AddDays(closeDayIndex);


                int targetDayOfWeek = (int)targetDate.DayOfWeek;
                alarmTitle.text = weekNames[targetDayOfWeek] + " " + targetDate.Month.ToString() + "/" + targetDate.Day.ToString();
            }
        }

    }

    // Update is called once per frame
    void Update ()
    {
    }


    private void SetData()
    {
    }
}
