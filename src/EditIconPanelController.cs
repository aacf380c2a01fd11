/*
 * Switches the icon editing list to another page and reloads the scroller, so its cells show that
 * page's icons. A click also plays the button sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EditIconPanelController : MonoBehaviour
{
    public JalteVia.IconDataController iconDataController;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void OnClickPageButton(int pageNum)
    {
        ChangeCurrentPage(pageNum);
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

    public void ChangeCurrentPage(int pageNum)
    {
        iconDataController.ChangeCurrentPage(pageNum);
        // The reload runs even when an out-of-range page number left the current page unchanged.
        gameObject.GetComponent<IconInfoScrollerController>().scroller.ReloadData();
    }

}
