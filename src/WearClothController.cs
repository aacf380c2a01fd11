/*
 * Keeps the list of owned wear item ids, stored as JSON in UserData/wearstore.db under
 * persistentDataPath. Awake loads the file, or builds a starter set when it is missing. Ids are
 * added one at a time, rebuilt from a server JSON reply, or unlocked by game-progress flags in
 * AddFlagItem. Sort keeps the list ascending with no duplicates, and the by-type lookups walk it
 * in that order, so their indexes depend on the sorted order.
 */
using SimpleJSON;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WearClothController : MonoBehaviour
{
    private static WearClothController s_Instance;

    /// <summary>
    /// Serialised with JsonUtility. It stays null until LoadAll, Reset or LoadFromJson assigns it.
    /// </summary>
    WearStore wearStore;
    
    /// <summary>
    /// Returns the cached instance, otherwise one found in the scene, otherwise a newly created
    /// GameObject carrying this component.
    /// </summary>
    public static WearClothController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(WearClothController)) as WearClothController;
                if (s_Instance == null)
                {
                    GameObject go = new GameObject("WearClothController");
                    s_Instance = go.AddComponent<WearClothController>();
                }
            }

            return s_Instance;
        }
    }

    void Awake()
    {
        LoadAll();
    }
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Replaces the list with the starter set and overwrites the file. The loop adds 101, 201 and
    /// so on up to 1301 (thirteen ids), then 102, 702 and any flag items are added.
    /// </summary>
    public void Reset()
    {
        wearStore = new WearStore();
        for (int i = 101; i <= 1301; i += 100)
            wearStore.items.Add(i);

        wearStore.items.Add(102);
        wearStore.items.Add(702);

        AddFlagItem();
        Sort();
        SaveAll();
    }

    /// <summary>
    /// Counts owned ids whose info has the given typeId. Ids with no info are skipped.
    /// </summary>
    public int GetItemCountByType(int typeId)
    {
        WearItemInfoController wearItemInfoController= WearItemInfoController.Instance;
        int count = 0;
        foreach (int itemId in wearStore.items)
        {
            WearItemInfo itemInfo= wearItemInfoController.GetByItemId(itemId);
            if (itemInfo != null && itemInfo.typeId == typeId)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Adds a new id without sorting or saving, so callers must run Sort and SaveAll afterwards.
    /// </summary>
    public void AddOnly(int itemId)
    {
        if (wearStore.items.IndexOf(itemId) < 0)
        {
            wearStore.items.Add(itemId);
        }
    }

    /// <summary>
    /// Adds a new id, re-sorts and saves. Passing saveFlag false lets a batch of adds end with a
    /// single SaveAll.
    /// </summary>
    public void Add(int itemId, bool saveFlag=true)
    {
        if (wearStore.items.IndexOf(itemId) < 0)
        {
            wearStore.items.Add(itemId);
            Sort();
            if (saveFlag)
            {
                SaveAll();
            }
        }
    }

    /// <summary>
    /// Sorts, then copies each value only when it differs from the one before, which removes
    /// duplicates. For example, [702, 101, 702, 102] becomes [101, 102, 702].
    /// </summary>
    public void Sort()
    {
        List<int> newItems = new List<int>();
        wearStore.items.Sort();
        if (wearStore.items.Count > 0)
            newItems.Add(wearStore.items[0]);
        for (int i = 1; i < wearStore.items.Count; i++)
            if (wearStore.items[i] != wearStore.items[i - 1])
                newItems.Add(wearStore.items[i]);
        wearStore.items = newItems;
    }

    /// <summary>
    /// Returns the position in the whole list of the index-th owned item of that type, not its id,
    /// or -1 if there are fewer. For store [101, 102, 201], type 1 with index 1 gives 1. Every id
    /// in the list must have info, or itemInfo.typeId throws.
    /// </summary>
    public int GetItem(int type, int index)
    {
        int nIndex = 0;
        WearItemInfoController infoController = WearItemInfoController.Instance;
        for (int i = 0; i < wearStore.items.Count; i++)
        {
            int itemId = wearStore.items[i];
            WearItemInfo itemInfo = infoController.GetByItemId(itemId);
            if (itemInfo.typeId == type)
            {
                if (index == nIndex)
                {
                    Debug.Log("WC " + itemInfo.itemName);
                    return i;
                }
                nIndex++;
            }
        }
            
        return -1;
    }

    /// <summary>
    /// Same walk as GetItem, but returns the matching info instead, or null when the type has fewer
    /// owned items than index + 1.
    /// </summary>
    public WearItemInfo GetWearItem(int type, int index)
    {
        int nIndex = 0;
        WearItemInfoController infoController = WearItemInfoController.Instance;
        for (int i = 0; i < wearStore.items.Count; i++)
        {
            int itemId = wearStore.items[i];
            WearItemInfo itemInfo = infoController.GetByItemId(itemId);
            if (itemInfo.typeId == type)
            {
                if (index == nIndex)
                {
                    return itemInfo;
                }
                nIndex++;
            }
        }

        return null;
    }

    public bool CheckInStore(int itemId)
    {
        int index = wearStore.items.IndexOf(itemId);
        return index >= 0;
    }

    /// <summary>
    /// Gives the same result as CheckInStore: true only for ids already in the list.
    /// </summary>
    public bool CheckCanBuy(int itemId)
    {
        int index = wearStore.items.IndexOf(itemId);
        bool flag = index >= 0;
     
        return flag;
    }

    /// <summary>
    /// Writes the whole list as one JSON line, replacing the file's previous contents.
    /// </summary>
    public void SaveAll()
    {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "UserData");
        if (Directory.Exists(path)==false) {
            Directory.CreateDirectory(path);
        }
        
        string url = Path.Combine(path, "wearstore.db");
        StreamWriter sr = new StreamWriter(url);

        var ID_information = JsonUtility.ToJson(wearStore);
        Debug.Log("Save store = " + ID_information);
        sr.WriteLine(ID_information);
        sr.Close();
    }
    public void LoadAll()
    {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "UserData");
        Debug.Log(path);
        if (Directory.Exists(path) == false) {
            Directory.CreateDirectory(path);
        }

        Dictionary<int, string> iconDic = new Dictionary<int, string>();

        string url = Path.Combine(path, "wearstore.db");
        if (File.Exists(url))
        {
            string text = string.Empty;

            StreamReader sr = new StreamReader(url);
            while ((text = sr.ReadLine()) != null)
            {
                // Each line is parsed in turn, so the last line in the file decides the list.
                wearStore = JsonUtility.FromJson<WearStore>(text);
            }
            sr.Close();
            // Flag items are added and the list sorted in memory, but this path does not save.
            AddFlagItem();
            Sort();
        }
        else
        {
            Reset();
        }
    }

    /// <summary>
    /// Rebuilds the list from the starter set plus flag items, then adds each top-level entry's
    /// item_id unless it is already present. Entries without item_id are skipped. Each value is
    /// parsed again from its text before the lookup. The result is sorted and saved, replacing the
    /// local list.
    /// </summary>
    public void LoadFromJson(string jsonText)
    {
        wearStore = new WearStore();
        for (int i = 101; i <= 1301; i += 100)
            wearStore.items.Add(i);

        wearStore.items.Add(102);
        wearStore.items.Add(702);

        AddFlagItem();

        var N = JSON.Parse(jsonText);
        Debug.Log(jsonText);
        foreach (KeyValuePair<string, JSONNode> kv in N)
        {
            Debug.Log(kv.Key + ":" + (string)kv.Value);
            var A = JSON.Parse(kv.Value.ToString());
            if (A["item_id"] != null)
            {
                int item_id = A["item_id"].AsInt;
                if (wearStore.items.IndexOf(item_id) >= 0)
                    continue;

                wearStore.items.Add(item_id);
            }
        }

        Sort();
        SaveAll();
    }

    /// <summary>
    /// 特殊獎勵 頭套用
    /// </summary>
    public void AddFlagItem()
    {
        // Adds one fixed id for each progress flag set in GameInfo, skipping ids already present.
        // It neither sorts nor saves, so callers follow it with Sort.
        GameInfo GI = GameInfoController.Instance.gameInfo;
        if (GI.lotterypoetry_7 && wearStore.items.IndexOf(708) == -1)
        {
            wearStore.items.Add(708);
        }

        if (GI.trueEnding && wearStore.items.IndexOf(622) == -1)
        {
            wearStore.items.Add(622);
        }

        if (GI.normalEnding && wearStore.items.IndexOf(506) == -1)
        {
            wearStore.items.Add(506);
        }

        if (GI.badEnding && wearStore.items.IndexOf(317) == -1)
        {
            wearStore.items.Add(317);
        }
    }    

    /// <summary>
    /// Wrapper that holds the list in a field named items, which is the object JsonUtility reads
    /// and writes.
    /// </summary>
    public class WearStore
    {
        public List<int> items = new List<int>();

    }
}
