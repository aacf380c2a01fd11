/*
 * Shows a year and a short month name from a DateTime, and handles the back button (returns to the
 * main game scene) and the alarm button (plays only the button sound).
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CalendarController : MonoBehaviour
{
    public Text yearText;
    public Text monthText;

    public void OnClickBackButton()
    {
        EasyLoading.Instance.ChangeScene("Main Game");
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }
    public void OnClickAlarmButton()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    /// <summary>
    /// Fills both labels from one DateTime, e.g. 2024-03-05 gives "2024" and "Mar" in the current
    /// culture's abbreviation.
    /// </summary>
    public void SetDate(DateTime dt)
    {
        yearText.text = dt.Year.ToString();
        monthText.text = dt.ToString("MMM");
    }
}
