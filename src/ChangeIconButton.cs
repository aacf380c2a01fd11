/*
 * Toggles a sprite icon between a default and a selected image, with a lock that blocks user
 * toggling; user toggles play a sound and refresh UiController, while SetOn and SetOff set the
 * state silently.
 */
using UnityEngine;
using UnityEngine.UI;
using RendaLia;

public class ChangeIconButton : MonoBehaviour
{
    public Sprite defaultImage;
    public Sprite selImage;
    public bool isOn;
    public bool locked;

    private void Start()
    {
        
    }

    void Update()
    {
        

    }

    public void SetLock(int count)
    {
        // Locks when count is zero or negative, so SetLock(0) locks and SetLock(1) unlocks.
        locked = count <= 0 ? true : false;
    }

    public void Change()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();

        if (locked)
        {
            return;
        }

        var image = GetComponent<Image>();

        isOn = !isOn;

        Debug.Log("Change OK");
        image.sprite = isOn ? selImage : defaultImage;

        UiController.Instance.UpdateText();
        UiController.Instance.UpdateLock();
    }

    public void SetOn()
    {
        var image = GetComponent<Image>();

        isOn = true;
        image.sprite = selImage;
    }

    public void SetOff()
    {
        var image = GetComponent<Image>();

        isOn = false;
        image.sprite = defaultImage;
    }

}
