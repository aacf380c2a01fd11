/*
 * Fills picker items with strings: on the first call an item gets a centered, black, best-fit
 * Text, and later calls only replace its text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Picker
{
	[AddComponentMenu ("UI/Picker/StringPicker", 1030)]
	public class StringPicker : Picker<PickerItem, string, StringList>
	{
		[SerializeField]
		private Font m_Font;

		protected override void SetParameter (PickerItem item, string param)
		{
			Text itemText = item.GetComponent<Text> ();
			if (itemText == null) {
				itemText = item.gameObject.AddComponent<Text> ();
				itemText.resizeTextForBestFit = true;
				itemText.color = Color.black;
				itemText.alignment = TextAnchor.MiddleCenter;
				// The font is applied only when the Text is created here.
				if (m_Font != null) {
					itemText.font = m_Font;
				}
			}
			itemText.text = param;
		}
	}
}
