/*
 * Keeps one shared CurrencyInfo for the game and lowers good feeling over time. Awake loads the
 * saved totals, and SaveAll writes them back. While running, CountDownGoodFeel takes 1 or 2 points
 * per second depending on nightMode, keeps a running sum of what was taken for GetUpdateByNet, and
 * saves every 60 ticks. CalOffLine takes the same per-second amount for the time since a stored
 * tick value.
 */
using UnityEngine;
using System;

public class CurrencyInfoController : MonoBehaviour
{
    /// <summary>
    /// ClearAll replaces this object, so callers should read it through Instance each time rather
    /// than keep a reference.
    /// </summary>
    public CurrencyInfo currencyInfo = new CurrencyInfo();
    private static CurrencyInfoController s_Instance;
    public bool nightMode;
    /// <summary>
    /// Sum of good feeling removed since GetUpdateByNet last drained it.
    /// </summary>
    public int collectSubGoodFeel;
    public int upGoodFeelingPoint, upSoulPoint, upGuardianPoint, upStoryPoint;
    public int goodFeel;
    private int counter;

    /// <summary>
    /// Finds an existing controller in the scene, or creates a GameObject with one.
    /// </summary>
    public static CurrencyInfoController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(CurrencyInfoController)) as CurrencyInfoController;
                if (s_Instance == null)
                {
                    GameObject singleton = new GameObject("CurrencyInfoController");
                    s_Instance = singleton.AddComponent<CurrencyInfoController>();
                }
            }

            return s_Instance;
        }
    }


    void Awake()
    {
        LoadAll();
    }

    /// <summary>
    /// Sets both values without clamping, then saves every currency field and limit.
    /// </summary>
    public void UpdateCurrencyInGacha(int soul, int guardian)
    {
        currencyInfo.soulPoint = soul;
        currencyInfo.guardianPoint = guardian;

        SaveAll();
    }

    public void SaveAll()
    {
        currencyInfo.UpdateAll();
    }
    public void LoadAll()
    {
        currencyInfo.LoadAll();
    }
    public int GetTapSoulGoodFeel()
    {
        int point = currencyInfo.GetTapSoulGoodFeel();
        // upGoodFeelingPoint is a percent bonus. Example: base 400 with bonus 50 gives perUP 150,
        // so 400 * 150 / 100 = 600.
        int perUP = 100 + upGoodFeelingPoint;
        point = point * perUP / 100;
        return point;
    }
    public void StartCountDownGoodFeel()
    {
        // Cancelling first stops repeated calls from stacking several one-second timers.
        CancelInvoke("CountDownGoodFeel");
        InvokeRepeating("CountDownGoodFeel", 0f, 1f);
    }

    public void CalOffLine()
    {
        // The stored string is DateTime ticks, and "0" means nothing is stored. This method only
        // reads the key and does not save the result.
        var oldTimeString = PlayerPrefs.GetString("Last SyncGoodFeel", "0");
        if (oldTimeString != "0")
        {
            DateTime now = DateTime.Now;
            DateTime oldTime = new DateTime(Int64.Parse(oldTimeString));

            var diff = now - oldTime;

            // Uses the same rate as CountDownGoodFeel. Example: 100 seconds in day mode subtracts
            // 200, stopping at zero.
            var totalExp = (int)diff.TotalSeconds * (nightMode ? 1 : 2);
            currencyInfo.goodFeelingPoint -= totalExp;
            if (currencyInfo.goodFeelingPoint < 0)
            {
                currencyInfo.goodFeelingPoint = 0;
            }
        }
    }

    public void CountDownGoodFeel()
    {
        // Decay pauses at 2 or below, so a tick never pushes the total under zero.
        if (currencyInfo.goodFeelingPoint > 2)
        {
            int point = nightMode ? 1 : 2;
            currencyInfo.goodFeelingPoint -= point;
            collectSubGoodFeel += point;
            counter++;
            // Saves only good feeling, about once a minute at one tick per second.
            if (counter >= 60)
            {
                counter = 0;
                PlayerPrefs.SetInt("Good_Feel_Point", currencyInfo.goodFeelingPoint);
                PlayerPrefs.Save();
            }
        }
    }
    public int GetUpdateByNet()
    {
        int box = collectSubGoodFeel;
        collectSubGoodFeel = 0;
        return box;
    }
    public void ClearAll()
    {

        nightMode = false;
        collectSubGoodFeel = 0;

        // A fresh CurrencyInfo carries the default zeros and limits, which SaveAll then writes
        // out.
        currencyInfo = new CurrencyInfo();

        upGoodFeelingPoint = 0;
        upSoulPoint = 0;
        upGuardianPoint = 0;
        upStoryPoint = 0;

        SaveAll();
    }
}
