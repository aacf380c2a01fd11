/*
 * Scroller cell showing one memory's description; tapping it opens the replay dialog for that
 * memory through the album UI controller.
 */
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;

using UnityEngine.SceneManagement;

public class MemoryCellView : EnhancedScrollerCellView {

    public Text text;

    MemoryInfo memoryInfo;

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    public void SetData(MemoryInfo memoryInfo)
    {
        this.memoryInfo = memoryInfo;

        this.text.text = memoryInfo.description;
    }

    public void OnClickButton()
    {
        DaltaLor.UiController.Instance.ShowDialog(this.memoryInfo);
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }
}
