/*
 * Scales the character object uniformly to match a slider's value.
 */
using UnityEngine;
using UnityEngine.UI;
using OWCamera;

public class ZoomController : MonoBehaviour
{

        public GameObject mainCharObj;
        private float zoomValue = 1;
        /// <summary>
        /// A slider at 1.5 gives a local scale of (1.5, 1.5, 1.5); zoomValue keeps only the latest
        /// value.
        /// </summary>
        public void ChangeValue(Slider slider)
        {
                zoomValue = slider.value;
                mainCharObj.transform.localScale = new Vector3(zoomValue, zoomValue, zoomValue);
        }
}
