/*
 * Decides whether a story node may be used, based on six CSV tables of conditions loaded at Awake,
 * one per category. Each table maps a node id to a FilterInfo. DoCheck tests that node's time,
 * month, owned items, job, good-feel rate and story progress against the current game state. A
 * node that fails a condition comes back as -1, while unknown nodes and nodes without conditions
 * come back unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class FilterController : MonoBehaviour
{
    public TextAsset normalCsv;
    public TextAsset headCsv;
    public TextAsset faceCsv;
    public TextAsset eyeCsv;
    public TextAsset mouthCsv;
    public TextAsset bodyCsv;

    /// <summary>
    /// One table per category, keyed by node id.
    /// </summary>
    Dictionary<int, FilterInfo> normalFilterInfoDic = new Dictionary<int, FilterInfo>();
    Dictionary<int, FilterInfo> headFilterInfoDic = new Dictionary<int, FilterInfo>();
    Dictionary<int, FilterInfo> faceFilterInfoDic = new Dictionary<int, FilterInfo>();
    Dictionary<int, FilterInfo> eyeFilterInfoDic = new Dictionary<int, FilterInfo>();
    Dictionary<int, FilterInfo> mouthFilterInfoDic = new Dictionary<int, FilterInfo>();
    Dictionary<int, FilterInfo> bodyFilterInfoDic = new Dictionary<int, FilterInfo>();

    /// <summary>
    /// Rows without conditions from all six tables are collected here together.
    /// </summary>
    List<FilterInfo> easyInfoList = new List<FilterInfo>();
    private void Awake()
    {
        LoadCSV(normalCsv, normalFilterInfoDic);
        LoadCSV(headCsv, headFilterInfoDic);
        LoadCSV(faceCsv, faceFilterInfoDic);
        LoadCSV(eyeCsv, eyeFilterInfoDic);
        LoadCSV(mouthCsv, mouthFilterInfoDic);
        LoadCSV(bodyCsv, bodyFilterInfoDic);
    }

    void LoadCSV(TextAsset csv, Dictionary<int, FilterInfo> filterInfoDic)
    {

        CSVReader.DebugOutputGrid(CSVReader.SplitCsvGrid(csv.text));
        string[,] allData = CSVReader.SplitCsvGrid(csv.text);
        // The grid is indexed [column, row]; row 0 is the header, and the row at the upper bound
        // is not read.
        for (int i = 1; i < allData.GetUpperBound(1); i++)
        {
            FilterInfo filterInfo = new FilterInfo();
            // Column order is fixed: id, timing, flag, month, wearItem, jobs, goodFeel, story,
            // ending. The id must parse as an integer.
            filterInfo.nodeId = int.Parse(allData[0, i]);
            filterInfo.timing = allData[1, i];
            filterInfo.flag = allData[2, i];
            filterInfo.month = allData[3, i];
            filterInfo.wearItem = allData[4, i];
            filterInfo.jobs = allData[5, i];
            filterInfo.goodFeel=allData[6, i];
            filterInfo.story = allData[7, i];
            filterInfo.ending = allData[8, i];
            // A row is easy only when all eight condition columns are empty strings.
            filterInfo.easy = filterInfo.timing == string.Empty && filterInfo.flag == string.Empty && filterInfo.month == string.Empty && filterInfo.wearItem == string.Empty &&
                filterInfo.jobs == string.Empty && filterInfo.goodFeel == string.Empty && filterInfo.story == string.Empty&&filterInfo.ending==string.Empty;



            // When ids repeat, the first row is kept and later ones are dropped.
            if (!filterInfoDic.ContainsKey(filterInfo.nodeId))
            {
                filterInfoDic.Add(filterInfo.nodeId, filterInfo);
                if (filterInfo.easy)
                {
                    easyInfoList.Add(filterInfo);
                }
            }
        }
    }

    public int CheckNormal(int nodeId)
    {
        return DoCheck(nodeId, normalFilterInfoDic);
    }

    public int CheckHead(int nodeId)
    {
        return DoCheck(nodeId, headFilterInfoDic);
    }

    public int CheckEye(int nodeId)
    {
        return DoCheck(nodeId, eyeFilterInfoDic);
    }

    public int CheckFace(int nodeId)
    {
        return DoCheck(nodeId, faceFilterInfoDic);
    }

    public int CheckMouth(int nodeId)
    {
        return DoCheck(nodeId, mouthFilterInfoDic);
    }

    public int CheckBody(int nodeId)
    {
        return DoCheck(nodeId, bodyFilterInfoDic);
    }

    /// <summary>
    /// Returns nodeId when the node is allowed and -1 when it is blocked; isPass means blocked.
    /// Conditions are tried in a fixed order, each only while nothing has blocked yet, so the first
    /// failing one decides. Any condition number that does not parse as an integer throws.
    /// </summary>
    public int DoCheck(int nodeId, Dictionary<int, FilterInfo> filterInfoDic)
    {
        int returnNodeId = nodeId;
        if (!filterInfoDic.ContainsKey(nodeId))
        {
            Debug.LogWarning("Filter DoCheck : ->" + nodeId);
            return nodeId;
        }
        FilterInfo filterInfo = filterInfoDic[nodeId];
        bool isPass=false;
        // Timing and month are checked against the device's local clock.
        DateTime dateTime = DateTime.Now;
        Debug.Log("filterInfo.-> id:" + filterInfo.nodeId + " t:" + filterInfo.timing + " f:" + filterInfo.flag + " m:" + filterInfo.month + " w:" + filterInfo.wearItem + " j:" + filterInfo.jobs + " g:" + filterInfo.goodFeel + " s:" + filterInfo.story + " e:"+filterInfo.ending);

        if (!filterInfo.easy)
        {
            if (filterInfo.timing != string.Empty)
            {
                Debug.Log("時間");

                // Only the first and last semicolon fields are used, as the start and end hour.
                // The node is allowed from the start hour through the end hour inclusive.
                string[] vs = filterInfo.timing.Split(';');
                int start = int.Parse(vs[0]);
                int end = int.Parse(vs[vs.Length - 1]);
                int hour = dateTime.Hour;
                // A range that crosses midnight is shifted by 24 h. With "22;2", end becomes 26;
                // at 01:00 hour becomes 25 and passes, while at 12:00 it becomes 36 and is
                // blocked.
                if (start > end)
                {
                    end += 24;
                    if (hour < start) hour += 24;
                }

                
                isPass = hour < start || hour > end;
            }

            if (!isPass && filterInfo.month != string.Empty)
            {
                Debug.Log("月份");

                string[] vs = filterInfo.month.Split(';');

                int count = 0;

                foreach (string month in vs)
                {
                    int match = int.Parse(month);
                    if (dateTime.Month == match) count++;
                }

                // Blocked unless the current month (1 to 12) is in the list.
                isPass = count == 0;
            }

            if (!isPass && filterInfo.wearItem != string.Empty)
            {
                Debug.Log("衣著");

                // Item ids must parse as integers. The node is blocked unless every listed item is
                // owned.
                string[] vs = filterInfo.wearItem.Split(';');

                int count = 0;

                foreach (string wearItem in vs)
                {
                    int match = int.Parse(wearItem);
                    if (WearClothController.Instance.CheckInStore(match)) count++;
                }

                // For "12;15" with only item 12 owned, count is 1, and 1 < 2 blocks the node.
                isPass = count <vs.Length;
            }

            if (!isPass && filterInfo.jobs != string.Empty)
            {
                Debug.Log("職業");
                string[] vs = filterInfo.jobs.Split(';');

                int check = UserInfoController.Instance.userInfo.jobs;
                int count = 0;

                foreach (string job in vs)
                {
                    int match = int.Parse(job);
                    Debug.Log("職業 " + check + " = "+ match);
                    if (check == match)
                    {
                        count++;
                        break;
                    }                    
                }

                // Blocked unless the user's job equals one of the listed job codes.
                isPass = count == 0;
            }

            if (!isPass && filterInfo.goodFeel != string.Empty)
            {
                Debug.Log("好感度");

                // goodFeel is a single minimum: with 50, a rate of 49 blocks and a rate of 50
                // passes.
                int match = int.Parse(filterInfo.goodFeel);
                int check = CurrencyInfoController.Instance.currencyInfo.GetGoodFeelRate();

                isPass=check<match;
            }

            if (!isPass && filterInfo.story != string.Empty)
            {
                Debug.Log("故事點");

                string[] vs = filterInfo.story.Split(';');


                // Story progress must exactly equal one of the listed values; being past a value
                // does not count.
                int check = GameInfoController.Instance.gameInfo.storyProgress;
                int count = 0;

                foreach (string story in vs)
                {
                    int match = int.Parse(story);
                    if (check == match){
                        count++;
                        break;
                    }
                }

                isPass = count ==0;

            } 
            if (isPass)
            {
                returnNodeId = -1;
            }
        }

        return returnNodeId;
    }
}

/// <summary>
/// Raw CSV text for each condition; an empty string means that column sets no condition.
/// </summary>
public class FilterInfo
{
    public int nodeId;
    public string timing = string.Empty;
    public string flag = string.Empty;
    public string month = string.Empty;
    public string wearItem = string.Empty;
    public string jobs = string.Empty;
    public string goodFeel = string.Empty;
    public string story = string.Empty;
    public string ending = string.Empty;
    public bool easy;
}
