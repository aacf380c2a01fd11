/*
 * Switches the scene between night and day by passing each change on to the soul list, function
 * menu, main character, currency info, background sprites and music. It keeps the night flag in
 * the PlayerPrefs key NightMode, so Start can read it back on the next launch. Waking up is split
 * in two. WakeUpStep1 saves the day flag, restores the character, background and music, and moves
 * the wake-up button out. WakeUpStep2 then clears nightMode and switches the soul list and menu,
 * so nightMode stays true between the two calls. OnClickSetToDay and SetNightTalk do not switch
 * modes themselves; they start a dialogue.
 */
using UnityEngine;
using UnityEngine.UI;
using OWMainGame;

public class NightModeController : MonoBehaviour
{
	private static NightModeController s_Instance = null;

	public bool nightMode = false;

	//UI
	public FunctionMenuController functionMenuController;
	public SoulListController soulListController;

	public DialogueManager dialogueManager;

	public SpriteRenderer bgSprite;
	public SpriteRenderer nightBgSprite;
	public Image mainInfoNightCover;
	public GameUiController gameUiController;
	/// <summary>
	/// Returns the NightModeController in the scene, searching for it on first use. If none exists,
	/// it creates a bare GameObject with one, and that object has none of the inspector references
	/// set.
	/// </summary>
	public static NightModeController Instance
	{
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType (typeof(NightModeController)) as NightModeController;
				if (s_Instance == null) {
					GameObject go = new GameObject ("NightModeController");
					s_Instance = go.AddComponent<NightModeController> ();
				}
			}
			return s_Instance;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Only the stored value 1 means night. Any other value, including the default 0 when the
		// key is missing, reads as day.
		int isNightMode = PlayerPrefs.GetInt ("NightMode", 0);
		nightMode = isNightMode == 1 ? true : false;
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Unlike SetToNightMode, this writes nothing to PlayerPrefs and leaves the music alone. The
	/// menu uses its fast switch, while the character uses its start-of-night switch.
	/// </summary>
	public void StartGameInNightMode()
	{
		soulListController.SetToNight ();
		functionMenuController.FastSetToNight ();
		gameUiController.mainCharacter.SetToStartNight ();
		SetNightTexture();
		nightMode = true;
		CurrencyInfoController.Instance.nightMode = true;
	}

	/// <summary>
	/// Changes only the soul list, menu, character and currency info. nightMode, the background,
	/// the music and PlayerPrefs keep their current values.
	/// </summary>
	public void FastSetToNightMode()
	{
		soulListController.SetToNight ();
		functionMenuController.SetToNight ();
		gameUiController.mainCharacter.FastSetToNight ();
		CurrencyInfoController.Instance.nightMode = true;
	}

	/// <summary>
	/// Full switch to night. The flag is written to PlayerPrefs and saved, so a restart resumes at
	/// night.
	/// </summary>
	public void SetToNightMode()
	{
		Debug.Log ("Set Night Mode");
		nightMode = true;
		soulListController.SetToNight ();
		functionMenuController.SetToNight ();
		gameUiController.mainCharacter.SetToNight ();
		CurrencyInfoController.Instance.nightMode = true;
		PlayerPrefs.SetInt ("NightMode", 1);
		SetNightTexture();
		BGMController.Instance.SetToNight ();
		PlayerPrefs.Save ();
	}

	public void OnClickSetToDay()
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		// Only asks while night is on; in day mode the click just plays the button sound.
		if(nightMode)
		{
			dialogueManager.NextDialogue("OW_P1_Sleep_001");
			dialogueManager.isAsk = true;
			// The dialogue starts at node offset 17 when gameUiController.isFlower is set,
			// otherwise at 0.
			int nodeOffset = gameUiController.isFlower ? 17 : 0;
			dialogueManager.Interact(dialogueManager.GetComponent<VIDE_Assign>(), nodeOffset, -1);
		}
	}

	public void WakeUpStep1()
	{
		PlayerPrefs.SetInt ("NightMode", 0);
		gameUiController.mainCharacter.SetToDay (true);
		CurrencyInfoController.Instance.nightMode = false;
		SetDayTexture ();
		BGMController.Instance.SetToDay ();
		functionMenuController.MoveOutWakeUpButton ();
		PlayerPrefs.Save ();
	}

	public void WakeUpStep2()
	{
		nightMode = false;
		soulListController.SetToDay ();
		functionMenuController.SetToDay ();
	}

	/// <summary>
	/// Does the wake-up work of WakeUpStep1 and also clears nightMode at once. It leaves the
	/// character, soul list and menu mode as they are.
	/// </summary>
	public void WakeUpForController()
	{
		PlayerPrefs.SetInt ("NightMode", 0);
		nightMode = false;
		CurrencyInfoController.Instance.nightMode = false;
		SetDayTexture ();
		BGMController.Instance.SetToDay ();
		functionMenuController.MoveOutWakeUpButton ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Switches the character, currency info, background and music to day and saves the flag. It
	/// calls the menu's SetTo5MinWakeUp instead of moving the wake-up button out, and it does not
	/// change the soul list.
	/// </summary>
	public void FastSetToDayMode()
	{
		PlayerPrefs.SetInt ("NightMode", 0);
		nightMode = false;
		gameUiController.mainCharacter.SetToDay (true);
		CurrencyInfoController.Instance.nightMode = false;
		SetDayTexture ();
		BGMController.Instance.SetToDay ();
		functionMenuController.SetTo5MinWakeUp ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Makes the night background sprite active in place of the day one and shows the night cover
	/// on the main info panel. SetDayTexture reverses all three.
	/// </summary>
	public void SetNightTexture()
	{
		bgSprite.gameObject.SetActive(false);
		nightBgSprite.gameObject.SetActive(true);
		mainInfoNightCover.gameObject.SetActive (true);
	}

	public void SetDayTexture()
	{
		bgSprite.gameObject.SetActive(true);
		nightBgSprite.gameObject.SetActive(false);
		mainInfoNightCover.gameObject.SetActive (false);
	}

	public void SetToStartHide()
	{
		functionMenuController.SetToStartHide ();
	}

	public void SetToStartShow()
	{
		functionMenuController.SetToStartShow ();
	}

	public void SetNightTalk()
	{
		ZenriNex.ButtonSoundController.Instance.PlayOn();
		// Uses the dialogue manager of the GameUiController on this same GameObject, not the
		// dialogueManager field. The node offset is 4 when isFlower is set.
		DialogueManager dialogueManager = GetComponent<GameUiController> ().dialogueManager;
		dialogueManager.NextDialogue ("OW_P1_DAY_MODE_01");
		dialogueManager.isAsk = true;
		int nodeOffset = gameUiController.isFlower ? 4 : 0;
		dialogueManager.Interact(dialogueManager.GetComponent<VIDE_Assign> (), nodeOffset, -1);
	}

	public void SetNightModeDelay(float time)
	{
		// Invoke calls SetToNightMode by name after the given number of seconds, so the method
		// name must stay in step with this string.
		Invoke ("SetToNightMode", time);
	}
}
