/*
 * Updates a status bar every frame with the clock time, battery percent, battery fill and charging
 * icon, and shows the app version once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


public class StatusInfoController : MonoBehaviour
{
    public Text timeText, batteryText;
    public Image batteryFillImage, thunderImage;
    public Text versionText;
    public Image serverMark;

    // Use this for initialization
    void Awake()
    {
        versionText.text = "Ver. " + Application.version;
    }
    void Start()
    {
        serverMark.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        DateTime now = System.DateTime.Now;
        timeText.text = now.Hour.ToString("00") + ":" + now.Minute.ToString("00");
        // SystemInfo.batteryLevel is negative when the level is unknown, so the percent text is
        // clamped to 0. A level of 0.87 shows as 87%.
        float batteryLevel = SystemInfo.batteryLevel * 100;
        if(batteryLevel < 0)
        {
            batteryLevel = 0;
        }
        batteryText.text = ((int)batteryLevel).ToString() + "%";
        batteryFillImage.fillAmount = SystemInfo.batteryLevel;
        thunderImage.gameObject.SetActive(SystemInfo.batteryStatus == BatteryStatus.Charging);
    }
}
