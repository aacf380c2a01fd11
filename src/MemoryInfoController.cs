/*
 * Loads the memory table from a CSV, either the assigned TextAsset or one read from an asset
 * bundle in persistent storage, and builds one MemoryInfo per data row. RenewUnLock then works out
 * which memories the player has reached, from saved story progress and the ending flags in
 * GameInfo, and keeps those in a separate list. The scroller reads that unlocked list by count and
 * index, so RenewUnLock must run again after progress changes before new entries appear.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class MemoryInfoController : MonoBehaviour {

    public TextAsset csv;

    private List<MemoryInfo> memoryInfos = new List<MemoryInfo>();

    private List<MemoryInfo> unlockMemoryInfos = new List<MemoryInfo>();

    void Awake()
    {
        string path = Application.streamingAssetsPath;
        path = Path.Combine(Application.persistentDataPath, "AB");
        if (csv == null)
        {
            string filepath = Path.Combine(path, "myomamori_info");
            AssetBundle ab = AssetBundle.LoadFromFile(filepath);
            var obj = ab.LoadAsset("Memory.csv");
            // The asset is copied before Unload(false), which drops the bundle's file data but
            // keeps already loaded objects alive.
            csv = (TextAsset)Instantiate(obj);
            ab.Unload(false);
        }

        GameInfo gameInfo = GameInfoController.Instance.gameInfo;
        if (gameInfo.storyProgress == 0)
        {
            CSVReader.DebugOutputGrid(CSVReader.SplitCsvGrid(csv.text));
        }

        string[,] grid = CSVReader.SplitCsvGrid(csv.text);
        // Row 0 holds the headers, so data starts at y = 1; columns 0 to 7 map to the fields in
        // order, and int.Parse throws on a non-numeric id, chapter or parameter cell.
        for (int y = 1; y < grid.GetUpperBound(1); y++)
        {
            MemoryInfo memoryInfo = new MemoryInfo();
            memoryInfo.uid = int.Parse(grid[0, y]);
            memoryInfo.chapter = int.Parse(grid[1, y]);
            memoryInfo.key = grid[2, y];
            memoryInfo.description = grid[3, y];
            memoryInfo.type = grid[4, y];
			memoryInfo.parameter1 = int.Parse(grid[5, y]);
            memoryInfo.parameter2 = int.Parse(grid[6, y]);
            memoryInfo.parameter3 = grid[7, y];
            memoryInfo.unlock = false;
            memoryInfos.Add(memoryInfo);
        }

        RenewUnLock();
    }

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    public int GetCount()
    {
        return memoryInfos.Count;
    }

    public MemoryInfo GetMemoryInfoByIndex(int index)
    {
        return memoryInfos[index];
    }

    public int GetUnlockCount()
    {
        return unlockMemoryInfos.Count; 
    }
    public MemoryInfo GetUnlockMemoryInfoByIndex(int index)
    {
        return this.unlockMemoryInfos[index];
    }

    public void RenewUnLock()
    {
        // Defaults to 1 when nothing is saved, so chapter 1 memories unlock on a fresh install.
        int storyProgress = PlayerPrefs.GetInt("Story Progress", 1);

        GameInfo gameInfo = GameInfoController.Instance.gameInfo;
        if (gameInfo.storyProgress == 0)
        {
            // Only the in-memory GameInfo is raised to 1; the comparisons below use the
            // PlayerPrefs value.
            gameInfo.storyProgress = 1; //開場
        }

        // Rebuilt on each call, so the unlocked list follows the table's order.
        this.unlockMemoryInfos.Clear();
        Debug.Log("........................  Story Progress  " + storyProgress);
        foreach (MemoryInfo v in memoryInfos)
        {
            // Chapters up to 12 unlock by progress or once any ending is reached, and are only
            // ever set to true here. Chapters 13 to 18 each follow one ending or post-ending flag,
            // so chapter 14 is unlocked exactly while normalEnding is set.
            if (v.chapter <= 12 )
            {
                if (v.chapter <= storyProgress
                    || gameInfo.trueEnding
                    || gameInfo.normalEnding
                    || gameInfo.badEnding
                    )
                {
                    v.unlock = true;
                }
            }
            else if (v.chapter == 13)
            {
                v.unlock = gameInfo.trueEnding;
            }
            else if (v.chapter == 14)
            {
                v.unlock = gameInfo.normalEnding;
            }
            else if (v.chapter == 15)
            {
                v.unlock = gameInfo.badEnding;
            }
            else if (v.chapter == 16)
            {
                v.unlock = gameInfo.trueEndingPost;
            }
            else if (v.chapter == 17)
            {
                v.unlock = gameInfo.normalEndingPost;
            }
            else if (v.chapter == 18)
            {
                v.unlock = gameInfo.badEndingPost;
            }

            if (v.unlock)
            {
                this.unlockMemoryInfos.Add(v);
            }
        }
    }
}
