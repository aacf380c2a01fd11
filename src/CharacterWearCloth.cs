/*
 * Keeps the worn item for each slot as a dictionary from type id to item id, plus a backup copy
 * that RestoreWear copies back. It persists the dictionary as one JSON line per slot under the
 * persistent data path. Awake sets slot 7 to 702 before loading, so a saved entry for slot 7
 * overrides that default. UpdatePoint sums the stat points of the worn items through
 * WearItemInfoController.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CharacterWearClothInfo {
    public int typeId;
    public int itemId;
}

public class CharacterWearCloth : MonoBehaviour {

    static CharacterWearCloth s_Instance;
    public Dictionary<int, int> wearDic = new Dictionary<int, int>();
    public Dictionary<int, int> backUpWearDic = new Dictionary<int, int>();

    public int goodFeelingPoint = 0;
    public int soulPoint;
    public int guardianPoint;
    public int storyPoint;

    /// <summary>
    /// Uses an existing component in the scene or creates a new GameObject holding one when none
    /// exists.
    /// </summary>
    public static CharacterWearCloth Instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(CharacterWearCloth)) as CharacterWearCloth;
                if (s_Instance == null) {
                    var o = new GameObject("CharacterWearCloth");
                    s_Instance = o.AddComponent<CharacterWearCloth>();
                }
            }
            return s_Instance;
        }
    }
    void Awake() {
        Change(7, 702);
        LoadAll();
    }

    /// <summary>
    /// Clears every slot and puts back only the slot 7 default that Awake also sets.
    /// </summary>
    public void Reset() {
        wearDic.Clear();
        Change(7, 702);
    }

    /// <summary>
    /// Empties only the backup and leaves wearDic untouched, so a later RestoreWear would leave
    /// nothing worn.
    /// </summary>
    public void ResetToSelf() {
        backUpWearDic.Clear();

    }
    /// <summary>
    /// Item ids below 100 are stored as 0. Example: Change(3, 42) stores 0 for slot 3, while
    /// Change(3, 305) stores 305.
    /// </summary>
    public void Change(int typeId, int itemId) {
        if (itemId < 100) {
            itemId = 0;
        }
        wearDic[typeId] = itemId;
    }

    public void SaveAll() {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "UserData");
        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }
        string filePath = System.IO.Path.Combine(path, "ChararterWear.db");
        CharacterWearClothInfo cwci = new CharacterWearClothInfo();
        System.IO.StreamWriter sw = new StreamWriter(filePath);
        Dictionary<int, int>.Enumerator enmu = wearDic.GetEnumerator();
        while (enmu.MoveNext()) {
            cwci.typeId = enmu.Current.Key;
            cwci.itemId = enmu.Current.Value;
            string outStr = JsonUtility.ToJson(cwci);
            sw.WriteLine(outStr);
            Debug.Log(outStr);
        }
        sw.Close();

    }

    /// <summary>
    /// A missing folder is created and nothing is loaded. Each line goes through Change, so loaded
    /// ids below 100 also become 0. Loaded slots replace current ones, and other slots stay.
    /// </summary>
    public void LoadAll() {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "UserData");
        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
            return;
        }
        string filePath = Path.Combine(path, "ChararterWear.db");
        if (File.Exists(filePath) ){
            Debug.Log("Load Offline");
            string line = string.Empty;
            using (StreamReader sr = new StreamReader(filePath)) {
                while ((line = sr.ReadLine()) != null) {
                    CharacterWearClothInfo cwih = JsonUtility.FromJson<CharacterWearClothInfo>(line);
                    Change(cwih.typeId, cwih.itemId);
                }
            }
        }
    }

    /// <summary>
    /// A slot with no entry gets typeId*100+1, so typeId 4 gives 401. A slot stored as 0 returns 0,
    /// not that default.
    /// </summary>
    public int GetWaerId(int typeId) {

        if (wearDic.ContainsKey(typeId)) {
            return wearDic[typeId];
        }
        return typeId * 100 + 1;
    }

    public void CopyDic(Dictionary<int, int> _wearDic) {
        _wearDic.Clear();
        Dictionary<int, int>.Enumerator enmu = wearDic.GetEnumerator();
        while (enmu.MoveNext()) {
            _wearDic[enmu.Current.Key] = enmu.Current.Value;
        }
    }

    /// <summary>
    /// True only when both dictionaries hold the same keys with equal values. The count check
    /// together with the key check rules out extra keys on either side.
    /// </summary>
    public bool CompDic(Dictionary<int, int> _wearDic) {
        Debug.Log(".....................................................CompDic  1");
        if (wearDic.Count != _wearDic.Count) {
            return false;
        }
        Debug.Log(".....................................................CompDic  2");
        Dictionary<int, int>.Enumerator enmu = wearDic.GetEnumerator();
        while (enmu.MoveNext()) {
            if (!_wearDic.ContainsKey(enmu.Current.Key)) {
                return false;
            }
            if (wearDic[enmu.Current.Key] != _wearDic[enmu.Current.Key]) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Slots with no matching WearItemInfo add nothing. guardianPoint is summed from each item's
    /// spiritPoint field.
    /// </summary>
    public void UpdatePoint() {
        WearItemInfoController wiic = WearItemInfoController.Instance;
        goodFeelingPoint = 0;
        soulPoint = 0;
        guardianPoint = 0;
        storyPoint = 0;
        Dictionary<int, int>.Enumerator enmu = wearDic.GetEnumerator();
        while (enmu.MoveNext()) {
            int key = enmu.Current.Key;
            int value = enmu.Current.Value;
            WearItemInfo wii = wiic.GetWearItemInfo(key, value);
            if (wii != null) {
                goodFeelingPoint += wii.goodFeelPoint;
                soulPoint += wii.soulPoint;
                guardianPoint += wii.spiritPoint;
                storyPoint += wii.storyPoint;
            }

        }
        Debug.Log("The soul Point is : ? " + soulPoint);
    }

    /// <summary>
    /// Add cannot meet a duplicate key here because the backup is cleared first; RestoreWear relies
    /// on the same order.
    /// </summary>
    public void BackUpWear() {
        backUpWearDic.Clear();
        Dictionary<int, int>.Enumerator enmu = wearDic.GetEnumerator();
        while (enmu.MoveNext()) {
            backUpWearDic.Add(enmu.Current.Key, enmu.Current.Value);
        }
    }

    public void RestoreWear() {
        wearDic.Clear();
        Dictionary<int, int>.Enumerator enmu = backUpWearDic.GetEnumerator();
        while (enmu.MoveNext()) {
            wearDic.Add(enmu.Current.Key, enmu.Current.Value);
        }
    }

}
