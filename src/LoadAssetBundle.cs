/*
 * Downloads asset bundles into an AB folder under persistent data, then opens the start page.
 * Start stops at a message when offline or under maintenance; otherwise it seeds abFileList with
 * six names, creates the folder and starts LoadVersion. LoadVersion fetches the ABVersion table
 * and skips downloading when its first cell matches the saved copy. Otherwise LoadFormTable sets
 * the version folder, appends bundle names from the table and starts the first download. Update
 * then saves one finished download per frame and starts the next, so loadIndex and myWWW are
 * shared between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class LoadAssetBundle : MonoBehaviour
{
  public Text text;
  public GameObject startPage;

  public Button button;
  public Button noNetStartButton;
  public List<string> assetBundleName = new List<string>();

  public Dictionary<string, WWW> wwwDownloading = new Dictionary<string, WWW>();

  private string url    = "https://assets.example/";
  private string version  = "Version_1.0.1/";
  private string platform = "android/";


  private List<string> removeList      = new List<string>();
  private List<string> abFileList      = new List<string>();
  /// <summary>
  /// -1 means no download chain is running; 0 and up index abFileList for the current download.
  /// </summary>
  private                   int              loadIndex        = -1;

  private bool needDownload;
  private int  downloadFileCount;
  private      WWW   myWWW;
  private byte[] abVersion; // saved once every bundle is in

  void Start()
  {
    if (Application.internetReachability == NetworkReachability.NotReachable ||
        GameEventController.Instance.isMaintain)
    {
      text.gameObject.SetActive(true);

      text.text = "No NetWork service.";
    }
    else
    {
      abFileList.Add("main_char_sound");
      abFileList.Add("myomamori_all_ui");
      abFileList.Add("myomamori_info");
      abFileList.Add("myomamori_main_ui");
      abFileList.Add("myomamori_main_ui_2");
      abFileList.Add("myomamuri_500_ch1");


      string path = Path.Combine(Application.persistentDataPath, "AB");
      text.text = "Path:" + path;

      if (!Directory.Exists(path))
      {
        text.text = "Not Exist! Create Now";
        Directory.CreateDirectory(path);
          needDownload = true;
      }

      StartCoroutine(LoadVersion());
    }

  }

  void Update()
  {
    // Checking loadIndex first also keeps myWWW from being read before Load has created it.
    if (loadIndex > -1 && myWWW.isDone)
    {
     
      string pathForSave = Path.Combine(Application.persistentDataPath, "AB");
        pathForSave = Path.Combine(pathForSave, abFileList[loadIndex]);
      // An error or an empty body ends the chain at this bundle; the bundles saved so far stay on
      // disk.
      if (myWWW.error != null || myWWW.bytes.Length == 0)
      {
        text.text = abFileList[loadIndex] + " Error: " + myWWW.error;
        loadIndex = -1;
      }
      else
      {
        File.WriteAllBytes(pathForSave, myWWW.bytes);
        text.gameObject.SetActive(true);
        text.text = abFileList[loadIndex] + " is Done";

        // Each success moves to the next name, so the bundles are downloaded one at a time, in
        // list order.
        loadIndex++;
        if (loadIndex < abFileList.Count)
        {

          Load(abFileList[loadIndex]);

        }
        else
        {
          loadIndex = -1;
          // The new ABVersion is written only after the last bundle is saved, so a run that stops
          // early does not match next time and downloads again.
          File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "AB", "ABVersion"), abVersion);
          text.text = "All Done";
          button.gameObject.SetActive(true);

        }

      }

    }
  }
  void Load(string abName)
  {
    // For example, after LoadFormTable with first cell 1.0.2, this becomes url +
    // "Version_1.0.2/android/" + the bundle name.
    string downloadURL = url + version + platform + abName;

    myWWW = new WWW(downloadURL);
    Debug.Log(downloadURL);
  }





  public void OnClickOk()
  {
    startPage.SetActive(true);
    this.gameObject.SetActive(false);
    ZenriNex.ButtonSoundController.Instance.PlayOn();
  }



    IEnumerator RemoteLoad(string abName)
    {
        string path = Path.Combine(Application.persistentDataPath, "AB");
        path = Path.Combine(path, abName);


        // Names that would resolve outside the AB folder are skipped, so the write below stays
        // inside it.
        if (!IsInsideFolder(Path.Combine(Application.persistentDataPath, "AB"), abName))
        {
            Debug.Log("Skip asset bundle name: " + abName);
            yield break;
        }

        string urlPath = url + version + platform + abName;
        Debug.Log(urlPath);
        text.gameObject.SetActive(true);
        WWW www = new WWW(urlPath);
        text.text = abName + "Download Start";
        yield return www;
        File.WriteAllBytes(path, www.bytes);
        text.text = abName + "Download is Ok";
        downloadFileCount++;
        // The start button appears only when the fourth download of this coroutine completes.
        if (downloadFileCount == 4)
        {
            button.gameObject.SetActive(true);
            text.text = abName + "Start Game Now";

        }
        yield return null;

    }



    IEnumerator LoadVersion()
    {
        string path = Path.Combine(Application.persistentDataPath, "AB");
        path = Path.Combine(path, "ABVersion");

        // The version table is read from the server root, outside any version folder.
        string urlPath = url + "ABVersion";
        Debug.Log(urlPath);

        WWW www = new WWW(urlPath);
        text.text = "Download Start";
        yield return www;
        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);

            if (File.Exists(path))
            {
                string[,] item = CSVReader.SplitCsvGrid(www.text);
                Debug.Log(item[0, 0]);
                string currentAB = File.ReadAllText(path);
                string[,] abItem = CSVReader.SplitCsvGrid(currentAB);
                // Only the first cell, the version, is compared; the other entries are not
                // checked.
                if (item[0, 0] == abItem[0, 0])
                {
                    text.text = "Dont need DL.";
                    text.gameObject.SetActive(false);
                    // Disabling this object also stops Update from being called.
                    gameObject.SetActive(false);
                    startPage.SetActive(true);

                }
                else
                {
                    text.gameObject.SetActive(true);

                    abVersion = www.bytes;

                    LoadFormTable(item);
                }
            }
            else
            {
                text.gameObject.SetActive(true);

                abVersion = www.bytes;
                string[,] item = CSVReader.SplitCsvGrid(www.text);
                LoadFormTable(item);
            }
        }
        else
        {
            text.gameObject.SetActive(true);

            Debug.Log("WWW Error: " + www.error);

        }
    }
    void LoadFormTable(string[,] item)
    {

        // The first cell sets the remote folder for all later downloads, for example 1.0.2 gives
        // "Version_1.0.2/".
        version = "Version_" + item[0, 0] + "/";
        Debug.Log("Start Load.................!!!");

        string abFolder = Path.Combine(Application.persistentDataPath, "AB");
        // The loop reads item[0, 1] up to but not including the upper bound, so an upper bound of
        // 4 reads indices 1, 2 and 3.
        for (int index = 1; index < item.GetUpperBound(1); index++)
        {
            if (!IsInsideFolder(abFolder, item[0, index]))
            {
                Debug.Log("Skip asset bundle name: " + item[0, index]);
                continue;
            }
            Debug.Log("Load ........." + item[0, index]);
            // Names are added after the six that Start put in the list, so those six are
            // downloaded first.
            abFileList.Add(item[0, index]);


        }

        loadIndex = 0;
        Load(abFileList[loadIndex]);


    }

    private static bool IsInsideFolder(string folder, string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return false;
        }
        try
        {
            // The trailing separator makes a sibling folder such as AB2 fail the prefix test
            // against AB.
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // A name like "../x" resolves outside the folder, so the prefix check below returns
            // false.
            string full = Path.GetFullPath(Path.Combine(folder, fileName));
            return full.StartsWith(baseFull, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            // Paths that GetFullPath cannot resolve are treated as outside the folder.
            return false;
        }
    }


}
