using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// This class represents a simple cell view that can show and update
/// it's data when the scroller needs it
/// </summary>
public class IconInfoCellView : EnhancedScrollerCellView
{
    public Image iconImage;
    public InputField inputField;

    private IconInfo iconInfo;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Needs the icon's id to be present in the shared IconDataController, or image is null.
    /// </summary>
    public void SetData(IconInfo iconInfo)
    {
        this.iconInfo = iconInfo;
        Image image = JalteVia.UiController.Instance.iconDataController.FindImageById(iconInfo.id);
        iconImage.sprite = image.sprite;
        inputField.text = iconInfo.description;
    }

    public void OnEndEditInputField()
    {
        Debug.Log("OnEndInputField " + iconInfo.description + " " + inputField.text);
        // Only the in-memory label changes; IconDataController.UpdateDescription saves it.
        iconInfo.description = inputField.text;
    }
}
