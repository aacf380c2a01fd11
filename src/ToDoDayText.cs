/*
 * Rewrites the attached Text every frame with the localized weekday name for today.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ToDoDayText : MonoBehaviour
{

	// Update is called once per frame
	void Update ()
    {
        UpdateWeek();
	}


    void UpdateWeek()
    {
        DateTime nowTime = DateTime.Now;

        // The key ends in the DayOfWeek number, for example Saturday gives "WEEK_DAY_6".
        GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation ("WEEK_DAY_" + ((int)nowTime.DayOfWeek).ToString());
    }

    void UpdateDay()
    {
        DateTime nowTime = DateTime.Now;
        GetComponent<Text>().text = (nowTime.Day).ToString();
    }
}
