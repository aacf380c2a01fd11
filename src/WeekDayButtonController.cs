/*
 * Toggle for one weekday button: isOn picks the selected or unselected sprite and label color from
 * the alarm scene's UI controller, and every state change repaints through ChangeColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeekDayButtonController : MonoBehaviour 
{
    public bool isOn = false;

    // Use this for initialization
    void Start () 
    {
        ChangeColor();
    }

    public void ChangeState()
    {
        isOn = !isOn;
        ChangeColor();
    }

    public void SetState(bool flag)
    {
        isOn = flag;
        ChangeColor();
    }

    public void ChangeColor()
    {
        Image image = this.gameObject.GetComponent<Image>();
        // The button's first child must carry the Text label.
        Text labelText = this.transform.GetChild(0).GetComponent<Text>();

        if (isOn)
        {
            image.sprite = OWAlarm.UiController.Instance.weekSelect;
            labelText.color = OWAlarm.UiController.Instance.selectColor;
        }
        else
        {
            image.sprite = OWAlarm.UiController.Instance.weekNoSelect;
            labelText.color = OWAlarm.UiController.Instance.noSelectColor;
        }
    }

    public void PlaySoundOn()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }
}
