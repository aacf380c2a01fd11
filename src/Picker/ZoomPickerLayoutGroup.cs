/*
 * Adds a zoomItemParent transform to the picker layout group; ZoomPickerItem places the synced
 * copies of its graphics under it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Picker
{
[AddComponentMenu("UI/Picker/ZoomPickerLayoutGroup", 1010)]
[DisallowMultipleComponent]
public class ZoomPickerLayoutGroup : PickerLayoutGroup
{
	public Transform zoomItemParent;
}

}
