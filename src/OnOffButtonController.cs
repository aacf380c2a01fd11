/*
 * A two-state toggle that swaps text colours and on/off images and sends OWCheckChange to a
 * listener. It also plays a sound and shows or hides an optional blocker. The blocker is active
 * exactly when the toggle is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnOffButtonController : MonoBehaviour {
    public Color onColor;
    public Color offColor;
    public Image onImage;
    public Image offImage;
    public Text onText;
    public Text offText;
    public GameObject blocker;
    public GameObject callBackObj;
    public bool isOn = true;
    // Use this for initialization
    void Start() {
        SetColor();
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// In the off state the colours swap, so offText takes onColor and onText takes offColor.
    /// </summary>
    public void SetColor() {
        if (isOn) {
            onText.color = onColor;
            offText.color = offColor;
            onImage.gameObject.SetActive(true);
            offImage.gameObject.SetActive(false);
        } else {
            onText.color = offColor;
            offText.color = onColor;
            onImage.gameObject.SetActive(false);
            offImage.gameObject.SetActive(true);
        }
    }

    public void OnClick() {
        isOn = !isOn;
        SetColor();
        // Without callBackObj the message goes to the parent, which needs an OWCheckChange
        // receiver or Unity's SendMessage logs an error.
        if (callBackObj == null){
            transform.parent.SendMessage("OWCheckChange");
        }
        else{
            callBackObj.SendMessage("OWCheckChange");
        }
        if (isOn) {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            if (blocker != null) {
                blocker.gameObject.SetActive(false);
            }
        }
        else {
            ZenriNex.ButtonSoundController.Instance.PlayOff();
            if (blocker != null) {
                blocker.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets the state without sending OWCheckChange or playing a sound, unlike OnClick.
    /// </summary>
    public void SetIsOn(bool flag){
        isOn = flag;
        SetColor();
        if(blocker != null){
            blocker.gameObject.SetActive(!flag);
        }
        Debug.Log("OnOffButtonController SetIsOn " + isOn);
    }
}
