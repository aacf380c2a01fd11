/*
 * Shows a text label in a memo list cell.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using I2.Loc;

public class SpLineCellView : BaseMemeCellView
{
	public Text labelText = null;

	public void SetData(string label)
	{
		labelText.text = label;
	}
}
