/*
 * Keeps the wear-item catalogue from a CSV and the store list from server JSON, and links the two
 * by id. SetUp runs two seconds after Awake: it loads the saved seen-items list, reads the CSV
 * from persistentDataPath/Info (downloading it when the file is missing), then resets the per-type
 * lists. SetupAllStoreByNet or UpdatePlayerStore build the store lists, copy store prices onto
 * matching catalogue items, and call ResetStoreItemDic to filter and order each type's list by
 * flags, story progress and ownership. ResetDic fills the per-type catalogue lists, and the
 * getters read the dictionaries these calls leave behind.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.Networking;

using SimpleJSON;

/// <summary>
/// One wear item as read from a CSV row or a store JSON entry. A catalogue item and its store
/// counterpart are separate objects that share the same id; prices, product id, uid and dressCode
/// are copied between them when the store is loaded.
/// </summary>
public class WearItemInfo
{
    /// <summary>
    /// Catalogue or store id; it keys wearItemFindingDic and storeWearItemFindingDic.
    /// </summary>
    public int id = 0;
    /// <summary>
    /// Player-facing item number; owned checks and GetStoreItemId use it, and ResetDic lists only
    /// items whose uid ends in 01.
    /// </summary>
    public int uid = 0;
    public int typeId = 0;

    /// <summary>
    /// For typeId 0 a ';'-separated list of uids that the entry covers, e.g. "101;201" stands for
    /// two items.
    /// </summary>
    public string item_id = string.Empty;

    public string itemName = string.Empty;
    public string description = string.Empty;
    public string iconName = string.Empty;
    public bool active = false;
    /// <summary>
    /// Read from the CSV; a store item takes it from its catalogue counterpart.
    /// </summary>
    public float dressCode = 0.0f;

    /// <summary>
    /// Starts true; SetupFormString clears it for ids found in newList.items.
    /// </summary>
    public bool isNew = true;

    public int goodFeelPoint = 0;
    public int soulPoint = 0;
    public int spiritPoint = 0;
    public int storyPoint = 0;

    /// <summary>
    /// The three prices stay 0 for CSV items until a store load copies them in.
    /// </summary>
    public int priceSpirit = 0;
    public int priceGuardian = 0;
    public int priceMoney = 0;

    /// <summary>
    /// Store product id; the Android build takes the Play Store field, every other platform the App
    /// Store field.
    /// </summary>
    public string productId = string.Empty;

    /// <summary>
    /// Story progress needed before the store offers the item unlocked; any ending overrides it.
    /// </summary>
    public int storyStageUnlock = 0;

    /// <summary>
    /// ';'-separated unlock flag numbers checked by checkFlagUnlock.
    /// </summary>
    public string flagUnlock = string.Empty;

    /// <summary>
    /// Set by ResetStoreItemDic: true while the item's story stage is not yet reached.
    /// </summary>
    public bool lockMark = false;

    /// <summary>
    /// Set by ResetStoreItemDic: true when the player already owns the item.
    /// </summary>
    public bool buyMark = false;

}

/// <summary>
/// Catalogue and store registry for wear items. Every per-type list is keyed by the typeIds that
/// WearTypeInfoController returns, so that component has to be ready before SetUp runs and before
/// any store load.
/// </summary>
[RequireComponent(typeof(WearTypeInfoController))]
public class WearItemInfoController : MonoBehaviour
{
    /// <summary>
    /// Ids kept in UserData/WearIsNewList.db as JSON; an id here makes SetupFormString treat the
    /// item as not new.
    /// </summary>
    public class NewList
    {
        public List<int> items = new List<int>();
    }

    /// <summary>
    /// Shared instance; the getter fills it on first use.
    /// </summary>
    static WearItemInfoController s_Instance;
    /// <summary>
    /// Bundled CSV, used only when the local Info/WearItem.csv exists but reads as empty.
    /// </summary>
    public TextAsset csv;

    // 道具種類 物品代號 Index WearItemInfo
    Dictionary<int, List<WearItemInfo>> wearItemInfoDic = new Dictionary<int, List<WearItemInfo>>();

    // 道具總dic 依照物品代號... 沒有uid的概念
    public Dictionary<int, WearItemInfo> wearItemFindingDic = new Dictionary<int, WearItemInfo>();

    // 道具總dic 依照uid
    Dictionary<int, WearItemInfo> userWearItemFindingDic = new Dictionary<int, WearItemInfo>();

    // 商店上架的列表是否有的話 道具種類 物品代號    --> WearItemInfo
    Dictionary<int, List<WearItemInfo>> storeWearItemInfoDic = new Dictionary<int, List<WearItemInfo>>();

    // 商店上架的列表是否有的話 總dic 沒有玩家uid概念  而且有"id"的編號
    Dictionary<int, WearItemInfo> storeWearItemFindingDic = new Dictionary<int, WearItemInfo>();

    /// <summary>
    /// Replaced wholesale by LoadNewListAll when the save file exists.
    /// </summary>
    public NewList newList = new NewList();

    /// <summary>
    /// Finds an instance in the scene, or creates one on a new GameObject; through RequireComponent
    /// that object also gets a WearTypeInfoController.
    /// </summary>
    public static WearItemInfoController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                // The FindObjectOfType search runs only while no instance is cached.
                s_Instance = FindObjectOfType(typeof(WearItemInfoController)) as WearItemInfoController;

                if (s_Instance == null)
                {
                    GameObject obj = new GameObject("WearItemInfoController");
                    s_Instance = obj.AddComponent<WearItemInfoController>();
                }
            }

            return s_Instance;
        }
    }

    private void Awake()
    {
        // SetUp runs two seconds after Awake, so other objects read empty dictionaries until then.
        Invoke("SetUp", 2);
    }

    /// <summary>
    /// When the local CSV exists it is parsed before Clear, so only the two id dictionaries keep
    /// its items and the per-type lists stay empty until ResetDic. When the CSV has to be
    /// downloaded, the parse happens later, after the per-type lists exist, and adds rows to them
    /// directly.
    /// </summary>
    private void SetUp()
    {
        // The seen list must be loaded before the CSV parse, which reads it to set isNew.
        LoadNewListAll();
        SetupFormCsv();
        Clear();

        WearTypeInfoController wearTypeInfoController = GetComponent<WearTypeInfoController>();
        int count = wearTypeInfoController.GetDataCount();
        // Creates one empty catalogue list and one empty store list per type, so the lookups below
        // find every known typeId.
        foreach (WearTypeInfo info in wearTypeInfoController.GetWearTypeInfos())
        {
            wearItemInfoDic[info.typeId] = new List<WearItemInfo>();
            storeWearItemInfoDic[info.typeId] = new List<WearItemInfo>();

        }

    }

    /// <summary>
    /// Drops every list and key from both per-type dictionaries; the id dictionaries are left
    /// alone.
    /// </summary>
    private void Clear()
    {
        foreach (KeyValuePair<int, List<WearItemInfo>> p in wearItemInfoDic)
        {
            p.Value.Clear();
        }
        wearItemInfoDic.Clear();

        foreach (KeyValuePair<int, List<WearItemInfo>> p in storeWearItemInfoDic)
        {
            p.Value.Clear();
        }
        storeWearItemInfoDic.Clear();
    }

    /// <summary>
    /// On success the downloaded bytes are written to Info/WearItem.csv, so later runs read the
    /// file instead of downloading again, and the text is parsed straight away. On a network or
    /// HTTP error only the error is logged and the catalogue stays empty.
    /// </summary>
    private IEnumerator LoadFormWWW()
    {
        Debug.Log("LoadFormWWW -> Start");
        UnityWebRequest www = UnityWebRequest.Get("https://assets.example/Info/Info/WearItem.csv");

        // Wait for download to complete
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("LoadFormWWW ->" + www.downloadHandler.text);

            string infopathname = System.IO.Path.Combine(Application.persistentDataPath, "Info");

            if (!System.IO.Directory.Exists(infopathname))
            {
                System.IO.Directory.CreateDirectory(infopathname);
            }

            string filename = System.IO.Path.Combine(infopathname, "WearItem.csv");
            System.IO.File.WriteAllBytes(filename, www.downloadHandler.data);
            SetupFormString(www.downloadHandler.text);
        }

        Debug.Log("End LoadFormWWW");

    }

    /// <summary>
    /// Prefers the local file. A missing Info directory or file starts the download and returns
    /// without parsing; an existing but empty file falls back to the bundled csv asset.
    /// </summary>
    public void SetupFormCsv()
    {

        string infopathname = System.IO.Path.Combine(Application.persistentDataPath, "Info");
        
        string text = string.Empty;

        Debug.Log("load .................................... " + infopathname);


        if (System.IO.Directory.Exists(infopathname))
        {
            string filename = System.IO.Path.Combine(infopathname, "WearItem.csv");
            if (System.IO.File.Exists(filename))
            {
                Debug.Log("*********************        Loading wear Info OK");
                StreamReader sr = new StreamReader(filename);
                text = sr.ReadToEnd();
                sr.Close();
            }
            else
            {
                Debug.Log("no File");
                StartCoroutine(LoadFormWWW());
                return;
            }
        }
        else
        {
            Debug.Log("no Dir");
            StartCoroutine(LoadFormWWW());
            return;
        }

        // Empties the id lookup before the rows are parsed; SetupFormString clears it again as
        // well.
        wearItemFindingDic.Clear();

        if (text != string.Empty)
        {
            SetupFormString(text);
        }
        else
        {
            SetupFormString(csv.text);
        }

    }

    /// <summary>
    /// Rebuilds both id dictionaries from CSV text; a bad number in any parsed column throws from
    /// int.Parse or float.Parse.
    /// </summary>
    private void SetupFormString(string str)
    { 
        wearItemFindingDic.Clear();
        userWearItemFindingDic.Clear();

        CSVReader.DebugOutputGrid(CSVReader.SplitCsvGrid(str));
        string[,] grid = CSVReader.SplitCsvGrid(str);
        // The grid is indexed [column, row]; row 0 is the header, and the loop stops before the
        // row at index GetUpperBound(1).
        for (int i = 1; i < grid.GetUpperBound(1); i++)
        {
            WearItemInfo tmpWearItemInfo = new WearItemInfo();

            // Columns 0 to 14 are id, uid, item_id, typeId, name, description, icon, active (1 is
            // true), dressCode, four point values, story stage and unlock flags.
            tmpWearItemInfo.id = int.Parse(grid[0, i]);
            tmpWearItemInfo.uid = int.Parse(grid[1, i]);
            tmpWearItemInfo.item_id = grid[2, i];
 

            tmpWearItemInfo.typeId = int.Parse(grid[3, i]);
            tmpWearItemInfo.itemName = grid[4, i];
            tmpWearItemInfo.description = grid[5, i];
            tmpWearItemInfo.iconName = grid[6, i];
            tmpWearItemInfo.active = int.Parse(grid[7, i]) == 1;

            tmpWearItemInfo.dressCode = float.Parse(grid[8, i]);
            tmpWearItemInfo.goodFeelPoint = int.Parse(grid[9, i]);
            tmpWearItemInfo.soulPoint = int.Parse(grid[10, i]);
            tmpWearItemInfo.spiritPoint = int.Parse(grid[11, i]);
            tmpWearItemInfo.storyPoint = int.Parse(grid[12, i]);

            // Prices are not in the CSV; a store load copies them in.
            tmpWearItemInfo.priceSpirit = 0;
            tmpWearItemInfo.priceGuardian = 0;
            tmpWearItemInfo.priceMoney = 0;

            tmpWearItemInfo.storyStageUnlock = int.Parse(grid[13, i]);

            tmpWearItemInfo.flagUnlock = grid[14, i];

            // Rows go into a per-type list only when that type's list already exists.
            if (wearItemInfoDic.ContainsKey(tmpWearItemInfo.typeId))
                wearItemInfoDic[tmpWearItemInfo.typeId].Add(tmpWearItemInfo);

            // On a repeated id or uid the first row stays in the dictionary and the later one is
            // only logged.
            if (!wearItemFindingDic.ContainsKey(tmpWearItemInfo.id))
                wearItemFindingDic.Add(tmpWearItemInfo.id, tmpWearItemInfo);
            else
            {
                Debug.Log("重複 wearItemInfo " + tmpWearItemInfo.id);
            }

            if (!userWearItemFindingDic.ContainsKey(tmpWearItemInfo.uid))
                userWearItemFindingDic.Add(tmpWearItemInfo.uid, tmpWearItemInfo);
            else
            { 
                Debug.Log("重複 wearItemInfo " + tmpWearItemInfo.uid);
            }

            // An id already in the seen list marks the item as not new.
            if (newList.items.IndexOf(tmpWearItemInfo.id) != -1)
            {
                tmpWearItemInfo.isNew = false;
            }
        }
    }

    // 遠端商店列表 (優先)
    public void SetupAllStoreByNet(string text)
    {
        foreach (KeyValuePair<int, List<WearItemInfo>> p in storeWearItemInfoDic)
        {
            p.Value.Clear();
        }

        storeWearItemInfoDic.Clear();
        storeWearItemFindingDic.Clear();


        WearTypeInfoController wearTypeInfoController = GetComponent<WearTypeInfoController>();
        int count = wearTypeInfoController.GetDataCount();
        foreach (WearTypeInfo info in wearTypeInfoController.GetWearTypeInfos())
        {
            List<WearItemInfo> tmp = new List<WearItemInfo>();
            storeWearItemInfoDic[info.typeId] = tmp;
        }

        JSONNode resObj = JSON.Parse(text);

        int endStageUnlock = GameInfoController.Instance.gameInfo.storyProgress;

        foreach (KeyValuePair<string, JSONNode> p in resObj)
        {
            JSONNode itemObj = JSON.Parse(p.Value.ToString());

            WearItemInfo tmpWearItemInfo = new WearItemInfo();

            tmpWearItemInfo.id = itemObj["id"].AsInt;
            tmpWearItemInfo.item_id = itemObj["item_id"].Value;

            // type_id, soul, talisman and dollar go through int.Parse, so a missing or non-numeric
            // value throws.
            tmpWearItemInfo.typeId = int.Parse(itemObj["type_id"]);
            tmpWearItemInfo.itemName = itemObj["name"];
            tmpWearItemInfo.description = itemObj["desc"];
            tmpWearItemInfo.active = itemObj["active"].AsInt == 1;

            if (Application.platform == RuntimePlatform.Android)
                tmpWearItemInfo.productId = itemObj["playstore_product_id"];
            else
                tmpWearItemInfo.productId = itemObj["appstore_product_id"];

            tmpWearItemInfo.priceSpirit = int.Parse(itemObj["soul"]);
            tmpWearItemInfo.priceGuardian = int.Parse(itemObj["talisman"]);
            tmpWearItemInfo.priceMoney = int.Parse(itemObj["dollar"]);
            tmpWearItemInfo.storyStageUnlock = itemObj["story_stage_unlock"].AsInt;
            tmpWearItemInfo.flagUnlock = itemObj["flag_unlock"].Value;

            
            if (storeWearItemInfoDic.ContainsKey(tmpWearItemInfo.typeId) && tmpWearItemInfo.active)
                storeWearItemInfoDic[tmpWearItemInfo.typeId].Add(tmpWearItemInfo);


            storeWearItemFindingDic[tmpWearItemInfo.id] = (tmpWearItemInfo);


            // Links store and catalogue by id: the store item takes the catalogue uid and
            // dressCode, and the catalogue item takes the store prices and product id. A store
            // item with no catalogue match keeps uid 0.
            if (wearItemFindingDic.ContainsKey(tmpWearItemInfo.id))
            {
                WearItemInfo oldData = wearItemFindingDic[tmpWearItemInfo.id];

                tmpWearItemInfo.uid = oldData.uid;
                tmpWearItemInfo.dressCode = oldData.dressCode;

                oldData.priceSpirit = tmpWearItemInfo.priceSpirit;
                oldData.priceGuardian = tmpWearItemInfo.priceGuardian;
                oldData.priceMoney = tmpWearItemInfo.priceMoney;
                oldData.productId = tmpWearItemInfo.productId;
            }
            else
            {
                Debug.Log("wearItemInfo.uid not in Dic" + tmpWearItemInfo.uid);
            }
            
        }

        ResetStoreItemDic();


    }

    /// <summary>
    /// Every ';'-separated flag must be met; unknown numbers pass, and an empty string has no flags.
    /// </summary>
    private bool checkFlagUnlock(string flag)
    {
        // Each flag number is checked against one GameInfo bool, e.g. "1;8" needs both trueEnding
        // and photo99; a part that is not a number throws from int.Parse.
        GameInfo gameInfo = GameInfoController.Instance.gameInfo;
        string[] strings = flag.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

        for(int i=0; i< strings.Length; i++)
        {
            int index = int.Parse(strings[i]);
            switch (index)
            {
                case 1:
                    if (!gameInfo.trueEnding) return false;
                    break;
                case 2:
                    if (!gameInfo.normalEnding) return false;
                    break;
                case 3:
                    if (!gameInfo.badEnding) return false;
                    break;
                case 4:
                    if (!gameInfo.trueEndingPost) return false;
                    break;
                case 5:
                    if (!gameInfo.normalEndingPost) return false;
                    break;
                case 6:
                    if (!gameInfo.badEndingPost) return false;
                    break;
                case 7:
                    if (!gameInfo.weekPost) return false;
                    break;
                case 8:
                    if (!gameInfo.photo99) return false;
                    break;
                case 9:
                    if (!gameInfo.stroll18) return false;
                    break;
                case 10:
                    if (!gameInfo.valentine_19) return false;
                    break;
                case 11:
                    if (!gameInfo.blackvalentine_19) return false;
                    break;
                case 12:
                    if (!gameInfo.lotterypoetry_7) return false;
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Rebuilds each type's store list in place from its current contents, so an item dropped here
    /// stays out until the store is loaded again. Example with storyProgress 3 and no ending
    /// reached: an unowned active item with stage 2 is listed first, one with stage 5 follows it as
    /// locked, and an owned one comes last. The old list object is cleared, so a list a caller got
    /// from GetStoreItems earlier ends up empty.
    /// </summary>
    public void ResetStoreItemDic()
    {
        GameInfo gameInfo = GameInfoController.Instance.gameInfo;
        int storyProgress = gameInfo.storyProgress;
        WearTypeInfoController wearTypeInfoController = GetComponent<WearTypeInfoController>();
        WearClothController playerInfo = WearClothController.Instance;

        // Reaching any of the three endings unlocks every story stage.
        bool infinity = gameInfo.badEnding || gameInfo.trueEnding || gameInfo.normalEnding;

        foreach (WearTypeInfo info in wearTypeInfoController.GetWearTypeInfos())
        {

            // Indexes without a key check, so every type from WearTypeInfoController needs a store
            // list, which SetupAllStoreByNet creates.
            List<WearItemInfo> items = storeWearItemInfoDic[info.typeId];
            List<WearItemInfo> normalItems = new List<WearItemInfo>();
            List<WearItemInfo> lockItems = new List<WearItemInfo>();
            List<WearItemInfo> lastItems = new List<WearItemInfo>();
            List<WearItemInfo> LinkItems = new List<WearItemInfo>();

            foreach (WearItemInfo item in items)
            {

                // Items whose unlock flags are not all met are dropped from the list.
                if (!checkFlagUnlock(item.flagUnlock) )
                {
                    continue;
                }

                item.buyMark = false;
                
                // A typeId 0 entry covers several uids; it is dropped only when the player owns
                // every one of them, e.g. owning 2 of "101;201;301" keeps it. It never goes to the
                // owned group.
                if (item.typeId == 0)
                {
                    string[] itemIds = item.item_id.Split(';');

                    int count = 0;
                    foreach (string item_id in itemIds)
                    {
                        int itemIdx = int.Parse(item_id);
                        bool check = playerInfo.CheckInStore(itemIdx);

                        if (check)
                        {
                            count++;
                        }
                    }

                    if (count >= itemIds.Length)
                    {
                        continue;
                    }
                }
                else
                {
                    // A single item the player owns goes to the end of the list, unlocked and
                    // marked bought.
                    if (playerInfo.CheckInStore(item.uid))
                    {
                        lastItems.Add(item);
                        item.lockMark = false;
                        item.buyMark = true;

                        continue;
                    }
                }

                // Inactive items that are neither owned nor filtered above are dropped.
                if (item.active)
                {

                    if (storyProgress >= item.storyStageUnlock || infinity)
                    {
                        normalItems.Add(item);
                        item.lockMark = false;
                    }
                    else
                    {
                        lockItems.Add(item);
                        item.lockMark = true;
                    }
                }
            }

            // Final order: available items, then locked items, then owned items.
            foreach (WearItemInfo item in lockItems)
            {
                normalItems.Add(item);
            }

            foreach (WearItemInfo item in lastItems)
            {
                normalItems.Add(item);
            }


            storeWearItemInfoDic[info.typeId] = normalItems;
            items.Clear();
            lockItems.Clear();

        }

    }

    /// <summary>
    /// Merges extra store entries into the current store. A known id that was inactive is appended
    /// to its type's list and marked active. An unknown id is added only when active and not named
    /// "test", and is linked to the catalogue item with the same id the way SetupAllStoreByNet does
    /// it. ResetStoreItemDic then filters and reorders everything.
    /// </summary>
    public void UpdatePlayerStore(string text)
    {
        JSONNode resObj = JSON.Parse(text);

        foreach (KeyValuePair<string, JSONNode> p in resObj)
        {
            JSONNode itemObj = JSON.Parse(p.Value.ToString());

            int itemId = itemObj["id"].AsInt;

            if (storeWearItemFindingDic.ContainsKey(itemId))
            {
                WearItemInfo tmp = storeWearItemFindingDic[itemId];

                if (!tmp.active)
                {
                    // Indexes the type list without a key check, so the item's type needs a store
                    // list.
                    storeWearItemInfoDic[tmp.typeId].Add(tmp);
                    tmp.active = true;
                }
            }
            else
            {
                WearItemInfo tmpWearItemInfo = new WearItemInfo();


                tmpWearItemInfo.id = itemObj["id"].AsInt;
                tmpWearItemInfo.item_id = itemObj["item_id"].Value;

                tmpWearItemInfo.typeId = itemObj["type_id"].AsInt;
                tmpWearItemInfo.itemName = itemObj["name"].Value;
                tmpWearItemInfo.description = itemObj["desc"].Value;
                tmpWearItemInfo.active = itemObj["active"].AsInt == 1;

                Debug.Log("UpdatePlayerStore wearItemInfo " + tmpWearItemInfo.itemName + " " + tmpWearItemInfo.active + " " + itemObj["active"].AsInt);

                if ( tmpWearItemInfo.itemName != "test" && tmpWearItemInfo.active )
                {

                    if (Application.platform == RuntimePlatform.Android)
                        tmpWearItemInfo.productId = itemObj["playstore_product_id"].Value;
                    else
                        tmpWearItemInfo.productId = itemObj["appstore_product_id"].Value;


                    tmpWearItemInfo.priceSpirit = itemObj["soul"].AsInt;
                    tmpWearItemInfo.priceGuardian = itemObj["talisman"].AsInt;
                    tmpWearItemInfo.priceMoney = itemObj["dollar"].AsInt;

                    tmpWearItemInfo.storyStageUnlock = itemObj["story_stage_unlock"].AsInt;
                    tmpWearItemInfo.flagUnlock = itemObj["flag_unlock"].Value;

                    if (storeWearItemInfoDic.ContainsKey(tmpWearItemInfo.typeId))
                        storeWearItemInfoDic[tmpWearItemInfo.typeId].Add(tmpWearItemInfo);

                    storeWearItemFindingDic[tmpWearItemInfo.id] = (tmpWearItemInfo);

                    // 同id 進行重新對應 以方便更新 (商店與玩家成套)
                    if (wearItemFindingDic.ContainsKey(tmpWearItemInfo.id))
                    {
                        WearItemInfo oldData = wearItemFindingDic[tmpWearItemInfo.id];

                        tmpWearItemInfo.uid = oldData.uid;
                        tmpWearItemInfo.dressCode = oldData.dressCode;

                        oldData.priceSpirit = tmpWearItemInfo.priceSpirit;
                        oldData.priceGuardian = tmpWearItemInfo.priceGuardian;
                        oldData.priceMoney = tmpWearItemInfo.priceMoney;
                        oldData.productId = tmpWearItemInfo.productId;
                        tmpWearItemInfo.dressCode = oldData.dressCode;
                    }
                }

            }
        }

        ResetStoreItemDic();

        // With an empty seen list, the empty list is written out so the save file exists.
        if ( newList.items.Count == 0)
        {
            Debug.Log("..............................    NEED 讀取 NEW LIST  數據        ..............");
            SaveNewListAll();

        }
        else
        { 
            foreach ( int newItemId in newList.items)
            {
                if ( storeWearItemFindingDic.ContainsKey(newItemId) )
                {
                    storeWearItemFindingDic[newItemId].isNew = true;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Refills the per-type catalogue lists from wearItemFindingDic, keeping only items whose uid
    /// modulo 100 is 1, e.g. uid 301 is listed and 302 is not. Types without a list get nothing,
    /// and nothing is ordered.
    /// </summary>
    public void ResetDic()
    {
        foreach (KeyValuePair<int, List<WearItemInfo>> p in wearItemInfoDic)
        {
            p.Value.Clear();
        }

        foreach (KeyValuePair<int, WearItemInfo> p in wearItemFindingDic)
        {
            WearItemInfo item = p.Value;

            if (wearItemInfoDic.ContainsKey(item.typeId))
                if (item.uid % 100 == 1)
                    wearItemInfoDic[item.typeId].Add(item);

        }
    }


    /// <summary>
    /// Updates catalogue items found by the JSON entry's item_id: the id, dollar price and Play
    /// Store product id are overwritten. The dictionary key stays the old id even when the new id
    /// differs.
    /// </summary>
    public void SetupStoreFormNet(string text)
    {
        JSONNode resObj = JSON.Parse(text);

        foreach (KeyValuePair<string, JSONNode> p in resObj)
        {
            Debug.Log(p.Value);
            JSONNode itemObj = JSON.Parse(p.Value.ToString());

            int item_id = itemObj["item_id"].AsInt;

            if (wearItemFindingDic.ContainsKey(item_id))
            {
                Debug.Log("item_id " + item_id);
                WearItemInfo wearItemInfo = wearItemFindingDic[item_id];

                wearItemInfo.id = itemObj["id"].AsInt;
                wearItemInfo.priceMoney = itemObj["dollar"].AsInt;
                wearItemInfo.productId = itemObj["playstore_product_id"];
                
            }
        }
    }
    /// <summary>
    /// Looks the item up by uid, not by catalogue id; null when unknown.
    /// </summary>
    public WearItemInfo GetByItemId(int itemId)
    {
        if (userWearItemFindingDic.ContainsKey(itemId))
            return userWearItemFindingDic[itemId];
        return null;
    }
    	public void SetPlayerFormNet (string text)
	{



	}

	/// <summary>
	/// Counts and lists below give 0 or null for a typeId that has no list.
	/// </summary>
	public int  GetStoreItemCount(int typeId)
{
if (storeWearItemInfoDic.ContainsKey ( typeId ))
return storeWearItemInfoDic [typeId].Count;
return 0;
}

public int GetItemCount(int typeId)
{
if (wearItemInfoDic.ContainsKey(typeId))
return wearItemInfoDic [typeId].Count;
return 0;
}

/// <summary>
/// Returns the live list, which ResetStoreItemDic replaces and clears on its next run.
/// </summary>
public List<WearItemInfo>  GetStoreItems(int typeId)
{
if (storeWearItemInfoDic.ContainsKey ( typeId ))
return storeWearItemInfoDic [typeId];
return null;
}

public List<WearItemInfo> GetItems(int typeId)
{
if (wearItemInfoDic.ContainsKey(typeId))
return wearItemInfoDic [typeId];
return null;
}

/// <summary>
/// Returns the uid at that store position, or 0 for an unknown type or an index out of range.
/// </summary>
public int GetStoreItemId(int typeId, int index)
{
if (storeWearItemInfoDic.ContainsKey(typeId) && index >= 0 && index < storeWearItemInfoDic [typeId].Count )
return storeWearItemInfoDic [typeId] [index].uid;
return 0;
}

/// <summary>
/// Like GetStoreItemId, but returns the store id.
/// </summary>
public int GetStoreItemStoreId(int typeId, int index)
{
if (storeWearItemInfoDic.ContainsKey(typeId) && index >= 0 && index < storeWearItemInfoDic [typeId].Count )
return storeWearItemInfoDic [typeId] [index].id;
return 0;
}

/// <summary>
/// Returns the uid at that catalogue position, or 0 when the type or index is invalid.
/// </summary>
public int GetItemId(int typeId, int index)
{
if (wearItemInfoDic.ContainsKey(typeId) && index >= 0 && index < wearItemInfoDic [typeId].Count )
return wearItemInfoDic [typeId] [index].uid;
return 0;

}

	/// <summary>
	/// Looks the item up by the key it was stored under in the catalogue, the CSV id.
	/// </summary>
	public WearItemInfo GetItemByStoreId(int id)
	{
		if ( wearItemFindingDic.ContainsKey( id ) )
			return wearItemFindingDic [id];
		return null;
	}

	/// <summary>
	/// Linear search of the type's store list; the first item with that uid wins.
	/// </summary>
	public WearItemInfo GetStoreWearItemInfo(int typeId, int uid)
{
if (storeWearItemInfoDic.ContainsKey(typeId))
foreach (WearItemInfo info in storeWearItemInfoDic[typeId])
if (info.uid == uid)
return info;
return null;
}

public WearItemInfo GetWearItemInfo(int typeId, int uid)
{
if (wearItemInfoDic.ContainsKey(typeId))
foreach (WearItemInfo info in wearItemInfoDic[typeId])
if (info.uid == uid)
return info;
return null;
}

/// <summary>
/// Adds the id to the seen list in memory only and returns false when it is already there; nothing
/// is saved.
/// </summary>
public bool AddNotNewItem(int item)
{
List<int> container = newList.items;
int index = container.Find(x => x == item);
if (container.IndexOf(item) != -1)
return false;

container.Add(item);
return true ;
}

/// <summary>
/// When the UserData directory is missing it is created and newList keeps its current contents;
/// otherwise an existing save file replaces newList.
/// </summary>
public void LoadNewListAll()
{
	string userPathName = System.IO.Path.Combine(Application.persistentDataPath, "UserData");
	if (!System.IO.Directory.Exists( userPathName ))
	{
			System.IO.Directory.CreateDirectory(userPathName);
			return;
	}

	string filename = System.IO.Path.Combine(userPathName, "WearIsNewList.db");

	if (System.IO.File.Exists(filename))
	{
		string text = string.Empty;

		StreamReader sr = new StreamReader(filename);
		text = sr.ReadToEnd();
		sr.Close();

		newList = JsonUtility.FromJson<NewList>(text); 
	}
}

/// <summary>
/// Writes the whole seen list as one JSON line, overwriting the file and creating UserData first
/// when needed.
/// </summary>
public void SaveNewListAll()
{
	
	string userPathName = System.IO.Path.Combine(Application.persistentDataPath, "UserData");
	if (!System.IO.Directory.Exists( userPathName ))
	{
			System.IO.Directory.CreateDirectory(userPathName);
	}

	string filename = System.IO.Path.Combine(userPathName, "WearIsNewList.db");

	StreamWriter sw = new StreamWriter(filename);
	string jstring = JsonUtility.ToJson ( newList );
	sw.WriteLine(jstring);
	sw.Close();
	
}

/// <summary>
/// Adds an unseen id, keeps the list sorted and saves it at once; an id already present changes
/// nothing.
/// </summary>
public void AddAndSave(int item)
{
	Debug.Log("Item no: " + item);
	if (newList.items.IndexOf ( item) == -1 )
	{
	Debug.Log("Item found! delete!");
		newList.items.Add(item);
		newList.items.Sort();
		SaveNewListAll();
	}
}

public void ResortStore(int typeId)
{
}

	/// <summary>
	/// Scans every store item for a matching id and returns the first match or null.
	/// </summary>
	public WearItemInfo  GetStoreItemById ( int id  )
	{
		foreach (KeyValuePair<int, WearItemInfo> p in storeWearItemFindingDic)
		{
			WearItemInfo item = p.Value;

			if (item.id == id)
				return item;
	
		}

		return null;
	}

}
