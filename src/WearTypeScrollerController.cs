/*
 * Fills an EnhancedScroller with the unlocked wear types from the UiController's type info
 * controller, one WearTypeCellView per type at a fixed size. It shows the left and right arrows
 * only when more types lie outside the visible range.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using EnhancedUI;

public class WearTypeScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller scroller;
    public EnhancedScrollerCellView cellViewPrefab;
    public GameObject leftArrow;
    public GameObject rightArrow;
    private int cellCount;
    public OWWearCloth.UiController uiController;

    void Start()
    {
        scroller.Delegate = this;
        scroller.ReloadData();
    }

    private void Update()
    {
        if (scroller.NumberOfCells > 0)
        {
            // The left arrow shows once the first visible index is past 0.
            leftArrow.SetActive(scroller.StartDataIndex > 0);
            rightArrow.SetActive(scroller.EndDataIndex < cellCount - 1);
        }
        else
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(false);
        }
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        var cnt = uiController.wearTypeInfoController.GetUnlockDataCount();
        // The count is kept so Update can compare the last visible index with the last data index.
        cellCount = cnt;
        return cnt;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // All type tabs have the same size.
        return 120;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        WearTypeCellView cellView = scroller.GetCellView(cellViewPrefab) as WearTypeCellView;
        // dataIndex runs from 0 up to the count from GetUnlockDataCount minus one.
        var wearTypeInfo = uiController.wearTypeInfoController.GetUnlockWearTypeInfoIndex(dataIndex);
        cellView.SetData(wearTypeInfo);
        return cellView;
    }
}
