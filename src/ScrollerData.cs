/*
 * One reward table row, read by RewardCellView.SetData; icon codes are 0, 1, 2 or 4.
 */
using UnityEngine;

[System.Serializable]
public class ScrollerData
{
	public string m_name;
    public int soul;
    public int guardan;
    public int itemType;
    public int itemType2;
}
