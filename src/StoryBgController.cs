/*
 * Scrolls a background left each frame at the current speed until its local x reaches xLim, then
 * stops for good. ChangeFast and ChangeNormal swap the speed, and Start clears the "Play Memory"
 * preference.
 */
using UnityEngine;

public class StoryBgController : MonoBehaviour {

    public float x;
    public bool isStop = false;

    //float-set
    public float normalSpeed = 1f;
    public float fastSpeed = 50f;
    public float movementSpeed = 1f;
    public float xLim = -2048f;

    // Start is called before the first frame update
    void Start() {
        if (PlayerPrefs.HasKey("Play Memory")) {
            PlayerPrefs.DeleteKey("Play Memory");
            PlayerPrefs.Save();
        }
    }

    // Update is called once per frame
    void Update() {
        if (!isStop) {
            x = transform.localPosition.x;

            // Once x is at or below xLim (default -2048), isStop stays true, so later speed
            // changes have no effect.
            if (transform.localPosition.x > xLim) {
                transform.Translate(Vector3.left * movementSpeed * Time.deltaTime);
            } else {
                isStop = true;
            }
        } 
    }

    public void ChangeFast() {
        movementSpeed = fastSpeed;
    }

    public void ChangeNormal() {
        movementSpeed = normalSpeed;
    }
}
