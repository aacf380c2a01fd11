/*
 * Feeds the album scroller, where each cell is one row of three photos from AlbumInfoController.
 * GetCellView only fetches a recycled view; the images are filled in by CellViewVisibilityChanged
 * when a cell comes into view, which sets the row's start index and loads or hides each slot.
 */
using UnityEngine;
//使用EnhancedScroller
using EnhancedUI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AlbumScrollerController : MonoBehaviour, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate
{
    public EnhancedUI.EnhancedScroller.EnhancedScroller scroller;
    public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellViewPrefab;
    public AlbumInfoController albumInfoController;

    void Start()
    {
        scroller.Delegate = this;
        scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

        //在場景中被顯示時更新列表
        if (scroller.gameObject.activeSelf == true)
        {
            scroller.ReloadData();
        }
    }

    public int GetNumberOfCells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
    {
        if (albumInfoController.files == null)
        {
            return 0;
        }
        // Rows are the photo count divided by three, rounded up: 7 photos give 2 full rows plus a
        // partial one, so 3 cells.
        int count = albumInfoController.files.Length / 3;
        if (albumInfoController.files.Length % 3 > 0)
        {
            count++;
        }
        return count;
    }

    public float GetCellViewSize(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex)
    {
        // Every row has the same fixed height.
        return 165f;
    }

    public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        AlbumCellView cellView = scroller.GetCellView(cellViewPrefab) as AlbumCellView;

        return cellView;
    }

    private void CellViewVisibilityChanged(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView)
    {
        AlbumCellView myView = cellView as AlbumCellView;
        if (cellView.active == true)
        {
            // Row 4 starts at photo 12; with 13 photos only slot 0 loads and slots 1 and 2 are
            // hidden.
            int startIndex = cellView.dataIndex * 3;
            int totalIndex = albumInfoController.files.Length;
            myView.SetStartIndex(startIndex);
            for (int i = 0; i < 3; i++)
            {
                if (startIndex + i < totalIndex)
                {
                    myView.LoadImage(i, albumInfoController.GetFileName(startIndex + i), albumInfoController.GetFileDate(startIndex + i));
                }
                else
                {
                    myView.Hide(i);
                }
            }
        }
        else
        {
            // A cell leaving view hides all its slots, so a recycled view shows no stale photos
            // before its next load.
            myView.HideAll();
        }
    }
}
