/*
 * Decides at startup which asset files must be fetched, then downloads them into the app's
 * persistent data folder. Awake reads a server list from Info/TempVersion.Info and a client list
 * from Info/version.info, and CompareFileList builds the download list and total size from the
 * two. The UI then calls PopUp to confirm and ReadyDownload to start. After a delay, each listed
 * file is requested in its own overlapping coroutine, and the last one to finish writes the server
 * list as the new version.info. Update redraws the progress label every frame from the shared
 * downloadSize and totalFileSize.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine.UI;
using OWMainGame;

/// <summary>
/// Shape read and written by JsonUtility. Each filename entry is a comma string of folder, file and
/// integer version code, with an optional fourth field giving the size that is summed and shown as
/// megabytes.
/// </summary>
public class VersionControlInfo
{
    public int bundle;
    public bool isMaintain;
    public string version = "0.0.0";
    public string maintainMsg = string.Empty;
    public List<string> filename = new List<string>();
}

public class VersionFileRec
{
    public string folder;
    public string filename;
    public int versionCode;
    public float fileSize;
}

public class DownloadController : MonoBehaviour
{
    public Text fileText;
    public Text fileSizeText;

    /// <summary>
    /// The client side comes from version.info and the server side from TempVersion.Info;
    /// LoadVersionInfo replaces both.
    /// </summary>
    VersionControlInfo clientVersionControlInfo = new VersionControlInfo();
    VersionControlInfo serverVersionControlInfo = new VersionControlInfo();
    List<VersionFileRec> versionFileRecs = new List<VersionFileRec>();
    List<VersionFileRec> serverVersionFileRecs = new List<VersionFileRec>();
    List<string> downloadList = new List<string>();
    List<float> sizeList = new List<float>();
    /// <summary>
    /// Sizes are in the units of the entries' fourth fields and are labelled MB on screen.
    /// CompareFileList sets totalFileSize, and downloadSize grows as each request completes.
    /// </summary>
    float totalFileSize = 0;
    float downloadSize = 0;

    GameUiController gameUiController;

    /// <summary>
    /// Together these drive the spinner in Update: index rises every 0.25 s, and its parity picks
    /// the slash character.
    /// </summary>
    int index = 0;
    float tickTime = 0;

    /// <summary>
    /// True while files are waiting to be downloaded; Awake sets it from CompareFileList and PopUp
    /// clears it.
    /// </summary>
    public bool waitDownload = true;
    string baseLink = "https://assets.example/Info/";

    /// <summary>
    /// When true, CompareFileList queues every server entry, whatever the client list or the disk
    /// holds.
    /// </summary>
    bool noVersionFile = false;
    private void Awake()
    {
        gameUiController = GetComponent<GameUiController>();
        // Without a server list, LoadVersionInfo returns false and waitDownload stays false, so no
        // download is offered.
        if (LoadVersionInfo())
        {
            waitDownload = CompareFileList();
        }
    }
    void Start()
    {

    }

    bool LoadVersionInfo()
    {
        // Starts as the serialized default client info (version 0.0.0, no files) and is
        // overwritten below by the text of each file that is read.
        string jsonStr = JsonUtility.ToJson(clientVersionControlInfo);
        string infoPath = Path.Combine(Application.persistentDataPath, "Info");
        if (!Directory.Exists(infoPath))
        {
            Directory.CreateDirectory(infoPath);
        }

        string versionPath = Path.Combine(infoPath, "TempVersion.Info");

        if (File.Exists(versionPath))
        {
            StreamReader reader = new StreamReader(versionPath);
            jsonStr = reader.ReadToEnd();
            reader.Close();
        }
        else
        {
            waitDownload = false;
            return false;
        }
        serverVersionControlInfo = JsonUtility.FromJson<VersionControlInfo>(jsonStr);


        // Each entry needs at least three comma fields with an integer third field; otherwise the
        // parsing throws.
        foreach (string filename in serverVersionControlInfo.filename)
        {
            VersionFileRec rec = new VersionFileRec();
            string[] infos = filename.Split(',');
            rec.folder = infos[0];
            rec.filename = infos[1];
            rec.versionCode = int.Parse(infos[2]);
            if (infos.Length > 3)
            {
                rec.fileSize = float.Parse(infos[3]);
            }
            else
            {
                rec.fileSize = 0;
            }
            serverVersionFileRecs.Add(rec);
        }

        foreach (VersionFileRec rec in serverVersionFileRecs)
        {
            Debug.Log(rec.folder + "/" + rec.filename + " ver. " + rec.versionCode);
        }

        string infoFile = Path.Combine(infoPath, "version.info");
        // If version.info is missing, jsonStr still holds the server JSON read above. That text is
        // written as the client file and parsed as the client info, and noVersionFile then makes
        // every server entry download.
        if (File.Exists(infoFile))
        {
            StreamReader reader = new StreamReader(infoFile);
            jsonStr = reader.ReadToEnd();
            reader.Close();
        }
        else
        {
            //first time..
            StreamWriter writer = new StreamWriter(infoFile);
            writer.WriteLine(jsonStr);
            writer.Close();

            noVersionFile = true;
        }

        Debug.Log("LoadVersionInfo:" + jsonStr);
        clientVersionControlInfo = JsonUtility.FromJson<VersionControlInfo>(jsonStr);
        Debug.Log("Version:" + Application.version);
        
        foreach (string filename in clientVersionControlInfo.filename)
        {
            Debug.Log(filename);
            VersionFileRec rec = new VersionFileRec();
            string[] infos = filename.Split(',');
            rec.folder = infos[0];
            rec.filename = infos[1];
            rec.versionCode = int.Parse(infos[2]);
            if (infos.Length > 3)
            {
                rec.fileSize = float.Parse(infos[3]);
            }
            else
            {
                rec.fileSize = 0;
            }
            versionFileRecs.Add(rec);
        }

        foreach (VersionFileRec rec in versionFileRecs)
        {
            Debug.Log(rec.folder + "/" + rec.filename + " ver. " + rec.versionCode);
        }

        Debug.Log("Version:" + Application.version);

        foreach (string filename in clientVersionControlInfo.filename)
        {
            Debug.Log(filename);
            VersionFileRec rec = new VersionFileRec();
            string[] infos = filename.Split(',');
            rec.folder = infos[0];
            rec.filename = infos[1];
            rec.versionCode = int.Parse(infos[2]);
            if (infos.Length > 3)
            {
                rec.fileSize = float.Parse(infos[3]);
            }
            else
            {
                rec.fileSize = 0;
            }
            versionFileRecs.Add(rec);
        }

        foreach (VersionFileRec rec in versionFileRecs)
        {
            Debug.Log("Client:" + rec.folder + "/" + rec.filename + " ver. " + rec.versionCode);
        }

        // Only a newer server version forces a full download; an equal or older one leaves the
        // per-file decision to CompareFileList.
        int serverVer = VersionToNumber(serverVersionControlInfo.version);
        int clientVer = VersionToNumber(clientVersionControlInfo.version);
        if (serverVer > clientVer)
        {
            noVersionFile = true;
        }

        return true;
    }

    /// <summary>
    /// Packs "a.b.c" into one integer as a*10000 + b*100 + c, so "1.2.3" gives 10203. The string
    /// needs at least three numeric parts, and the later parts keep their order only while they
    /// stay below 100.
    /// </summary>
    int VersionToNumber(string version)
    {
        int ver = 0;
        string[] vs = version.Split('.');
        ver = int.Parse(vs[0]) * 10000 + int.Parse(vs[1]) * 100 + int.Parse(vs[2]);
        return ver;
    }

    public void PopUp()
    {
        gameUiController.soulListController.HideForUi(true);
        gameUiController.alertPageController.PopUp("Comfirm Download Image");
        float sizeValue = (float)Math.Round(totalFileSize,2);
        gameUiController.alertPageController.SetCurrentText("下載總量： " + sizeValue + " MB");
        waitDownload = false;
    }

    /// <summary>
    /// Clears and refills downloadList and totalFileSize, then returns true when at least one
    /// server entry must be fetched.
    /// </summary>
    bool CompareFileList()
    {
        downloadList.Clear();
        sizeList.Clear();
        totalFileSize = 0;
        float size = 0;
        foreach (string filename in serverVersionControlInfo.filename)
        {
            string[] vs = filename.Split(',');
            size = 0;
            // Matching is on the whole entry string, so a server entry whose version code or size
            // changed counts as absent and is downloaded.
            int index = clientVersionControlInfo.filename.IndexOf(filename);
            bool isDownload = false;
            if (index == -1 || noVersionFile)
            {
                isDownload = true;
            }
            else
            {
                // An unchanged entry is still fetched when its file is missing at
                // persistentDataPath/folder/filename.
                string filePath = Path.Combine(Application.persistentDataPath, vs[0]);
                filePath = Path.Combine(filePath, vs[1]);
                if (File.Exists(filePath))
                {
                    Debug.Log("Exist:" + filePath);
                }
                else
                {
                    isDownload = true;
                }
            }

            if (isDownload)
            {
                if (vs.Length > 3)
                {
                    size = float.Parse(vs[3]);
                }
                totalFileSize += size;
                downloadList.Add(filename);
                Debug.Log("CompareFileList() " + filename);
            }
        }

        return downloadList.Count > 0;
    }

    void CheckNotice()
    {

    }
    // Update is called once per frame
    void Update()
    {
        // Rebuilt every frame, even between downloads; the trailing character switches between
        // backslash and slash as index changes parity.
        fileSizeText.text = "已下載： " + Math.Round(downloadSize,2) + "MB/" + Math.Round(totalFileSize,2) + "MB" + (index % 2 == 0 ? @"\" : "/");
        tickTime += Time.deltaTime;
        if (tickTime >= 0.25f)
        {
            index++;
            tickTime = 0;
        }
    }

    /// <summary>
    /// Shows the alert and waits 1.5 s before starting. Invoke finds DownloadFile by name, so
    /// renaming that method stops the download from starting.
    /// </summary>
    public void ReadyDownload()
    {
        gameUiController.alertPageController.DelayPopUp("Download Image");
        fileText.text = string.Empty;
        fileSizeText.text = "已下載： " + Math.Round(downloadSize, 2) + "MB/" + Math.Round(totalFileSize, 2) + "MB";
        Invoke("DownloadFile", 1.5f);
    }

    void DownloadFile()
    {
        StartCoroutine(IDownloadFile());
    }

    void CancelPopUp()
    {
        gameUiController.alertPageController.CancelPopUp();
    }

    int downloadCount = 0;
    bool downloadFailed = false;
    /// <summary>
    /// Resets the counters, then starts one ILoadingFormWeb coroutine per entry, one per frame,
    /// without waiting for any to finish. With an empty list none start, so version.info is not
    /// rewritten and CancelPopUp is not scheduled.
    /// </summary>
    IEnumerator IDownloadFile()
    {
        downloadCount = 0;
        downloadFailed = false;
        foreach (string filename in downloadList)
        {
            StartCoroutine(ILoadingFormWeb(filename));
            Debug.Log(filename);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator ILoadingFormWeb(string filename)
    {
        string[] infos = filename.Split(',');
        // Files are fetched from baseLink/folder/filename and saved under
        // persistentDataPath/folder/filename.
        string webLink = baseLink + infos[0] + "/" + infos[1];
        Debug.Log(webLink);
        var www = UnityWebRequest.Get(webLink);
        float fileSize = infos.Length > 3 ? float.Parse(infos[3]) : 0;
        yield return www.SendWebRequest();
        fileText.text = infos[1];
        // Progress advances by the listed size rather than the bytes received, and it advances
        // even when the request failed.
        downloadSize += fileSize;
        fileSizeText.text = "已下載： " + Math.Round(downloadSize, 2) + "MB/" + Math.Round(totalFileSize, 2) + "MB";

        yield return new WaitForEndOfFrame();

        // One failure stays recorded for the whole batch, which prevents the final version.info
        // write.
        downloadFailed |= www.error != null;
        if (www.error == null)
        {
            string folderPath = Path.Combine(Application.persistentDataPath, infos[0]);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            string filePath = Path.Combine(folderPath, infos[1]);
            Debug.Log(webLink + "->" + filePath);
            File.WriteAllBytes(filePath, www.downloadHandler.data);
        }
        www.Dispose();
        yield return new WaitForEndOfFrame();
        // Failed requests are counted too, so the finishing step runs once every request has
        // returned.
        downloadCount++;
        // The download that finishes last saves the server list as the new client version.info,
        // unless a file failed (the update is then offered again), and then closes the popup.
        if (downloadCount >= downloadList.Count)
        {
            if (!downloadFailed)
            {
                string infoPath = Path.Combine(Application.persistentDataPath, "Info");
                string infoFile = Path.Combine(infoPath, "version.info");

                string jsonStr = JsonUtility.ToJson(serverVersionControlInfo);

                StreamWriter writer = new StreamWriter(infoFile);
                writer.WriteLine(jsonStr);
                writer.Close();
            }

            Invoke("CancelPopUp", 0.25f);
        }
        yield return new WaitForEndOfFrame();
    }
}
