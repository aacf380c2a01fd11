/*
 * Runs the settings scene. Awake makes sure the shared "Main Data Controller" object exists,
 * loading a loading-screen prefab when it is absent. Tab buttons switch between the main, about
 * and tutorial boards and highlight the chosen button. Update polls wakeUpMark to show the alarm
 * popup once the alert panel is free. The back button either closes an open tutorial page or
 * leaves for the main game, asking to save when CompConfig reports changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class SettingController : MonoBehaviour {
    private static SettingController s_Instance;

    [Header("Base Board")]
    public GameObject mainSettingBoard;
    public GameObject aboutBoard;
    public GameObject tuorialBoard;

    [Header("Button")]
    public Button mainSettingButton;
    public Button aboutButton;
    public Button tuorialButton;

    [Header("Sprite")]
    public Sprite selectSprite;
    public Sprite noSelectSprite;

    [Header("Other Object")]
    public GameObject mainDataObj;
    public GameObject alertPanel;
    public GameObject tutorScrollPanel;
    public GameObject workingArea;
    public GameObject bottomBar;
    public MainSettingController mainSettingController;
    public GameObject exchangeButton;
    public GameObject logoutButton;
    public GameObject resetButton;
    private bool wakeUpMark = false;

    /// <summary>
    /// Lazily caches the first SettingController found in the scene, and creates a new GameObject
    /// carrying one when none exists.
    /// </summary>
    public static SettingController Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(SettingController)) as SettingController;
                if (s_Instance == null)
                {
                    var gameObj = new GameObject("SettingController");
                    s_Instance = gameObj.AddComponent<SettingController>();
                }

            }

            return s_Instance;
        }
    }


    void Awake()
    {


		Vector3 vecPos = logoutButton.transform.localPosition;
		// Moves the logout button to the reset button's x position while keeping its own y and z.
		logoutButton.transform.localPosition = new Vector3(resetButton.transform.localPosition.x, vecPos.y, vecPos.z);

		exchangeButton.SetActive(false);
        Debug.Log("Setting Controller Awake() ");


        Application.runInBackground = true;

        // GameObject.Find matches active objects only; when none is found, the prefab is
        // instantiated and the search repeated, so the prefab must contain an object named exactly
        // "Main Data Controller".
        mainDataObj = GameObject.Find("Main Data Controller");
        if (mainDataObj == null)
        {
            Debug.Log("Not found Main Data Controller");
            GameObject prefabObj = (GameObject)Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject)));
            if (prefabObj != null)
            {
                Debug.Log("Resources load OK" + prefabObj.name);
                prefabObj.name = "Loading Screen Landscape Canvas";

                mainDataObj = GameObject.Find("Main Data Controller");
            }
        }
        else
        {
            Debug.Log("mainDataObj = " + mainDataObj.name);
        }



    }
    
    void Start ()
    {
        ShowSelectButton(mainSettingButton);
        ShowSelectPanel(mainSettingBoard);
    }

    void Update ()
    {
        if (wakeUpMark)
        {
            // wakeUpMark is set by StartWakeUpFunc, and CheckWakeUp retries every frame until it
            // can show the alarm.
            CheckWakeUp();
        }
    }

    private void CheckWakeUp()
    {
		// Waits while another alert is open; the mark is cleared only when it proceeds, so the
		// alarm popup shows once.
		if (alertPanel.gameObject.activeSelf)
        {
            return;
        }

        wakeUpMark = false;
		// PopUp must come before SetCurrentText, because SetCurrentText reads the currentObj that
		// PopUp sets.
		alertPanel.GetComponent<AlertPageController>().PopUp("Alram Image");     

        string msg = WakeUpDataController.Instance.GetAlarmMsg();

		alertPanel.GetComponent<AlertPageController>().SetCurrentText(msg);
		PlayAlarmController playAlarmController = mainDataObj.GetComponent<PlayAlarmController>();
        playAlarmController.Play(string.Empty);

    }

    public void HideAllPanel()
    {
        mainSettingBoard.SetActive(false);
        aboutBoard.SetActive(false);
        tuorialBoard.SetActive(false);
    }

    public void ShowSelectPanel(GameObject go)
    {
        HideAllPanel();
        go.SetActive(true);
    }

    public void UnSelectAllButton()
    {
        // The RGB bytes 255, 253, 226 scaled to 0 to 1 for Color; each button's first child holds
        // its label.
        Color color = new Color(255/255.0f, 253/255.0f, 226/255.0f);
        mainSettingButton.GetComponent<Image>().sprite = noSelectSprite;
        mainSettingButton.transform.GetChild(0).GetComponent<Text>().color = color;

        aboutButton.GetComponent<Image>().sprite = noSelectSprite;
        aboutButton.transform.GetChild(0).GetComponent<Text>().color = color;

        tuorialButton.GetComponent<Image>().sprite = noSelectSprite;
        tuorialButton.transform.GetChild(0).GetComponent<Text>().color = color;
    }
    public void ShowSelectButton(Button button)
    {
        UnSelectAllButton();
        button.GetComponent<Image>().sprite = selectSprite;
        button.transform.GetChild(0).GetComponent<Text>().color = new Color(1f, 0.9f, 0.6f);
    }
    public void OnClickBackButton()
    {
        PlayOnSound();

        // With a tutorial page open, its first child is destroyed and the normal working area and
        // bottom bar return.
        if (tutorScrollPanel.activeSelf)
        {

            Transform tran = tutorScrollPanel.transform.GetChild(0);
            DestroyObject(tran.gameObject);

            tutorScrollPanel.SetActive(false);
            workingArea.SetActive(true);
            bottomBar.SetActive(true);
        }
        else
        {
            // CompConfig is true when nothing changed, so the scene is left directly; otherwise
            // the save prompt opens.
            if (mainSettingController.CompConfig())
            {
                EasyLoading.Instance.ChangeScene("Main Game");
            }
            else
            {
				alertPanel.GetComponent<AlertPageController>().PopUp("Ask Save Panel");
            }
        }

    }
    public void PlayOnSound()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }
    public void StartWakeUpFunc()
    {
        wakeUpMark = true;
    }
    public void GotoMainGame()
    {
        // In the wake-up state the scene changes; otherwise the alarm popup closes and the alarm
        // sound stops.
        bool flag = WakeUpDataController.Instance.IsWakeUpState();
        if (flag)
        {
            EasyLoading.Instance.ChangeScene("Main Game");
        }
        else
        {
			alertPanel.GetComponent<AlertPageController>().CancelPopUp();
			PlayAlarmController playAlarmController = mainDataObj.GetComponent<PlayAlarmController>();
            playAlarmController.Stop();
        }


    }
    public void ForceToMainGame()
    {
        EasyLoading.Instance.ChangeScene("Main Game");
    }
}
