/*
 * Runs the title screen: it checks connectivity and a server version file, chooses between
 * maintenance, store and a normal start, signs in with a stored token when possible, and can
 * download content files. CheckNotice fetches the server list and sets the shared maintenance flag
 * that Update watches. ReadyDownload schedules DownloadFile, which starts one ILoadingFormWeb
 * coroutine per entry listed by CompareFileList. Those coroutines share downloadSize,
 * downloadCount and downloadFailed, and the last one to finish writes the new local version file
 * and calls DoStartGame. Version entries are comma-separated strings holding folder, file name,
 * version code and size in MB.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using UnityEngine.Networking;
using System;

public class StartGame : MonoBehaviour {

    public GameObject startButton;
    public GameObject loginPage;
    public GameObject registerPanel;
    public AlertPageController alertPageController;

    [Header("Other Panel")]
    public GameObject welcome;
    public GameObject selectAccoutEventPanel;

    [Header("Hide Item")]
    public GameObject logoObject;
    public GameObject tapObject;

    private VersionControlInfo clientVersionControlInfo = new VersionControlInfo();
    private VersionControlInfo serverVersionControlInfo = new VersionControlInfo();
    private List<VersionFileRec> versionFileRecs = new List<VersionFileRec>();
    private List<VersionFileRec> serverVersionFileRecs = new List<VersionFileRec>();
    private List<string> downloadList = new List<string>();
    private List<float> sizeList = new List<float>();
    /// <summary>
    /// Prefix for content downloads; each entry's folder and file name are appended to it.
    /// </summary>
    string baseLink = "https://assets.example/Info/";

    public NetController netController;

    public Text fileText;
    public Text fileSizeText;

    /// <summary>
    /// Sum of the sizes in the server list, set in CheckNotice and shown as the progress total.
    /// </summary>
    private float totalFileSize;
    /// <summary>
    /// Running total of entry sizes processed, added after each request whether it succeeded or
    /// not.
    /// </summary>
    private float downloadSize;
    private bool noVersionFile;
    /// <summary>
    /// Seconds waited during maintenance; set to 1000 after firing so Update's under-100 test stops
    /// the timer.
    /// </summary>
    private float waitMaintainTime;
    /// <summary>
    /// Number of download coroutines that have finished; the batch is complete when it reaches
    /// downloadList.Count.
    /// </summary>
    private int downloadCount;
    /// <summary>
    /// Set if any download in the current batch returned an error; while set, the new version file
    /// is not written.
    /// </summary>
    private bool downloadFailed;
    private float startValue = 1.0f;
    private float endValue = 0.2f;
    public bool isAutoRun = true;

    // Start is called before the first frame update
    void Start() {
        // Keeps the screen from dimming, then goes offline straight to DoStartGameOffline, or
        // online to CheckNotice.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            DoStartGameOffline();
        } else {
            StartCoroutine(CheckNotice());
        }
    }

    // Update is called once per frame
    void Update() {
        // Under maintenance, DoStartGame is tried once after more than 5 seconds; waitMaintainTime
        // then jumps past 100 so this block never runs again.
        if (GameEventController.Instance.isMaintain && waitMaintainTime < 100f) {
            waitMaintainTime += Time.deltaTime;
            if (waitMaintainTime > 5f) {
                DoStartGame();
                waitMaintainTime = 1000;
            }
        }
    }

    /// <summary>
    /// Reads the local version file, or creates it from the default client info and sets
    /// noVersionFile when it is absent, then parses each entry into versionFileRecs.
    /// </summary>
    private void LoadVersionInfo() {
        string content = JsonUtility.ToJson(clientVersionControlInfo);
        string path = Path.Combine(Application.persistentDataPath, "Info");
        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }
        string path2 = Path.Combine(path, "version.info");
        if (File.Exists(path2)) {
            StreamReader sr = new StreamReader(path2);
            content = sr.ReadToEnd();
            sr.Close();
        } else {
            StreamWriter sw = new StreamWriter(path2);
            sw.WriteLine(content);
            sw.Close();
            noVersionFile = true;
        }
        Debug.Log("LoadVersionInfo:" + content);
        clientVersionControlInfo = JsonUtility.FromJson<VersionControlInfo>(content);

        Debug.Log("Version:" + Application.version);

        foreach (string info in clientVersionControlInfo.filename) {
            Debug.Log(info);
            VersionFileRec temp = new VersionFileRec();
            string[] infoSub = info.Split(',');
            temp.folder = infoSub[0];
            temp.filename = infoSub[1];
            // Entries need at least three fields; a missing fourth size field is read as 0, e.g.
            // "f,a.ab,3" gives size 0.
            temp.versionCode = int.Parse(infoSub[2]);
            if (infoSub.Length > 3)
                temp.fileSize = float.Parse(infoSub[3]);
            else
                temp.fileSize = 0f;
            versionFileRecs.Add(temp);
        }

        foreach (VersionFileRec versionInfo in versionFileRecs) {
            Debug.Log(versionInfo.folder + "/" + versionInfo.filename + " ver. " + versionInfo.versionCode);
        }
    }

    /// <summary>
    /// Packs major.minor.patch into one integer, e.g. "1.2.3" gives 10203; a version string with
    /// fewer than three dot-separated parts throws.
    /// </summary>
    private int VersionToNumber(string version) {
        int result = 0;
        string[] nums = version.Split('.');
        result = int.Parse(nums[0]) * 10000 + int.Parse(nums[1]) * 100 + int.Parse(nums[2]);
        return result;
    }

    IEnumerator CheckNotice() {
        // On a network or HTTP error the previous maintenance flag is kept, and the code after the
        // request still picks a start path.
        UnityWebRequest www = UnityWebRequest.Get("https://assets.example/Info/version.info");
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
        } else {
            Debug.Log("LoadFormWWW ->" + www.downloadHandler.text);
            string path = Path.Combine(Application.persistentDataPath, "Info");
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            path = Path.Combine(path, "TempVersion.Info");
            // The raw server file is also saved as TempVersion.Info beside the local version file.
            File.WriteAllBytes(path, www.downloadHandler.data);
            serverVersionControlInfo = JsonUtility.FromJson<VersionControlInfo>(www.downloadHandler.text);
            Debug.Log("Server Version: " + serverVersionControlInfo.version);

            totalFileSize = 0f;
            foreach (string info in serverVersionControlInfo.filename) {
                Debug.Log(info);
                VersionFileRec temp = new VersionFileRec();
                string[] infoSub = info.Split(',');
                temp.folder = infoSub[0];
                temp.filename = infoSub[1];
                temp.versionCode = int.Parse(infoSub[2]);
                // Unlike the local file, every server entry must carry a fourth size field or the
                // index throws.
                temp.fileSize = float.Parse(infoSub[3]);
                totalFileSize += temp.fileSize;
                serverVersionFileRecs.Add(temp);
            }
            Debug.Log("Total Download File Size " + totalFileSize);

            // These codes are only logged; the start decision below rests on the maintenance and
            // store flags.
            int severVersionCode = VersionToNumber(serverVersionControlInfo.version);
            int clientVersionCode = VersionToNumber(clientVersionControlInfo.version);
            Debug.Log(severVersionCode.ToString());
            Debug.Log(clientVersionCode.ToString());
            GameEventController.Instance.isMaintain = serverVersionControlInfo.isMaintain;

        }
        // Waits one frame before acting on the flags; maintenance is checked before store, and
        // either one hides the start button.
        yield return null;
        if (GameEventController.Instance.isMaintain) {
            alertPageController.PopUp("Maintain Image");
            startButton.SetActive(false);
        } else if (GameEventController.Instance.isAppStore) {
            alertPageController.PopUp("Store Image");
            startButton.SetActive(false);
        } else {
            Debug.LogWarning("DoStartGame() ............");
            DoStartGame();
        }
    }

    /// <summary>
    /// Shows the download popup and progress text, then starts DownloadFile after 1.5 seconds
    /// through Invoke; downloadList must already be filled by CompareFileList.
    /// </summary>
    public void ReadyDownload() {
        alertPageController.DelayPopUp("Download Image");
        startButton.SetActive(false);

        fileText.text = string.Empty;
        // Sizes are rounded to two decimals, e.g. 3.456 is shown as 3.46.
        fileSizeText.text = "已下載： " + System.Math.Round(downloadSize, 2) + "MB" + "/" + System.Math.Round(totalFileSize, 2) + "MB";
        Invoke(nameof(DownloadFile), 1.5f);
    }

    /// <summary>
    /// Lists for download every server entry whose whole string is absent from the client list, so
    /// a changed version code or size makes an entry count as new. Returns true when at least one
    /// entry is listed.
    /// </summary>
    private bool CompareFileList() {
        downloadList.Clear();
        sizeList.Clear();
        foreach (var severFileItem in serverVersionControlInfo.filename) {
            if (clientVersionControlInfo.filename.IndexOf(severFileItem) == -1) {
                downloadList.Add(severFileItem);
                Debug.Log("CompareFileList() " + severFileItem);
            }
        }

        return downloadList.Count > 0;
    }

    public void DoStartGame() {
        // Automatic sign-in needs a stored first name, email and token as well as isAutoRun; if
        // any is missing nothing happens and the player goes on through the start button.
        string userName = PlayerPrefs.GetString("UserInfo.firstName", string.Empty);
        string userEmail = PlayerPrefs.GetString("login_email", string.Empty);
        string userToken = PlayerPrefs.GetString("access_token", string.Empty);

        Debug.Log("UseName:" + userName + " " + userEmail + " " + isAutoRun.ToString());
        if (userEmail != string.Empty &&
            userToken != string.Empty &&
            userName != string.Empty &&
            isAutoRun) {
            netController.loginInfo.email = userEmail;
            netController.loginInfo.remember_me = true;
            netController.RequestTokenLogin(isAutoRun);
        }
    }

    /// <summary>
    /// Same checks as DoStartGame, but it goes straight to the main scene without contacting the
    /// server.
    /// </summary>
    public void DoStartGameOffline() {
        string userName = PlayerPrefs.GetString("UserInfo.firstName", string.Empty);
        string userEmail = PlayerPrefs.GetString("login_email", string.Empty);
        string userToken = PlayerPrefs.GetString("access_token", string.Empty);

        Debug.Log("UseName:" + userName + " " + userEmail + " " + isAutoRun.ToString());
        if (userEmail != string.Empty &&
            userToken != string.Empty &&
            userName != string.Empty &&
            isAutoRun) {
            netController.loginInfo.email = userEmail;
            netController.loginInfo.remember_me = true;

            EasyLoading.Instance.ChangeScene("Main Game");
        }
    }

    public void OnClickStartButton() {
        ZenriNex.ButtonSoundController.Instance.PlayOn();

        string userName = PlayerPrefs.GetString("UserInfo.firstName", string.Empty);
        Debug.Log("->UserName:" + userName);
        // With auto-run off the login page is shown; with it on, the stored account is used
        // through GotoMainGame. Both paths stop with a message when there is no connectivity.
        if (!isAutoRun) {
            Debug.Log("no user name ............");

            if (Application.internetReachability == NetworkReachability.NotReachable) {
                Debug.Log("未連接互聯網 ............");
                netController.ShowNetMsg("未連接互聯網\n無法登入遊戲", true);
            } else {
                loginPage.SetActive(true);
                ShowStart();
            }

        } else {
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                Debug.Log("未連接互聯網 ............");
                netController.ShowNetMsg("未連接互聯網\n無法登入遊戲", true);
            } else {
                GotoMainGame();
            }
        }

    }

    /// <summary>
    /// Without a stored login email the login page is shown; otherwise the stored token is used,
    /// with auto-run passed as false.
    /// </summary>
    public void GotoMainGame() {
        string account = PlayerPrefs.GetString("login_email", string.Empty);

        if (account == string.Empty) {
            loginPage.SetActive(true);
            ShowStart();
        } else {
            netController.loginInfo.email = account;
            netController.loginInfo.remember_me = true;

            netController.RequestTokenLogin(false);
        }

    }

    public void GotoRegisterPanel() {
        string userName = PlayerPrefs.GetString("UserInfo.firstName", string.Empty);

        // A missing first name means no profile was saved, so registration is shown instead of
        // starting the game.
        if (userName == string.Empty) {
            registerPanel.SetActive(true);
            this.gameObject.SetActive(false);
        } else {
            GotoMainGame();
        }
    }

    public void InitGame() {
        UserInfoController.Instance.InitUser();
    }

    public void Restart() {
        this.gameObject.SetActive(true);
        alertPageController.PopUp(welcome);
    }

    public void ShowStart() {
        // The logo shrinks to 0.7 over 1 second while, after a 0.5 second delay, it moves to local
        // y 506 over 1 second, so the two tweens overlap.
        Vector3 scaleTo = new Vector3(0.7f, 0.7f, 0.7f);
        iTween.ScaleTo(logoObject, iTween.Hash("scale", scaleTo, "time", 1));
        iTween.MoveTo(logoObject, iTween.Hash("delay", 0.5f, "isLocal", true, "y", 506, "time", 1.0f));
    }

    public void GoToStore() {
        Application.OpenURL("https://itunes.apple.com/genre/mobile-software-applications/id36?mt=8");
    }

    /// <summary>
    /// Wraps the coroutine start in a method so Invoke in ReadyDownload can call it by name.
    /// </summary>
    private void DownloadFile() {
        StartCoroutine(IDownloadFile());
    }

    /// <summary>
    /// The root gets exactly one trailing separator so only paths inside it match: "/d/app" becomes
    /// "/d/app/", which accepts "/d/app/x" but not "/d/app2/x". Callers must pass a path already
    /// made full.
    /// </summary>
    private bool IsInsideDataPath(string fullPath) {
        string root = Path.GetFullPath(Application.persistentDataPath)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(root, StringComparison.Ordinal);
    }

    IEnumerator IDownloadFile() {
        downloadCount = 0;
        downloadFailed = false;
        // Starts one coroutine per entry, one per frame, so downloads run side by side and
        // completion is counted in ILoadingFormWeb. With an empty list none runs and the
        // completion step never fires.
        foreach (string filename in downloadList) {
            StartCoroutine(ILoadingFormWeb(filename));
            Debug.Log(filename);
            yield return new WaitForEndOfFrame();
        }
    }
    
    IEnumerator ILoadingFormWeb(string filename) {
        string[] info = filename.Split(',');
        string webLink = baseLink + info[0] + "/" + info[1];
        Debug.Log(webLink);
        // The fourth field is read as the size in MB and added to the progress even if the request
        // fails.
        float fileSize = float.Parse(info[3]);
        UnityWebRequest www = UnityWebRequest.Get(webLink);
        yield return www.SendWebRequest();

        fileText.text = info[1];
        downloadSize += fileSize;
        fileSizeText.text = "已下載： " + Math.Round(downloadSize, 2) + "MB" + "/" + System.Math.Round(totalFileSize, 2) + "MB";
        yield return new WaitForEndOfFrame();

        // Failure is OR-ed into a shared flag so one failed entry marks the whole batch.
        downloadFailed |= www.error != null;
        if (www.error == null) {
            // GetFullPath collapses any ".." in the folder or file name before the containment
            // check, so a file is written only if it lands under the data path.
            string path = Path.GetFullPath(Path.Combine(Application.persistentDataPath, info[0], info[1]));
            if (IsInsideDataPath(path)) {
                string folder = Path.GetDirectoryName(path);
                if (!Directory.Exists(folder)) {
                    Directory.CreateDirectory(folder);
                }

                Debug.Log(webLink + "->" + path);
                File.WriteAllBytes(path, www.downloadHandler.data);
            } else {
                Debug.LogWarning("Skip file outside data path: " + filename);
            }
        }
        // The request is disposed on both the success and the error path.
        www.Dispose();
        yield return new WaitForEndOfFrame();

        downloadCount++;
        // Whichever coroutine finishes last completes the batch.
        if (downloadCount >= downloadList.Count) {
            //Write-Version-Json, unless a file failed: it is then downloaded again next time
            if (!downloadFailed) {
                // Replaces the local version file with the server list, so the next
                // CompareFileList finds these entries already present.
                string path = Path.Combine(Application.persistentDataPath, "Info");
                string path2 = Path.Combine(path, "version.info");

                string content = JsonUtility.ToJson(serverVersionControlInfo);
                StreamWriter sw = new StreamWriter(path2);
                sw.WriteLine(content);
                sw.Close();
            }

            //Open Start Button
            startButton.SetActive(true);
            alertPageController.CancelPopUp();
            // Re-enables start and tries automatic sign-in once the batch is done.
            DoStartGame();
        }
    }
}
