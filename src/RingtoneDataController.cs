/*
 * Holds the fixed list of ringtones, each a display name paired with a resource file name, plus
 * the current selection and preview volume. List order gives the data indices used by the ringtone
 * scroller and cell views, while the dictionary maps a display name back to its file.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

public class RingtoneDataController : MonoBehaviour 
{
    public int selectRingtoneIndex = 0;
    private List<RingtoneInfo> ringtongInfos = new List<RingtoneInfo>();
    private Dictionary<string, string> ringtoneDic = new Dictionary<string, string>();

    public TextAsset csv;
    public string selectRingtoneName = string.Empty;
    public float volume = 1.0f;

    void Awake()
    {
        // Call order fixes each ringtone's data index, e.g. "Sound 03" becomes index 2.
        Add("Sound 01", "alarm01");
        Add("Sound 02", "alarm02");
        Add("Sound 03", "alarm03");
        Add("Sound 04", "alarm04");
        Add("Sound 05", "alarm05");
        Add("Sound 06", "alarm06");
        Add("Sound 07", "alarm07");
        Add("Sound 08", "alarm08");
        Add("Sound 09", "alarm09");
        Add("Sound 10", "alarm10");
        Add("Sound 11", "alarm11");
        Add("Sound 12", "alarm12");
        Add("Sound 13", "alarm13");
        Add("Sound 14", "alarm14");
        Add("Sound 15", "alarm15");


        selectRingtoneIndex = 0;
        // Selection starts at the first entry, which requires at least one Add call above.
        selectRingtoneName = ringtongInfos[0].name;
    }
    
    void Start()
    {

    }

    void Update()
    {

    }
    

    public RingtoneInfo GetRingtoneInfo(int index)
    {
        return ringtongInfos[index];
    }

    public int GetRingtoneIndex()
    {
        return 0;
    }

    public string GetFileName(string ringtoneName)
    {
        // An unknown name gives an empty string rather than throwing.
        if (ringtoneDic.ContainsKey(ringtoneName) == false) return string.Empty;
        return ringtoneDic[ringtoneName];

    }

    public void Add(string ringtoneName, string filename)
    {
        RingtoneInfo info = new RingtoneInfo();
        info.name = ringtoneName;
        info.file = filename;
        ringtongInfos.Add(info);
        // A repeated name appends a second list entry but overwrites the dictionary value, so list
        // and dictionary counts can differ.
        ringtoneDic[ringtoneName] = filename;
    }

    public int Count()
    {
        return ringtongInfos.Count;
    }

    /// <summary>
    /// Linear search on display name where the first match wins; no match falls back to index 0 and
    /// its name.
    /// </summary>
    public void SetSelectorByKey(string key)
    {
        for (int i = 0; i < ringtongInfos.Count; i++)
        {
            if (key == ringtongInfos[i].name)
            {
                Debug.Log(key + " -> " + ringtongInfos[i].name + " " + key);
                selectRingtoneIndex = i;
                selectRingtoneName = key;
                return;
            }
        }
        selectRingtoneIndex = 0;
        selectRingtoneName = ringtongInfos[0].name;
    }
}

public class RingtoneInfo
{
    public string name = string.Empty;
    public string file = string.Empty;
}
