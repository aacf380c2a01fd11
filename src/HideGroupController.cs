/*
 * Hides and restores on-screen UI for a black backdrop, for screen capture and for a wake-up
 * sequence. HideGroup and ShowGroup toggle every entry in hideGroup, while the capture pair slides
 * fixed entries along local x with iTween and rotates rotateObj. groupHideFlag records which
 * capture state is current. While a slide runs, a transparent cover blocks input and both buttons
 * are disabled. The capture and wake-up methods index hideGroup directly up to entry 12, so the
 * array needs at least 13 entries in the order these methods expect.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenriNex;

/// <summary>
/// Hide group controller.
/// 隱藏場景物件
/// </summary>
public class HideGroupController : MonoBehaviour {
	public GameObject[] hideGroup;
	public GameObject tapBGPanel;
	/// <summary>
	/// Filled in Awake with each hideGroup entry's starting local position, at the same index.
	/// </summary>
	public Vector3[] vectors;
	public Button screenCapButton;
	public Button hideGroupButton;
	public SoulListController soulListController;
	public GameObject dialogueContainer;
	/// <summary>
	/// True while the capture layout is slid out. HideOrShowGroupForCap reads it to choose the
	/// direction of the next toggle.
	/// </summary>
	public bool groupHideFlag = false;
	public GameObject coverImage;
	public GameObject rotateObj;

	// Use this for initialization
	void Awake () {
		// Sized from hideGroup, so hideGroup must be assigned before Awake runs.
		vectors = new Vector3[hideGroup.Length];
		for(int i = 0; i < vectors.Length; i++){
			vectors[i] = hideGroup[i].transform.localPosition;
		}
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Ignored while a dialogue is open. Otherwise it turns the tap panel black and deactivates
	/// every group entry.
	/// </summary>
	public void HideGroup(){
		if (dialogueContainer.activeSelf) {
			return;
		}
		OWMainGame.GameUiController gameUiController = GetComponent<OWMainGame.GameUiController> ();
		tapBGPanel.SetActive(true);
		tapBGPanel.GetComponent<Image>().color = Color.black;
	
		for(int i = 0; i < hideGroup.Length; i++){
			hideGroup[i].SetActive(false);
		}
	}

	public void ShowGroup(){
		// The panel stays active but becomes fully transparent (alpha 0), so it still exists while
		// the scene shows through it.
		tapBGPanel.GetComponent<Image>().color = new Color(1,1,1,0);
		for(int i = 0; i < hideGroup.Length; i++){
			hideGroup[i].SetActive(true);
		}
	}

	/// <summary>
	/// Reactivates only the first two entries. The others stay as they were.
	/// </summary>
	public void ShowOnStart(){
		tapBGPanel.GetComponent<Image>().color = new Color(1,1,1,0);
		hideGroup[0].SetActive(true);
		hideGroup[1].SetActive(true);
	}

	public void HideOrShowGroupForCap(){
		// The button sound plays before the dialogue check, so it is heard even when the toggle is
		// ignored.
		ButtonSoundController.Instance.PlayOn ();

		if (dialogueContainer.activeSelf) {
			return;
		}
		if (!groupHideFlag) {
			HideGroupForCap ();
		} else {
			ShowGroupForCap ();
		}
	}

	public void HideGroupForCap(){
		if (dialogueContainer.activeSelf) {
			return;
		}

		// The flag is set before the tweens start, so a repeat toggle goes the other way even
		// mid-animation.
		groupHideFlag = true;

		// Each Move below is paired with the opposite offset in ShowGroupForCap. Hiding and then
		// showing returns every entry to its start once both tweens have finished.
		ShowCover ();

		//Top
		Move(hideGroup[2], 400);
		Move(hideGroup[3], -400);
		Move(hideGroup[4], -400);
		Move(hideGroup[5], -400);
		//left
		Move(hideGroup[6], 400);
		Move(hideGroup[7], 400);
		Move(hideGroup[8], 400);
		//Right
		Move(hideGroup[11], 400);
		Move(hideGroup[12], -400);
		//消魂焦
		iTween.RotateTo(rotateObj, iTween.Hash("isLocal",true,"z",180,"time",0.4f));
		//灵魂罐
		soulListController.HideForUi(true);

		// The tweens last 0.4 s, and the cover and button lock end at 0.5 s, just after the slide
		// completes.
		Invoke("HideCover", 0.5f);

		screenCapButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Mirrors HideGroupForCap with each offset negated, rotation back to z 0 and soul particles
	/// shown again. It has no dialogue check of its own.
	/// </summary>
	public void ShowGroupForCap(){
		groupHideFlag = false;

		ShowCover ();

		//Top
		Move(hideGroup[2], -400);
		Move(hideGroup[3], 400);
		Move(hideGroup[4], 400);
		Move(hideGroup[5], 400);
		//left
		Move(hideGroup[6], -400);
		Move(hideGroup[7], -400);
		Move(hideGroup[8], -400);
		//Right
		Move(hideGroup[11], -400);
		Move(hideGroup[12], 400);
		//消魂焦
		iTween.RotateTo(rotateObj, iTween.Hash("isLocal",true,"z",0,"time",0.4f));
		//灵魂罐
		soulListController.ShowForUi();

		Invoke("HideCover", 0.5f);

		screenCapButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// The cover is fully transparent: it blocks taps without changing what is seen.
	/// </summary>
	public void ShowCover(){
		coverImage.GetComponent<Image>().color = new Color(0,0,0,0);
		coverImage.SetActive (true);
		screenCapButton.interactable = false;
		hideGroupButton.interactable = false;
	}

	public void HideCover(){
		coverImage.SetActive (false);
		screenCapButton.interactable = true;
		hideGroupButton.interactable = true;
	}

	/// <summary>
	/// The target is the object's local x at call time plus xOffset. For example, x 120 with offset
	/// -400 tweens to -280 over 0.4 s, leaving y and z alone.
	/// </summary>
	public void Move(GameObject go, float xOffset){
		Vector3 pos = go.transform.localPosition;
		float x = pos.x + xOffset;
		iTween.MoveTo(go, iTween.Hash("isLocal",true,"x",x,"time",0.4f));
	}

	/// <summary>
	/// Starts at index 2, so the first two entries keep their state, the same two that ShowOnStart
	/// handles.
	/// </summary>
	public void HideGroupForWakeUp(){
		for(int i = 2; i < hideGroup.Length; i++){
			hideGroup[i].SetActive(false);
		}
	}

	public void ShowGroupForWakeUp(){
		for(int i = 2; i < hideGroup.Length; i++){
			hideGroup[i].SetActive(true);
		}
	}

	/// <summary>
	/// Entry 9 is hidden, and the function menu's leftDownImage is handed to its MoveTo with its
	/// current x and that x plus 300.
	/// </summary>
	public void MoveGroupForWakeUp(){
		FunctionMenuController fm = FunctionMenuController.Instance;

		Vector3 pos = fm.leftDownImage.transform.localPosition;
		hideGroup [9].SetActive (false);
		FunctionMenuController.Instance.MoveTo (
			fm.leftDownImage,
			pos,
			pos.x,
			pos.x + 300f
		);

		//Top
		pos = hideGroup[3].transform.localPosition;
		// These shifts are applied instantly rather than tweened, and each entry is deactivated
		// right after it moves.
		hideGroup [3].transform.localPosition = new Vector3 (pos.x + 300f, pos.y, pos.z);
		hideGroup [3].SetActive (false);

		pos = hideGroup[4].transform.localPosition;
		hideGroup [4].transform.localPosition = new Vector3 (pos.x + 300f, pos.y, pos.z);
		hideGroup [4].SetActive (false);

		pos = hideGroup[5].transform.localPosition;
		hideGroup [5].transform.localPosition = new Vector3 (pos.x + 300f, pos.y, pos.z);
		hideGroup [5].SetActive (false);

		//Left
		pos = hideGroup[6].transform.localPosition;
		hideGroup [6].transform.localPosition = new Vector3 (pos.x, pos.y + 100f, pos.z);
		hideGroup [6].SetActive (false);

		pos = hideGroup[7].transform.localPosition;
		hideGroup [7].transform.localPosition = new Vector3 (pos.x - 100f, pos.y, pos.z);
		hideGroup [7].SetActive (false);
	}
}
