// Stand-in for the drag-and-drop plug-in's item: dragging makes an icon copy and tells every cell through static events; the drop itself is the cell's OnDrop.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragAndDropItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public delegate void DragEvent(DragAndDropItem item);

	public static event DragEvent OnItemDragStartEvent;
	public static event DragEvent OnItemDragEndEvent;

	/// <summary>The icon that follows the pointer while an item is dragged, else null.</summary>
	public static GameObject icon;
	public static DragAndDropItem draggedItem;

	/// <summary>Whether this item's image takes pointer hits; off while it is dragged, so the cell under it gets the drop.</summary>
	public void MakeRaycast(bool condition)
	{
		Image image = GetComponent<Image>();
		if (image != null) image.raycastTarget = condition;
	}

	/// <summary>A disabled item does not start a drag.</summary>
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!isActiveAndEnabled) return;
		draggedItem = this;
		icon = new GameObject("Icon");
		icon.transform.SetParent(transform.root, false);
		Image source = GetComponent<Image>();
		Image copy = icon.AddComponent<Image>();
		copy.sprite = source != null ? source.sprite : null;
		copy.raycastTarget = false;
		icon.transform.position = eventData != null ? (Vector3)eventData.position : transform.position;
		MakeRaycast(false);
		OnItemDragStartEvent?.Invoke(this);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (icon != null && eventData != null) icon.transform.position = eventData.position;
	}

	/// <summary>Ends the drag after any cell's OnDrop has run: the icon goes and the cells are told.</summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		if (draggedItem != this) return;
		if (icon != null) Destroy(icon);
		icon = null;
		draggedItem = null;
		MakeRaycast(true);
		OnItemDragEndEvent?.Invoke(this);
	}
}
