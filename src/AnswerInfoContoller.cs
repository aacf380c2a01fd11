/*
 * Loads a CSV of answers into a list in Awake and records the first and last list index of each
 * answer type's rows. The Get methods then pick a random answer from one type's index range. Types
 * 1 to 5 are food, style, campaign, learn and place. Food picks also depend on the hour, through
 * four time columns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnswerInfoContoller : MonoBehaviour
{
    public TextAsset csv;

    private int foodStart;
    private int foodEnd;
    private int styleStart;
    private int styleEnd;
    private int placeStart;
    private int placeEnd;
    private int campaignStart;
    private int campaignEnd;
    private int learnStart;
    private int learnEnd;

    private List<AnswerInfo> answerInfoList = new List<AnswerInfo>();
    private void Awake()
    {
        // 讀入CSV表格
        CSVReader.DebugOutputGrid(CSVReader.SplitCsvGrid(csv.text));
        // The grid is indexed [column, row]. Row 0 is skipped and the loop stops before the row at
        // GetUpperBound(1), so each answer's list position is i - 1.
        string[,] grid = CSVReader.SplitCsvGrid(csv.text);

        for (int i = 1; i < grid.GetUpperBound(1); i++)
        {
            var index = i - 1;
            AnswerInfo answerInfo = new AnswerInfo();
            answerInfo.type = int.Parse(grid[0, i]);
            answerInfo.content = grid[1, i];
            answerInfo.time[0] = grid[2, i];
            answerInfo.time[1] = grid[3, i];
            answerInfo.time[2] = grid[4, i];
            answerInfo.time[3] = grid[5, i];
            answerInfoList.Add(answerInfo);
            switch (answerInfo.type)
            {
                // foodStart is never assigned and stays 0, so food spans index 0 to the last
                // type-1 row. For the other types, 0 means unset: the first row seen sets Start
                // and each later row moves End. A range holds only its own type when that type's
                // rows are contiguous.
                case 1:
                    foodEnd = index;
                    break;
                case 2:
                    if (styleStart == 0)
                    {
                        styleStart = index;
                    }
                    styleEnd = index;
                    break;
                case 3:
                    if (campaignStart == 0)
                    {
                        campaignStart = index;
                    }
                    campaignEnd = index;
                    break;
                case 4:
                    if (learnStart == 0)
                    {
                        learnStart = index;
                    }
                    learnEnd = index;
                    break;
                case 5:
                    if (placeStart == 0)
                    {
                        placeStart = index;
                    }
                    placeEnd = index;
                    break;


            }
        }


    }

    public string GetFood()
    {
        string result = "食物";
        
        int time = 0;
        DateTime dt = DateTime.Now;
        int hour = dt.Hour;
        // Hours 5 to 10 use time slot 0, 11 to 16 use slot 1, 17 to 19 use slot 2, and 20 to 4 use
        // slot 3. For example, 18:30 gives slot 2.
        if (hour < 5)
            time = 3;
        else if (hour < 11)
            time = 0;
        else if (hour < 17)
            time = 1;
        else if (hour < 20)
            time = 2;
        else
            time = 3;

        // Redraws until the drawn food has a non-empty cell in the current slot, so it returns
        // only if some food row in range fills that slot.
        while (true)
        {
            var number = UnityEngine.Random.Range(foodStart, foodEnd + 1);
            result = answerInfoList[number].content;

            if (answerInfoList[number].time[time] != null
                && answerInfoList[number].time[time] != string.Empty)
                break;
        }
        return result; 
    }

    public string GetStyle()
    {
        string result = "風格";

        // The int overload of Random.Range excludes its maximum, so End + 1 makes End reachable.
        // With styleStart 10 and styleEnd 14, the draw is 10 to 14.
        var number = UnityEngine.Random.Range(styleStart, styleEnd + 1);
        result = answerInfoList[number].content;
        return result;
    }

    public string GetCampaign()
    {
        string result = "活動";

        var number = UnityEngine.Random.Range(campaignStart, campaignEnd + 1);
        result = answerInfoList[number].content;
        return result;
    }

    public string GetLearn()
    {
        string result = "學習";

        var number = UnityEngine.Random.Range(learnStart, learnEnd + 1);
        result = answerInfoList[number].content;
        return result;
    }

    public string GetPlace()
    {
        string result = "地點";

        var number = UnityEngine.Random.Range(placeStart, placeEnd + 1);
        result = answerInfoList[number].content;
        return result;
    }
}
