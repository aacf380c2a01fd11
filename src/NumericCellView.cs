/*
 * A scroller cell that shows an integer padded to four digits, so 7 becomes 0007.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class NumericCellView : EnhancedScrollerCellView
{
	public Text text;
  
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

 public void SetData(int dataIndex)
 {
  text.text=dataIndex.ToString("0000");
 }
}
