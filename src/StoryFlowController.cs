/*
 * Loads story rows from a CSV text asset into StoryInfo records at Awake and looks them up by id,
 * falling back to id 14 when an id is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryInfo {
    public int id;
    public string storyName;
    public int type;
    public string dialogueName;
    public int nextLvNeedSp;
    public int soulPointNeedSum;
    public int soulGet;
    public int guardianGet;
    public int goodFell;
    public int addSucess;
    public int subTime;
    public int qaStoryPointGet;
    public int qaSoulGet;
    public string[] subChapter;

    public StoryInfo() {
    }
}

public class StoryFlowController : MonoBehaviour {

    //Components
    public TextAsset csv;

    //Class-Set
    private List<StoryInfo> storyInfos = new List<StoryInfo>();

    void Awake() {//Read an external table
        // The grid is indexed [column, row]; row 0 is skipped as a header and rows run up to but
        // not including the upper-bound index, e.g. upper bound 10 reads rows 1 to 9.
        string[,] grid = CSVReader.SplitCsvGrid(csv.text);

        for (int i = 1; i < grid.GetUpperBound(1); i++) {
            StoryInfo temp = new StoryInfo();
            // Columns 0, 2 and 4 to 12 must hold integers or int.Parse throws and loading stops;
            // columns 13 to 15 become the three sub-chapter names.
            temp.id = int.Parse(grid[0, i]);
            temp.storyName = grid[1, i];
            temp.type = int.Parse(grid[2, i]);
            temp.dialogueName = grid[3, i];
            temp.nextLvNeedSp = int.Parse(grid[4, i]);
            temp.soulPointNeedSum = int.Parse(grid[5, i]);
            temp.soulGet = int.Parse(grid[6, i]);
            temp.guardianGet = int.Parse(grid[7, i]);
            temp.goodFell = int.Parse(grid[8, i]);
            temp.addSucess = int.Parse(grid[9, i]);
            temp.subTime = int.Parse(grid[10, i]);
            temp.qaStoryPointGet = int.Parse(grid[11, i]);
            temp.qaSoulGet = int.Parse(grid[12, i]);
            temp.subChapter = new string[3];
            temp.subChapter[0] = grid[13, i];
            temp.subChapter[1] = grid[14, i];
            temp.subChapter[2] = grid[15, i];

            storyInfos.Add(temp);
        }
    }
    public StoryInfo GetStoryInfo(int id) {
        // Unknown ids fall back to id 14; if that row is also absent the result is null.
        StoryInfo info = storyInfos.Find(x => x.id == id);
        if (info == null) {
            info = storyInfos.Find(x => x.id == 14);
        }
        return info;
    }
}
