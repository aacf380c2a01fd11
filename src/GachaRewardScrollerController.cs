/*
 * Feeds an EnhancedScroller seven cells. Each cell is as tall as the scroller's ScrollSize, and
 * every index returns the same cellView00 instance.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GachaRewardScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller scroller;
    public EnhancedScrollerCellView cellView00;
    // Use this for initialization
    void Start()
    {
        scroller.Delegate = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return 7;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return scroller.ScrollSize;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        return cellView00;
    }
}
