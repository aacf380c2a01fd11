/*
 * Holds the game's settings in one serializable ConfigInfo object, owned by a lazily created
 * singleton. It moves them between memory and two stores: a single-line JSON file, config.sys,
 * under UserData in the persistent data folder, and a set of PlayerPrefs keys prefixed with
 * "config.". The file is read once in Awake; SaveAll, SetNewGame and the PlayerPrefs pair run only
 * when other code calls them.
 */
using UnityEngine;
using System;
using System.IO;

// 該程式控管遊戲系統音量在遊戲的設定

// config.isBgm(背景音樂的開關)
// config.isSoundEffect(音效開關)
// config.isMc(角色參戰音效的開關)
// config.mcVolume(角色參戰語音音量)
// config.bgmVolume(背景音樂音量)
// config.soundEffectVolume(音效音量)



//程式ConfigInfo 是 config.sys 設定檔的轉換器



[Serializable]
public class ConfigInfo
{
    /// <summary>
    /// These field defaults are also what JSON loading gives to absent fields. SetNewGame and
    /// LoadPlayerPrefs repeat most of them by hand, so a changed default should be matched there
    /// too.
    /// </summary>
    public int jobs = 0;
    [Header("Other")]
    public bool isAutoPlay = false;     // 自動播放中
    public int languageCode = 0;        // 語言選項指定
    public string name = string.Empty;
    public int year = 2018, month = 9, day = 28;
    [Header("Sound Info")]

    public bool isBgm = true;                     // 背景音樂是否打開
    public float bgmVolume = 0.5f;                // 背景音樂音量

    public bool isSoundEffect = true;              // 系統音是否打開
    public float soundEffectVolume = 0.5f;         // 系統音量大小


    public bool isMc = true;                      //角色參戰語音是否打開(日文)
    public float mcVolume = 0.5f;                 //角色參戰語音大小(日文)
    public float playSeconds = 10.0f;             // 自動玩的秒數


    public bool isHq = true;                      // 是否高畫質遊玩中


    public bool isShock = true;
    public bool isGyroscope = true;
    public bool isSavePower = true;



    /// <summary>
    /// version keeps this placeholder until SetNewGame writes Application.version or a stored value
    /// replaces it.
    /// </summary>
    public string version = "0.0.0";
}
public class ConfigInfoController : MonoBehaviour {

    private static ConfigInfoController s_Instance = null;

    public ConfigInfo config = new ConfigInfo();


    public static ConfigInfoController Instance
    {
        get
        {
            // instance is not set?  Find another view!
            if (s_Instance == null)
            {
                // When no instance exists in the scene, a new GameObject is made and the component
                // added. AddComponent runs Awake at once, so the returned instance has already
                // tried to load config.sys.
                s_Instance = FindObjectOfType(typeof(ConfigInfoController)) as ConfigInfoController;
                // A view of this type is still not available
                if (s_Instance == null)
                {
                    // Create a new test view object programatically
                    GameObject gameObject = new GameObject("ConfigInfoController");

                    // Add it
                    s_Instance = gameObject.AddComponent<ConfigInfoController>();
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
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// 儲存config資訊到 config.sys檔
    /// </summary>
    public void SaveAll()
    {
        string path = Path.Combine(Application.persistentDataPath, "UserData");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        string FILE_NAME = Path.Combine(path, "config.sys");

        StreamWriter sw = new StreamWriter(FILE_NAME);

        string json = string.Empty;
        // JsonUtility writes the whole config on one line, which is what LoadAll expects when it
        // reads only the first line.
        json = JsonUtility.ToJson(config);

        sw.WriteLine(json);
        sw.Close();
    }

    /// <summary>
    /// 讀取config.sys檔的config資訊到遊戲
    /// </summary>
    public void LoadAll()
    {
        string path = Path.Combine(Application.persistentDataPath, "UserData");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            // A missing folder means no saved file can exist, so config keeps its current values
            // after the folder is created.
            return;
        }
        string FILE_NAME = Path.Combine(path, "config.sys");

        if (File.Exists(FILE_NAME))
        {
            string data = string.Empty;
            StreamReader sr = new StreamReader(FILE_NAME);

            while ((data = sr.ReadLine()) != null)
            {
                // FromJson builds a new ConfigInfo, so fields absent from the JSON take the class
                // defaults rather than the earlier in-memory values. The loop stops after the
                // first line.
                config = JsonUtility.FromJson<ConfigInfo>(data);

                break;
            }
            sr.Close();
        }
    }

    /// <summary>
    /// 開啟新遊戲config設置
    /// </summary>
    public void SetNewGame()
    {
        // playSeconds is not reset here, so an earlier auto-play duration survives a new game.
        config.name = string.Empty;
        config.year = 2018;
        config.month = 9;
        config.day = 28;
        config.jobs = 0;

        config.isBgm = true;
        config.bgmVolume = 0.5f;

        config.isSoundEffect = true;
        config.soundEffectVolume = 0.5f;

        config.isMc = true;
        config.mcVolume = 0.5f;

        config.isAutoPlay = false;
        config.isHq = true;
        config.isShock = true;
        config.isGyroscope = true;
        config.isSavePower = true;
        config.languageCode = 0;
        config.version = Application.version;
    }

    public void SavePlayerPrefs()
    {
        PlayerPrefs.SetString("config.name", config.name);
        PlayerPrefs.SetInt("config.year", config.year);
        PlayerPrefs.SetInt("config.month", config.month);
        PlayerPrefs.SetInt("config.day", config.day);
        PlayerPrefs.SetInt("config.jobs", config.jobs);
        // Booleans are stored as 1 or 0, and LoadPlayerPrefs reads them back as true only when the
        // value equals 1.
        PlayerPrefs.SetInt("config.isBgm", config.isBgm ? 1 : 0);
        PlayerPrefs.SetFloat("config.bgmVolume", config.bgmVolume);
        PlayerPrefs.SetInt("config.isSoundEffect", config.isSoundEffect ? 1 : 0);
        PlayerPrefs.SetFloat("config.soundEffectVolume", config.soundEffectVolume);
        PlayerPrefs.SetInt("config.isMc", config.isMc ? 1 : 0);
        PlayerPrefs.SetFloat("config.mcVolume", config.mcVolume);
        PlayerPrefs.SetInt("config.isAutoPlay", config.isAutoPlay ? 1 : 0);
        PlayerPrefs.SetFloat("config.playSeconds", config.playSeconds);
        PlayerPrefs.SetInt("config.isHq", config.isHq ? 1 : 0);
        PlayerPrefs.SetInt("config.isShock", config.isShock ? 1 : 0);
        PlayerPrefs.SetInt("config.isGyroscope", config.isGyroscope ? 1 : 0);
        PlayerPrefs.SetInt("config.isSavePower", config.isSavePower ? 1 : 0);
        PlayerPrefs.SetInt("config.languageCode", config.languageCode);
        PlayerPrefs.SetString("config.version", config.version);
        // The separate Birthday key is removed every time the prefs are saved.
        PlayerPrefs.DeleteKey("Birthday");
        PlayerPrefs.Save();
    }
    public void LoadPlayerPrefs()
    {
        // Missing keys fall back to fixed defaults, except bgmVolume, soundEffectVolume, mcVolume,
        // languageCode and version, which keep whatever config already holds.
        config.name = PlayerPrefs.GetString("config.name", string.Empty);
        config.year = PlayerPrefs.GetInt("config.year", 2018);
        config.month = PlayerPrefs.GetInt("config.month", 9);
        config.day = PlayerPrefs.GetInt("config.day", 28);
        config.jobs = PlayerPrefs.GetInt("config.jobs", 0);
        config.isBgm = PlayerPrefs.GetInt("config.isBgm", 1) == 1;
        config.bgmVolume = PlayerPrefs.GetFloat("config.bgmVolume", config.bgmVolume);
        config.isSoundEffect = PlayerPrefs.GetInt("config.isSoundEffect", 1) == 1;
        config.soundEffectVolume = PlayerPrefs.GetFloat("config.soundEffectVolume", config.soundEffectVolume);
        config.isMc = PlayerPrefs.GetInt("config.isMc", 1) == 1;
        config.mcVolume = PlayerPrefs.GetFloat("config.mcVolume", config.mcVolume);
        config.isAutoPlay = PlayerPrefs.GetInt("config.isAutoPlay", 0) == 1;
        config.playSeconds = PlayerPrefs.GetFloat("config.playSeconds", 10.0f);
        config.isHq = PlayerPrefs.GetInt("config.isHq", 1) == 1;
        config.isShock = PlayerPrefs.GetInt("config.isShock", 1) == 1;
        config.isGyroscope = PlayerPrefs.GetInt("config.isGyroscope", 1) == 1;
        config.isSavePower = PlayerPrefs.GetInt("config.isSavePower", 1) == 1;
        config.languageCode = PlayerPrefs.GetInt("config.languageCode", config.languageCode);
        config.version = PlayerPrefs.GetString("config.version", config.version);
    }
}
