// Stand-in for the Picker plug-in: a scroll list whose selected item is the one it was scrolled to, and the item, layout and zoom parts the game's picker scripts build on.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Picker
{
	/// <summary>
	/// The items are the children of content (by default the parent of the first PickerItem below
	/// the picker). Scrolling to an item moves content so that item sits at the top, selects it
	/// and raises onSelectItem.
	/// </summary>
	public class PickerScrollRect : ScrollRect
	{
		int selected;

		public UnityEvent onSelectItem { get; set; } = new UnityEvent();

		protected Transform Items()
		{
			if (content == null)
			{
				PickerItem first = GetComponentInChildren<PickerItem>(true);
				if (first != null) content = first.transform.parent as RectTransform;
			}
			return content;
		}

		/// <summary>The selected item; the first one until the picker has been scrolled.</summary>
		public GameObject GetSelectedItem()
		{
			Transform items = Items();
			if (items == null || items.childCount == 0) return null;
			return items.GetChild(Mathf.Clamp(selected, 0, items.childCount - 1)).gameObject;
		}

		public void ScrollTo(PickerItem item)
		{
			if (item != null && item.transform.parent == Items()) ScrollTo(item.transform.GetSiblingIndex());
		}

		/// <summary>Scrolls to the item at that position (clamped to the list) and selects it.</summary>
		public void ScrollTo(int index)
		{
			Transform items = Items();
			if (items == null || items.childCount == 0) return;
			selected = Mathf.Clamp(index, 0, items.childCount - 1);
			float offset = 0f;
			for (int i = 0; i < selected; i++) offset += ((RectTransform)items.GetChild(i)).rect.height;
			content.anchoredPosition = new Vector2(content.anchoredPosition.x, offset);
			onSelectItem.Invoke();
		}
	}

	/// <summary>A picker that makes one item per list entry under its content and hands each its entry.</summary>
	public abstract class Picker<TItem, TParam, TList> : PickerScrollRect where TItem : PickerItem where TList : List<TParam>
	{
		public TList list;

		protected abstract void SetParameter(TItem item, TParam param);

		protected override void Start()
		{
			base.Start();
			Transform items = Items();
			if (items == null || list == null) return;
			for (int i = 0; i < list.Count; i++)
			{
				TItem item = i < items.childCount ? items.GetChild(i).GetComponent<TItem>() : null;
				if (item == null)
				{
					var go = new GameObject("Item." + i);
					go.transform.SetParent(items, false);
					go.transform.SetSiblingIndex(i);
					item = go.AddComponent<TItem>();
				}
				SetParameter(item, list[i]);
			}
		}
	}

	[Serializable]
	public class StringList : List<string> { }

	public class PickerItem : UIBehaviour { }

	public class PickerLayoutGroup : UIBehaviour { }

	/// <summary>Links an item graphic to its mirror under the zoom area.</summary>
	public class ZoomItemEffect : UIBehaviour
	{
		public Graphic source { get; private set; }
		public SyncGraphic mirror { get; private set; }

		public void Setup(Graphic graphic, SyncGraphic syncGraphic)
		{
			source = graphic;
			mirror = syncGraphic;
		}
	}

	/// <summary>A graphic that keeps the colour of the graphic it mirrors.</summary>
	public class SyncGraphic : MaskableGraphic
	{
		Graphic source;

		public void Setup(Graphic graphic)
		{
			source = graphic;
			LateUpdate();
		}

		void LateUpdate()
		{
			if (source != null) color = source.color;
		}
	}

	public static class Util
	{
		public static void DestroyObject(UnityEngine.Object obj)
		{
			if (obj != null) UnityEngine.Object.Destroy(obj);
		}
	}
}
