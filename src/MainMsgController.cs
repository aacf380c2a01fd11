/*
 * Shows one of two messages, reset or outdoor, on a board that scales in. Closing scales the board
 * out and then deactivates this whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMsgController : MonoBehaviour
{
	public UnityEngine.UI.Image boardImage;
	public GameObject resetMsg;
	public GameObject outdoorMsg;
    public SoulListController soulListController;

    public UnityEngine.UI.Text resetMsgText;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void HideAll()
    {
		outdoorMsg.SetActive (false);
		resetMsg.SetActive (false);
	}

	public void SetOutdoorMsg()
    {
		// Hiding both first leaves only the requested message active.
		HideAll ();
		outdoorMsg.SetActive (true);
	}

	public void SetResetMsg()
    {
		HideAll ();
        resetMsg.SetActive(true);
	}

	public void ShowBoard()
    {
		boardImage.transform.localScale = Vector3.zero;
		iTween.ScaleTo (boardImage.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.25f));
	}

	private void HideBoard()
    {
		iTween.ScaleTo(boardImage.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.25f, 
            "onCompleteTarget", this.gameObject, "onComplete", "OnCompleteHideBoard"));
	}

	private void OnCompleteHideBoard()
    {
		// Deactivation waits for the 0.25 s shrink to finish.
		this.gameObject.SetActive(false);
	}

	public void OnClickCloseOutDoor()
    {
		HideBoard();
        // Closing also brings the soul list back and plays the button sound.
        soulListController.ShowForUi();
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }
};
