/*
 * Loads token definitions from a CSV TextAsset in Awake and works out which tokens are unlocked
 * from the saved game progress. Reset rebuilds unlockTokenInfos from GameInfo, and the getters
 * serve both the full list and the unlocked list by position, which is how TokenScrollerController
 * reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// One token row from the CSV. unlock is recomputed by Reset and is not read from the file.
/// </summary>
public class TokenInfo
{
    public int uid;
    public string name;
    public string iconName;
    public string imageName;
    public string description;
    public string type;
    public string content;
    public bool unlock;
}

public class TokenInfoController : MonoBehaviour
{
    static TokenInfoController s_Instance;
    public TextAsset csv;

    /// <summary>
    /// Every parsed token in CSV row order; it is filled once in Awake.
    /// </summary>
    List<TokenInfo> tokenInfos = new List<TokenInfo>();

    /// <summary>
    /// The unlocked subset in the same order as tokenInfos; it is rebuilt from scratch on each
    /// Reset.
    /// </summary>
    List<TokenInfo> unlockTokenInfos = new List<TokenInfo>();

    List<int> hasTokenIdList = new List<int>();

    /// <summary>
    /// Lazy singleton: it finds an existing component or creates one. A created one has no csv
    /// assigned, so its Awake would fail on csv.text.
    /// </summary>
    public static TokenInfoController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(TokenInfoController)) as TokenInfoController;

                if (s_Instance == null)
                {
                    GameObject go = new GameObject("TokenInfoController");
                    s_Instance = go.AddComponent<TokenInfoController>();
                }
            }
            return s_Instance;
        }
    }

    void Awake()
    {
        String pathReadFolder = Application.streamingAssetsPath;
        pathReadFolder = System.IO.Path.Combine(Application.persistentDataPath, "AB");

        CSVReader.DebugOutputGrid(CSVReader.SplitCsvGrid(csv.text));
        // 初始化表格
        string[,] grid = CSVReader.SplitCsvGrid(csv.text);
        // Only grid rows 1 and 2 are read, with row 0 skipped. The grid is indexed [column, row],
        // and columns 1 to 7 map to the TokenInfo fields.
        for (int y = 1, rows = 3; y < rows; y++)
        {
            TokenInfo info = new TokenInfo();

            // A row whose column 1 is null is skipped entirely.
            if (grid[1, y] != null)
            {
                Debug.Log("item[1, y]" + grid[1, y] + " " + y);
                // int.Parse throws on a non-numeric uid, which aborts the rest of Awake.
                info.uid = int.Parse(grid[1, y]);
                info.name = grid[2, y];
                info.iconName = grid[3, y];
                info.imageName = grid[4, y];
                info.description = grid[5, y];
                info.type = grid[6, y];
                info.content = grid[7, y];
                info.unlock = false;
                tokenInfos.Add(info);

                Debug.Log("--------------------------");
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public int GetCount()
    {
        return tokenInfos.Count;
    }

    public TokenInfo GetTokenInfoByIndex(int index)
    {
        return tokenInfos[index];
    }

    /// <summary>
    /// Returns the first token with that uid, or null when none matches.
    /// </summary>
    public TokenInfo GetTokenInfoByUid(int uid)
    {
        return tokenInfos.Find(item => item.uid == uid);
    }

    public int GetUnlockCount()
    {
        return unlockTokenInfos.Count;
    }

    /// <summary>
    /// Throws for an index outside 0 to GetUnlockCount()-1.
    /// </summary>
    public TokenInfo GetUnlockTokenInfoByIndex(int index)
    {
        Debug.Log("TokenInfo GetUnlockTokenInfoByIndex " + index);
        return unlockTokenInfos[index];
    }

    public void AddToken(int id)
    {
        
    }

    public void LoadAll()
    {
        
    }
    public void SaveAll()
    {
        
    }

    /// <summary>
    /// Relocks every token, then unlocks uid 1 once storyProgress is above zero and uid 2 once any
    /// of the three endings is set; every other uid stays locked.
    /// </summary>
    public void Reset()
    {
        GameInfo gameInfo = GameInfoController.Instance.gameInfo;
        // Clearing first keeps repeated calls from adding the same token twice.
        unlockTokenInfos.Clear();
        foreach (var item in tokenInfos)
        {
            item.unlock = false;

            if (item.uid == 1)
            {
                Debug.Log("GameInfo" + gameInfo.storyProgress);
                if (gameInfo.storyProgress > 0)
                {
                    Debug.Log("..........................    Token reset Start OK");
                    item.unlock = true;
                    unlockTokenInfos.Add(item);
                }
            }
            else if (item.uid == 2)
            {
                if (gameInfo.trueEnding || gameInfo.badEnding || gameInfo.normalEnding)
                {
                    Debug.Log(".....................      Token reset Ending OK");
                    item.unlock = true;
                    unlockTokenInfos.Add(item);
                }
            }
        }
    }
}
