/*
 * Runs a test menu scene. Awake keeps the app running in the background and, when no object named
 * Main Data Controller exists, instantiates the landscape loading screen prefab from Resources and
 * searches for that object again. The buttons either load a scene directly by name or hide
 * baseObj, show cover and change scenes through EasyLoading. ResetStory deletes the saved story
 * progress and last login time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainTestController : MonoBehaviour
{
  public Text text;
  public GameObject cover;
  public GameObject baseObj;

  private void Awake()
  {
   Application.runInBackground = true;

    GameObject mainDataObj = GameObject.Find("Main Data Controller");


    if (mainDataObj == null)
    {
      Debug.Log("Not found Main Data Controller");
      GameObject newObj = Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject))) as GameObject;


      if (newObj != null)
      {
        Debug.Log("Resources load OK" + newObj.name);
        newObj.name = "Loading Screen Landscape Canvas";
        // This search succeeds only if the instantiated prefab contains an object named exactly
        // Main Data Controller.
        mainDataObj = GameObject.Find("Main Data Controller");
      }



    }
    else
    {
      Debug.Log("mainDataObj = " + mainDataObj.name);
    }





  }

  void Start()
    {
    if (text != null)
    {
      // This checks the absolute path /Alarms on the device, not a folder under persistent data.
      if (System.IO.Directory.Exists("/Alarms"))
      {
        text.text = "Alarms Exists";
      }
      else
      {
        text.text = "No Alarms";
      }
    }
  }

  void Update()
    {
        
    }

  public void OnClickCalanderButton()
  {
    // The base UI is hidden and the cover is shown before EasyLoading changes the scene.
    baseObj.SetActive(false);

    cover.SetActive(true);

    EasyLoading.Instance.ChangeScene("Calendar");
  }

  public void OnClickMemoButton()
  {
    Application.LoadLevel("Memo001");
  }

  public void OnClickTestAndroid()
  {
    Application.LoadLevel("SimpleAndroidNotifications/DemoScene");
  }

  public void OnClickBackToMain()
  {
    Application.LoadLevel("Main Test");
    ZenriNex.ButtonSoundController.Instance.PlayOn();
  }

  public void OnClickAlarm()
  {
    Application.LoadLevel("Alarms");
    ZenriNex.ButtonSoundController.Instance.PlayOn();
  }

  public void OnClickLive2D()
  {
  baseObj.SetActive(false);

    cover.SetActive(true);

    EasyLoading.Instance.ChangeScene("Main Game");
    ZenriNex.ButtonSoundController.Instance.PlayOn();
}

  public void ResetStory()
    {
        PlayerPrefs.DeleteKey("Story Progress");
        PlayerPrefs.DeleteKey("Last Login Time");
        // Save writes the deletions to disk at once instead of waiting for the app to quit.
        PlayerPrefs.Save();
    }

    public void GotoCamera()
    {
        EasyLoading.Instance.ChangeScene("Camera Scene");
    }
}
