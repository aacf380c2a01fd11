/*
 * Drives the memory list scroller from the unlocked entries of MemoryInfoController, one
 * fixed-height cell per entry, and each frame shows the up or down arrow when entries lie beyond
 * the visible range.
 */
using UnityEngine;

//使用EnhancedScroller
using EnhancedUI; 
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MemorySrollerController : MonoBehaviour, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate {

    public GameObject topArrow;
    public GameObject downArrow;

    public EnhancedUI.EnhancedScroller.EnhancedScroller scroller;
    public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellViewPrefab;

    /// <summary>
    /// Set by GetNumberOfCells on each reload, so Update compares against the count of the last
    /// reload.
    /// </summary>
    private int count;

    void Start ()
    {
        scroller.Delegate = this;

        //在場景中被顯示時更新列表
        if (scroller.gameObject.activeSelf == true)
        {
            scroller.ReloadData();
        }
    }

    void Update()
    {
        if (scroller.NumberOfCells > 0)
        {
            // The up arrow shows whenever the first visible entry is not entry 0.
            if (scroller.StartDataIndex > 0)
            {
                topArrow.SetActive(true);
            }
            else
            {
                topArrow.SetActive(false);
            }

            // With 10 entries, the down arrow shows until EndDataIndex reaches 9.
            if (scroller.EndDataIndex < (count - 1))
            {
                downArrow.SetActive(true);
            }
            else
            {
                downArrow.SetActive(false);
            }

        }
        else
        {
            topArrow.SetActive(false);
            downArrow.SetActive(false);
        }
    }

    public int GetNumberOfCells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
    {
        count = 0;
        MemoryInfoController memoryInfoController = DaltaLor.UiController.Instance.GetComponent<MemoryInfoController>();
        count = memoryInfoController.GetUnlockCount();


        return count; 
    }

    public float GetCellViewSize(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex)
    {
        return 80f;
    }

    public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        MemoryCellView cellView = scroller.GetCellView(cellViewPrefab) as MemoryCellView;

        MemoryInfoController memoryInfoController = DaltaLor.UiController.Instance.GetComponent<MemoryInfoController>();
        // dataIndex indexes the unlocked list, not the full table, so that list must match what
        // GetNumberOfCells counted.
        cellView.SetData(memoryInfoController.GetUnlockMemoryInfoByIndex(dataIndex));
        
        return cellView;
    }

    
}
