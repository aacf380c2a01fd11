using System.IO;
using UnityEngine;

public class UserInfoController : MonoBehaviour
{
    public UserInfo userInfo = new UserInfo();
    private static UserInfoController s_Instance;

    public static UserInfoController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(UserInfoController)) as UserInfoController;
                if (s_Instance == null)
                {
                    GameObject singleton = new GameObject("UserInfoController");
                    s_Instance = singleton.AddComponent<UserInfoController>();
                }
            }

            return s_Instance;
        }
    }

    void Awake()
    {
        userInfo.LoadKey();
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
    /// Order matters. The clothes file is saved and then deleted with the other UserData files;
    /// currency saves while being reset, and the final PlayerPrefs.DeleteAll then erases its keys.
    /// </summary>
    public void InitUser()
    {
        Debug.Log("Init User");
        CharacterWearCloth.Instance.Reset();
        CharacterWearCloth.Instance.SaveAll();

        string path = Path.Combine(Application.persistentDataPath, "UserData");

        if (Directory.Exists(path))
        {
            // GetFiles returns full paths, so the Combine keeps each path as is. Only top-level
            // files are deleted, and any subfolders stay.
            string[] dirs = Directory.GetFiles(path);
            foreach (string item in dirs)
            {
                string deletePath = Path.Combine(path, item);
                if (File.Exists(deletePath))
                {
                    File.Delete(deletePath);
                }

            }

        }



        WakeUpDataController.Instance.wakeUpInfo = new WakeUpInfo();
        FindObjectOfType<ToDoDataController>().toDoDic.Clear();
        userInfo.Reset();
        CurrencyInfoController.Instance.ClearAll();
        GameInfoController.Instance.ClearAll();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
