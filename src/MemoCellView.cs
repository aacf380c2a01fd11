/*
 * One cell prefab shows either a memo row or a section divider. SetData(MemoInfo) activates the
 * memo panel and hides the line, and SetData(string) does the reverse. The memo reference stored
 * by SetData is shared by the edit, delete and checkbox handlers, which go through the
 * ValdeZo.UiController singleton to the editor, data controller and main panel. RefreshCellView
 * redraws the checkbox from the scroller's edit mode and recolours the outline by comparing the
 * memo date with today.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MemoCellView : BaseMemeCellView
{
    //Memo Content Panel
    public GameObject memoCellObj;
    public Text contentText;
    public Text dateText;
    public Button editButton;
    public Button delButton;
    public Button checkBoxButton;
    public RawImage photoImage;
    public GameObject checkBoxMark;

    //Spacing Divide Line
    [Header("Sp Line")]
    public GameObject spLineCellObject;
    public Text label;

    private MemoInfo memoInfo;

    void Start()
    {
        SetOutlineColor();
    }

    /// <summary>
    /// Ticks are compared against today's local midnight: equal means due today (pink), smaller
    /// means overdue (red), larger means a future date. Memos saved by the editor store midnight
    /// ticks, so same-day memos match exactly.
    /// </summary>
    public void SetOutlineColor()
    {
        DateTime dt = DateTime.Now.Date;
        if (memoInfo != null)
        {
            Debug.Log("Date time compare :" + memoInfo.ticks + " :=: " + dt.Date.Ticks);
            if (memoInfo.ticks == dt.Date.Ticks)
            {
                memoCellObj.GetComponent<Outline>().effectColor = new Color(0.969f, 0.757f, 0.741f); //Pink
            }
            else if (memoInfo.ticks < dt.Date.Ticks)
            {
                memoCellObj.GetComponent<Outline>().effectColor = Color.red;
            }
            else if (memoInfo.ticks > dt.Date.Ticks)
            {
                memoCellObj.GetComponent<Outline>().effectColor = new Color(99, 99, 99, 99);
            }
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Opens the editor on this cell's memo. The panel is activated before MemoInfoToUi, and the
    /// settings button is hidden while editing.
    /// </summary>
    public void OnClickEditButton()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();

        Debug.Log("OnClickEditButton");
        ValdeZo.UiController uiController = ValdeZo.UiController.Instance;
        uiController.editMemoPanelController.gameObject.SetActive(true);
        uiController.editMemoPanelController.MemoInfoToUi(memoInfo);
        uiController.ChangeEditState();
        ValdeZo.UiController.Instance.settingButton.gameObject.SetActive(false);
    }

    public void OnClickDelButton()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        ValdeZo.UiController uiController = ValdeZo.UiController.Instance;
        // Deletion, list reload and save run in that order, so the saved data no longer holds the
        // memo.
        uiController.memoDataController.DelMemoInfo(memoInfo);
        uiController.MemoContentReloadData();
        uiController.memoDataController.SaveAll();

        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    public void SetData(MemoInfo memoInfo)
    {
        this.memoInfo = memoInfo;
        // The reference is stored even when null. A null memo leaves the cell's objects as they
        // were, and later refreshes skip it.
        if (memoInfo == null)
        {
            return;
        }

        memoCellObj.SetActive(true);
        spLineCellObject.SetActive(false);

        contentText.text = memoInfo.content;
        if (!memoInfo.setDate)
        {
            dateText.text = "No Due Date";
            // Memos without a date hide the date line entirely.
            dateText.gameObject.SetActive(false);
        }
        else
        {
            DateTime dt = new DateTime(memoInfo.ticks);
            // Shows yyyy-MM-dd followed by the English weekday name from DayOfWeek.ToString() in
            // parentheses.
            dateText.text = "日期: " + dt.ToString("yyyy-MM-dd") + "(" + dt.DayOfWeek.ToString() + ")";
            dateText.gameObject.SetActive(true);
        }

        // The photo shows only if the memo has a path and a texture is already present; LoadImage
        // fills the texture separately.
        if (memoInfo.photo == string.Empty || photoImage.texture == null)
        {
            photoImage.gameObject.SetActive(false);
        }
        else
        {
            photoImage.gameObject.SetActive(true);
        }

        RefreshCellView();
    }

    /// <summary>
    /// Starts loading only for a memo with a non-empty photo path; otherwise the current texture
    /// stays.
    /// </summary>
    public void LoadImage()
    {
        if (memoInfo != null)
        {
            if (memoInfo.photo != string.Empty)
            {
                StartCoroutine(LoadRemoteImage(memoInfo.photo));
            }
        }
    }

    /// <summary>
    /// A missing or undecodable file leaves a null texture and hides the image. Decoding happens
    /// synchronously before the single yield.
    /// </summary>
    System.Collections.IEnumerator LoadRemoteImage(string filePath)
    {
        Texture2D tex = null;
        if (System.IO.File.Exists(filePath))
        {
            byte[] fileData = System.IO.File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2);
            if (!tex.LoadImage(fileData)) tex = null; //..this will auto-resize the texture dimensions.
        }

        photoImage.texture = tex;
        photoImage.gameObject.SetActive((tex != null));

        yield return 0;
    }

    public void SetData(string title)
    {
        memoCellObj.SetActive(false);
        spLineCellObject.SetActive(true);

        label.text = title;
    }

    public void OnClickCheckBoxButton()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();

        // Toggling mark redraws the checkbox, then updates the trash button from whether any memo
        // is checked.
        memoInfo.mark = !memoInfo.mark;

        RefreshCellView();

        ValdeZo.UiController.Instance.mainPanelController.TrashSetActive();
    }

    /// <summary>
    /// Both branches hide the delete button; only the edit button and the mark follow
    /// memoInfo.mark.
    /// </summary>
    public void UpdateCheckBox()
    {
        if (memoInfo.mark)
        {
            delButton.gameObject.SetActive(false);
            editButton.gameObject.SetActive(false);
            checkBoxMark.SetActive(true);
        }
        else
        {
            delButton.gameObject.SetActive(false);
            editButton.gameObject.SetActive(true);
            checkBoxMark.SetActive(false);
        }
        ValdeZo.UiController.Instance.mainPanelController.TrashSetActive();
    }

    /// <summary>
    /// Clears isOn on this memo and saves at once; it needs a memo assigned through
    /// SetData(MemoInfo).
    /// </summary>
    public void ResetMemoInfoIsOn()
    {
        Debug.Log("HERE :" + memoInfo);
        memoInfo.isOn = false;
        RefreshCellView();
        ValdeZo.UiController.Instance.memoDataController.SaveAll();
    }

    public override void RefreshCellView()
    {
        if (memoInfo != null)
        {
            // Checkboxes appear only in the scroller's edit mode, and outside it the mark is
            // hidden too.
            if (ValdeZo.UiController.Instance.memoScrollerController.editMode)
            {
                checkBoxButton.gameObject.SetActive(true);
                checkBoxMark.SetActive(memoInfo.mark);
            }
            else
            {
                checkBoxButton.gameObject.SetActive(false);
                checkBoxMark.SetActive(false);
            }

            SetOutlineColor();
        }
    }
}

public class MemoPageInfo
{
}
