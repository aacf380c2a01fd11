/*
 * Sets up and routes the memo screen. Start seeds three page titles in PlayerPrefs on first run,
 * hides the side panels, loads memo data, selects page 0 and labels the page buttons. It then
 * calls UnlockSave and finally consumes a one-shot "Memo Command" key that can open the editor for
 * a new memo. Selecting a page switches the data controller, which the single scroller reloads
 * from. The keys MemoTilte_0, MemoTilte_1 and so on back the page button labels. The back button
 * walks a priority chain of open panels before leaving the scene, and the trash button tracks
 * whether any memo is checked.
 */
using DaltaLor;
using UnityEngine;
using UnityEngine.UI;

namespace ValdeZo
{
    public class MainPanelController : MonoBehaviour
    {
        [Header("Panels")]
        public GameObject editMemoPanel;
        public GameObject cancelPanel;
        public GameObject savePanel;

        public GameObject settingPanel;

        public GameObject photoPanel; // Select photo

        [Header("Pages")]
        public Button[] pageButton;
        public Button settingButton;
        public GameObject[] scrollerPage;
        public GameObject currentPage;

        public MemoDataController memoDataController;
        public MemoSettingPanel memoSettingPanel;
        public MemoPageButtonScrollerController memoPageButtonScrollerController;
        public MemoScrollerController memoScrollerController;
        public EditMemoPanelController editMemoPanelController;
        public AlertPageController alertPageController;

        public int currentIndex;

        public GameObject trashButton;

        public UiController uiController;
        public RawImage photoRaw;

        // Default page names.
        private string[] defaultPageName = new string[] { "生活", "重要", "其他" };

        void Start()
        {
            // The first key marks titles already seeded, so they are written only once and later
            // renames survive restarts.
            if (!PlayerPrefs.HasKey("MemoTilte_0"))
            {
                PlayerPrefs.SetString("MemoTilte_0", "生活");
                PlayerPrefs.SetString("MemoTilte_1", "重要");
                PlayerPrefs.SetString("MemoTilte_2", "其他");
            }

            editMemoPanel.SetActive(false);
            cancelPanel.SetActive(false);
            savePanel.SetActive(false);
            settingPanel.SetActive(false);

            // Data is loaded before SelectPage, which reads it through SetCurrentInfo; UnlockSave
            // is called only after this setup.
            memoDataController.LoadAll();

            SelectPage(0);
            SetupButtonText();
            TrashSetActive();
            Debug.Log(".................... End Starter");
            memoDataController.UnlockSave();

            trashButton.SetActive(memoDataController.HasChecked());

            // A stored "MemoAdd" command opens the editor reset for a new memo. The key is deleted
            // and saved either way, so it acts only on this start.
            string cmd = PlayerPrefs.GetString("Memo Command", string.Empty);
            if(cmd == "MemoAdd")
            {
                EditMemoPanelController editPanel = editMemoPanel.GetComponent<EditMemoPanelController>();
                editPanel.gameObject.SetActive(true);
                editPanel.Reset();
            }

            PlayerPrefs.DeleteKey("Memo Command");
            PlayerPrefs.Save();
        }

        void Update()
        {
            
        }

        public void SelectPage(int index)
        {
            for (int i = 0; i < pageButton.Length; i++)
            {
                // Child 0 of each page button is its highlight; only the selected index shows it.
                GameObject obj = pageButton[i].transform.GetChild(0).gameObject;
                bool flag = (i == index);
                obj.SetActive(flag);
            }

            currentIndex = index;

            // Every page uses the first scroller page. The index only changes which memos the data
            // controller exposes before the reload.
            currentPage = scrollerPage[0];
            memoDataController.SetCurrentInfo(index);
            MemoScrollerController c = currentPage.GetComponent<MemoScrollerController>();
            c.scroller.ReloadData();
            c.SetAddButton();
        }

        //Read title from PlayerPrefs and setup.
        public void SetupButtonText()
        {
            for (int i = 0; i < pageButton.Length; i++)
            {
                // Child 1 holds the label. A missing key falls back to defaultPageName, which has
                // three entries.
                Text txt = pageButton[i].transform.GetChild(1).GetComponent<Text>();
                string key = "MemoTilte_" + i.ToString(); //Key = MemoTilte_x.
                txt.text = PlayerPrefs.GetString(key, defaultPageName[i]);
            }
        }

        /// <summary>
        /// Deleting the keys makes SetupButtonText fall back to defaultPageName. The settings
        /// inputs and page-button scroller are then refreshed, and a popup confirms.
        /// </summary>
        public void SetupPageNameDefault()
        {
            //Assume key = MemoTilte_x and x=0,1,2
            for (int i = 0; i < pageButton.Length; i++)
            {
                string key = "MemoTilte_" + i.ToString(); //Key = MemoTilte_x.
                PlayerPrefs.DeleteKey(key);
            }
            PlayerPrefs.Save();

            SetupButtonText();
            settingPanel.GetComponent<MemoSettingPanel>().SetupInputFieldText();
            memoPageButtonScrollerController.scroller.RefreshActiveCellViews();
            alertPageController.CloseAll();
            alertPageController.PopUp("Default Setting Image");
            savePanel.SetActive(false);
        }

        #region Button Function
        /// <summary>
        /// Checks run in order and the first match wins. An open photo panel closes back to the
        /// editor; an editor with text asks for confirmation; an empty editor closes; open settings
        /// ask for confirmation; otherwise the scene changes to "Main Game".
        /// </summary>
        public void OnClickBackButton()
        {
            if (photoPanel.activeSelf)
            {
                photoPanel.SetActive(false);
                photoRaw.gameObject.SetActive(false);
                // The button state is rebuilt from the selected file path, then set back to add
                // mode by SetAddPhotoButton.
                editMemoPanelController.CheckFilePath();
                editMemoPanelController.SetAddPhotoButton();
                settingButton.gameObject.SetActive(false);
            }
            else if (editMemoPanel.activeSelf && editMemoPanelController.contentInput.text != string.Empty)
            {
                alertPageController.PopUp("Edit Memo Without Save OK Image");
            }
            else if (editMemoPanel.activeSelf)
            {
                editMemoPanel.SetActive(false);
                this.gameObject.SetActive(true);
                settingButton.gameObject.SetActive(true);
                editMemoPanelController.CheckFilePath();
            }
            else if (memoSettingPanel.gameObject.activeSelf)
            {
                alertPageController.PopUp("Edit Memo Without Save OK Image");
            }
            else
            {
                editMemoPanelController.CheckFilePath();
                settingButton.gameObject.SetActive(true);
                EasyLoading.Instance.ChangeScene("Main Game");
            }

            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }

        public void TrashSetActive()
        {
            trashButton.SetActive(memoDataController.HasChecked());
        }

        public void ShowSpPage()
        {
            Debug.Log("SP Page");
            // The scroller stays hidden until DelMemo reactivates it.
            memoScrollerController.scroller.gameObject.SetActive(false);
        }

        public void OnClickTrashButton()
        {
            alertPageController.PopUp("Del Image");
        }

        /// <summary>
        /// Removes every marked memo, refreshes the lists and saves. It then re-evaluates the trash
        /// button, re-enables the add button and reloads the scroller at position 0.
        /// </summary>
        public void DelMemo()
        {
            memoScrollerController.scroller.gameObject.SetActive(true);
            memoDataController.RemoveAllMemoInfoIsMark();
            memoDataController.UpdateShowSpMemoInfoItems();
            uiController.MemoContentReloadData();
            memoDataController.SaveAll();
            trashButton.SetActive(memoDataController.HasChecked());

            ZenriNex.ButtonSoundController.Instance.PlayOn();
            memoScrollerController.SetAddButton();
            memoScrollerController.scroller.ReloadData(0);
        }

        public void OnClickAddPageButton()
        {
            // Pages are capped at eight: a count of 7 still adds one, while 8 only plays the
            // sound.
            if (memoDataController.GetMemoTitleCount() < 8)
            {
                memoDataController.AddNewMemoPage();
                memoPageButtonScrollerController.ReloadData();
                memoSettingPanel.AddInputField();
            }

            ZenriNex.ButtonSoundController.Instance.PlayOn();
        }
        #endregion
    }
}
