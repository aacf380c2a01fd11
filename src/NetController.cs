/*
 * Acts as the game's client for its web server. Each public request method starts a coroutine that
 * builds a UnityWebRequest against the base address in url and attaches the bearer token saved in
 * PlayerPrefs under access_token. The coroutine then waits for the reply and passes the parsed
 * JSON to controllers found on receiptObject or to singletons. The login and sign-up coroutines
 * write the tokens that every later call reads, so one of them must succeed before the other calls
 * can authenticate. An empty reply body is treated as a network failure, and a reply with a
 * "message" key is treated as a server error. Status popups go through ShowNetMsg, whose code
 * OnClickYesButton later acts on, and UpdateInfoByNode spreads a full player record across the
 * user, currency, story, wardrobe and appearance singletons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using RendaLia;
using OWMainGame;
using OWWearCloth;
using ZenriNex;
using SimpleJSON;
using UnityEngine.SceneManagement;

/// <summary>
/// Every request runs as a coroutine on this component, so deactivating or destroying its
/// GameObject stops any request that is still waiting for its reply.
/// </summary>
public class NetController : MonoBehaviour
{
  /// <summary>
  /// Owns the popup that holds netMsgObj. ShowNetMsg opens it, and several reply handlers close it
  /// again through CancelPopUp or OnClickCancelButton.
  /// </summary>
  public AlertPageController alertPageController;

  /// <summary>
  /// Popup panel used for every waiting, success and failure message that this class shows.
  /// </summary>
  public GameObject netMsgObj;

  /// <summary>
  /// Label inside netMsgObj. ShowNetMsg and SetNetText both overwrite its text.
  /// </summary>
  public Text netMsgText;

  /// <summary>
  /// Confirm button of the popup. It is hidden while a waiting message is shown and visible when
  /// the user is expected to acknowledge a result.
  /// </summary>
  public Button yesButton;

  public string requestDownloadText;

  /// <summary>
  /// Scene object on which reply handlers look up their receiver with GetComponent. Depending on
  /// the call, this is BuyerController, GameUiController, RendaLia.UiController, GachaPanelCtrl,
  /// ExchangeController, SignUpInput or RegisterPage. It must therefore be set to the object in the
  /// current scene that carries the component the next call needs.
  /// </summary>
  public GameObject receiptObject;

  public GameObject loginPanel;

  public GameObject registerPanel;

  /// <summary>
  /// Filled in by the sign-up form and serialized whole as the body of both sign-up requests. Its
  /// email is also copied into PlayerPrefs once sign-up succeeds.
  /// </summary>
  public SignUpInfo signUpInfo = new SignUpInfo();

  /// <summary>
  /// Filled in by the login form before RequestLogin or RequestLoginAndNewGame. UploadLogin forces
  /// remember_me to true, and after a successful login the email is saved as login_email.
  /// </summary>
  public LoginInfo loginInfo = new LoginInfo();

  public bool fastLoginMode = true;

  /// <summary>
  /// Body shared by NewUserInfo, IPatchPlayerdataAndGotoMain and IUpdatePlayerdata. Callers set its
  /// fields before starting one of those requests.
  /// </summary>
  public UpdateInfo updateInfo = new UpdateInfo();

  /// <summary>
  /// Purchase body shared by the three purchase posts (store item, stone and item). Callers must
  /// fill it in before calling PostPlayerPurchase, PostPlayerStonePurchase or
  /// PostPlayerItemPurchase.
  /// </summary>
  public PlayerPurchaseInfo playerPurchaseInfo = new PlayerPurchaseInfo();
  PatchPlayerPurchaseInfo patchPlayerPurchaseInfo = new PatchPlayerPurchaseInfo();
  /// <summary>
  /// Single body shared by the add-soul, add-story-point, add-favorability, add-talisman and
  /// favorability-sync requests. This sharing works only because StartCoroutine runs each coroutine
  /// up to its first yield immediately, so the amount is serialized before another caller can
  /// overwrite it.
  /// </summary>
  AmountInfo amountInfo = new AmountInfo();

  /// <summary>
  /// Body of the stroll POST. It is serialized as it stands when PostPlayerStroll is called.
  /// </summary>
  public PostPlayerStrollInfo postPlayerStrollInfo = new PostPlayerStrollInfo();

  public StrollIdInfo strollIdInfo = new StrollIdInfo();

  /// <summary>
  /// Body of the stroll PATCH that claims a finished stroll's reward.
  /// </summary>
  public PatchStrollAdId patchStrollAdId = new PatchStrollAdId();

  /// <summary>
  /// Body of the lottery poetry PATCH. It is sent with its current luck value.
  /// </summary>
  public LotteryPoetrInfo lotteryPoetrInfo = new LotteryPoetrInfo();

  /// <summary>
  /// Body of the story stage reward PATCH.
  /// </summary>
  public StoryStageInfo storyStageInfo = new StoryStageInfo();

  /// <summary>
  /// Flags collected through AddFlag and turned into a JSON object by GetFlagJson for the flag
  /// PATCH.
  /// </summary>
  Dictionary<string, string> flagJsonDic = new Dictionary<string, string>();

  /// <summary>
  /// Reused body whose correct count IPatchQaReward sets just before serializing it.
  /// </summary>
  QaInfo qaInfo = new QaInfo();

    /// <summary>
    /// Reused body whose type IPatchEndingReward sets just before serializing it.
    /// </summary>
    EndingTypeInfo endingTypeInfo = new EndingTypeInfo();

    /// <summary>
    /// Reused body whose item PatchKeepsake sets before it starts the request.
    /// </summary>
    KeepsakeInfo keepsakeInfo = new KeepsakeInfo();
    
    /// <summary>
    /// Used in both directions. PatchPlayerdataAppearance fills it from the worn items before
    /// sending, and UpdateInfoByNode replaces it with the appearance object from a player record.
    /// </summary>
    public AppearanceInfo appearanceInfo = new AppearanceInfo();
    
    /// <summary>
    /// Base address placed in front of every endpoint path below. Awake compares it with the same
    /// literal to set isRealServer.
    /// </summary>
    string url = "https://p1.game-server.example";
  /// <summary>
  /// Scene object found by name in Awake. If it is missing, loading the loading-screen prefab is
  /// expected to supply it.
  /// </summary>
  private GameObject mainDataObj;

  private bool isFastLogin = false; // 用於判斷是否快速登入，避免回應訊息的影響


  /// <summary>
  /// Makes sure a "Main Data Controller" object exists before any request runs, and records whether
  /// the client points at the live server.
  /// </summary>
  private void Awake()
  {
    Debug.Log("Url:" + url);

    // Looks the object up by its exact name, so renaming it in a scene or prefab makes this lookup
    // fail.
    mainDataObj = GameObject.Find("Main Data Controller");
    if (mainDataObj == null)
    {
      Debug.Log("Not found Main Data Controller");
      // Loads the loading-screen canvas prefab from Resources. The prefab is expected to contain a
      // "Main Data Controller" object, which the second Find below picks up.
      GameObject canvasObj = Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject))) as GameObject;
      if (canvasObj != null)
      {
        Debug.Log("Resources load OK" + canvasObj.name);
        // Drops the "(Clone)" suffix that Instantiate adds, so later lookups by this exact name
        // find the canvas.
        canvasObj.name = "Loading Screen Landscape Canvas";
        mainDataObj = GameObject.Find("Main Data Controller");
      }
    }
    else
    {
      Debug.Log("mainDataObj = " + mainDataObj.name);
    }
        
        // isRealServer is true only while url equals this exact literal. Changing url to any other
        // address makes the game treat itself as not running against the real server.
        MainStateController.Instance.isRealServer = url == "https://p1.game-server.example";
  }

  // Use this for initialization
  void Start()
  {
  }

  void Update()
  {
  }

    /// <summary>
    /// Code chosen by the most recent ShowNetMsg. OnClickYesButton switches on it, so each code
    /// below decides what the confirm button does: 1 and 2 load Main Game, 3 logs out to Start
    /// Page, 13 retries sign-up, 14 reopens code input, and 21 returns to the main page.
    /// </summary>
    public int exitCode = 0;

  /// <summary>
  /// Requests the login.
  /// </summary>
  public void RequestLogin(bool _isFastLogin = false)
    {
        // Must be stored before the coroutine starts, because UploadLogin and the coroutines it
        // chains to read isFastLogin to decide whether to show messages, clear saved login data or
        // change scene.
        isFastLogin = _isFastLogin;
        // false selects the returning-player path, which loads the player record after the login
        // succeeds.
        StartCoroutine(UploadLogin(false));
        
        // In fast mode no waiting popup is shown, so an automatic login can run without covering
        // the screen.
        if(!isFastLogin)
          ShowNetMsg("登入中\n請等待回應", false);
    }

    /// <summary>
    /// Requests the login with the stored token; a password kept by an earlier version is dropped.
    /// </summary>
    public void RequestTokenLogin(bool _isFastLogin = false)
    {
        // Same flag handling as RequestLogin, applied to the token path.
        isFastLogin = _isFastLogin;
        PlayerPrefs.DeleteKey("login_password");
        // Skips the login endpoint and calls the player data endpoint with whatever access_token
        // is saved. byToken true makes a refused token reset the saved login and ask the user to
        // log in again.
        StartCoroutine(IGetPlayerdataWithLogin(true));

        if(!isFastLogin)
          ShowNetMsg("登入中\n請等待回應", false);
    }

    public void RequestGoogleLogin()
    {
        // The coroutine only fetches an HTML page and shows it in the in-app browser. The "please
        // wait" message below is closed by that coroutine once the page arrives.
        StartCoroutine(UploadGoogleLogin());
        ShowNetMsg("Google Login\n請等待回應", false);
    }

    public void RequestUser()
  {
    // NORMAL mode also resets Story Progress to 1 and saves the user keys once the record arrives.
    StartCoroutine(LoadPlayer(LoadPlayerOption.NORMAL));
    ShowNetMsg("載入用戶數據\n請等待回應", false);
  }


  public void RequestLoginAndNewGame()
  {
    // true makes UploadLogin send the updateInfo PATCH through NewUserInfo instead of loading the
    // player. isFastLogin keeps whatever value the last RequestLogin or RequestTokenLogin set.
    StartCoroutine(UploadLogin(true));
    ShowNetMsg("登入遊戲\n請等待回應", false);
  }

  public void RequestLogout()
  {
    // A successful logout shows a message with code 3, whose confirm button returns to the Start
    // Page without the logo.
    StartCoroutine(Logout());
    ShowNetMsg("登入遊戲\n請等待回應!", false);
  }

  public void RequestTokenRefresh()
  {
    StartCoroutine(TokenRefresh());
    ShowNetMsg("更新登入資訊\n等待回應!", false);
  }

  /// <summary>
  /// Shows the net message.
  /// </summary>
  /// <param name="msg">Message.</param>
  /// <param name="buttonFlag">If set to <c>true</c> button flag.</param>
  public void ShowNetMsg(string msg, bool buttonFlag = true, int code=0, bool isDelay=false)
  {
    // show object
        if (isDelay)
            alertPageController.DelayPopUp(netMsgObj);
        else
            alertPageController.PopUp(netMsgObj);
    netMsgText.text = msg;
    // Passing false hides the confirm button so a waiting message cannot be dismissed by it. A
    // later ShowNetMsg or SetNetText with true shows the button again.
    yesButton.gameObject.SetActive(buttonFlag);
    // Overwrites the previous code even when the button is hidden. The last message shown
    // therefore decides what OnClickYesButton does.
    exitCode = code;
    Debug.Log(exitCode.ToString());
  }

  /// <summary>
  /// Changes the text of an already open popup without popping it up again and without touching
  /// exitCode. The confirm button keeps the action chosen by the last ShowNetMsg.
  /// </summary>
  public void SetNetText(string msg, bool buttonFlag = true)
  {
    netMsgText.text = msg;
    yesButton.gameObject.SetActive(buttonFlag);
  }

  public void NewRequestSignIn()
  {
    ShowNetMsg("帳號註冊中\n請等待回應", false);

        // The message above is shown before the request starts. Any reply then replaces it through
        // ShowNetMsg.
        StartCoroutine(IAuthSignup());
    }
    /// <summary>
    /// Signs up with signUpInfo and, on success, stores the returned tokens at the top level of the
    /// reply. It marks the game as new and, on the Start Page, moves the sign-up form on to the
    /// register page.
    /// </summary>
    IEnumerator IAuthSignup()
    {
        string jsonStr = JsonUtility.ToJson(signUpInfo);

        UnityWebRequest request = new UnityWebRequest(url + "/api/auth/signup", "POST");
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

        yield return (request.SendWebRequest());

        // An empty body is treated as a network failure. Code 13 makes the confirm button call
        // RequestSignIn, which retries through UploadSignIn rather than through this coroutine.
        if (request.downloadHandler.text == string.Empty)
        {
            ShowNetMsg("網絡沒有回應,請重試!", true, 13);
        }
        else
        {
            Debug.Log("Response: " + request.downloadHandler.text);
            string jsonText = request.downloadHandler.text;
            JSONNode node = JSONNode.Parse(jsonText);

            // Any "errors" key means the sign-up was refused. Only the exact English
            // duplicate-email text in the raw body gets its own message, and every other error
            // shows the generic retry text.
            if (node["errors"] != null)
            {
                if (request.downloadHandler.text.IndexOf("The email has already been taken.") != -1)
                {
                    ShowNetMsg("電郵地址已被註冊\n請使用其他電郵", true);
                }
                else
                {
                    ShowNetMsg("網絡異常,請重試!", true);
                }
            }
            else
            {
                // Each token field is stored only when the reply has it, so a missing field leaves
                // the value from an earlier login in PlayerPrefs.
                if (node["token_type"] != null)
                {
                    PlayerPrefs.SetString("token_type", node["token_type"].Value);
                }

                if (node["expires_in"] != null)
                {
                    PlayerPrefs.SetInt("expires_in", node["expires_in"].AsInt);
                }

                if (node["access_token"] != null)
                {
                    PlayerPrefs.SetString("access_token", node["access_token"].Value);
                }

                if (node["refresh_token"] != null)
                {
                    PlayerPrefs.SetString("refresh_token", node["refresh_token"].Value);
                }

                

                // login_email feeds later automatic logins, create_email records which address
                // created the account, and IsNewGame = 1 is written here and logged by
                // OnClickYesButton.
                PlayerPrefs.SetString("login_email", signUpInfo.email);
                PlayerPrefs.DeleteKey("login_password");
                PlayerPrefs.SetString("create_email", signUpInfo.email);
                PlayerPrefs.SetInt("IsNewGame", 1);
                PlayerPrefs.Save();

                Debug.Log("Sign Up");
                Scene currentScene = SceneManager.GetActiveScene();
                Debug.Log("Active scene is '" + currentScene.name + "'.");
                // The register page is reached only when sign-up happens on the Start Page. In any
                // other scene the stored tokens are the only result.
                if (currentScene.name == "Start Page")
                {
                    SignUpInput signUpInput = receiptObject.GetComponent<SignUpInput>();
                    signUpInput.GotoRegisterPage();
                    Debug.Log("signUpInput.GotoRegisterPage();");
                }

                
            }
        }

    }

    /// <summary>
    /// Requests the sign in.
    /// </summary>
    public void RequestSignIn()
  {
    // The coroutine starts before the message is shown. This is safe because its first step that
    // can change the popup waits for the server's reply.
    StartCoroutine(UploadSignIn());

    ShowNetMsg("帳號註冊中\n請等待回應", false);
  }

  /// <summary>
  /// Sign-up variant that goes straight into a new game. It posts the same signUpInfo body to the
  /// same endpoint, stores the tokens, sets the first-run tutorial flags, and ends with a code 1
  /// message whose confirm button loads Main Game.
  /// </summary>
  IEnumerator UploadSignIn()
  {
    string jsonStr = JsonUtility.ToJson(signUpInfo);

    UnityWebRequest request = new UnityWebRequest(url + "/api/auth/signup", "POST");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

    yield return (request.SendWebRequest());

        if (request.downloadHandler.text == string.Empty)
        {
            // Code 13 makes the confirm button run RequestSignIn again, which restarts this
            // coroutine with the current signUpInfo.
            ShowNetMsg("網絡沒有回應,請重試!", true, 13);
        }
        else
        {
            Debug.Log("Response: " + request.downloadHandler.text);
            string jsonText = request.downloadHandler.text;
            JSONNode node = JSONNode.Parse(jsonText);

            if (node["errors"] != null)
            {
                if (request.downloadHandler.text.IndexOf("The email has already been taken.") != -1)
                {
                    ShowNetMsg("電郵地址已被註冊\n請使用其他電郵", true);
                }
                else
                {
                    ShowNetMsg("網絡異常,請重試!", true);
                }
            }
            else
            {
                if (node["token_type"] != null)
                {
                    // Here the SimpleJSON node converts implicitly to string. The result is the
                    // same value as the .Value form used in IAuthSignup.
                    PlayerPrefs.SetString("token_type", node["token_type"]);
                }

                if (node["expires_in"] != null)
                {
                    PlayerPrefs.SetInt("expires_in", node["expires_in"].AsInt);
                }

                if (node["access_token"] != null)
                {
                    PlayerPrefs.SetString("access_token", node["access_token"]);
                }

                if (node["refresh_token"] != null)
                {
                    PlayerPrefs.SetString("refresh_token", node["refresh_token"]);
                }

                PlayerPrefs.SetString("login_email", signUpInfo.email);
                PlayerPrefs.DeleteKey("login_password");

                // Writes all the tutorial flags before the success message appears. They are
                // therefore already saved when the confirm button loads Main Game.
                SetNewGamePlayerPerfs();



                // Code 1 makes the confirm button load the Main Game scene.
                ShowNetMsg("成功登入!", true, 1);
            }
        }
    }

    /// <summary>
    /// Marks every tutorial as pending for a fresh account by setting thirteen "... Tutor" keys and
    /// "Mark New Store" to 1, then saves to disk. It is called after sign-up in UploadSignIn and
    /// after the new-game PATCH on the Start Page.
    /// </summary>
    public void SetNewGamePlayerPerfs()
    {
        Debug.Log("New Game PlayerPrefs");
        // Tutor Set
        PlayerPrefs.SetInt("Main Game Tutor", 1);
        PlayerPrefs.SetInt("Story Tutor", 1);
        PlayerPrefs.SetInt("Memo Tutor", 1);
        PlayerPrefs.SetInt("Alarm Tutor", 1);
        PlayerPrefs.SetInt("Calendar Tutor", 1);
        PlayerPrefs.SetInt("Shop Tutor", 1);
        PlayerPrefs.SetInt("Wear Tutor", 1);
        PlayerPrefs.SetInt("Out Door Tutor", 1);
        PlayerPrefs.SetInt("Camera Tutor", 1);
        PlayerPrefs.SetInt("Share Tutor", 1);
        PlayerPrefs.SetInt("Collect Tutor", 1);
        PlayerPrefs.SetInt("Wake Tutor", 1);
        PlayerPrefs.SetInt("Gacha Tutor", 1);
        PlayerPrefs.SetInt("Mark New Store", 1);

        PlayerPrefs.Save();
    }
    
  /// <summary>
  /// Logs in with loginInfo. On a refusal it clears the saved login, unless running in fast mode.
  /// On success it stores the tokens from the nested "token" object and then either sends the
  /// new-game PATCH or loads the player record, depending on isNewGame.
  /// </summary>
  IEnumerator UploadLogin(bool isNewGame)
  {
    // remember_me is forced to true on every login, whatever value the form left in loginInfo.
    loginInfo.remember_me = true;
    string jsonStr = JsonUtility.ToJson(loginInfo);

    Debug.Log("url = " + url);

    UnityWebRequest request = new UnityWebRequest(url + "/api/auth/login", "POST");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

    yield return (request.SendWebRequest());

    Debug.Log("Login Response: " + request.downloadHandler.text);

        Debug.Log("->" + request.error);

        // An empty body shows the generic retry message with code 0, so the confirm button only
        // closes the popup.
        if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsg("網絡發生異常, 請重試");
    }
    else
    {
      string jsonText = request.downloadHandler.text;
      JSONNode node = JSONNode.Parse(jsonText);

      // A top-level "message" key means the server refused the credentials. Success replies carry
      // a "token" object instead.
      if (node["message"] != null)
      {
        Debug.Log(node["message"].Value);
        string stringValue = node["message"].Value;
        if (node["errors"] != null)
        {
          JSONNode error = node["errors"];
          foreach (KeyValuePair<string, JSONNode> entry in error)
          {
            Debug.Log(entry.Key);
            JSONNode value = entry.Value;
            if (value.IsArray)
            {
              JSONArray arry = value.AsArray;
              for (int i = 0; i < arry.Count; i++)
              {
                stringValue += "\n" + (string)arry[i];
                break;
              }
              break;
            }
          }


        }

        // A fast-login failure stays silent and keeps the saved login data. Only a login the user
        // started clears it and shows the refusal.
        if (!isFastLogin)
        {
          // Turns off the Start Page's automatic start so the refused login is not retried without
          // new input. Find looks up the "Start Panel" object by name in the current scene.
          StartGame startGame = GameObject.Find("Start Panel").GetComponent<StartGame>();
          if (startGame != null)
            startGame.isAutoRun = false;

          // Blanks the saved first name, email and password, so the next start has no saved login
          // to reuse.
          PlayerPrefs.SetString("UserInfo.firstName", string.Empty);
          PlayerPrefs.SetString("login_email", string.Empty);
          PlayerPrefs.SetString("login_password", string.Empty);
          PlayerPrefs.Save();

          ShowNetMsg("帳戶無效或密碼不符\n", true);
        }
      }
      else
      {
        Debug.Log("Login in OK");
       
        // Tokens sit inside a "token" object here, while the sign-up replies carry them at the top
        // level.
        JSONNode token = node["token"];
        if (token["token_type"] != null)
        {
          PlayerPrefs.SetString("token_type", token["token_type"]);
          Debug.Log(PlayerPrefs.GetString("token_type"));
        }

        if (token["expires_in"] != null)
        {
          PlayerPrefs.SetInt("expires_in", token["expires_in"].AsInt);
          Debug.Log(PlayerPrefs.GetInt("expires_in"));
        }

        if (token["access_token"] != null)
        {
          PlayerPrefs.SetString("access_token", token["access_token"]);
        }

        if (token["refresh_token"] != null)
        {
          PlayerPrefs.SetString("refresh_token", token["refresh_token"]);
        }

        PlayerPrefs.SetString("login_email", loginInfo.email);
        // The password is not kept: the next start logs in with the token.
        PlayerPrefs.DeleteKey("login_password");

        // Both chained coroutines start before the Save below. They run synchronously only up to
        // their first yield, and they read access_token from PlayerPrefs in memory, so the new
        // token is already visible to them.
        if (isNewGame)
        {
          StartCoroutine(NewUserInfo());
        }
        else
        {
          StartCoroutine(IGetPlayerdataWithLogin());
        }

        PlayerPrefs.Save();
      }
     }
  }

    IEnumerator TokenRefresh()
    {
        yield return null;
    }

    /// <summary>
    /// Sends a GET to the Google login endpoint (a WWW with null post data is a GET) with JSON
    /// headers. The reply body is treated as an HTML page and shown in the in-app browser, which is
    /// where the rest of that login takes place.
    /// </summary>
    IEnumerator UploadGoogleLogin()
    {
        WWWForm form = new WWWForm();
        Hashtable headers = new Hashtable();
        headers.Add("Content-Type", "application/json");
        headers.Add( "X-Requested-With", "XMLHttpRequest");
        WWW www = new WWW(url + "/api/auth/social/login/google",null,headers);
        yield return www;
        Debug.Log("2. " + www.text);


                InAppBrowser.DisplayOptions options = new InAppBrowser.DisplayOptions();
        options.displayURLAsPageTitle = false;
        options.pageTitle = "華恋の御守り Login";
        // Closes the waiting popup before the browser opens, so the popup does not remain behind
        // the login page.
        alertPageController.OnClickCancelButton(netMsgObj);
        // The reply is loaded as HTML, not opened as a URL, so the server must return a full page.
        InAppBrowser.LoadHTML(www.text, options);
    }


    public void GetPlayerDataToWearController()
    {
        // WEAR_CONTROLLER refreshes the user and currency data without touching Story Progress or
        // the user keys.
        StartCoroutine(LoadPlayer(LoadPlayerOption.WEAR_CONTROLLER));
    }

    /// <summary>
    /// Selects what LoadPlayer does after a successful read: NORMAL also resets Story Progress and
    /// saves the user keys, while WEAR_CONTROLLER stops after updating the user fields and
    /// currencies.
    /// </summary>
    enum LoadPlayerOption {
        NORMAL,
        WEAR_CONTROLLER
    }


  /// <summary>
  /// Loads the player.
  /// </summary>
  /// <returns>The player.</returns>
  IEnumerator LoadPlayer(LoadPlayerOption option = LoadPlayerOption.NORMAL)
  {
        Debug.Log("============================          LoadPlayer            ===========================");
        // Reads the player record with a GET that carries a bearer token and an upload body of
        // "{}". It fills UserInfo and the currency totals, then leaves for Main Game unless
        // running in fast mode.
        UnityWebRequest request = new UnityWebRequest(url +  "/api/playerdata", "GET");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes("{}");
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Accept", "application/json");

    request.SetRequestHeader("Authorization", "Bearer " + access_token);
        yield return (request.SendWebRequest());
        Debug.Log("============================          LoadPlayer     OK       ===========================");
        Debug.Log("LoadPlayer:   " + request.downloadHandler.text);
    // An empty body shows a code 0 network message and skips the scene change further down.
    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsg("網路異常", true, 0, false);
    }
    else
    {
      string jsonText = request.downloadHandler.text;
      JSONNode node = JSONNode.Parse(jsonText);

      foreach (KeyValuePair<string, JSONNode> entry in node)
      {
        Debug.Log("Key = " + entry.Key + " Value" + entry.Value.ToString());
      }

      // A "message" reply is only logged. The user and currency data stay as they were, but the
      // scene change below still runs.
      if (node["message"] != null)
      {
                Debug.Log(node["message"].Value);
            }
      else
      {
        UserInfo userInfo = UserInfoController.Instance.userInfo;
        JSONNode dob = node["dob"];
        userInfo.firstName = (string)node["first_name"];
        userInfo.lastName = (string)node["last_name"];
        userInfo.year = dob["year"].AsInt;
        userInfo.month = dob["month"].AsInt;
        userInfo.day = dob["day"].AsInt;
        string jobsStr = node["job"].Value;
        // Keeps only the first character of the job field, so "3,7" gives 3. The field must start
        // with a digit, because Substring on an empty string or int.Parse on a non-digit throws
        // and ends the coroutine.
        userInfo.jobs = int.Parse(jobsStr.Substring(0, 1));

        // Each cast converts through SimpleJSON's AsInt. stone is read only when the key exists
        // and otherwise stays 0, so a reply without stone resets the stone total to 0 in
        // UpdateAll.
        int soul = (int)node["soul"];
        int talisman = (int)node["talisman"];
        int favorability = (int)node["favorability"];
        int shop_level = (int)node["shop_level"];
        int story_pts = (int)node["story_pts"];
        int stone = 0;
        if(node["stone"] != null)
          stone = node["stone"].AsInt;

        CurrencyInfoController.Instance.currencyInfo.UpdateAll(story_pts, soul, talisman, favorability, stone);
            int story_stage = (int)node["story_stage"]; // Story Stage

        // The inventory is only logged here. Wardrobe contents are rebuilt only by
        // UpdateInfoByNode.
        JSONArray inventory = node["inventory"].AsArray;
        foreach (KeyValuePair<string, JSONNode> entry in inventory)
        {
          Debug.Log("inventory " + entry.Value.AsInt.ToString());
        }

        // Resets Story Progress to 1 and saves the user keys. This happens only when the load was
        // asked for through RequestUser.
        if (option == LoadPlayerOption.NORMAL)
        {
                    Debug.LogWarning("......................................... Net Set StoryProgress ");
          PlayerPrefs.SetInt("Story Progress", 1);
          userInfo.SaveKey();
        }


      }

      // Runs after both successful and "message" replies. Fast logins stay in their current scene.
      if (!isFastLogin)
      {
        EasyLoading.Instance.ChangeScene("Main Game");
      }


    }
  }

  /// <summary>
  /// Sends updateInfo to the player data endpoint right after a new-game login. A non-empty reply
  /// of any content is treated as success, and code 2 then loads Main Game when confirmed.
  /// </summary>
  IEnumerator NewUserInfo()
  {
    string jsonStr = JsonUtility.ToJson(updateInfo);

    UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata", "PATCH");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
    request.downloadHandler = new DownloadHandlerBuffer();

    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsg("網絡發生異常, 請重試");
    }
    else
    {
      Debug.Log("Login Response: " + request.downloadHandler.text);
      // Code 2 makes the confirm button load Main Game.
      ShowNetMsg("全新遊戲登入完成", true, 2);
    }
  }  

    public void PatchPlayerdataAndGotoMain()
    {
        StartCoroutine(IPatchPlayerdataAndGotoMain());
    }

    /// <summary>
    /// Same PATCH as NewUserInfo, used by the register page. On the Start Page it also sets the
    /// first-run tutorial flags and tells RegisterPage to go to the main game, without waiting for
    /// the confirm button.
    /// </summary>
    IEnumerator IPatchPlayerdataAndGotoMain()
    {
        string jsonStr = JsonUtility.ToJson(updateInfo);

        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata", "PATCH");
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();

        string access_token = PlayerPrefs.GetString("access_token", string.Empty);
        request.SetRequestHeader("Authorization", "Bearer " + access_token);
        request.SetRequestHeader("Content-Type", "application/json");

        request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

        yield return (request.SendWebRequest());

        if (request.downloadHandler.text == string.Empty)
        {
            ShowNetMsg("網絡發生異常, 請重試");
        }
        else
        {
            // The code 2 popup is shown first. Because RegisterPage.GotoMainGame is called right
            // after, the scene may change before the user presses the button.
            ShowNetMsg("全新遊戲登入完成", true, 2);

            Debug.Log("Sign Up");
            Scene currentScene = SceneManager.GetActiveScene();
            Debug.Log("Active scene is '" + currentScene.name + "'.");
            if (currentScene.name == "Start Page")
            {
                SetNewGamePlayerPerfs();
                RegisterPage registerPage = receiptObject.GetComponent<RegisterPage>();
                registerPage.GotoMainGame();
                Debug.Log("registerPage.GotoMainPage();");
            }
        }
    }


    public void UpdatePlayerdata()
  {
    StartCoroutine(IUpdatePlayerdata());
  }

  /// <summary>
  /// Sends updateInfo as a silent save. Only an empty reply is reported, and the content of a
  /// non-empty reply is only logged.
  /// </summary>
  IEnumerator IUpdatePlayerdata()
  {
    string jsonStr = JsonUtility.ToJson(updateInfo);

        Debug.Log("IUpdatePlayerdata:\n" + jsonStr);

            UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata", "PATCH");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
    request.downloadHandler = new DownloadHandlerBuffer();

    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

    yield return (request.SendWebRequest());

    Debug.Log("IUpdatePlayerdata Response: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsg("網絡發生異常, 請重試");
    }
  }


  /// <summary>
  /// Sends a GET to the logout endpoint with the current token. Success shows a code 3 message,
  /// whose confirm button sets "No Logo" and returns to the Start Page.
  /// </summary>
  IEnumerator Logout()
  {
    UnityWebRequest request = UnityWebRequest.Get(url + "/api/auth/logout");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsg("網絡發生異常, 請重試");
    }
    else
    {
      Debug.Log("Log Out OK" + request.downloadHandler.text);
      ShowNetMsg("成功登出", true, 3);
    }
  }


  /// <summary>
  /// Runs the action chosen by the code of the last ShowNetMsg. Codes with no case, such as the 1
  /// to 3 already handled or an unused number, fall through and do nothing, leaving the popup open.
  /// </summary>
  public void OnClickYesButton()
  {
    ButtonSoundController.Instance.PlayOn();

    Debug.Log("Is New Game = " + PlayerPrefs.GetInt("IsNewGame", 0).ToString() + " " + exitCode.ToString());
    switch (exitCode)
    { 
      // Code 0 is the default for plain notices and only closes the popup.
      case 0:
                alertPageController.CancelPopUp();
                break;
      // Codes 1 and 2 both load Main Game. 1 follows UploadSignIn, and 2 follows the new-game
      // PATCH and the ShowNetMsgGotoMain error path.
      case 1:
        EasyLoading.Instance.ChangeScene("Main Game");
        break;
      case 2:
                Debug.Log("On Click Yes 2");
                EasyLoading.Instance.ChangeScene("Main Game");
                break;
      // Code 3 follows a logout. "No Logo" is saved before the scene change, so Start Page can
      // skip its logo when it loads.
      case 3:
        PlayerPrefs.SetInt("No Logo", 1);
        PlayerPrefs.Save();
        EasyLoading.Instance.ChangeScene("Start Page");
        break;
      // Code 13 follows an empty sign-up reply and resends signUpInfo through UploadSignIn.
      case 13:
        RequestSignIn();
        break;
      // Code 14 follows a failed promotion code and reopens code entry on the ExchangeController
      // attached to receiptObject.
      case 14:
        receiptObject.GetComponent<ExchangeController>().Reinput();
        break;
      // Code 21 follows a claimed stroll reward. It closes the popup and returns the stroll UI to
      // its main page.
      case 21:
        alertPageController.CancelPopUp();
        RendaLia.UiController.Instance.GotoMainPage();
        break;
      case 22: // pass
        alertPageController.CancelPopUp();
        break;
      case 23:
        alertPageController.CancelPopUp();
        break;
    }

  }


  public void GetWearItem()
  {
    StartCoroutine(IGetWaerItem());
  }

  /// <summary>
  /// Requests a single item whose id is written into the path and only logs the reply. An empty
  /// reply is ignored without a message.
  /// </summary>
  IEnumerator IGetWaerItem()
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/wearitem/get/203");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text != string.Empty)
    {
      string jsonText = request.downloadHandler.text;
      JSONNode node = JSONNode.Parse(jsonText);

      foreach (KeyValuePair<string, JSONNode> entry in node)
      {
        Debug.Log("Key = " + entry.Key + " Value" + entry.Value.ToString());
      }

      Debug.Log("GetWaerItem Response: " + request.downloadHandler.text);
    }
  }

  public void GetWearItemAll()
  {

    StartCoroutine(IGetWaerItemAll());
  }

  /// <summary>
  /// Fetches the whole wear item catalog and passes the raw text to WearItemInfoController. The
  /// parsed node is not used for the hand-off.
  /// </summary>
  IEnumerator IGetWaerItemAll()
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/wearitem/all");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      Debug.Log("IGetWaerItemAll No Respon!");
      ShowNetMsg("網絡發生異常, 請重試");
    }
    else
    {
      string jsonText = request.downloadHandler.text;
      JSONNode node = JSONNode.Parse(jsonText);

        // The raw JSON text is passed on, so WearItemInfoController does its own parsing.
        WearItemInfoController.Instance.SetupAllStoreByNet(request.downloadHandler.text);
    }
  }

  public void GetWearItemActive()
  {
    StartCoroutine(IGetWaerItemActive());
  }

  /// <summary>
  /// Same hand-off as IGetWaerItemAll, but for the active wear items. Both replies go to
  /// SetupAllStoreByNet.
  /// </summary>
  IEnumerator IGetWaerItemActive()
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/wearitem/active");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsg("網絡發生異常, 請重試");
    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
            Debug.Log(request.downloadHandler.text);

            WearItemInfoController.Instance.SetupAllStoreByNet(request.downloadHandler.text);
    }

  }

  public void GetStoreItemAll()
  {
    StartCoroutine(IGetStoreItemAll());
  }

  /// <summary>
  /// Fetches every store item and passes the raw text to SetupStoreFormNet, which differs from the
  /// SetupAllStoreByNet used for the active lists.
  /// </summary>
  IEnumerator IGetStoreItemAll()
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/storeitem/all");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsg("網絡發生異常, 請重試");
    }
    else
    {

      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
            Debug.Log(request.downloadHandler.text);
            WearItemInfoController.Instance.SetupStoreFormNet(request.downloadHandler.text);
    }

  }


  /// <summary>
  /// Gets the store item.
  /// </summary>
  public void GetStoreItem(int id)
  {
    StartCoroutine(IGetStoreItem(id));
  }

  /// <summary>
  /// Fetches one store item by id and only logs its entries. An empty reply sends the user back to
  /// the main page through ShowNetMsgGotoMain.
  /// </summary>
  IEnumerator IGetStoreItem(int id)
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/storeitem/get/" + id.ToString());
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      string jsonText = request.downloadHandler.text;
      JSONNode node = JSONNode.Parse(jsonText);
            Debug.Log(request.downloadHandler.text);

      foreach (KeyValuePair<string, JSONNode> entry in node)
      {
        Debug.Log(entry.Value);
      }
    }
  }



  public void GetStoreItemActive()
  {
    StartCoroutine(IGetStoreItemActive());
  }

  /// <summary>
  /// Loads the active store list and then chains to the player's own store items. The wardrobe
  /// setup in IGetPlayerStoreItem therefore runs only after the store list has been installed.
  /// </summary>
  IEnumerator IGetStoreItemActive()
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/storeitem/active/");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

        Debug.Log(request.downloadHandler.text);
        Debug.Log("url:" + url);
        Debug.Log("String Length " + request.downloadHandler.text.Length.ToString());
    if (request.downloadHandler.text == string.Empty)
    {
       ShowNetMsgGotoMain();
    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
            // A "message" reply stops the chain here, so GetPlayerStoreItem is never called and
            // the Wear Cloth UI does not get its ready signal.
            if (node["message"] != null)
            {
                Debug.Log("Msg " + (string)node["message"]);
                ShowNetMsgGotoMain();
            }
            else
            {
                // The store list must be installed before GetPlayerStoreItem, because
                // UpdatePlayerStore marks ownership on the list already set up.
                WearItemInfoController.Instance.SetupAllStoreByNet(request.downloadHandler.text);
                GetPlayerStoreItem();
            }
    }
  }

  public void GetStoreItemInactive()
  {
    StartCoroutine(IGetStoreItemInactive());
  }

  /// <summary>
  /// Fetches the inactive store items and only logs them. An empty reply shows the return-to-main
  /// message.
  /// </summary>
  IEnumerator IGetStoreItemInactive()
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/storeitem/inactive/");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());
    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      Debug.Log(request.downloadHandler.text);

      foreach (KeyValuePair<string, JSONNode> entry in node)
      {
        Debug.Log(entry.Value);
      }
    }

  }

  public void PostPlayerPurchase()
  {
    StartCoroutine(IPostPlayerPurchase());
  }


  /// <summary>
  /// Posts the player purchase.
  /// </summary>
  /// <returns>The player purchase.</returns>
  IEnumerator IPostPlayerPurchase()
  {
    // Posts playerPurchaseInfo for a store purchase. A "message" key or an empty object such as
    // "{}" counts as a failed purchase, and any other reply is passed in full to
    // BuyerController.BuySucess.
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    string jsonStr = JsonUtility.ToJson(playerPurchaseInfo);

    Debug.Log("IPostPlayerPurchase json = " + jsonStr);


    UnityWebRequest request = new UnityWebRequest(url + "/api/playerpurchase", "POST");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Content-Type", "application/json");
    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    request.SetRequestHeader("Accept", "application/json");
    yield return (request.SendWebRequest());


    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      Debug.Log("Response: " + request.downloadHandler.text);
      string jsonText = request.downloadHandler.text;
      JSONNode node = JSONNode.Parse(jsonText);
      // node.Count == 0 catches replies such as "{}" or "[]", which carry no purchase record.
      if (node["message"] != null || node.Count == 0)
      {
        Debug.Log("Msg " + (string)node["message"]);
        // A missing BuyerController on receiptObject is allowed. The result is then only logged.
        BuyerController buyerController = receiptObject.GetComponent<BuyerController>();
        if (buyerController != null)
        {
          buyerController.BuyLost("購買失敗\n請從新嘗試");
        }
      }
      else
      {


        // The success popup uses the default code 0, so confirming only closes it.
        ShowNetMsg("操作完成\n已成功購入");
        BuyerController buyerController = receiptObject.GetComponent<BuyerController>();
        if (buyerController != null)
        {
          buyerController.BuySucess(jsonText);
        }
      }
    }

  }


  public void PostPlayerStonePurchase()
  {
    StartCoroutine(IPostPlayerStonePurchase());
  }

  /// <summary>
  /// Posts the player purchase.
  /// </summary>
  /// <returns>The player purchase.</returns>
  IEnumerator IPostPlayerStonePurchase()
  {
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    // Uses the same playerPurchaseInfo body as the store purchase, but posts it to the stone
    // purchase endpoint.
    string jsonStr = JsonUtility.ToJson(playerPurchaseInfo);

    Debug.Log("IPostPlayerStonePurchase json = " + jsonStr);
    UnityWebRequest request = new UnityWebRequest(url + "/api/playerstonepurchase", "POST");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Content-Type", "application/json");
    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    request.SetRequestHeader("Accept", "application/json");
    yield return (request.SendWebRequest());


    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      Debug.Log("IPostPlayerStonePurchase Response: " + request.downloadHandler.text);
      string jsonText = request.downloadHandler.text;
      JSONNode node = JSONNode.Parse(jsonText);
      // Failure is signalled to the stone shop of the GameUiController on receiptObject. Unlike
      // the store purchase, this path requires that controller to be present.
      if (node["message"] != null || node.Count == 0)
      {
        Debug.Log("Lost Msg " + (string)node["message"]);
        OWMainGame.GameUiController gameUiCtrl = receiptObject.GetComponent<OWMainGame.GameUiController>();
        gameUiCtrl.stoneShop.BuyLost(string.Empty);
      }
      else
      {
                Debug.Log("操作完成\n已成功購入");
                // A successful stone purchase returns the updated player totals, which replace the
                // local currency values. stone falls back to 0 when the key is absent.
                int soul = (int)node["soul"];
                int talisman = (int)node["talisman"];
                int favorability = (int)node["favorability"];
                int shop_level = (int)node["shop_level"];
                int story_pts = (int)node["story_pts"];
                int stone = 0;
                if (node["stone"] != null)
                    stone = node["stone"].AsInt;

                CurrencyInfoController.Instance.currencyInfo.UpdateAll(story_pts, soul, talisman, favorability, stone);
        OWMainGame.GameUiController gameUiCtrl = receiptObject.GetComponent<OWMainGame.GameUiController>();
        // BuySucess is called after the currencies are updated, so the shop can show the new
        // totals.
        gameUiCtrl.stoneShop.BuySucess();
      }
    }

  }


  public void PostPlayerItemPurchase()
  {
    StartCoroutine(IPostPlayerItemPurchase());
  }


  /// <summary>
  /// Posts the player purchase.
  /// </summary>
  /// <returns>The player purchase.</returns>
  IEnumerator IPostPlayerItemPurchase()
  {
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    string jsonStr = JsonUtility.ToJson(playerPurchaseInfo);

    Debug.Log("IPostPlayerPurchase json = " + jsonStr);


    // Identical handling to IPostPlayerPurchase except for the endpoint. Failure and success both
    // go to the BuyerController on receiptObject when present.
    UnityWebRequest request = new UnityWebRequest(url + "/api/playeritempurchase", "POST");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Content-Type", "application/json");
    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    request.SetRequestHeader("Accept", "application/json");
    yield return (request.SendWebRequest());


    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      Debug.Log("Response: " + request.downloadHandler.text);
      string jsonText = request.downloadHandler.text;
      JSONNode node = JSONNode.Parse(jsonText);
      if (node["message"] != null ||  node.Count == 0)
      {
        Debug.Log("Msg " + (string)node["message"]);
        BuyerController buyerController = receiptObject.GetComponent<BuyerController>();
        if (buyerController != null)
        {
          buyerController.BuyLost("購買失敗\n請從新嘗試");
        }
      }
      else
      {


        ShowNetMsg("操作完成\n已成功購入");
        BuyerController buyerController = receiptObject.GetComponent<BuyerController>();
        if (buyerController != null)
        {
          buyerController.BuySucess(jsonText);
        }
      }
    }

  }



  public void GetStoreStoneAll()
  {
    StartCoroutine(IGetStoreStoneAll());
  }

  /// <summary>
  /// Loads the stone shop catalog. A refusal rewrites the open popup's text, and in Main Game a
  /// success closes the popup and builds the stone shop from the parsed node.
  /// </summary>
  IEnumerator IGetStoreStoneAll()
  {
    UnityWebRequest request = UnityWebRequest.Get(url + "/api/storestone/all");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    Debug.Log("IGetStoreStoneAll Respone: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      Debug.Log("IGetStoreStoneAll No Respone");
      ShowNetMsgGotoMain();
    }
    else
    {
            JSONNode node = JSONNode.Parse(request.downloadHandler.text);
            if (node["message"] != null)
            {
                Debug.Log("Msg " + (string)node["message"]);
                // SetNetText keeps the popup's existing exitCode, so the confirm button still does
                // whatever the message that opened the popup chose.
                SetNetText("連接桔梗石商店失敗\n請稍候重試");
            }
            else
            {

                Scene currentScene = SceneManager.GetActiveScene();
                Debug.Log("Active scene is '" + currentScene.name + "'.");
                // Outside Main Game a successful reply is dropped and the popup stays open.
                if (currentScene.name == "Main Game")
                {
                    OWMainGame.GameUiController gameUiCtrl = receiptObject.GetComponent<OWMainGame.GameUiController>();
                    alertPageController.CancelPopUp();
                    gameUiCtrl.stoneShop.Setup(node);
                }
            }
    }

  }



  public void GetPlayerStoreItem()
  {
    StartCoroutine(IGetPlayerStoreItem());
  }

  /// <summary>
  /// Loads the items the player owns. In the Wear Cloth scene it merges them into the store list
  /// and signals the wardrobe UI that its network setup is done.
  /// </summary>
  IEnumerator IGetPlayerStoreItem()
  {
    UnityWebRequest request = UnityWebRequest.Get(url + "/api/storeitem/player");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    Debug.Log("IGetPlayerStoreItem Respone: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();

    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      if (node["message"] != null)
      {
                Debug.Log("Msg " + (string)node["message"]);
            }
      else
      {
        Scene currentScene = SceneManager.GetActiveScene();
        Debug.Log("Active scene is '" + currentScene.name + "'.");
        if (currentScene.name == "Wear Cloth")
        {
          WearItemInfoController.Instance.UpdatePlayerStore(request.downloadHandler.text);
          // The flag is set before NetResponSetupOK, so that method already sees the active store
          // list as loaded.
          OWWearCloth.UiController.Instance.getStoreItemActiveOk = true;
          OWWearCloth.UiController.Instance.NetResponSetupOK();
        }
      }
    }

  }


  public void GetPlayerPurchaseRecord()
  {
    StartCoroutine(IGetPlayerPurchaseRecord());
  }

  /// <summary>
  /// Fetches the purchase history and only logs it.
  /// </summary>
  IEnumerator IGetPlayerPurchaseRecord()
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/playerpurchase/record");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      Debug.Log(request.downloadHandler.text);
    }
  }



  public void PatchPlayerPurchase()
  {
    StartCoroutine(IPatchPlayerPurchase());
  }

  /// <summary>
  /// Sends patchPlayerPurchaseInfo as a PATCH to the purchase endpoint. Only an empty reply is
  /// reported.
  /// </summary>
  IEnumerator IPatchPlayerPurchase()
  {
    string jsonStr = JsonUtility.ToJson(patchPlayerPurchaseInfo);

    UnityWebRequest request = new UnityWebRequest(url + "/api/playerpurchase", "PATCH");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
    request.downloadHandler = new DownloadHandlerBuffer();

    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");
    request.SetRequestHeader("Accept", "application/json");

    yield return (request.SendWebRequest());

    Debug.Log("PlayerPurchase Response: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
  }



  public void PatchPlayerAddSoul(int pt)
  {
    // The amount is written before StartCoroutine. The coroutine serializes it before its first
    // yield, so a second call made right after cannot change what this request sends.
    amountInfo.amount = pt;
    StartCoroutine(IPatchPlayerAddSoul());
  }

  /// <summary>
  /// PATCH that adds amountInfo.amount to the server's soul total. The reply is only logged and
  /// does not update local currencies.
  /// </summary>
  IEnumerator IPatchPlayerAddSoul()
  {
    string jsonStr = JsonUtility.ToJson(amountInfo);

    Debug.Log(jsonStr);

    UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/soul/add", "PATCH");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
    request.downloadHandler = new DownloadHandlerBuffer();

    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

    yield return (request.SendWebRequest());

    Debug.Log("PatchPlayerAddSoul Response: " + request.downloadHandler.text);
  }



  public void PatchPlayerAddStoryPt(int pt)
  {
    // Same shared-body rule as PatchPlayerAddSoul, for story points.
    amountInfo.amount = pt;
    StartCoroutine(IPatchPlayerAddStoryPt());
  }

  /// <summary>
  /// PATCH that adds story points on the server. Local totals change only after a later player data
  /// read.
  /// </summary>
  IEnumerator IPatchPlayerAddStoryPt()
  {
    string jsonStr = JsonUtility.ToJson(amountInfo);

    UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/story_pts/add", "PATCH");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
    request.downloadHandler = new DownloadHandlerBuffer();

    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

    yield return (request.SendWebRequest());

    Debug.Log("PatchPlayerAddStoryPt Response: " + request.downloadHandler.text);
  }


  public void PatchPlayerAddFavorabilityPt(int pt)
  {
    // Same shared-body rule, for favorability points.
    amountInfo.amount = pt;
    StartCoroutine(IPatchPlayerAddFavorabilityPt());
  }

  /// <summary>
  /// PATCH that adds favorability on the server. The log label is shared with the story point
  /// request.
  /// </summary>
  IEnumerator IPatchPlayerAddFavorabilityPt()
  {
    string jsonStr = JsonUtility.ToJson(amountInfo);

    UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/favorability/add", "PATCH");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
    request.downloadHandler = new DownloadHandlerBuffer();

    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

    yield return (request.SendWebRequest());

    Debug.Log("PatchPlayerAddStoryPt Response: " + request.downloadHandler.text);
  }

  public void PatchPlayerAddTalismanPt(int pt)
  {
    // Same shared-body rule, for talisman points.
    amountInfo.amount = pt;
    StartCoroutine(IPatchPlayerAddTalismanPt());
  }

  /// <summary>
  /// PATCH that adds talismans on the server. The reply is only logged.
  /// </summary>
  IEnumerator IPatchPlayerAddTalismanPt()
  {
    string jsonStr = JsonUtility.ToJson(amountInfo);

    UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/talisman/add", "PATCH");
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
    request.downloadHandler = new DownloadHandlerBuffer();

    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

    yield return (request.SendWebRequest());

    Debug.Log("PatchPlayerAddStoryPt Response: " + request.downloadHandler.text);
  }

  public void GetStrollGet(int id)
  {
    StartCoroutine(IGetStrollGet(id));
  }

  /// <summary>
  /// Fetches one stroll location by id. Only an empty reply is acted on, by sending the user back
  /// to the main page.
  /// </summary>
  IEnumerator IGetStrollGet(int id)
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/stroll/get/" + id.ToString());
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    Debug.Log("IGetStrollGet Response: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
  }


  public void GetStrollAll()
  {
    StartCoroutine(IGetStrollAll());
  }

  /// <summary>
  /// Loads every stroll location. The waiting popup opens before the request is sent, and each
  /// reply goes to the RendaLia.UiController on receiptObject when one is present.
  /// </summary>
  IEnumerator IGetStrollAll()
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/stroll/all");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    // A buttonless waiting message opens here. Only the empty-reply path replaces it in this
    // coroutine, so the receiving UI controller must close it after a normal reply.
    ShowNetMsg("連接伺服器中", false);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      Debug.Log("IGetStrollAll Response: " + request.downloadHandler.text);
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      RendaLia.UiController uiController = receiptObject.GetComponent<RendaLia.UiController>();
      if (uiController != null)
      {
        // A "message" reply is passed as raw text to the error handler. Any other reply is treated
        // as the location list.
        if (node["message"] != null)
        {
          uiController.receiveAllPlaceError(request.downloadHandler.text);
        }
        else
        {
          uiController.receiveAllPlace(request.downloadHandler.text);
        }
      }
    }
  }

  public void PostPlayerStroll()
  {
    StartCoroutine(IPostPlayerStroll());
  }

  /// <summary>
  /// Posts postPlayerStrollInfo to start a stroll, then passes the raw reply to the stroll UI's
  /// success or error handler depending on whether a "message" key is present.
  /// </summary>
  IEnumerator IPostPlayerStroll()
  {
    string jsonStr = JsonUtility.ToJson(postPlayerStrollInfo);
    Debug.Log("IPostPlayerStroll " + jsonStr);

    UnityWebRequest request = new UnityWebRequest(url + "/api/playerstroll", "POST");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");
    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");
    request.SetRequestHeader("Accept", "application/json");

    yield return (request.SendWebRequest());

    Debug.Log("IGetStrollAll Response: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      RendaLia.UiController uiController = receiptObject.GetComponent<RendaLia.UiController>();
      if (node["message"] != null)
      {
        uiController.receivePlayerStrollError(request.downloadHandler.text);
      }
      else
      {
        uiController.receivePlayerStroll(request.downloadHandler.text);
      }
    }
  }


  public void GetPlayerStroll()
  {
    Debug.Log("...........................");
    StartCoroutine(IGetPlayerStroll());
  }

  /// <summary>
  /// Reads the stroll in progress. With none, the stroll UI returns to its main view. Otherwise it
  /// saves the stroll id, copies the rewards to the active panel and hands that stroll's JSON to
  /// the UI.
  /// </summary>
  IEnumerator IGetPlayerStroll()
  {

    UnityWebRequest request = UnityWebRequest.Get(url + "/api/playerstroll/");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();

    }
    else
    {
      Debug.Log("IGetPlayerStroll " + request.downloadHandler.text);
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      RendaLia.UiController uiController = receiptObject.GetComponent<RendaLia.UiController>();
      ActivePanelController apc = uiController.activePanel.GetComponent<ActivePanelController>();
      // Both an empty collection and a "message" reply mean that no stroll is in progress.
      if (node.Count == 0)
      {
        Debug.Log("當前沒有散步正在進行");
        uiController.ResetToMain();
      }
      else if (node["message"] != null)
      {
        Debug.Log("當前沒有散步正在進行:" + node["message"].ToString());
        uiController.ResetToMain();
      }
      else
      {
        // Only the first element of the reply is used, because the loop ends with a break. For
        // example, a two-element array handles just the first stroll.
        foreach (KeyValuePair<string, JSONNode> entry in node)
        {
          Debug.Log(entry.Value.ToString());
          // Each element is turned back into text and re-parsed, which gives a fresh node for that
          // one stroll.
          JSONNode innerNode = JSONNode.Parse(entry.Value.ToString());
          foreach (KeyValuePair<string, JSONNode> innerEntry in innerNode)
          {
            Debug.Log("Key -> " + innerEntry.Key + ":" + innerEntry.ToString());
          }
          string id = PlayerPrefs.GetString("Walk Id", string.Empty);
          Debug.Log("_id " + id + "  " + innerNode["_id"].ToString());
          if (innerNode["_id"] != null)
          {
            Debug.Log("2:_id " + id + "  " + innerNode["_id"].ToString());
            // ToString writes the node as JSON, so a string id is stored in "Walk Id" with its
            // surrounding quotes.
            PlayerPrefs.SetString("Walk Id", innerNode["_id"].ToString());
            PlayerPrefs.Save();
          }

          // Rewards are copied onto the active panel before receiveGetPlayerStroll runs, so that
          // handler can already read them. AsInt gives 0 for a missing reward.
          apc.soul_reward = innerNode["soul_reward"].AsInt;
          apc.talisman_reward = innerNode["talisman_reward"].AsInt;
          apc.story_pts_reward = innerNode["story_pts_reward"].AsInt;

          Debug.Log("apc.soul_reward->" + apc.soul_reward);
          Debug.Log("apc.talisman_reward->" + apc.talisman_reward);
          Debug.Log("apc.story_pts_reward->" + apc.story_pts_reward);

          uiController.receiveGetPlayerStroll(entry.Value.ToString());

          Debug.Log("2:apc.soul_reward->" + apc.soul_reward);
          Debug.Log("2:apc.talisman_reward->" + apc.talisman_reward);
          Debug.Log("2:apc.story_pts_reward->" + apc.story_pts_reward);
          break;
        }
      }
    }
  }


  public void PatchPlayerStroll()
  {
    Debug.Log("PatchPlayerStroll ");
    StartCoroutine(IPatchPlayerStroll());
  }

  /// <summary>
  /// Sends patchStrollAdId to claim a finished stroll. On success the raw reply goes to the active
  /// panel's GetRewardByNet, followed by a code 21 message.
  /// </summary>
  IEnumerator IPatchPlayerStroll()
  {
    string jsonStr = JsonUtility.ToJson(patchStrollAdId);

        Debug.Log("IPatchPlayerStroll:\n" + jsonStr);

        UnityWebRequest request = new UnityWebRequest(url + "/api/playerstroll", "PATCH");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");
    request.SetRequestHeader("Accept", "application/json");

    yield return (request.SendWebRequest());

    Debug.Log("IPatchPlayerStroll Response: " + request.downloadHandler.text);

    RendaLia.UiController uiController = receiptObject.GetComponent<RendaLia.UiController>();
    ActivePanelController apc = null;
    if (uiController != null)
    {
      apc = uiController.activePanel.GetComponent<ActivePanelController>();
    }
    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
      apc.receivePlayerStrollError(request.downloadHandler.text);
    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      if (node == null)
      {
                Debug.Log("node == null" + request.downloadHandler.text);
                ShowNetMsgGotoMain();
            }
      else if (node["message"] != null)
      {
        Debug.Log("message IPatchPlayerStroll()");

        ShowNetMsgGotoMain();
      }
      else
      {
        Debug.Log(".........................  IPatchPlayerStroll OK");
        // Rewards are applied before the popup appears, and confirming the code 21 message then
        // returns the stroll UI to its main page.
        apc.GetRewardByNet(request.downloadHandler.text);

        ShowNetMsg("成功取得獎賞", true, 21);
      }
    }
  }



  public void PatchLotteryPoetry()
  {
    Debug.Log("PatchLotteryPoetry ");
    StartCoroutine(IPatchLotteryPoetry());
  }

  /// <summary>
  /// Draws a lottery poetry result with lotteryPoetrInfo as the body. The integer "lotterypoetry"
  /// from the reply is stored on GachaPanelCtrl before the raw text is passed to GachaByNet.
  /// </summary>
  IEnumerator IPatchLotteryPoetry()
  {
    string jsonStr = JsonUtility.ToJson(lotteryPoetrInfo);
    Debug.Log("IPatchLotteryPoetry:\n" + jsonStr);

    UnityWebRequest request = new UnityWebRequest(url + "/api/lotterypoetry/", "PATCH");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");
    request.SetRequestHeader("Accept", "application/json");

    yield return (request.SendWebRequest());

    Debug.Log("IPatchLotteryPoetry Response: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      if (node["message"] != null)
      {
        Debug.Log("message D4");
        ShowNetMsgGotoMain();
      }
      else
      {
        GachaPanelCtrl gachaPanelCtrl = receiptObject.GetComponent<GachaPanelCtrl>();
        // netResult must be set before GachaByNet, which runs right after and receives only the
        // raw text.
        gachaPanelCtrl.netResult = node["lotterypoetry"].AsInt;
        gachaPanelCtrl.GachaByNet(request.downloadHandler.text);
      }
    }
  }


  public void PatchShareReward()
  {
    Debug.Log("PatchShareReward ");
    StartCoroutine(IPatchShareReward());
  }

  /// <summary>
  /// Claims the share reward with an empty JSON object as the body. On success the raw reply goes
  /// to the GameUiController on receiptObject, if one is present.
  /// </summary>
  IEnumerator IPatchShareReward()
  {
    UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/sharereward", "PATCH");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes("{}");
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    request.SetRequestHeader("Accept", "application/json");

    yield return (request.SendWebRequest());

    Debug.Log("IPatchLotteryPoetry Response: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      if (node["message"] != null)
      {
                Debug.Log("IPatchShareReward message " + node["message"].Value);
                ShowNetMsgGotoMain();
      }
      else
      {
        GameUiController gameUiController = receiptObject.GetComponent<GameUiController>();
        if (gameUiController != null)
        {
          gameUiController.AddShareReward(request.downloadHandler.text);
        }
      }
    }

  }

  public void PatchAlertReward(int returnCode = 0)
  {
    Debug.Log("PatchAlertReward ");
    StartCoroutine(IPatchAlertReward(returnCode));
  }

  /// <summary>
  /// Claims the alarm reward. In Main Game a reply that carries "reward" is shown through
  /// ShowWakeUpReward together with the returnCode given by the caller, which this class passes
  /// through without using.
  /// </summary>
  IEnumerator IPatchAlertReward(int returnCode)
  {
        Debug.Log("<<<<          IPatchAlertReward            >>>>");
        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/alertreward", "PATCH");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes("{}");
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      Debug.Log("IPatchAlertReward Response: " + request.downloadHandler.text);

      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      LogNode(node);

      Scene currentScene = SceneManager.GetActiveScene();
      Debug.Log("Active scene is '" + currentScene.name + "'.");
      // In other scenes the reply is only logged. The reward is still claimed on the server but
      // nothing is displayed.
      if (currentScene.name == "Main Game")
      {
        GameUiController gameUiController = receiptObject.GetComponent<GameUiController>();
                if (node["reward"] != null)
                {
                    Debug.Log(node["reward"].ToString());
                    gameUiController.ShowWakeUpReward(node["reward"].ToString(), returnCode);
                }
      }

    }

  }


  public void PatchStoryStageReward()
  {
    Debug.Log("PatchStoryStageReward ");
    StartCoroutine(IPatchStoryStageReward());
  }

  /// <summary>
  /// Claims the story stage reward with storyStageInfo as the body. In Main Game it records on
  /// GameUiController whether the reward was already taken.
  /// </summary>
  IEnumerator IPatchStoryStageReward()
  {
        string jsonStr = JsonUtility.ToJson(storyStageInfo);
        Debug.Log("<<<<          IPatchStoryStageReward            >>>>" + jsonStr);
    UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/storystagereward", "PATCH");
    string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
    request.SetRequestHeader("Content-Type", "application/json");

    yield return (request.SendWebRequest());

    Debug.Log("IPatchStoryStageReward Response: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {      
      // The reply is compared with a bare JSON string literal, including its quotes. Only that
      // exact body sets canGetStoryReward to false, and any other non-empty reply sets it to true.
      if (request.downloadHandler.text== @"""Story Stage reward already received.""")
      {
        if (SceneManager.GetActiveScene().name == "Main Game")
        {
          GameUiController gameUiController = receiptObject.GetComponent<GameUiController>();
          gameUiController.canGetStoryReward = false;
        }
      }
            else
            {
                if (SceneManager.GetActiveScene().name == "Main Game")
                {
                    GameUiController gameUiController = receiptObject.GetComponent<GameUiController>();
                    gameUiController.canGetStoryReward = true;
                }
            }
    }

  }


  public void GetPlayerdata()
  {
    Debug.Log("GetPlayerdata ");
    StartCoroutine(IGetPlayerdata());
  }

  /// <summary>
  /// Gets the player data.
  /// </summary>
  /// <returns>The player data.</returns>
  IEnumerator IGetPlayerdata()
  {
    Debug.Log("<<<<          IGetPlayerdata            >>>>");
        // Re-reads the whole player record and applies it, user fields included, through
        // UpdateInfoByNode. An empty reply is ignored without a message.
        UnityWebRequest request = UnityWebRequest.Get(url + "/api/playerdata");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);
        yield return (request.SendWebRequest());
        Debug.Log("IGetPlayerdata Response: [\n" + request.downloadHandler.text + "\n]" + url);
        if (request.downloadHandler.text != string.Empty)
            {
                JSONNode node = JSONNode.Parse(request.downloadHandler.text);
                if(node["message"] != null)
                {
                    ShowNetMsgGotoMain();
                }
                else
                {
                    LogNode(node);
                    UpdateInfoByNode(node);
                }
    }
  }

  /// <summary>
  /// Player data read that completes a login. A refused token either resets the saved login or
  /// fails silently in fast mode. Any other reply is applied, and then the game enters Main Game or
  /// resets the story limit if it is already there.
  /// </summary>
  IEnumerator IGetPlayerdataWithLogin(bool byToken = false)
  {
        Debug.LogWarning("<<<<          IGetPlayerdataWithLogin            >>>> ");
        UnityWebRequest request = UnityWebRequest.Get(url + "/api/playerdata");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

        yield return (request.SendWebRequest());

    Debug.Log(@"IGetPlayerdataWithLogin Response: [" + request.downloadHandler.text + @"]");
    
    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      // Only the token path treats a "message" reply as a failed login. The password path reaches
      // this coroutine after a successful login and shows the return-to-main message instead.
      if (node["message"] != null && byToken)
      {
        // The stored token is refused: the login is asked for again, as after a wrong password.
        if (!isFastLogin)
        {
          // Mirrors UploadLogin's refusal handling: the automatic start is turned off and the
          // saved name and email are blanked, so the next start asks for a login.
          GameObject.Find("Start Panel").GetComponent<StartGame>().isAutoRun = false;
          PlayerPrefs.SetString("UserInfo.firstName", string.Empty);
          PlayerPrefs.SetString("login_email", string.Empty);
          PlayerPrefs.Save();
          ShowNetMsg("帳戶無效或密碼不符\n", true);
        }
        // Ends the coroutine before the scene logic below, so a refused token never leads into
        // Main Game.
        yield break;
      }
      if (node["message"] != null)
      {
        ShowNetMsgGotoMain();
      }
      else
      {
        LogNode(node);
        UpdateInfoByNode(node);
      }

            Scene currentScene = SceneManager.GetActiveScene();
            Debug.Log("Active scene is '" + currentScene.name + "'.");

            // When already in Main Game, only the story limit is reset. No reload happens.
            if (currentScene.name == "Main Game")
            {
                GameUiController gameUiController = receiptObject.GetComponent<GameUiController>();
                gameUiController.ResetStoryLim();
            }

            // The scene change is skipped while EasyLoading reports a load in progress, so a login
            // that finishes during a transition does not start a second one. "Start Main Game" is
            // saved before the change.
            if (currentScene.name != "Main Game" && !EasyLoading.Instance.IsLoading())
            {
                PlayerPrefs.SetInt("Start Main Game", 1);
                PlayerPrefs.Save();
                EasyLoading.Instance.ChangeScene("Main Game");
            }
            
    }
  }

    public void PatchStoryStage()
    {
        Debug.Log("PatchStoryStage ");
        StartCoroutine(IPatchStoryStage());
    }

    /// <summary>
    /// Asks the server to advance the story stage with an empty JSON object as the body, then
    /// applies the returned record without touching the user fields.
    /// </summary>
    IEnumerator IPatchStoryStage()
    {
        Debug.Log("<<<<          IPatchStoryStage            >>>>");
        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/storystage", "PATCH");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes("{}");
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Accept", "application/json");
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "Bearer " + access_token);

        yield return (request.SendWebRequest());

        if (request.downloadHandler.text == string.Empty)
        {
            ShowNetMsgGotoMain();
        }
        else
        {
            Debug.Log("IPatchStoryStage Response: " + request.downloadHandler.text);

            JSONNode node = JSONNode.Parse(request.downloadHandler.text);
            LogNode(node);
            // Passing false skips the name, birth date and job fields, so only currencies, story,
            // wardrobe and appearance are refreshed.
            UpdateInfoByNode(node, false);
        }
    }


    /// <summary>
    /// Must be called before a new set of AddFlag calls. Otherwise flags from the previous PATCH
    /// are sent again, and re-adding one of their keys throws.
    /// </summary>
    public void ClearFlagJsonDic()
  {
    flagJsonDic.Clear();
  }

  /// <summary>
  /// Dictionary.Add throws on a key that is already present, so each flag may be added only once
  /// between clears.
  /// </summary>
  public void AddFlag(string key, string value)
  {
    flagJsonDic.Add(key, value);
  }

  /// <summary>
  /// Builds the flag body by hand, with every value written as a quoted string. For example, flags
  /// te = "1" and be = "0" give {"te" : "1","be" : "0"}, and an empty dictionary gives {}.
  /// </summary>
  public string GetFlagJson()
  {
    int dataCount = 0;
    string jsonStr = "{";
    foreach (KeyValuePair<string, string> item in flagJsonDic)
    {
      // A comma goes before every entry except the first, which keeps the object valid for any
      // number of flags.
      if (dataCount > 0)
      {
        jsonStr += ",";
      }
      jsonStr += "\"" + item.Key + "\" : \"" + item.Value + "\"";
      dataCount++;
    }
    jsonStr += "}";

    return jsonStr;
  }


  public void PatchPlayerDataFlag()
  {
    Debug.Log("PatchFlag ");
    StartCoroutine(IPatchPlayerDataFlag());
  }
 
  /// <summary>
  /// Sends the flags collected with AddFlag as a PATCH to the flag endpoint. A non-empty reply is
  /// only logged and parsed.
  /// </summary>
  IEnumerator IPatchPlayerDataFlag()
  {
    Debug.Log("<<<<          IPatchFlag            >>>>");
        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/flag", "PATCH");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);

    // GetFlagJson runs before the first yield, so the dictionary is read at the moment
    // PatchPlayerDataFlag is called. Clearing it afterwards does not change this request.
    string jsonStr = GetFlagJson();
    Debug.Log("json:\n" + jsonStr);

    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");
    request.SetRequestHeader("Content-Type", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text != string.Empty)
    {
      Debug.Log("IPatchFlag Response: " + request.downloadHandler.text);

      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
    }
  }


  public void PatchFavorAbilitySync(int point)
  {
    Debug.Log("PatchFlag ");
    StartCoroutine(IPatchFavorAbilitySync(point));
  }

  /// <summary>
  /// Sends the caller's favorability total as a PATCH to the sync endpoint, using the shared
  /// amountInfo body. The reply is only logged.
  /// </summary>
  IEnumerator IPatchFavorAbilitySync(int point)
  {
    Debug.Log("<<<<          IPatchFavorAbilitySync            >>>>");
        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/favorability/sync", "PATCH");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    // The shared amount is set and serialized inside the coroutine, but still before its first
    // yield, so the usual shared-body rule holds.
    amountInfo.amount = point;
    string jsonStr = JsonUtility.ToJson(amountInfo);
    Debug.Log("json:\n" + jsonStr);

    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");
    request.SetRequestHeader("Content-Type", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    if (request.downloadHandler.text != string.Empty)
    {
      Debug.Log("IPatchFavorAbilitySync Response: " + request.downloadHandler.text);

      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
    }
  }

  public void PatchQaReward(int point)
  {
    Debug.Log("PatchQareward ");
    StartCoroutine(IPatchQaReward(point));
  }

  /// <summary>
  /// Reports the number of correct quiz answers and applies the returned record without the user
  /// fields. An empty reply sends the user back to the main page.
  /// </summary>
  IEnumerator IPatchQaReward(int point)
  {
        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/qareward", "PATCH");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    qaInfo.correct = point;
    string jsonStr = JsonUtility.ToJson(qaInfo);
    Debug.Log("json:\n" + jsonStr);

    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Content-Type", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    Debug.Log("IPatchFlag Response: " + request.downloadHandler.text);

        if (request.downloadHandler.text == string.Empty)
        {
            ShowNetMsgGotoMain();
        }
        else
        {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      UpdateInfoByNode(node, false);
        }
    }

  public void PatchEndingReward(string type)
  {
    Debug.Log("PatchEndingReward ");
    StartCoroutine(IPatchEndingReward(type));
  }

  /// <summary>
  /// Claims an ending reward for the given type string and applies the returned record without the
  /// user fields.
  /// </summary>
  IEnumerator IPatchEndingReward(string type)
  {
        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/endingreward", "PATCH");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);
    endingTypeInfo.type = type;
    string jsonStr = JsonUtility.ToJson(endingTypeInfo);
    Debug.Log("json:\n" + jsonStr);

    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
    request.uploadHandler = new UploadHandlerRaw(bodyRaw);

    request.downloadHandler = new DownloadHandlerBuffer();
    request.SetRequestHeader("Accept", "application/json");
    request.SetRequestHeader("Content-Type", "application/json");
    request.SetRequestHeader("Authorization", "Bearer " + access_token);

    yield return (request.SendWebRequest());

    Debug.Log("IPatchEndingReward Response: " + request.downloadHandler.text);

    if (request.downloadHandler.text == string.Empty)
    {
      ShowNetMsgGotoMain();
    }
    else
    {
      JSONNode node = JSONNode.Parse(request.downloadHandler.text);
      UpdateInfoByNode(node, false);
    }
  }

    public void PatchKeepsake(int item)
  {
        // The item number is sent as a string, so 7 becomes "7" in the JSON body.
        keepsakeInfo.item = item.ToString();
    Debug.Log("PatchKeepsake ");
    StartCoroutine(IPatchKeepsake());
  }

  /// <summary>
  /// Adds a keepsake on the server. A non-empty reply is applied without the user fields, which
  /// rebuilds the local keepsake list from it, and an empty reply is ignored.
  /// </summary>
  IEnumerator IPatchKeepsake()
  {

        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/keepsake/add", "PATCH");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);

        string jsonStr = JsonUtility.ToJson(keepsakeInfo);
        Debug.Log("json:\n" + jsonStr);
        
		byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
		request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "Bearer " + access_token);
        request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

        yield return (request.SendWebRequest());

        Debug.Log("IPatchKeepsake Response: " + request.downloadHandler.text);

        if (request.downloadHandler.text != string.Empty)
        {
            JSONNode node = JSONNode.Parse(request.downloadHandler.text);
            UpdateInfoByNode(node, false);
        }
  }

    /// <summary>
    /// Copies the worn items into appearanceInfo by slot number and sends them. Slots 1 to 14 map
    /// to cloth, hair, eye, glasses, ear, head, neck, facial, mouth, tooth, hand, gift, bg and ui,
    /// which is the same numbering UpdateInfoByNode uses when applying a received appearance.
    /// </summary>
    public void PatchPlayerdataAppearance()
    {
        Dictionary<int, int> wearDic = CharacterWearCloth.Instance.wearDic;
        // Zeroes every slot first, so a slot missing from wearDic is sent as 0. For example,
        // wearDic {2:15} sends hair 15 and 0 for all other slots.
        appearanceInfo.Reset();
        foreach (KeyValuePair<int, int> item in wearDic)
        {
            switch (item.Key)
            {
                case 1:
                    appearanceInfo.cloth = item.Value;
                    break;
                case 2:
                    appearanceInfo.hair = item.Value;
                    break;
                case 3:
                    appearanceInfo.eye = item.Value;
                    break;
                case 4:
                    appearanceInfo.glasses = item.Value;
                    break;
                case 5:
                    appearanceInfo.ear = item.Value;
                    break;
                case 6:
                    appearanceInfo.head = item.Value;
                    break;
                case 7:
                    appearanceInfo.neck = item.Value;
                    break;
                case 8:
                    appearanceInfo.facial = item.Value;
                    break;
                case 9:
                    appearanceInfo.mouth = item.Value;
                    break;
                case 10:
                    appearanceInfo.tooth = item.Value;
                    break;
                case 11:
                    appearanceInfo.hand = item.Value;
                    break;
                case 12:
                    appearanceInfo.gift = item.Value;
                    break;
                case 13:
                    appearanceInfo.bg = item.Value;
                    break;
                case 14:
                    appearanceInfo.ui = item.Value;
                    break;
                // Keys outside 1 to 14 are ignored and never reach the server.
                default:
                    break;
            }
        }
        Debug.Log("PatchPlayerdataAppearance ");
        StartCoroutine(IPatchPlayerdataAppearance());
    }

    /// <summary>
    /// Sends appearanceInfo as a PATCH to the appearance endpoint. Only an empty reply is reported.
    /// </summary>
    IEnumerator IPatchPlayerdataAppearance()
    {
        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/appearance", "PATCH");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);

        string jsonStr = JsonUtility.ToJson(appearanceInfo);
        Debug.Log("json:\n" + jsonStr);

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Accept", "application/json");
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "Bearer " + access_token);
        request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

        yield return (request.SendWebRequest());

        Debug.Log("IPatchPlayerdataAppearance Response: " + request.downloadHandler.text);

        if (request.downloadHandler.text == string.Empty)
        {
            ShowNetMsgGotoMain();
        }


    }



    public void patchPromotion(string code)
    {
        StartCoroutine(IPatchPromotion(code));
    }
    
    /// <summary>
    /// Redeems a promotion code. The reply is applied first, then a "message" is turned into a code
    /// 14 prompt for another code, and a "reward" is shown by the ExchangeController on
    /// receiptObject.
    /// </summary>
    IEnumerator IPatchPromotion(string code)
    {
        PromotionInfo promotionInfo = new PromotionInfo();
        promotionInfo.promotion_code = code;

        UnityWebRequest request = new UnityWebRequest(url + "/api/promotion", "PATCH");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);

        string jsonStr = JsonUtility.ToJson(promotionInfo);
        Debug.Log("json:\n" + jsonStr);

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Accept", "application/json");
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "Bearer " + access_token);
        request.SetRequestHeader("X-Requested-With", "XMLHttpRequest");

        yield return (request.SendWebRequest());

        Debug.Log("IPatchPromotion Respon:\n" + request.downloadHandler.text);

        if (request.downloadHandler.text == string.Empty)
        {
            ShowNetMsgGotoMain();
        }
        else
        {
            JSONNode node = JSONNode.Parse(request.downloadHandler.text);
            // UpdateInfoByNode returns at once for a "message" reply, so this call updates local
            // data only when the redemption succeeded.
            UpdateInfoByNode(node, false);

            if(node["message"] != null)
            {
                string msg = node["message"].Value;
                Debug.Log("訊息:" + msg);
                // The server's English texts are matched by substring: a used code and an unknown
                // code each get their own text, and any other message gets the generic one. All
                // three use code 14, so the confirm button reopens code entry.
                if (msg.Contains("There was a problem redeeming this promotion code, that promotion code has been used."))
                {
                    ShowNetMsg("此序號已被使用, 請輸入其他序號", true, 14);
                }
                else if(msg.Contains("There was a problem redeeming this promotion code, that promotion code does not exist."))
                {
                    ShowNetMsg("此序號不存在, 請輸入其他序號", true, 14);
                }
                else
                {
                    ShowNetMsg("網絡發生異常, 請重試", true, 14);
                }
            }
            else if (node["reward"] != null)
            {

                Debug.Log(node["reward"].ToString());
                // Without a receiptObject the reward is still applied locally but not displayed.
                if (receiptObject != null)
                {
                    ExchangeController ec = receiptObject.GetComponent<ExchangeController>();
                    ec.ShowPromotionReward(node["reward"].ToString());
                }
            }
        }
    }

    public void patchReset(int code)
    {
        StartCoroutine(IPatchReset(code));
    }

    /// <summary>
    /// Resets the player to the given story stage on the server. It then applies the returned
    /// record, saves PlayerPrefs and reloads Main Game so that the whole scene starts from the new
    /// state.
    /// </summary>
    IEnumerator IPatchReset(int code)
    {
        ResetInfo resetInfo = new ResetInfo();
        resetInfo.story_stage = code;

        UnityWebRequest request = new UnityWebRequest(url + "/api/playerdata/reset", "PATCH");
        string access_token = PlayerPrefs.GetString("access_token", string.Empty);

        string jsonStr = JsonUtility.ToJson(resetInfo);
        Debug.Log("json:\n" + jsonStr);

        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonStr);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Accept", "application/json");
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "Bearer " + access_token);

        yield return (request.SendWebRequest());

        Debug.LogWarning("IPatchReset Respon:\n" + request.downloadHandler.text);

        if (request.downloadHandler.text == string.Empty)
        {
            ShowNetMsgGotoMain();
        }
        else
        {
            JSONNode node = JSONNode.Parse(request.downloadHandler.text);
            LogNode(node);
            UpdateInfoByNode(node, false);
            // Saves the Story Progress and wardrobe values written by UpdateInfoByNode to disk
            // before the scene reload.
            PlayerPrefs.Save();
            EasyLoading.Instance.ChangeScene("Main Game");
        }
    }

    /// <summary>
    /// Logs one line per top-level key, written as key:value, where each value is the node's JSON
    /// text.
    /// </summary>
    private void LogNode(JSONNode node)
    {
        string msg = string.Empty;
        foreach (KeyValuePair<string, JSONNode> item in node)
        {
            msg += (item.Key + ":" + item.Value.ToString() + "\n");
        }
        Debug.Log(msg);
    }

    /// <summary>
    /// Sets each ending and event flag on GameInfo to true only when the flag's value is exactly
    /// "1". Any other text, such as "0", gives false. GetFlagJson sends its values as quoted
    /// strings to match this.
    /// </summary>
    public void UpdateFlag(JSONNode node)
    {
            GameInfo gameInfo = GameInfoController.Instance.gameInfo;
            gameInfo.trueEnding = node["te"].Value == "1" ? true : false;
            gameInfo.normalEnding = node["ne"].Value == "1" ? true : false;
            gameInfo.badEnding = node["be"].Value == "1" ? true : false;
            gameInfo.trueEndingPost = node["te_post"].Value == "1" ? true : false;
            gameInfo.normalEndingPost = node["ne_post"].Value == "1" ? true : false;
            gameInfo.badEndingPost = node["be_post"].Value == "1" ? true : false;
            gameInfo.weekPost = node["week_post"].Value == "1" ? true : false;

            gameInfo.photo99 = node["99_photo"].Value == "1" ? true : false;
            gameInfo.stroll18 = node["18_stroll"].Value == "1" ? true : false;
            gameInfo.valentine_19 = node["valentine_19"].Value == "1" ? true : false;
            gameInfo.blackvalentine_19 = node["blackvalentine_19"].Value == "1" ? true : false;
            gameInfo.lotterypoetry_7 = node["lotterypoetry_7"].Value == "1" ? true : false;
    }

    /// <summary>
    /// Applies a full player record to the local singletons. It updates the user fields (only when
    /// needUser is true), the currencies, the walk items, the story stage, keepsakes, flags and
    /// inventory, and finally the appearance, which needs receiptObject to be set.
    /// </summary>
    private void UpdateInfoByNode(JSONNode node, bool needUser = true)
    {
            if (node["message"] != null)
            {
                return; // an error reply holds no player data
            }
            if (needUser)
      {
                
                UserInfo userInfo = UserInfoController.Instance.userInfo;
        JSONNode dob = node["dob"];
        userInfo.firstName = (string)node["first_name"];
        userInfo.lastName = (string)node["last_name"];
        userInfo.year = dob["year"].AsInt;
        userInfo.month = dob["month"].AsInt;
        userInfo.day = dob["day"].AsInt;
        string jobsStr = node["job"].Value;
                // Takes the text before the first comma, so "12,4" gives 12. That part must be a
                // valid integer, because int.Parse throws on anything else and ends the calling
                // coroutine.
                string[] jobs = jobsStr.Split(',');

                Debug.Log("jobs ........................   ............  ..... " + jobs[0].ToString());
                userInfo.jobs = int.Parse(jobs[0]);
                // Saves the user keys only on this branch, so calls with needUser false leave the
                // saved user data untouched.
                userInfo.SaveKey();

      }

            Debug.Log("UpdateInfoByNode: ------------------>");

            int soul = node["soul"].AsInt;
            int talisman = node["talisman"].AsInt;
            int favorability = node["favorability"].AsInt;
            int shop_level = node["shop_level"].AsInt;
            int story_pts = node["story_pts"].AsInt;
            int stone = 0;
            // stone is read only when present and otherwise defaults to 0 before UpdateAll.
            if (node["stone"] != null)
                stone = node["stone"].AsInt;

            CurrencyInfoController.Instance.currencyInfo.UpdateAll(story_pts, soul, talisman, favorability, stone);
            
            // The three walk item counts are read with AsInt and handed to WalkItemInfo together.
            int fUp = node["f_up"].AsInt;
            int sUp = node["s_up"].AsInt;
            int tDown = node["t_down"].AsInt;
            WalkItemInfo.Instance.UpdateItem(fUp, sUp, tDown);

      int story_stage = node["story_stage"].AsInt; // Story Stage
           
            // A stage of 0 or below is raised to 1, for example 0 becomes 1, so Story Progress
            // never falls below the first stage.
            if(story_stage<=0)
            {
                story_stage = 1;
            }

      // "Is Flower" is 1 only at stage 12. Any other stage, such as 11 or 13, writes 0.
      PlayerPrefs.SetInt("Is Flower", story_stage == 12 ? 1 : 0);
      Debug.Log("<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<  Is Flower  >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
                
      PlayerPrefs.SetInt("Story Progress", story_stage);
      GameInfo gameInfo = GameInfoController.Instance.gameInfo;
      gameInfo.storyProgress = story_stage;
      // The keepsake list is rebuilt only when the reply has a "keepsake" key. Otherwise the
      // previous list is kept.
      if (node["keepsake"] != null)
      {
        gameInfo.keepsake.Clear();
        JSONArray keepsake = node["keepsake"].AsArray;
        for (int i = 0; i < keepsake.Count; i++)
        {
        int keepsakeItem = keepsake[i].AsInt;
        // Duplicate entries are skipped, so [3,5,3] gives the list [3,5].
        if (gameInfo.keepsake.IndexOf(keepsakeItem) < 0)
        {
          gameInfo.keepsake.Add(keepsakeItem);
        }
        }
      }


      if (node["flag"] != null)
      {
        // The flag object is re-parsed from its JSON text before being read by UpdateFlag.
        JSONNode flagNode = JSONNode.Parse(node["flag"].ToString());
                UpdateFlag(flagNode);
      }


      JSONArray jsonArray = node["inventory"].AsArray;
      WearClothController wearClothCtrl = WearClothController.Instance;
      // The wardrobe is reset before the items are added, so items missing from this reply are
      // removed locally.
      wearClothCtrl.Reset();
      if (jsonArray != null)
      {
        foreach (KeyValuePair<string, JSONNode> entry in jsonArray)
        {
          int item = entry.Value.AsInt;
          Debug.Log("My inventory " + entry.Value.AsInt.ToString());
          wearClothCtrl.AddOnly(item);
        }
      }
      else
      {
                Debug.LogWarning("Inventory == null");
      }
      // Flag-dependent items are added after the inventory. The list is then sorted and saved, so
      // the saved wardrobe holds the inventory items plus the flag items.
      wearClothCtrl.AddFlagItem();
      wearClothCtrl.Sort();
      wearClothCtrl.SaveAll();

            // Everything after this point, including the appearance, is skipped when no
            // receiptObject is set.
            if(receiptObject == null)
            {
                return;
            }
            GameUiController gameUiController = receiptObject.GetComponent<GameUiController>();
            if(node["appearance"] != null)
            {
                JSONNode appNode = JSONNode.Parse(node["appearance"].ToString());
                // Replaces appearanceInfo with the received object. Any field missing from it
                // keeps its default of 0.
                appearanceInfo = JsonUtility.FromJson<AppearanceInfo>(node["appearance"].ToString());
                Debug.Log("glasses " + appearanceInfo.glasses.ToString());
                CharacterWearCloth characterWearCloth = CharacterWearCloth.Instance;
                // The reset comes first, so every slot is then set from the received appearance,
                // including slots whose value is 0.
                characterWearCloth.Reset();
                Dictionary<int, int> wearDic = CharacterWearCloth.Instance.wearDic;
                // Slot numbers 1 to 14 must match those used in PatchPlayerdataAppearance, so that
                // sending and loading an appearance round-trips.
                characterWearCloth.Change(1, appearanceInfo.cloth);
                characterWearCloth.Change(2, appearanceInfo.hair);
                characterWearCloth.Change(3, appearanceInfo.eye);
                characterWearCloth.Change(4, appearanceInfo.glasses);
                characterWearCloth.Change(5, appearanceInfo.ear);
                characterWearCloth.Change(6, appearanceInfo.head);
                characterWearCloth.Change(7, appearanceInfo.neck);
                characterWearCloth.Change(8, appearanceInfo.facial);
                characterWearCloth.Change(9, appearanceInfo.mouth);
                characterWearCloth.Change(10, appearanceInfo.tooth);
                characterWearCloth.Change(11, appearanceInfo.hand);
                characterWearCloth.Change(12, appearanceInfo.gift);
                characterWearCloth.Change(13, appearanceInfo.bg);
                characterWearCloth.Change(14, appearanceInfo.ui);
                characterWearCloth.SaveAll();

                // The visible character is redrawn only when receiptObject carries a
                // GameUiController. The saved appearance is updated either way.
                if(gameUiController != null)
                {
                gameUiController.SetUpCloth();
                }

            }
    }


    /// <summary>
    /// Shared failure path for most coroutines. It shows a message with a confirm button and code
    /// 2, whose action loads Main Game.
    /// </summary>
    public void ShowNetMsgGotoMain()
    {
        Debug.Log("ShowNetMsgGotoMain() 網絡發生異常，返回主頁再次嘗試");
        ShowNetMsg("網絡發生異常，返回主頁再次嘗試", true, 2);
    }

    /// <summary>
    /// Sign-up body, serialized by JsonUtility with each public field name becoming a JSON key.
    /// doy, dom and dod carry the date fields under those exact names.
    /// </summary>
    public class SignUpInfo
  {
    public string first_name;
    public string last_name;
    public string email;
    public string password;
    public string password_confirmation;
    public string job;
    public int doy;
    public int dom;
    public int dod;
  }

  /// <summary>
  /// Login body. remember_me is overwritten with true by UploadLogin before sending.
  /// </summary>
  public class LoginInfo
  {
    public string email;
    public string password;
    public bool remember_me;
  }

  /// <summary>
  /// Player data PATCH body. The field names must match the server's keys, because JsonUtility
  /// writes them as they stand.
  /// </summary>
  public class UpdateInfo
  {
    public string name = "_____";
    public string first_name;
    public string last_name;
    public string job;
    public int doy;
    public int dom;
    public int dod;
  }


  /// <summary>
  /// Purchase body shared by the store, stone and item purchase posts. Its string fields start out
  /// empty rather than null.
  /// </summary>
  public class PlayerPurchaseInfo
  {
    public int store_id;
    public int type_id;
    public string item_id = string.Empty;
    public string store_product_id = string.Empty;

    public string payment_method = string.Empty;
    public string transaction_id = string.Empty;
    public string status = string.Empty;
    public string receipt_meta = string.Empty; 
  }

  /// <summary>
  /// Body of the purchase PATCH, which holds only a transaction id and a status.
  /// </summary>
  public class PatchPlayerPurchaseInfo
  {
    public string transaction_id = string.Empty;
    public string status = string.Empty;
  }

  /// <summary>
  /// Single-amount body shared by the add and sync requests. See the note on amountInfo about why
  /// sharing it is safe.
  /// </summary>
  public class AmountInfo
  {
    public int amount;
  }

  /// <summary>
  /// Stroll start body. Every field starts at 0 until the caller sets it.
  /// </summary>
  public class PostPlayerStrollInfo
  {
    public int location_id = 0;
    public int s_up = 0;
    public int t_down = 0;
    public int f_up = 0;
  }

  public class StrollIdInfo
  {
    public string _id = string.Empty;
  }

  /// <summary>
  /// Body of the stroll reward claim, sent as an id string and an integer ad value.
  /// </summary>
  public class PatchStrollAdId
  {
    public string id;
    public int ad;
  }

  /// <summary>
  /// Body of the lottery draw. luck starts at 1.
  /// </summary>
  public class LotteryPoetrInfo
  {
    public int luck = 1;
  }

  /// <summary>
  /// Body of the story stage reward claim. story_stage starts at 0 until set.
  /// </summary>
  public class StoryStageInfo
  {
    public int story_stage = 0;
  }

  /// <summary>
  /// Body of the quiz reward. correct is overwritten on every call.
  /// </summary>
  public class QaInfo
  {
    public int correct = 0;
  }

  /// <summary>
  /// Body of the ending reward. type is overwritten on every call.
  /// </summary>
  public class EndingTypeInfo
  {
    public string type;
  }
  
  /// <summary>
  /// Body of the keepsake add. item holds the item number as a string.
  /// </summary>
  public class KeepsakeInfo
  {
    public string item;
  }
    
    /// <summary>
    /// One integer per wear slot. JsonUtility both writes it for the appearance PATCH and fills it
    /// from a player record, so the field names must match the server's appearance keys.
    /// </summary>
    public class AppearanceInfo
    {
        public int cloth = 0;
        public int hair = 0;
        public int eye = 0;
        public int glasses = 0;
        public int ear = 0;
        public int head = 0;
        public int neck = 0;
        public int facial = 0;
        public int mouth = 0;
        public int tooth = 0;
        public int hand = 0;
        public int gift = 0;
        public int bg = 0;
        public int ui = 0;

        /// <summary>
        /// Sets every slot back to 0, so that only the slots found in wearDic carry values in the
        /// next PATCH.
        /// </summary>
        public void Reset()
        {
            cloth = 0;
            hair = 0;
            eye = 0;
            glasses = 0;
            ear = 0;
            head = 0;
            neck = 0;
            facial = 0;
            mouth = 0;
            tooth = 0;
            hand = 0;
            gift = 0;
            bg = 0;
            ui = 0;
        }

    }

    /// <summary>
    /// Body of a promotion redemption. A new instance is created for each call, holding the entered
    /// code.
    /// </summary>
    public class PromotionInfo
    {
        public string promotion_code = string.Empty;
    }

    /// <summary>
    /// Body of the story reset. IPatchReset overwrites the default stage of 1 with the caller's
    /// value.
    /// </summary>
    public class ResetInfo
    {
        public int story_stage = 1;
    }
}
