/*
 * Holds the player's soul, story, guardian and good-feeling point totals and a stone count, and
 * stores them in PlayerPrefs. The Add methods clamp each total between zero and its limit, then
 * save at once. The Update methods store a value as given, without clamping. LoadAll reads the
 * five values back from the same keys that the save methods write. GetTapSoulGoodFeel and
 * GetGoodFeelRate turn the good-feeling total into a percentage of realGoodFeelingPointLim.
 */
using UnityEngine;

public class CurrencyInfo {

    public int soulPoint;
    /// <summary>
    /// Upper clamp for soulPoint in AddSoulPoint. ResetAll sets it back to this value.
    /// </summary>
    public int soulPointLim = 100000000;

    public int storyPoint;
    public int storyPointLim = 100;

    public int guardianPoint;
    public int guardianPointLim = 100000000;

    public int goodFeelingPoint;
    public int goodFeelingPointLim = 500000;
    /// <summary>
    /// This limit is the one used to clamp and to compute percentages. goodFeelingPointLim is only
    /// saved and reset, and ResetAll does not reset this field.
    /// </summary>
    public int realGoodFeelingPointLim = 500000;

    public int stone;
    public int storyBase;

    /// <summary>
    /// Read in tenths of the good-feeling percentage. Index 0 (0–9%) gives 5000 and index 9
    /// (90–100%) gives 200, so the value drops as good feeling rises.
    /// </summary>
    private int[] goodfeelRange = new int[] { 5000, 2500, 2000, 1000, 500, 400, 350, 300, 250, 200 };

    public bool CanAddStoryPoint()
    {
        return storyPoint < storyPointLim;
    }
    public int AddSoulPoint(int point)
    {
        soulPoint += point;

        // Clamp after adding, so a negative point can lower the total but never below zero.
        if (soulPoint > soulPointLim)
        {
            soulPoint = soulPointLim;
        }
        if (soulPoint < 0)
        {
            soulPoint = 0;
        }

        // Each save method must use the same key string that LoadAll reads. If it changes in one
        // place, the saved value stops coming back.
        PlayerPrefs.SetInt("CSoul_Point", soulPoint);
        PlayerPrefs.Save();

        return soulPoint;
    }
    public int AddstoryPoint(int point)
    {
        storyPoint += point;

        if (storyPoint > storyPointLim)
        {
            storyPoint = storyPointLim;
        }
        if (storyPoint < 0)
        {
            storyPoint = 0;
        }

        // "Stroy_Point" is the key used throughout this class. UpdateAll and LoadAll must keep the
        // same spelling.
        PlayerPrefs.SetInt("Stroy_Point", storyPoint);
        PlayerPrefs.Save();

        return storyPoint;
    }
    public int AddGuardianPoint(int point)
    {
        guardianPoint += point;

        if (guardianPoint > guardianPointLim)
        {
            guardianPoint = guardianPointLim;
        }
        if (guardianPoint < 0)
        {
            guardianPoint = 0;
        }

        PlayerPrefs.SetInt("Guardian_Point", guardianPoint);
        PlayerPrefs.Save();

        return guardianPoint;
    }
    public bool CanAddGoodFeelingPoint()
    {
        return goodFeelingPoint < realGoodFeelingPointLim;
    }
    public int AddGoodFeelingPoint(int point)
    {
        goodFeelingPoint += point;

        if (goodFeelingPoint > realGoodFeelingPointLim)
        {
            goodFeelingPoint = realGoodFeelingPointLim;
        }
        if (goodFeelingPoint < 0)
        {
            goodFeelingPoint = 0;
        }

        PlayerPrefs.SetInt("Good_Feel_Point", goodFeelingPoint);
        PlayerPrefs.Save();

        return goodFeelingPoint;
    }
    /// <summary>
    /// Also writes the four limits. LoadAll reads back only the five point values, so limits come
    /// from field defaults after a restart.
    /// </summary>
    public void UpdateAll()
    {
        PlayerPrefs.SetInt("Stroy_Point", storyPoint);
        PlayerPrefs.SetInt("CSoul_Point", soulPoint);
        PlayerPrefs.SetInt("Guardian_Point", guardianPoint);
        PlayerPrefs.SetInt("Good_Feel_Point", goodFeelingPoint);

        PlayerPrefs.SetInt("Stone_Point", stone);

        PlayerPrefs.SetInt("Stroy_Point_Lim", storyPointLim);
        PlayerPrefs.SetInt("CSoul_Point_Lim", soulPointLim);
        PlayerPrefs.SetInt("Guardian_PointLim", guardianPointLim);
        PlayerPrefs.SetInt("Good_Feel_PointLim", goodFeelingPointLim);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Only changes the fields. Nothing is written to PlayerPrefs until UpdateAll is called.
    /// </summary>
    public void ResetAll()
    {
        soulPoint = 0;
        storyPoint = 0;
        guardianPoint = 0;
        goodFeelingPoint = 0;
        stone = 0;

        soulPointLim = 100000000;
        storyPointLim = 100;
        guardianPointLim = 100000000;
        goodFeelingPointLim = 500000;
    }
    public void LoadAll()
    {
        storyPoint = PlayerPrefs.GetInt("Stroy_Point", 0);
        soulPoint = PlayerPrefs.GetInt("CSoul_Point", 0);
        guardianPoint = PlayerPrefs.GetInt("Guardian_Point", 0);
        goodFeelingPoint = PlayerPrefs.GetInt("Good_Feel_Point", 0);
        stone = PlayerPrefs.GetInt("Stone_Point", 0);
    }

    public int GetTapSoulGoodFeel()
    {
        // Example: goodFeelingPoint 260000 with limit 500000 gives 26000000/500000 = 52 percent,
        // so idx 5 returns 400. A full 500000 gives 100 percent, so idx 10, which is clamped to 9
        // and returns 200.
        int idx = (goodFeelingPoint * 100 / realGoodFeelingPointLim) / 10;
        int gf = (goodFeelingPoint * 100 / realGoodFeelingPointLim);
        Debug.Log(goodFeelingPoint.ToString() + " / " + realGoodFeelingPointLim.ToString() + " = " + gf.ToString());
        if (idx > 9) { idx = 9; }
        return goodfeelRange[idx];
    }

    /// <summary>
    /// Overwrites and saves the point values as given, with no clamping. Leaving out _stone sets
    /// stone to 0. The log shows storyPoint from before it is overwritten.
    /// </summary>
    public void UpdateAll(int _storyPoint, int _soulPoint, int _guardianPoint, int _goodFeelingPoint, int _stone = 0)
    {
        Debug.Log("UpdateAll : " + storyPoint.ToString());
        storyPoint = _storyPoint;
        soulPoint = _soulPoint;
        guardianPoint = _guardianPoint;
        goodFeelingPoint = _goodFeelingPoint;
        stone = _stone;

        PlayerPrefs.SetInt("Stroy_Point", storyPoint);
        PlayerPrefs.SetInt("CSoul_Point", soulPoint);
        PlayerPrefs.SetInt("Guardian_Point", guardianPoint);
        PlayerPrefs.SetInt("Good_Feel_Point", goodFeelingPoint);
        PlayerPrefs.SetInt("Stone_Point", stone);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// These single-value setters store the value exactly as given and save right away. Unlike the
    /// Add methods, they apply no limit or zero clamp.
    /// </summary>
    public void UpdateStory(int _storyPoint)
    {
        storyPoint = _storyPoint;

        PlayerPrefs.SetInt("Stroy_Point", storyPoint);
        PlayerPrefs.Save();
    }
    public void UpdateSoul(int _soulPoint)
    {
        soulPoint = _soulPoint;

        PlayerPrefs.SetInt("CSoul_Point", soulPoint);
        PlayerPrefs.Save();
    }
    public void UpdateGuardian(int _guardianPoint)
    {
        guardianPoint = _guardianPoint;

        PlayerPrefs.SetInt("Guardian_Point", guardianPoint);
        PlayerPrefs.Save();
    }
    public void UpdateGoodFeel(int _goodFeelingPoint)
    {
        goodFeelingPoint = _goodFeelingPoint;

        PlayerPrefs.SetInt("Good_Feel_Point", goodFeelingPoint);
        PlayerPrefs.Save();
    }
    public void UpdateStone(int _stone)
    {
        stone = _stone;
        PlayerPrefs.SetInt("Stone_Point", stone);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Integer percentage, truncated. Example: 123456 * 100 / 500000 = 24.
    /// </summary>
    public int GetGoodFeelRate()
    {
        return (goodFeelingPoint * 100 / realGoodFeelingPointLim);
    }
}
