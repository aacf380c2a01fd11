/*
 * Holds the user's name, a birth date and a job number, saved under "UserInfo."-prefixed
 * PlayerPrefs keys. SaveKey and LoadKey mirror each other with the same defaults. Reset restores
 * the defaults and deletes the stored keys instead of saving them.
 */
using UnityEngine;

public class UserInfo
{
    public string firstName = string.Empty;
    public string lastName = string.Empty;

    /// <summary>
    /// Same defaults as LoadKey, so an unsaved user and a freshly loaded one look the same.
    /// </summary>
    public int year = 2018;
    public int month = 1;
    public int day = 1;
    public int jobs;
    public UserInfo()
    {
    }

    public void SaveKey()
    {
        PlayerPrefs.SetString("UserInfo.firstName", firstName);
        PlayerPrefs.SetString("UserInfo.lastName", lastName);
        PlayerPrefs.SetInt("UserInfo.year", year);
        PlayerPrefs.SetInt("UserInfo.month", month);
        PlayerPrefs.SetInt("UserInfo.day", day);
        PlayerPrefs.SetInt("UserInfo.jobs", jobs);
        PlayerPrefs.Save();
    }
    public void LoadKey()
    {
        firstName = PlayerPrefs.GetString("UserInfo.firstName", string.Empty);
        lastName = PlayerPrefs.GetString("UserInfo.lastName", string.Empty);
        year = PlayerPrefs.GetInt("UserInfo.year", 2018);
        month = PlayerPrefs.GetInt("UserInfo.month", 1);
        day = PlayerPrefs.GetInt("UserInfo.day", 1);
        jobs = PlayerPrefs.GetInt("UserInfo.jobs", 0);
    }
    /// <summary>
    /// Removes every key SaveKey writes, so a later LoadKey returns the defaults.
    /// </summary>
    public void DeleteKey()
    {
        PlayerPrefs.DeleteKey("UserInfo.firstName");
        PlayerPrefs.DeleteKey("UserInfo.lastName");
        PlayerPrefs.DeleteKey("UserInfo.year");
        PlayerPrefs.DeleteKey("UserInfo.month");
        PlayerPrefs.DeleteKey("UserInfo.day");
        PlayerPrefs.DeleteKey("UserInfo.jobs");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Deletes the keys rather than saving the defaults. A save is still needed to store values
    /// again.
    /// </summary>
    public void Reset()
    {
        Debug.Log("Reset User");
        firstName = string.Empty;
        lastName = string.Empty;
        year = 2018;
        month = 1;
        day = 1;
        jobs = 0;
        DeleteKey();
    }
}
