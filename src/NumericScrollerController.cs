/*
 * Supplies an EnhancedScroller with count cells of fixed height. Each cell is labelled startYear
 * plus its data index, so the defaults show 2011 through 2030.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class NumericScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{

	public EnhancedScroller scroller;
 public EnhancedScrollerCellView cellViewPrefab;
 
 public int startYear=2011;
 public int count=20;
	
	void Start ()
	{
		// The delegate must be set before ReloadData, because ReloadData asks it for cell counts,
		// sizes and views.
		scroller.Delegate=this;
		
		scroller.ReloadData(0f);
		
	}

	void Update ()
	{
		
	}

 //委派
 public int GetNumberOfCells(EnhancedScroller scroller)
 {
  return count;
 }
 
 public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
 {
  return 60f;
 }

 public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
 {
  NumericCellView cellView = scroller.GetCellView(cellViewPrefab) as NumericCellView;
  cellView.SetData(startYear+dataIndex);
  return cellView;
 }


 public string  GetFirstCell()
 {
  // Adds startYear to the first data index, so an index of 3 returns "2014".
  return (scroller.StartDataIndex+startYear).ToString("0000");
 }
}
