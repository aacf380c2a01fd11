/*
 * Shows one row of up to three saved photos in a recycled scroller cell. Each slot is a RawImage
 * whose first child shows the mark sprite, and its date label sits at the same index in dateText.
 * The controller calls SetStartIndex and then LoadImage or Hide for each slot, so startIndex plus
 * the slot index addresses the shared marks array held by AlbumInfoController. Loaded paths are
 * kept in filePaths so a tap can open the photo panel or hand the path to the edit panel, and
 * toggling a mark updates the delete button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EnhancedUI.EnhancedScroller;
using ZenriNex;
using System.Collections;
using System.IO;

public class AlbumCellView : EnhancedScrollerCellView
{
    /// <summary>
    /// Three slots are expected here and in dateText, since HideAll and RefreshCellView index slots
    /// 0 to 2 directly.
    /// </summary>
    public RawImage[] image = null;
    public int startIndex;
    public Text[] dateText;

    public string[] filePaths = new string[] { string.Empty, string.Empty, string.Empty };
    public string photoFilename = string.Empty;

    public void HideAll()
    {
        image[0].gameObject.SetActive(false);
        image[1].gameObject.SetActive(false);
        image[2].gameObject.SetActive(false);
    }

    public void Hide(int index)
    {
        image[index].gameObject.SetActive(false);
    }

    public void SetStartIndex(int index)
    {
        startIndex = index;
    }

    public void LoadImage(int index, string filePath, string fileDate)
    {
        image[index].gameObject.SetActive(true);
        // StartCoroutine runs LoadRemoteImage up to its first yield straight away, so the file is
        // read and the texture swapped before this call returns.
        StartCoroutine(LoadRemoteImage(index, filePath));
        filePaths[index] = filePath;

        image[index].transform.GetChild(0).gameObject.SetActive(DaltaLor.UiController.Instance.editMode);

        dateText[index].text = fileDate;

        AlbumInfoController albumInfoController = DaltaLor.UiController.Instance.GetComponent<AlbumInfoController>();
        Sprite markSprite = DaltaLor.UiController.Instance.markSprite;
        Sprite unmarkSprite = DaltaLor.UiController.Instance.unmarkSprite;
        if (image[index].gameObject.activeSelf == true)
        {
            image[index].transform.GetChild(0).gameObject.SetActive(DaltaLor.UiController.Instance.editMode);
            // The mark comes from the shared array at the photo's absolute index; for example,
            // slot 2 of the row starting at 6 reads marks[8].
            image[index].transform.GetChild(0).GetComponent<Image>().sprite = albumInfoController.marks[startIndex + index] ? markSprite : unmarkSprite;
        }

    }

    public IEnumerator LoadRemoteImage(int index, string filePath)
    {
        Texture2D tex = null;
        if (File.Exists(filePath))
        {
            byte[] fileData = File.ReadAllBytes(filePath);
            // The 2x2 size is only a starting size; LoadImage resizes the texture to the decoded
            // image data.
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
        }
        // A missing file leaves the slot with a null texture. The photo it replaces is freed.
        Destroy(image[index].texture);
        image[index].texture = tex;
        yield return 0;
    }

    /// <summary>
    /// Repaints only active slots, so hidden trailing slots in the last row never read marks past
    /// the last photo.
    /// </summary>
    public override void RefreshCellView()
    {
        AlbumInfoController albumInfoController = DaltaLor.UiController.Instance.GetComponent<AlbumInfoController>();
        Sprite markSprite = DaltaLor.UiController.Instance.markSprite;
        Sprite unmarkSprite = DaltaLor.UiController.Instance.unmarkSprite;

        Debug.Log("RefreshCellView");
        for (int i = 0; i < 3; i++)
        {
            if (image[i].gameObject.activeSelf == true)
            {
                image[i].transform.GetChild(0).gameObject.SetActive(DaltaLor.UiController.Instance.editMode);
                image[i].transform.GetChild(0).GetComponent<Image>().sprite = albumInfoController.marks[startIndex + i] ? markSprite : unmarkSprite;
             }
        }
    }

    public void OnClickMarkButton(int index)
    {
        AlbumInfoController albumInfoController = DaltaLor.UiController.Instance.GetComponent<AlbumInfoController>();
        Sprite markSprite = DaltaLor.UiController.Instance.markSprite;
        Sprite unmarkSprite = DaltaLor.UiController.Instance.unmarkSprite;
        // The mark is flipped in the shared array, not in the cell, so it survives the view being
        // recycled and is what DelMarkFiles reads later.
        albumInfoController.marks[startIndex + index] = !albumInfoController.marks[startIndex + index];
        image[index].transform.GetChild(0).GetComponent<Image>().sprite = albumInfoController.marks[startIndex + index] ? markSprite : unmarkSprite;

        ButtonSoundController.Instance.PlayOn();
        // The delete button stays visible while at least one photo is marked.
        DaltaLor.UiController.Instance.delButton.gameObject.SetActive(albumInfoController.CheckHasMark());
    }

    public void OnClickShow(int index)
    {
        photoFilename = filePaths[index];
        DaltaLor.UiController uiController = DaltaLor.UiController.Instance;
        uiController.ShowPhotoPanel(image[index].texture, dateText[index].text, filePaths[index]);
        if (uiController.topBar != null && uiController.delButton != null)
        {
            uiController.topBar.gameObject.SetActive(false);
            uiController.delButton.gameObject.SetActive(true);
        }
        // Outside album mode a tap selects a photo for editing: the edit panel takes the path and
        // the photo panel just opened is hidden again.
        if (!uiController.isAlbum)
        {
            uiController.SetEditPanelSelPath();
            uiController.photoPanel.SetActive(false);
        }
        ButtonSoundController.Instance.PlayOn();
    }
}
