/*
 * Empty scroller cell base that MemoCellView extends; it adds nothing of its own.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class BaseMemeCellView : EnhancedScrollerCellView
{
}
