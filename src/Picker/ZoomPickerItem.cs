/*
 * Mirrors an item's graphics into a separate zoom layer of its picker. In play mode, once the item
 * sits under a ZoomPickerLayoutGroup that has a zoomItemParent, every Graphic under zoomItem gets
 * a ZoomItemEffect plus a new SyncGraphic object under that parent. Each pair is tracked so it can
 * be destroyed before the item changes parent and rebuilt after the move.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Picker
{
[AddComponentMenu("UI/Picker/ZoomPickerItem", 1011)]
[DisallowMultipleComponent]
public class ZoomPickerItem : PickerItem
{
	public Transform zoomItem;
	List<ZoomGraphic> zoomGraphicList = new List<ZoomGraphic> ();

	protected override void Awake()
	{
		base.Awake ();
		if (Application.isPlaying) {
			Setup ();
		}
	}

	protected override void OnBeforeTransformParentChanged()
	{
		base.OnBeforeTransformParentChanged ();

		for (int i = 0 ; i < zoomGraphicList.Count ; i++) {
			ZoomGraphic zoomGraphic = zoomGraphicList [i];
			// Destroys both the effect on the source graphic and its copy object, so Setup after
			// the move starts from an empty list.
			zoomGraphic.Destroy ();
		}
		zoomGraphicList.Clear ();
	}

	protected override void OnTransformParentChanged ()
	{
		base.OnTransformParentChanged ();

		if (Application.isPlaying) {
			Setup ();
		}
	}

	protected void Setup ()
	{
		if (transform.parent == null) {
			return;
		}

		ZoomPickerLayoutGroup layoutGroup = transform.parent.GetComponent<ZoomPickerLayoutGroup> ();
		if (layoutGroup == null) {
			return;
		}

		Transform zoomItemParent = layoutGroup.zoomItemParent;
		if (zoomItemParent == null) {
			return;
		}

		if (zoomItem != null) {
			// The true argument includes inactive children, so hidden graphics get copies too.
			Graphic[] childGraphicList = zoomItem.GetComponentsInChildren<Graphic> (true);
			for (int i = 0 ; i < childGraphicList.Length ; i++) {
				SetupZoomGraphic (childGraphicList [i], zoomItemParent);
			}
		}
	}

	private void SetupZoomGraphic (Graphic graphic, Transform zoomItemParent)
	{
		ZoomItemEffect zoomItemEffect = graphic.GetComponent<ZoomItemEffect>();
		if (zoomItemEffect == null) {
			zoomItemEffect = graphic.gameObject.AddComponent<ZoomItemEffect>();
		}

		GameObject gameObject = new GameObject (graphic.name + "(ZoomItemGraphic)");
		gameObject.transform.SetParent (zoomItemParent);

		SyncGraphic syncGraphic = gameObject.AddComponent<SyncGraphic> ();
		syncGraphic.Setup (graphic);

		zoomItemEffect.Setup (graphic, syncGraphic);

		ZoomGraphic zoomGraphic = new ZoomGraphic ();
		zoomGraphic.zoomItemEffect = zoomItemEffect;
		zoomGraphic.graphic = syncGraphic;
		zoomGraphicList.Add (zoomGraphic);
	}

	private class ZoomGraphic
	{
		public ZoomItemEffect zoomItemEffect;
		public SyncGraphic graphic;

		public bool IsEnabled()
		{
			return (zoomItemEffect != null && graphic != null);
		}

		public void Destroy()
		{
			Util.DestroyObject (zoomItemEffect);
			Util.DestroyObject (graphic.gameObject);
		}
	}
		
}
}
