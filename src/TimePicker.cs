/*
 * Hour and minute picker whose arrow buttons step the values with wrap-around, update the
 * two-digit labels and send OWCheckChange to the parent. All four arrow handlers do nothing while
 * locked, which starts true. SetLock also tints the object's Image grey or white.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimePicker : MonoBehaviour {

    public Text hourText;
    public Text minText;

    private int hour;
    private int min;

    public bool locked = true;
    // Use this for initialization
    void Start() {
        // Before any SetTime call both fields are 0, so the labels show 00.
        hourText.text = hour.ToString("00");
        minText.text = min.ToString("00");
    }
    // Update is called once per frame
    void Update() {

    }

    public int GetHour() {
        return hour;
    }

    public int GetMin() {
        return min;
    }

    /// <summary>
    /// Stores the values as given with no range check and sends no OWCheckChange. Example:
    /// SetTime(7, 5) shows 07 and 05.
    /// </summary>
    public void SetTime(int hour, int min) {
        this.hour = hour;
        this.min = min;
        hourText.text = hour.ToString("00");
        minText.text = min.ToString("00");
    }

    /// <summary>
    /// For Hour
    /// </summary>
    public void OnClickUpHour()
    {
        if (!locked)
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            // The up arrow decreases the hour, and 0 wraps to 23.
            hour--;
            if (hour < 0)
            {
                hour = 23;
            }
            hourText.text = hour.ToString("00");
            transform.parent.SendMessage("OWCheckChange");
            Debug.Log("Up Arrow");
        }
    }

    public void OnClickDownHour()
    {
        if (!locked)
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            // The down arrow increases the hour, and 23 wraps to 0.
            hour++;
            if (hour >= 24)
            {
                hour = 0;
            }
            hourText.text = hour.ToString("00");
            transform.parent.SendMessage("OWCheckChange");
        }
    }

    /// <summary>
    /// For Minute
    /// </summary>
    public void OnClickUpMin()
    {
        if (!locked)
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            // Minutes wrap the same way: 0 goes down to 59, and 59 goes up to 0.
            min--;
            if (min < 0)
            {
                min = 59;
            }
            minText.text = min.ToString("00");
            transform.parent.gameObject.SendMessage("OWCheckChange");
        }
    }

    public void OnClickDownMin()
    {
        if (!locked)
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();
            min++;
            if (min >= 60)
            {
                min = 0;
            }
            minText.text = min.ToString("00");
            transform.parent.gameObject.SendMessage("OWCheckChange");
        }
    }

    public void SetLock(bool flag)
    {
        locked = flag;
        // Requires an Image component on the same object.
        Image image = this.gameObject.GetComponent<Image>();
        if (locked)
        {
            image.color = Color.gray;
        }
        else
        {
            image.color = Color.white;
        }
    }
}
