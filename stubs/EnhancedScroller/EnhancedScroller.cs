// Stand-in for the EnhancedScroller plug-in: asks its delegate for every row and keeps one cell per row under the scroller (no viewport, nothing drawn).
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

	public class EnhancedScrollerCellView : MonoBehaviour
	{
		public string cellIdentifier;
		public int cellIndex;
		public int dataIndex;
		public bool active;

		public virtual void RefreshCellView() { }
	}

	/// <summary>
	/// Child 0 of the scroller is "Container"; its child 0 is "First Padder" and the cells follow in
	/// row order, so row i is Container.GetChild(i + 1).
	/// </summary>
	public class EnhancedScroller : MonoBehaviour
	{
		readonly List<EnhancedScrollerCellView> cells = new List<EnhancedScrollerCellView>();
		readonly HashSet<EnhancedScrollerCellView> made = new HashSet<EnhancedScrollerCellView>();
		Transform container;

		public IEnhancedScrollerDelegate Delegate { get; set; }
		public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;

		public int NumberOfCells => Delegate == null ? 0 : Delegate.GetNumberOfCells(this);
		/// <summary>Every row has a cell, so the first row is always in view.</summary>
		public int StartDataIndex => 0;
		public int EndDataIndex => cells.Count - 1;
		/// <summary>The length of the scroller's own area (its height).</summary>
		public float ScrollSize => ((RectTransform)transform).rect.height;

		public void ReloadData() => ReloadData(0f);

		/// <summary>
		/// Drops the old cells (raising cellViewVisibilityChanged with active false) and makes a
		/// cell for every row the delegate reports, raising it again as each becomes active.
		/// The position factor is accepted as callers pass it; with every row shown there is no
		/// scroll position to keep.
		/// </summary>
		public void ReloadData(float scrollPositionFactor)
		{
			Transform parent = Container();
			var old = new List<EnhancedScrollerCellView>(cells);
			cells.Clear();
			foreach (EnhancedScrollerCellView cell in new HashSet<EnhancedScrollerCellView>(old))
			{
				if (cell == null) continue;
				cell.active = false;
				cellViewVisibilityChanged?.Invoke(cell);
				if (!made.Remove(cell)) continue;
				cell.gameObject.SetActive(false);
				cell.transform.SetParent(null, false);
				Destroy(cell.gameObject);
			}
			if (Delegate == null) return;
			int count = Delegate.GetNumberOfCells(this);
			for (int i = 0; i < count; i++)
			{
				EnhancedScrollerCellView cell = Delegate.GetCellView(this, i, i);
				if (cell == null) continue;
				cell.dataIndex = i;
				cell.cellIndex = i;
				cell.transform.SetParent(parent, false);
				cell.transform.SetSiblingIndex(cells.Count + 1);
				cells.Add(cell);
				cell.gameObject.SetActive(true);
				cell.active = true;
				cellViewVisibilityChanged?.Invoke(cell);
			}
		}

		/// <summary>A new cell cloned from the prefab, placed under the scroller.</summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			EnhancedScrollerCellView cell = Instantiate(cellPrefab, Container());
			made.Add(cell);
			return cell;
		}

		public void RefreshActiveCellViews()
		{
			foreach (EnhancedScrollerCellView cell in cells.ToArray())
				if (cell != null && cell.active) cell.RefreshCellView();
		}

		Transform Container()
		{
			if (container != null) return container;
			container = new GameObject("Container").transform;
			container.SetParent(transform, false);
			container.SetAsFirstSibling();
			new GameObject("First Padder").transform.SetParent(container, false);
			return container;
		}
	}
}
