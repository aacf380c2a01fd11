/*
 * Drives the memo editor: MemoInfoToUi or Reset fills the fields, pickers and photo slot, and
 * GoSave writes them back into a MemoInfo, re-sorts, reloads the list and saves. The isNew flag
 * links the two halves. Reset sets it, so GoSave creates and registers a new memo. MemoInfoToUi
 * clears it and keeps the memo to overwrite in currentMemoInfo. Picker values are real numbers
 * (year 2000–2100, month 1–12, day 1–31), but MoveTo takes a zero-based index, so every move
 * subtracts the range start. photoFilename is the photo state shared by loading, the add/remove
 * button and saving.
 */
using DaltaLor;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class EditMemoPanelController : MonoBehaviour
{
    public InputField contentInput;
    public InputField yearInput;
    public InputField monthInput;
    public InputField dayInput;

    [Header("Date Picker")]
    public SmartPickerController yearPicker;
    public SmartPickerController monthPicker;
    public SmartPickerController dayPicker;
    public GameObject yearCover;
    public GameObject monthCover;
    public GameObject dayCover;

    [Header("Other")]
    public OnOffButtonController setDateButton;

    public GameObject savePanel;
    public MemoDataController memoDataController;
    public MemoScrollerController memoScrollerController;
    public ValdeZo.MainPanelController mainPanelController;
    public AlertPageController alertPageController;

    //Photo
    public RawImage photoImage;
    /// <summary>
    /// Path of the attached image file. Empty means no photo, and this is the value GoSave copies
    /// into the memo.
    /// </summary>
    public string photoFilename = string.Empty; // No photo
    private MemoInfo currentMemoInfo;

    public Sprite addSprite;
    public Sprite subSprite;

    public GameObject photoPanel;
    public Button addPhotoButton;

    //New or edit
    private bool isNew = true;
    /// <summary>
    /// True while the photo button is in add mode with the add sprite; false once a photo is
    /// attached and the button removes it.
    /// </summary>
    private bool isAdd = true;


    void Start()
    {
        // Invoked by name after 0.1 s, so renaming SetTodayPicker breaks this call without a
        // compile error.
        Invoke("SetTodayPicker", 0.1f);
    }

    void Update()
    {

    }

    public void OnClickSaveButton()
    {
        // Non-empty text raises the save-confirm popup; empty text opens savePanel instead.
        if(contentInput.text != string.Empty)
        {
            alertPageController.PopUp("Edit Memo Save OK Image");
        }
        else
        {
            savePanel.SetActive(true);
        }

        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    public void GoSave()
    {
        MemoInfo memoInfo;

        //Update
        if (isNew)
        {
            // A new memo is registered with the data controller before its fields are filled. The
            // same object is written below, so the stored entry ends up complete.
            memoInfo = new MemoInfo();
            memoDataController.AddNewMemoInfo(memoInfo);
        }
        else
        {
            memoInfo = currentMemoInfo;
        }

        memoInfo.content = contentInput.text;

        int year = yearPicker.value;
        int month = monthPicker.value;
        int day = dayPicker.value;

        memoInfo.setDate = setDateButton.isOn;

        // The day is clamped only when a date is kept. With month 2 and day 31 in a non-leap year,
        // DaysInMonth gives 28, so day becomes 28 and the DateTime constructor below does not
        // throw.
        if (memoInfo.setDate && month >= 1 && month <= 12)
        {
            day = Math.Min(day, DateTime.DaysInMonth(year, month));
        }

        ResetDateCover();

        // Without a set date the memo gets today's date. .Date strips the time so the ticks hold
        // local midnight, which MemoCellView compares against today's midnight.
        DateTime dt = memoInfo.setDate ? new System.DateTime(year, month, day).Date : System.DateTime.Now.Date;
        memoInfo.ticks = dt.Ticks;

        memoInfo.photo = photoFilename;

        // Sorting, list refresh and reload run after every field is written, so they see the
        // edited memo. SaveAll comes last, after the panel is closed.
        memoDataController.SortCurrentMemoInfo();
        memoDataController.UpdateShowSpMemoInfoItems();

        ValdeZo.UiController.Instance.MemoContentReloadData();
        this.gameObject.SetActive(false);

        memoDataController.SaveAll();
        Debug.Log("Date Time is :" + dt);
    }

    /// <summary>
    /// Prepares the panel for a new memo: clears the text, shows today in inputs and pickers, turns
    /// the date switch off, drops the photo and sets isNew so GoSave creates a memo.
    /// </summary>
    public void Reset()
    {
        contentInput.text = string.Empty;

        DateTime dt = DateTime.Now;
        yearInput.text = dt.Year.ToString("0000");
        monthInput.text = dt.Month.ToString("00");
        dayInput.text = dt.Day.ToString("00");
        SetTodayPicker();

        setDateButton.SetIsOn(false);

        photoFilename = string.Empty;

        isNew = true;
        photoImage.gameObject.SetActive(false);
        SetAddButton(true);

        // Runs after the switch is turned off, so the year and day covers are shown.
        ResetDateCover();
    }

    /// <summary>
    /// Loads an existing memo into the editor and keeps the reference, so a later GoSave edits that
    /// object in place instead of adding one.
    /// </summary>
    public void MemoInfoToUi(MemoInfo memoInfo)
    {
        currentMemoInfo = memoInfo;
        contentInput.text = memoInfo.content;

        DateTime dt = new DateTime(memoInfo.ticks);

        yearInput.text = dt.Year.ToString("0000");
        monthInput.text = dt.Month.ToString("00");
        dayInput.text = dt.Day.ToString("00");
        // The year index is the year minus 2000, so 2050 moves to index 50; month and day are
        // shifted to zero-based.
        yearPicker.MoveTo(dt.Year - 2000);
        monthPicker.MoveTo(dt.Month - 1);
        dayPicker.MoveTo(dt.Day - 1);

        setDateButton.SetIsOn(memoInfo.setDate);

        ResetDateCover();

        photoFilename = memoInfo.photo;

        // With a stored path, the coroutine decides the button and image state; without one, the
        // panel falls straight back to add mode.
        if(photoFilename != string.Empty)
        {
            StartCoroutine(LoadRemoteImage(photoFilename));
        }
        else
        {
            SetAddButton(true);
            photoImage.texture = null;
            photoImage.gameObject.SetActive(false);
        }

        isNew = false;
    }

    /// <summary>
    /// Reads the file synchronously and yields one frame only at the end. A missing or undecodable
    /// file clears photoFilename, so the next save drops the photo from the memo.
    /// </summary>
    System.Collections.IEnumerator LoadRemoteImage(string filePath)
    {
        Texture2D tex = null;
        if (File.Exists(filePath))
        {
            byte[] fileData = File.ReadAllBytes(filePath);
            // The 2×2 size is a placeholder; LoadImage replaces it with the image's real size.
            tex = new Texture2D(2, 2);
            if (!tex.LoadImage(fileData)) tex = null; //..this will auto-resize the texture dimensions.
        }

        photoImage.texture = tex;

        if (tex == null)
        {
            photoFilename = string.Empty;

            SetAddButton(true);
            photoImage.gameObject.SetActive(false);
        }
        else
        {
            SetAddButton(false);
            photoImage.gameObject.SetActive(true);
        }

        yield return 0;
    }

    public void OWCheckChange()
    {

    }

    public void SetPicker(DateTime dt)
    {
        yearPicker.MoveTo(dt.Year - 2000);
        monthPicker.MoveTo(dt.Month - 1);
        dayPicker.MoveTo(dt.Day - 1);
    }

    public void SetTodayPicker()
    {
        DateTime dt = DateTime.Now;
        yearPicker.MoveTo(dt.Year - 2000);
        monthPicker.MoveTo(dt.Month - 1);
        dayPicker.MoveTo(dt.Day - 1);
    }

    #region Button Function
    public void OnClickAddPhotoButton()
    {
        // In add mode only the sprite is swapped and the photo panel opens; isAdd stays true until
        // SetAddButton(false) runs. In remove mode the photo is cleared, so the next save stores
        // no photo.
        if (isAdd)
        {
            addPhotoButton.GetComponent<Image>().sprite = subSprite;
            photoPanel.SetActive(true);
            photoImage.gameObject.SetActive(true);
        }
        else
        {
            SetAddButton(true);
            photoFilename = string.Empty;
            photoImage.texture = null;
            photoImage.gameObject.SetActive(false);
        }

        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    public void SetAddButton(bool flag)
    {
        isAdd = flag;
        if (isAdd)
        {
            addPhotoButton.GetComponent<Image>().sprite = addSprite;
        }
        else
        {
            addPhotoButton.GetComponent<Image>().sprite = subSprite;
        }
    }

    /// <summary>
    /// Button state follows the path held in DaltaLor.UiController: empty means add mode, anything
    /// else means remove mode.
    /// </summary>
    public void CheckFilePath()
    {
        if (DaltaLor.UiController.Instance.selFilePath == string.Empty)
        {
            SetAddButton(true);
        }
        else
        {
            SetAddButton(false);
        }
    }

    /// <summary>
    /// Same result as SetAddButton(true).
    /// </summary>
    public void SetAddPhotoButton()
    {
        isAdd = true;
        addPhotoButton.GetComponent<Image>().sprite = addSprite;
    }

    /// <summary>
    /// The year and day covers are shown while the date switch is off; monthCover is not changed
    /// here.
    /// </summary>
    public void ResetDateCover()
    {
        bool flag = !setDateButton.isOn;
        yearCover.SetActive(flag);
        dayCover.SetActive(flag);
    }

    #region Smart Pickers
    public void AddYear()
    {
        // Steps wrap within 2000–2100: 2100 + 1 becomes 2000 here, and 2000 − 1 becomes 2100 in
        // SubYear.
        yearPicker.value++;
        if(yearPicker.value > 2100)
        {
            yearPicker.value = 2000;
        }
        yearPicker.MoveTo(yearPicker.value - 2000);
    }

    public void SubYear()
    {
        yearPicker.value--;
        if (yearPicker.value < 2000)
        {
            yearPicker.value = 2100;
        }
        yearPicker.MoveTo(yearPicker.value - 2000);
    }

    public void AddMonth()
    {
        // Month wraps from 12 to 1 and from 1 to 12; the index passed to MoveTo is value − 1.
        monthPicker.value++;
        if (monthPicker.value > 12)
        {
            monthPicker.value = 1;
        }
        monthPicker.MoveTo(monthPicker.value - 1);
    }

    public void SubMonth()
    {
        monthPicker.value--;
        if (monthPicker.value <= 0)
        {
            monthPicker.value = 12;
        }
        monthPicker.MoveTo(monthPicker.value - 1);
    }

    public void AddDay()
    {
        // Day wraps within 1–31 whatever the month; GoSave later clamps an impossible day, such as
        // 31 in a 30-day month.
        dayPicker.value++;
        if (dayPicker.value > 31)
        {
            dayPicker.value = 1;
        }
        dayPicker.MoveTo(dayPicker.value - 1);
    }

    public void SubDay()
    {
        dayPicker.value--;
        if (dayPicker.value <= 0)
        {
            dayPicker.value = 31;
        }
        dayPicker.MoveTo(dayPicker.value - 1);
    }
    #endregion
    #endregion
}
