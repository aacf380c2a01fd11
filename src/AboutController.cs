/*
 * Loads About entries from a CSV inside a local asset bundle into a list at Awake. When a button
 * passes an id, it fills the title and content texts from the matching entry and pops up the
 * message panel.
 */
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine;
using System.IO;

public class AboutInfo
{
    public int id;
    public string title = string.Empty, content = string.Empty;
}

public class AboutController : MonoBehaviour
{

    public AlertPageController alertPageController;
    public GameObject aboutMsgObj;
    public Text titleText, contentText;
    public TextAsset csv;

    public List<AboutInfo> aboutInfos = new List<AboutInfo>();

    void Awake()
    {
        string sourcePath = Path.Combine(Application.persistentDataPath, "AB");

        string path = Path.Combine(sourcePath, "myomamori_info");

        // The bundle is read from the persistent data folder, so it must be there before this
        // object awakes. The text asset is instantiated before Unload(false), so the CSV stays
        // usable after the bundle is released.
        AssetBundle ab = AssetBundle.LoadFromFile(path);
        Object obj = ab.LoadAsset("About");
        csv = (TextAsset)Object.Instantiate(obj);
        ab.Unload(false);

        string[,] data = CSVReader.SplitCsvGrid(csv.text);
        // Row 0 is skipped as the header. Column 0 holds the id, 1 the title and 2 the content.
        for (int i = 1; i < data.GetUpperBound(1); i++)
        {
            AboutInfo aboutInfo = new AboutInfo();
            aboutInfo.id = int.Parse(data[0, i]);
            aboutInfo.title = data[1, i];
            aboutInfo.content = data[2, i];
            Debug.Log(aboutInfo.title);
            aboutInfos.Add(aboutInfo);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickAboutButton(int id)
    {
        AboutInfo info = aboutInfos.Find((AboutInfo item) => item.id == id);
        // An unknown id leaves the texts from the last shown entry, but the panel still pops up.
        if (info != null)
        {
            titleText.text = info.title;
            contentText.text = info.content;
        }
        alertPageController.PopUp(aboutMsgObj);
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }
}
