/*
 * Feeds the icons of the current page into an EnhancedScroller, and shows the left and right
 * arrows only while more cells lie off screen. At Start it registers itself as the scroller
 * delegate. The scroller then pulls the cell count, a fixed cell size and the cell views for the
 * current page from IconDataController.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class IconInfoScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
	public EnhancedScroller scroller;
	public EnhancedScrollerCellView cellViewPrefab;
	public JalteVia.IconDataController iconDataController;
    public GameObject leftArrow;
    public GameObject rightArrow;
    /// <summary>
    /// Cell count cached by GetNumberOfCells, for the arrow check in Update.
    /// </summary>
    private int len;

    void Start ()
	{
		scroller.Delegate = this;
        scroller.ReloadData();
	}

    void Update()
    {
        if (scroller.NumberOfCells > 0)
        {
            leftArrow.SetActive(scroller.StartDataIndex > 0);
            // Example: with 12 icons and data indices 0 to 7 visible, only the right arrow shows.
            rightArrow.SetActive(scroller.EndDataIndex < len - 1);        
        }
        else
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(false);
        }
        
    }

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
        // Read on each reload, so a page change picks up the new page's count.
        len = iconDataController.currenPageCount();
		return len;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
        return 60f;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		IconInfoCellView cellView = scroller.GetCellView(cellViewPrefab) as IconInfoCellView;
        
        IconInfo iconInfo = iconDataController.GetIconInfo(iconDataController.currentPage, dataIndex);
        
        if (iconInfo != null)
        {            
            cellView.SetData(iconInfo);
        }
        Debug.Log("IconInfoScrollerController GetCellView " + iconInfo?.id);
        return cellView;
	}
}
