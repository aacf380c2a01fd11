/*
 * Feeds the ringtone list to the EnhancedScroller: one cell per ringtone data entry, each 64 units
 * tall, with each recycled cell view bound to its data index. Start assigns the delegate before
 * the first ReloadData, since the scroller queries it for counts and cells.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;


public class RingtoneScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public RingtoneDataController ringtoneDataController;

    public EnhancedScroller scroller;
    public EnhancedScrollerCellView cellViewPrefab;

    void Start()
    {
        scroller.Delegate = this;
        scroller.ReloadData();
    }

    void Update()
    {

    }
    
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return ringtoneDataController.Count();
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
		return 64;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        RingtoneCellView cellView = scroller.GetCellView(cellViewPrefab) as RingtoneCellView;
        cellView.SetData(dataIndex);
		return cellView;
    }
}
