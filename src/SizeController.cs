/*
 * When the screen is taller than ratio times its width, Awake makes the canvas scaler match width
 * and derives cameraSize from the aspect. Example: 1080x2340 gives a proportion of about 2.17 and
 * a cameraSize of about 73.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SizeController : MonoBehaviour {

    static float ratio = 1.779166666666666f;
    public bool isLong = false;
    public float proportion;
    public float cameraSize = 60;
    private void Awake() {
        Canvas can = GetComponent<Canvas>();
        CanvasScaler scale = GetComponent<CanvasScaler>();
        proportion = (float)Screen.height / (float)Screen.width;
        if (proportion > ratio) {
            scale.matchWidthOrHeight = 0;
            isLong = true;
            cameraSize = proportion * 33.722916f;
        }
    }


}
