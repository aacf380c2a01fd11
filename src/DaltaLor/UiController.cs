/*
 * Runs the album scene's UI. It switches among the photo, memory and token scrollers, toggles a
 * photo edit mode, opens the single-photo, dialog and token panels, and deletes photos through
 * AlbumInfoController before reloading the album scroller and the count label. ShowPhotoPanel
 * stores the chosen file in selFilePath, which the delete and memo-edit handlers read later, so it
 * has to run before them. The back button closes the photo panel first, then the image-and-text
 * token panel, and only then leaves for the main game scene. An alarm requested through
 * StartWakeUpFunc is held in wakeUpMark and fired from Update once no alert panel is showing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace DaltaLor
{
    public class UiController : MonoBehaviour
    {

        /// <summary>
        /// Cached instance returned by Instance; it stays set once found or created.
        /// </summary>
        static UiController s_Instance;
        GameObject mainDataObj;

        /// <summary>
        /// The underlying values 0, 1 and 2 double as indexes into selectButtons.
        /// </summary>
        public enum ALBUM_TYPE {
            PHOTO,
            MEMORY,
            TOKEN
        };

        /// <summary>
        /// Starts as PHOTO, the enum's default value, until SetCurrentType is called.
        /// </summary>
        ALBUM_TYPE currentType;

        public Button[] selectButtons;
        public Button delButton;
        public Button editButton;
        public bool editMode = false;
        public Sprite markSprite;
        public Sprite unmarkSprite;

        public GameObject dialogPanel;
        public GameObject tokenImagePanel;
        public GameObject tokenTextPanel;
        public GameObject tokenBothPanel;

        [Header("Scroller")]
        public GameObject alnumController;
        /// <summary>
        /// This object is only shown or hidden here. The AlbumScrollerController used for reloads
        /// and cell counts is read from alnumController instead.
        /// </summary>
        public GameObject albumScrollerController;
        public GameObject memoryScrollerController;
        public GameObject tokenScrollerController;

        [Header("Other")]
        public EditMemoPanelController editMemoPanelController;
        public Button shareButton;
        public GameObject topBar;
        public GameObject bottomBoard;
        public Text dateText;
        public Text photoCountLimText;
        public GameObject alertPanel;
        public GameObject photoPanel;
        public RawImage photoImg;

        public bool isAlbum = true;
        /// <summary>
        /// Set by ShowPhotoPanel and read by DelPhoto, DelOnePhoto and SetEditPanelSelPath.
        /// </summary>
        public string selFilePath;
        int nextChapter;

        /// <summary>
        /// Used only as the right-hand number of the count label.
        /// </summary>
        int photoLim = 99;
        /// <summary>
        /// Raised by StartWakeUpFunc and cleared by CheckWakeUp once the alarm has actually fired.
        /// </summary>
        bool wakeUpMark = false;

        /// <summary>
        /// Lazily finds a UiController in the scene. If there is none, it creates a bare GameObject
        /// with one attached, and that new component has none of its inspector references set.
        /// </summary>
        public static UiController Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(UiController)) as UiController;

                    if (s_Instance == null)
                    {
                        GameObject go = new GameObject("UiController");
                        s_Instance = go.AddComponent<UiController>();
                    }
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// Looks up the main data object, whose PlayAlarmController CheckWakeUp uses. If it is
        /// absent, the loading-screen prefab is instantiated from Resources and the lookup is
        /// repeated.
        /// </summary>
        private void Awake()
        {
            mainDataObj = GameObject.Find("Main Data Controller");
            if (mainDataObj == null)
            {
                Debug.Log("Not found Main Data Controller");
                // The second Find succeeds only if this prefab brings an object named "Main Data
                // Controller" into the scene; otherwise mainDataObj stays null.
                GameObject loadingSceneObj = (GameObject)Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject)));
                if (loadingSceneObj != null)
                {
                    Debug.Log("Resources load OK" + loadingSceneObj.name);
                    loadingSceneObj.name = "Loading Screen Landscape Canvas";

                    //再次設定，因為有Awake的時間問題
                    mainDataObj = GameObject.Find("Main Data Controller");
                }
            }
            else
            {
                Debug.Log("mainDataObj = " + mainDataObj.name);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            ResetButton();
            UpdateCountText();
        }

        // Update is called once per frame
        void Update()
        {
            // Polled every frame so the alarm can wait until any open alert has been dismissed.
            if (wakeUpMark)
            {
                CheckWakeUp();
            }
        }

        /// <summary>
        /// Fires a pending alarm at most once: it shows the alarm alert and starts playback.
        /// </summary>
        void CheckWakeUp()
        {
            // While another alert is visible the flag stays raised, so the check repeats on the
            // next frame.
            if (alertPanel.gameObject.activeSelf == true)
            {
                return;
            }

            // The flag is cleared before the popup is shown, so this alert itself does not
            // re-trigger the alarm on later frames.
            wakeUpMark = false;
            alertPanel.GetComponent<AlertPageController>().PopUp("Alram Image");

            PlayAlarmController playAlarmController = mainDataObj.GetComponent<PlayAlarmController>();
            playAlarmController.Play(string.Empty);
        }

        /// <summary>
        /// Updates the label only in the album scene and only after AlbumInfoController has a file
        /// list; otherwise the label keeps its old text.
        /// </summary>
        void UpdateCountText()
        {
            if (SceneManager.GetActiveScene().name == "Album Scene")
            {
                AlbumInfoController albumInfoController = GetComponent<AlbumInfoController>();
                if (albumInfoController.files != null)
                {
                    // For example, 12 files gives "12/99".
                    photoCountLimText.text = albumInfoController.files.Length.ToString() + "/" + photoLim.ToString();
                }
            }
        }

        /// <summary>
        /// Closes one layer per press, innermost first. The click sound plays on every branch.
        /// </summary>
        public void OnClickBackButton()
        {
            if (photoPanel.activeSelf)
            {
                photoPanel.SetActive(false);
            }
            else
            {
                if (tokenBothPanel.activeSelf)
                {
                    tokenBothPanel.gameObject.SetActive(false);
                }
                else
                {
                    EasyLoading.Instance.ChangeScene("Main Game");
                }
            }
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        public void OnClickCameraButton()
        {
            EasyLoading.Instance.ChangeScene("Camera Scene");
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        /// <summary>
        /// Clears the highlight on the first three select buttons, then marks the one for
        /// currentType by showing its first child and tinting its label. This needs at least three
        /// buttons and runs only in the album scene with isAlbum set.
        /// </summary>
        public void ResetButton()
        {
            Scene scene = SceneManager.GetActiveScene();
            if (isAlbum && scene.name == "Album Scene")
            {
                for (int i = 0; i < 3; i++)
                {
                    selectButtons[i].transform.GetChild(0).gameObject.SetActive(false);
                    selectButtons[i].transform.GetChild(1).GetComponent<Text>().color = new Color(251.0f / 255.0f, 246.0f / 255.0f, 215.0f / 255.0f);
                }
                selectButtons[(int)currentType].transform.GetChild(0).gameObject.SetActive(true);
                selectButtons[(int)currentType].transform.GetChild(1).GetComponent<Text>().color = new Color(242.0f / 255.0f, 226.0f / 255.0f, 139.0f / 255.0f);
            }
        }

        /// <summary>
        /// Expects 0, 1 or 2. It hides all three scrollers, then shows only the one that matches
        /// the new type.
        /// </summary>
        public void SetCurrentType(int type)
        {
            currentType = (ALBUM_TYPE)type;
            ResetButton();
            albumScrollerController.SetActive(false);
            memoryScrollerController.SetActive(false);
            tokenScrollerController.SetActive(false);
            switch (currentType)
            {
                case ALBUM_TYPE.PHOTO:
                    albumScrollerController.SetActive(true);
                    selectButtons[1].transform.GetChild(1).GetComponent<Text>().color = new Color(251.0f / 255.0f, 246.0f / 255.0f, 215.0f / 255.0f);
                    selectButtons[2].transform.GetChild(1).GetComponent<Text>().color = new Color(251.0f / 255.0f, 246.0f / 255.0f, 215.0f / 255.0f);

                    // The edit button's visibility is updated only for the photo tab, based on
                    // whether the album has any cells.
                    SetEditButton();

                    break;
                case ALBUM_TYPE.MEMORY:
                    memoryScrollerController.SetActive(true);
                    selectButtons[0].transform.GetChild(1).GetComponent<Text>().color = new Color(251.0f / 255.0f, 246.0f / 255.0f, 215.0f / 255.0f);
                    selectButtons[2].transform.GetChild(1).GetComponent<Text>().color = new Color(251.0f / 255.0f, 246.0f / 255.0f, 215.0f / 255.0f);
                    break;
                case ALBUM_TYPE.TOKEN:
                    tokenScrollerController.SetActive(true);
                    selectButtons[0].transform.GetChild(1).GetComponent<Text>().color = new Color(251.0f / 255.0f, 246.0f / 255.0f, 215.0f / 255.0f);
                    selectButtons[1].transform.GetChild(1).GetComponent<Text>().color = new Color(251.0f / 255.0f, 246.0f / 255.0f, 215.0f / 255.0f);
                    break;
            }
            ResetButton();
        }

        /// <summary>
        /// Each press flips editMode. Entering edit mode hides sharing; leaving it hides the delete
        /// button and restores sharing.
        /// </summary>
        public void OnClickEditButton()
        {
            editMode = !editMode;
            if (editMode)
            {
                editButton.transform.GetChild(0).GetComponent<Text>().text = "取消";
                shareButton.gameObject.SetActive(false);
            }
            else
            {
                editButton.transform.GetChild(0).GetComponent<Text>().text = "編輯";
                delButton.gameObject.SetActive(false);
                shareButton.gameObject.SetActive(true);
            }
            // Redraws the visible album cells without reloading data, so they can reflect the new
            // mode.
            alnumController.GetComponent<AlbumScrollerController>().scroller.RefreshActiveCellViews();
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        public void OnClickDelButton()
        {
            alertPanel.GetComponent<AlertPageController>().PopUp("Del Photo Image");
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        /// <summary>
        /// Deletes either the photo open in the photo panel or every marked photo, then refreshes
        /// the album. Confirmation comes from the alert opened by OnClickDelButton.
        /// </summary>
        public void DelPhoto()
        {
            AlbumInfoController albumInfoController = GetComponent<AlbumInfoController>();
            // An open photo panel means a single photo is being viewed, so only selFilePath is
            // deleted and the panel is closed.
            if (photoPanel.activeSelf)
            {
                albumInfoController.DelOneFile(selFilePath);
                photoPanel.SetActive(false);
            }
            else
            {
                albumInfoController.DelMarkFiles();
            }
            // The directory is reloaded before the scroller, so the scroller rebuilds from the
            // updated file list and the count label matches it.
            albumInfoController.LoadDirectory();
            alnumController.GetComponent<AlbumScrollerController>().scroller.ReloadData();
            alertPanel.SetActive(false);
            UpdateCountText();
        }

        /// <summary>
        /// Always deletes only selFilePath and closes the photo panel, whatever state the panel was
        /// in.
        /// </summary>
        public void DelOnePhoto()
        {
            AlbumInfoController albumInfoController = GetComponent<AlbumInfoController>();
            albumInfoController.DelOneFile(selFilePath);

            albumInfoController.LoadDirectory();
            alnumController.GetComponent<AlbumScrollerController>().scroller.ReloadData();
            alertPanel.SetActive(false);
            UpdateCountText();
            photoPanel.SetActive(false);
        }

        /// <summary>
        /// Opens the full-size view of one photo and remembers its path for the delete and
        /// memo-edit handlers.
        /// </summary>
        public void ShowPhotoPanel(Texture tex, string dateString, string filePath)
        {
            if (editButton != null) editButton.gameObject.SetActive(false);
            photoPanel.SetActive(true);
            photoImg.texture = tex;
            dateText.text = dateString;
            selFilePath = filePath;

            // netState is true when the device is offline or GameEventController reports
            // maintenance; sharing is shown only when both are false.
            bool netState = Application.internetReachability == NetworkReachability.NotReachable || GameEventController.Instance.isMaintain;
            if (shareButton != null) shareButton.gameObject.SetActive(!netState);
        }

        public void ShowDialog(MemoryInfo memoryInfo)
        {
            DialogController dialogController = dialogPanel.GetComponent<DialogController>();
            dialogController.SetMemoryInfo(memoryInfo);
            dialogController.Show();
        }

        /// <summary>
        /// Picks the panel by token type: "WORD" uses the text panel, "IMAGE_WORD" the
        /// image-and-text panel, and any other value, including null, the image panel.
        /// </summary>
        public void ShowTokenInfo(TokenInfo tokenInfo)
        {
            TokenInfoPanelController tokenController;

            if (tokenInfo.type == "WORD")
            {
                tokenController = tokenTextPanel.GetComponent<TokenInfoPanelController>();
            }else if (tokenInfo.type == "IMAGE_WORD"){
                tokenController = tokenBothPanel.GetComponent<TokenInfoPanelController>();
            }
            else
            {
                tokenController = tokenImagePanel.GetComponent<TokenInfoPanelController>();
            }
            // The top bar is hidden here and is not restored by this class.
            topBar.gameObject.SetActive(false);

            tokenController.SetTokenInfo(tokenInfo);
            tokenController.Show();
        }

        /// <summary>
        /// Hands the currently selected photo path to the memo editor and calls SetAddButton(false)
        /// on it.
        /// </summary>
        public void SetEditPanelSelPath()
        {
            editMemoPanelController.photoFilename = selFilePath;
            editMemoPanelController.SetAddButton(false);
        }

        public void PlaySoundOn()
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        /// <summary>
        /// Only arms the flag; the alarm itself starts from Update through CheckWakeUp.
        /// </summary>
        public void StartWakeUpFunc()
        {
            wakeUpMark = true;
        }

        public void GotoMainGame()
        {
            EasyLoading.Instance.ChangeScene("Main Game");
        }

        /// <summary>
        /// The edit button is shown only when the album scroller reports at least one cell.
        /// </summary>
        public void SetEditButton()
        {
            if (alnumController.GetComponent<AlbumScrollerController>().GetNumberOfCells(alnumController.GetComponent<AlbumScrollerController>().scroller) > 0)
            {
                editButton.gameObject.SetActive(true);
            }
            else
            {
                editButton.gameObject.SetActive(false);
            }
        }
    }
}
