/*
 * A floating, tappable soul driven by a small state machine. Each one bobs around the y where it
 * was placed. StartShow puts it in a free slot and makes it tappable. Tapping it re-queues it with
 * its parent SoulListController, launches the star flight, frees its slot and awards good-feel
 * points. StartLock and StartUnlock save and restore its state for night mode. The object's parent
 * must carry a SoulListController.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TapSoul : MonoBehaviour {
	public enum STATE {
		DEFAULT,
		READY,
		READY_LOCK,
		LOCK,
		TAP,
		HIDE,
	};

	public SoulEffectController soulEffectController;
	public Image starImage;

	/// <summary>
	/// With floatSpan 10, the sin term is divided by 10, giving a bob of ±1 unit around startY.
	/// </summary>
	float floatSpan = 10f;
	float speed = 2f;
	float startY;
	public int index = 0;
	GameObject positionObj;
	bool lockPosition = false;

	public DateTime time;
	public STATE state = STATE.DEFAULT;
	STATE lastState = STATE.DEFAULT;

	void Start () {
		startY = transform.position.y;
		// A random rate per soul keeps the souls from bobbing in step.
		speed = UnityEngine.Random.Range (2f, 2.5f);
	}

	void Update () {
		Vector3 pos = transform.position;
		// Positions are set in world space, and startY is reset in StartShow so the bob centres on
		// the new slot.
		pos.y = startY + (Mathf.Sin (Time.time * speed) * floatSpan)/10;
		transform.position = pos;

		// READY nudges alpha up once and then becomes TAP in the same frame.
		if (state == STATE.READY) {
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();
			Color color = spriteRenderer.color;
			color.a += Time.time * 0.002f;
			if (color.a > 1.0f) {
				color.a = 1.0f;
			}
			state = STATE.TAP;
			spriteRenderer.color = color;
		} else if (state == STATE.READY_LOCK) {
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();
			Color color = spriteRenderer.color;
			color.a -= Time.time * 0.002f;
			if (color.a < 0) {
				color.a = 0f;
				state = STATE.LOCK;
			}
			spriteRenderer.color = color;
		}

	}

	/// <summary>
	/// Hovering triggers the same collection as a click, so dragging across a soul collects it.
	/// </summary>
	void OnMouseOver(){
		OnMouseDown ();
	}

	void OnMouseDown(){
		GameObject particleSystem = transform.GetChild (0).gameObject;


		// Collects only when tappable, when the collect game is unlocked and when the function
		// menu is closed.
		if (state == STATE.TAP && MainStateController.Instance.unlockCollectGame && !FunctionMenuController.Instance.IsActive ()) {
			Debug.Log ("Tap Soul");
			SoulListController soulListController = transform.parent.GetComponent<SoulListController> ();
			// Re-queues itself behind every waiting soul. With 3 waiting and speed 6, the delay is
			// 24 s.
			AddOnWaiting ((soulListController.GetWaitingListCount () + 1) * soulListController.GetCreateSpeed ());

			starImage.GetComponent<StarController> ().StartFly (transform);

			soulListController.HoldMouseDown ();

			// Converts the mouse position to coordinates centred on the screen. At 1080 wide, x
			// 900 becomes 360.
			float x = Input.mousePosition.x - Screen.width * 0.5f;
			float y = Input.mousePosition.y - Screen.height * 0.5f;
			GameObject lightStar = Instantiate (Resources.Load ("Prefabs/eff_clicksoul_p", typeof(GameObject))) as GameObject;
			lightStar.transform.localScale = Vector3.one;
			lightStar.transform.localPosition = new Vector3 (x, y, 0);

			OWMainGame.SoundManager.Instance.PlayCatchSoul ();

			// Frees the slot taken in StartShow so GetFreeObj can reuse it.
			if (positionObj != null) {
				positionObj.SetActive (true);
				positionObj = null;
			}

			//+ Good Feel
			CharacterWearCloth characterWearCloth = CharacterWearCloth.Instance;
			int goodFeel = CurrencyInfoController.Instance.GetTapSoulGoodFeel ();
			// Integer math. A base of 10 with a 25 clothing bonus gives 1250 / 100 = 12.
			goodFeel = goodFeel * (100 + characterWearCloth.goodFeelingPoint) / 100;
			soulListController.gameUiController.pointUiController.AddGoodFeelingPoint (goodFeel);
			soulListController.gameUiController.SyncGoodFeel ();
			soulListController.gameUiController.soulListController.SubOnScreenSoul ();
		}
	}

	/// <summary>
	/// Deactivates the soul, enqueues it with the parent list and sets time to now plus seconds.
	/// </summary>
	public void AddOnWaiting(double seconds){
		gameObject.SetActive (false);
		SoulListController soulListController = transform.parent.GetComponent<SoulListController> ();
		soulListController.AddTapObjectOnWaiting (this);
		time = DateTime.Now.AddSeconds (seconds);
		state = STATE.DEFAULT;
	}

	public void LockPosition(float x, float y){
		lockPosition = true;
		transform.localPosition = new Vector3 (x, y, -1);
	}

	/// <summary>
	/// Always returns true. The list's Update removes the soul from the queue whenever this
	/// succeeds.
	/// </summary>
	public bool StartShow(){
		GameObject go = transform.parent.GetComponent<SoulListController> ().GetFreeObj ();
		Vector3 pos = go.transform.position;
		transform.position = pos;
		// The local position is copied after the world one, so the slot's local coordinates win
		// under this parent.
		pos = go.transform.localPosition;
		transform.localPosition = pos;

		startY = transform.position.y;
		positionObj = go;

		gameObject.SetActive (true);

		transform.GetChild (0).gameObject.SetActive (true);
		ParticleSystem ps = transform.GetChild(0).GetComponent<ParticleSystem>();
		ps.Stop ();
		ps.Play ();

		state = STATE.TAP;
		return true;
	}

	/// <summary>
	/// The prior state is saved only if the soul is not already locked, so a second lock cannot
	/// overwrite it with LOCK.
	/// </summary>
	public void StartLock(){
		if (state != STATE.LOCK) {
			lastState = state;
			state = STATE.LOCK;
		}

		if (positionObj != null) {
			positionObj.SetActive (true);
		}

		ParticleSystem ps = transform.GetChild (0).GetComponent<ParticleSystem> ();
		ps.Stop ();
		ps.gameObject.SetActive (false);
	}

	/// <summary>
	/// A soul that was visible (READY or TAP) is shown again through StartShow in a newly picked
	/// slot, because locking freed its old slot.
	/// </summary>
	public void StartUnlock(){
		state = lastState;
		if (state == STATE.READY || state == STATE.TAP) {
			state = STATE.DEFAULT;
			StartShow ();
		}
	}
}
