/*
 * Supplies an EnhancedScroller with a fixed table of seven reward rows built in Start. Each row is
 * drawn by a RewardCellView taken from the scroller's recycling pool and refilled on every
 * request.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RewardScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{

    public EnhancedScroller m_scroller;
    public RewardCellView m_cellPrefab;
    private ScrollerData[] m_list;




    // Use this for initialization
    void Start()
    {
        // In the table, the second icon code is 4 (none) for every row except the last. The last
        // row shows two icons, codes 1 and 2.
        m_list = new ScrollerData[7]{
             new ScrollerData
            {
                m_name = "大吉",
                soul = 2000,
                guardan = 5,
                itemType = 0,
                itemType2 = 4
            },
            new ScrollerData
            {
                m_name = "中吉",
                soul = 1200,
                guardan = 2,
                itemType = 1,
                itemType2 = 4
            },
            new ScrollerData
            {
                m_name = "小吉",
                soul = 800,
                guardan = 1,
                itemType = 0,
                itemType2 = 4
            },
            new ScrollerData
            {
                m_name = "吉",
                soul = 500,
                guardan = 0,
                itemType = 1,
                itemType2 = 4
            },
            new ScrollerData
            {
                m_name = "末吉",
                soul = 300,
                guardan = 0,
                itemType = 2,
                itemType2 = 4
            },
            new ScrollerData
            {
                m_name = "凶",
                soul = 100,
                guardan = 0,
                itemType = 0,
                itemType2 = 4
            },
            new ScrollerData
            {
                m_name = "大凶",
                soul = 0,
                guardan = 0,
                itemType = 1,
                itemType2 = 2
            }
        };
        // The delegate must be set before ReloadData, because ReloadData is what asks this object
        // for the cell count, sizes and views.
        m_scroller.Delegate = this;
        m_scroller.ReloadData();
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return m_list.Length;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row has the same fixed height, whatever its content.
        return 477.54f;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The view may be a recycled one still showing an older row, so SetData must run on each
        // request. The cast assumes m_cellPrefab yields a RewardCellView.
        RewardCellView cellView = scroller.GetCellView(m_cellPrefab) as RewardCellView;

        cellView.SetData(m_list[dataIndex]);
        return cellView;
    }
}
