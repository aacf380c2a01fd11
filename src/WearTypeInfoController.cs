/*
 * Holds the fixed table of wear categories and the subset flagged unlocked, reached through a
 * singleton that is found or created on first use. Awake fills fifteen categories (ids 0 to 14),
 * each with a character parameter name or an empty string, and then builds the unlocked list. Any
 * change to an unlocked flag must be followed by MakeUnlockList, as SetBuyMode does, or the two
 * lists disagree. Index lookups go by list position, while GetWearTypeById searches by typeId.
 */
using System.Collections.Generic;
using UnityEngine;

public class WearTypeInfoController : MonoBehaviour
{
    private static WearTypeInfoController s_Instance;

    // 全部的型態
    public List<WearTypeInfo> warTypeInfos = new List<WearTypeInfo>();
    // 解鎖的型態
    private List<WearTypeInfo> unlockWarTypeInfos = new List<WearTypeInfo>();

    /// <summary>
    /// On first use it searches the scene for a controller; if none exists it creates a GameObject
    /// and adds one, whose Awake then fills the table.
    /// </summary>
    public static WearTypeInfoController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(WearTypeInfoController)) as WearTypeInfoController;
                if (s_Instance == null)
                {
                    var obj = new GameObject("WearTypeInfoController");
                    s_Instance = obj.AddComponent<WearTypeInfoController>();
                }
            }
            return s_Instance;
        }
    }

    private void Awake()
    {
        // 初始化設定
        warTypeInfos.Add(new WearTypeInfo(0, "套裝", string.Empty, false));
        // Types 0, 12, 13 and 14 have an empty parameter name; types 0 and 14 start locked.
        warTypeInfos.Add(new WearTypeInfo(1, "衣服", "PARAM_PARTS_CLOTHES", true));
        warTypeInfos.Add(new WearTypeInfo(2, "髮型", "PARAM_PARTS_HAIR", true));
        warTypeInfos.Add(new WearTypeInfo(3, "瞳孔", "PARAM_PARTS_EYEBALL", true));
        warTypeInfos.Add(new WearTypeInfo(4, "眼鏡", "PARAM_PARTS_GLASSES", true));
        warTypeInfos.Add(new WearTypeInfo(5, "耳環", "PARAM_PARTS_EARRING", true));
        warTypeInfos.Add(new WearTypeInfo(6, "頭飾", "PARAM_PARTS_HEADWEAR", true));
        warTypeInfos.Add(new WearTypeInfo(7, "頸飾", "PARAM_PARTS_SCARF", true));
        warTypeInfos.Add(new WearTypeInfo(8, "面飾", "PARAM_PARTS_FACE", true));
        warTypeInfos.Add(new WearTypeInfo(9, "口飾", "PARAM_PARTS_MOUTH", true));
        warTypeInfos.Add(new WearTypeInfo(10, "牙齒", "PARAM_PARTS_TEETH", true));
        warTypeInfos.Add(new WearTypeInfo(11, "手飾", "PARAM_PARTS_HAND", true));
        warTypeInfos.Add(new WearTypeInfo(12, "禮物", string.Empty, true));
        warTypeInfos.Add(new WearTypeInfo(13, "背景", string.Empty, true));
        warTypeInfos.Add(new WearTypeInfo(14, "介面", string.Empty, false));

        MakeUnlockList();
    }
    void Start()
    {
    }
    void Update()
    {

    }
    public void MakeUnlockList()
    {
        // Clearing first lets the list be rebuilt any number of times without duplicates; it keeps
        // the order of warTypeInfos.
        unlockWarTypeInfos.Clear();
        foreach (var info in warTypeInfos)
        {
            if (info.unlocked)
            {
                unlockWarTypeInfos.Add(info);
            }
        }
    }
    public int GetDataCount()
    {
        return warTypeInfos.Count;
    }
    public WearTypeInfo GetWearTypeInfoIndex(int index)
    {
        // Index is a list position; a value outside 0 to Count - 1 throws an
        // ArgumentOutOfRangeException.
        return warTypeInfos[index];
    }
    public WearTypeInfo GetWearTypeById(int id)
    {
        // Returns null when no category has this id; WearItemCellView uses the result without
        // checking it.
        return warTypeInfos.Find(x => x.typeId == id);
    }
    public int GetUnlockDataCount()
    {
        return unlockWarTypeInfos.Count;
    }
    public WearTypeInfo GetUnlockWearTypeInfoIndex(int index)
    {
        // Positions here count only unlocked categories, so they differ from positions in
        // warTypeInfos.
        return unlockWarTypeInfos[index];
    }
    public List<WearTypeInfo> GetWearTypeInfos()
    {
        return warTypeInfos;
    }
    /// <summary>
    /// 這個物件是否被解鎖
    /// </summary>
    public bool InUnlockList(int typeId)
    {
        foreach (var info in unlockWarTypeInfos)
        {
            if (info.typeId == typeId)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 切換購物/穿著模式 影響套裝選項的開啟
    /// </summary>
    public void SetBuyMode(bool isBuyMode)
    {
        // Type 0 sits at index 0 as added in Awake, so the set category is unlocked only in buy
        // mode; the unlocked list is rebuilt right after.
        warTypeInfos[0].unlocked = isBuyMode;
        MakeUnlockList();
    }
}
