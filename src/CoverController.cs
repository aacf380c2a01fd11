/*
 * Sets this Image's alpha to a third of the slider's value, so a value of 1.5 gives 0.5, on a
 * white tint.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoverController : MonoBehaviour {
	public void ChangeValue(Slider slider)
	{
		Image img = GetComponent<Image>();
		img.color = new Color(1, 1, 1, slider.value / 3);
	}
}
