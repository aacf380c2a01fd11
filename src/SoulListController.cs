/*
 * Schedules when soul objects appear and tracks how many are on screen across sessions. Each
 * TapSoul queues itself in waitingList. Update shows the head of the queue once the creation
 * interval has passed, or at once while a backlog of lostSoulCount remains. Start rebuilds that
 * backlog from the saved last-creation time and the saved on-screen count, both kept in
 * PlayerPrefs. Night mode, UI overlays, lost network and maintenance all pause spawning. Several
 * methods index soulList up to 9, so it needs at least ten souls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoulListController : MonoBehaviour {
	static SoulListController s_Instance;

	/// <summary>
	/// Base seconds between souls, before the upgrade bonus in GetCreateSpeed.
	/// </summary>
	public double createSpeed = 6; 

	public TapBGController tapBGController;
	public List<TapSoul> waitingList = new List<TapSoul>();
	bool nightMode = false;

	public bool uiOnTop = false;

	public List<GameObject> soulList;
	public GameObject soulPositionList;
	public OWMainGame.GameUiController gameUiController;

	private DateTime lastCreateSoulTime;
	/// <summary>
	/// Souls owed right away: one for each interval that elapsed while away, plus those left on
	/// screen, capped at 10.
	/// </summary>
	private int lostSoulCount;
	/// <summary>
	/// Number of souls currently shown, saved under "On Screen Soul".
	/// </summary>
	private int onScreenSoul = 0;

	/// <summary>
	/// Returns the scene's instance, creating a bare GameObject with this component if none exists.
	/// </summary>
	public static SoulListController Instance {
		get {
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(SoulListController)) as SoulListController;
				if (s_Instance == null){
					GameObject obj = new GameObject("SoulListController");
					s_Instance = obj.AddComponent(typeof(SoulListController)) as SoulListController;
				}
			}
			return s_Instance;
		}
	}

	void Start () {
		string lastCreateSoulTimeS = PlayerPrefs.GetString ("Last create Soul", "0");
		// "0" means no soul has ever been created, and the last time is left at tick 0.
		if (lastCreateSoulTimeS != "0") {
			long l = long.Parse(lastCreateSoulTimeS);
			lastCreateSoulTime = new DateTime (l);

			DateTime now = DateTime.Now;
			// A clock put back leaves the saved time ahead; the count starts again from now.
			if (lastCreateSoulTime > now) lastCreateSoulTime = now;
			TimeSpan timeSpan = now - lastCreateSoulTime;

			// Whole seconds are divided by the whole-second interval. 45 s at speed 6 gives 7. The
			// interval is at least 3, so the divisor is never zero.
			lostSoulCount = (int)timeSpan.TotalSeconds / (int)GetCreateSpeed ();

			Debug.LogWarning ("Soul Time:" + lostSoulCount.ToString () + " " + ((int)GetCreateSpeed ()).ToString () + " D: " + lastCreateSoulTime.ToString () + " " + now.ToString () + " " + timeSpan.Seconds );
		} else {
			lastCreateSoulTime = new DateTime (0);
		}

		onScreenSoul = PlayerPrefs.GetInt ("On Screen Soul", 0);
		Debug.LogWarning ("onScreenSoul -> " + onScreenSoul.ToString () + " lostSoulCount -> " + lostSoulCount.ToString ());
		// Souls that were on screen at exit come back as well. The cap of 10 matches the number of
		// soul objects used below.
		lostSoulCount += onScreenSoul;
		if (lostSoulCount > 10) {
			lostSoulCount = 10;
		}
		// Zeroed because the queued souls are counted again as each one is shown.
		onScreenSoul = 0;
		PlayerPrefs.SetInt ("On Screen Soul", onScreenSoul);
		PlayerPrefs.Save ();
		Debug.LogWarning ("================       onScreenSoul -> " + onScreenSoul.ToString () + " lostSoulCount -> " + lostSoulCount.ToString ());
		// on Screen soul
		for(int i = 0; i < lostSoulCount; i++){
			soulList[i].GetComponent<TapSoul>().AddOnWaiting(0);
		}


		double seconds = GetCreateSpeed ();
		// The rest are staggered at 1, 2, 3 … intervals.
		for (int i = lostSoulCount; i < 10; i++) {
			soulList[i].GetComponent<TapSoul>().AddOnWaiting(seconds);
			seconds += GetCreateSpeed ();
		}
	}
	
	void Update () {
		// The queue advances only by day, with no UI on top, online and outside maintenance.
		if (waitingList.Count > 0 && !nightMode && !uiOnTop) {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				return;
			}
			if (GameEventController.Instance.isMaintain) {
				return;
			}

			DateTime now = DateTime.Now;
			// Either the interval since the last creation has passed or a backlog remains.
			if (now.Ticks > lastCreateSoulTime.AddSeconds (GetCreateSpeed ()).Ticks
				|| lostSoulCount > 0) {
				// Only the queue head is shown, and the time and count are saved only when it is
				// shown.
				if (waitingList [0].StartShow ()) {
					waitingList.RemoveAt (0);

					long l = now.Ticks;
					lastCreateSoulTime = now;
					PlayerPrefs.SetString ("Last create Soul", l.ToString ());

					onScreenSoul += 1;
					PlayerPrefs.SetInt ("On Screen Soul", onScreenSoul);
					PlayerPrefs.Save ();

					if (lostSoulCount > 0) {
						lostSoulCount -= 1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Saturates at zero, and the count is saved on each call.
	/// </summary>
	public void SubOnScreenSoul(){
		if (onScreenSoul > 0) {
			onScreenSoul -= 1;
		}
		PlayerPrefs.SetInt ("On Screen Soul", onScreenSoul);
		PlayerPrefs.Save ();
		Debug.Log ("onScreenSoul->" + onScreenSoul.ToString ());
	}

	/// <summary>
	/// num must be at most 3, the length of the fixed position arrays. Each soul is also queued by
	/// AddOnWaiting before being placed and shown.
	/// </summary>
	public void RestoreStar(int num){
		float[] x = new float[]{130, -148, -151};
		float[] y = new float[]{10, -79, 204};
		for (int i = 0; i < num; i++) {
			TapSoul tapSoul = soulList [i].GetComponent<TapSoul>();
			tapSoul.AddOnWaiting (0);
			tapSoul.LockPosition (x[i], y[i]);
			tapSoul.gameObject.SetActive (true);
			tapSoul.transform.GetChild (0).gameObject.SetActive (true);
		}
	}

	public void StartFirstShowStar(){
		Debug.Log ("StartFirstShowStar()");
		float[] x = new float[]{130, -148, -151};
		float[] y = new float[]{10, -79, 204};
		for (int i = 0; i < 3; i++) {
			TapSoul tapSoul = soulList [i].GetComponent<TapSoul>();
			tapSoul.AddOnWaiting (0);
			tapSoul.LockPosition (x[i], y[i]);
			tapSoul.gameObject.SetActive (true);
			tapSoul.transform.GetChild (0).gameObject.SetActive (true);
		}

	}

	/// <summary>
	/// Queues every soul in soulList, staggered one interval apart starting at one interval.
	/// </summary>
	public void SecondShowStar(){
		double seconds = GetCreateSpeed ();
		for (int i = 0; i < soulList.Count; i++) {
			soulList[i].GetComponent<TapSoul>().AddOnWaiting(seconds);
			seconds += GetCreateSpeed ();
		}
	}

	/// <summary>
	/// Queues the souls after the backlog index with staggered delays, and does nothing when
	/// offline or in maintenance.
	/// </summary>
	public void StartShowStar(){
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
		if (GameEventController.Instance.isMaintain) {
			return;
		}

		double seconds = GetCreateSpeed ();
		for (int i = lostSoulCount; i < 10; i++) {
			soulList[i].GetComponent<TapSoul>().AddOnWaiting(seconds);
			seconds += GetCreateSpeed ();
		}
	}

	public void AddTapObjectOnWaiting(TapSoul tapObject){
		waitingList.Add (tapObject);
	}

	public void HoldMouseDown(){
		if (tapBGController != null) {
			tapBGController.SetHoldOn ();
		}
	}

	public int GetWaitingListCount(){
		return waitingList.Count;
	}

	public void SetToNight(){
		nightMode = true;
		StartLockAll ();
	}

	public void SetToDay(){
		Debug.Log ("SoulList SetToDay");
		nightMode = false;
		StartUnlockAll ();
	}

	public void StartLockAll(){
		Debug.Log ("StartLockAll()  ......");
		foreach (GameObject gameObject in soulList) {
			gameObject.GetComponent<TapSoul> ().StartLock ();
		}
	}

	public void StartUnlockAll(){
		if (soulList != null) {
			foreach (GameObject gameObject in soulList) {
				gameObject.GetComponent<TapSoul> ().StartUnlock ();
			}
		}
	}

	/// <summary>
	/// With isAll false, only active souls below local y -110 lose their particle child. Either way
	/// uiOnTop pauses spawning.
	/// </summary>
	public void HideForUi(bool isAll = true){
		foreach (GameObject gameObject in soulList) {
			if (!isAll) {
				if (!gameObject.activeSelf) {
					continue;
				}
				if (!(gameObject.transform.localPosition.y < -110)) {
					continue;
				}
			}
			gameObject.transform.GetChild (0).gameObject.SetActive (false);
		}
		uiOnTop = true;
	}

	/// <summary>
	/// Re-enables each soul's first child and resumes spawning.
	/// </summary>
	public void ShowForUi(){
		foreach (GameObject gameObject in soulList) {
			if (gameObject != null) {
				Transform tempTransform = gameObject.transform.GetChild (0);
				if (tempTransform != null) {
					tempTransform.gameObject.SetActive (true);
				}
			}
		}
		uiOnTop = false;
	}


	/// <summary>
	/// Picks a random slot from 0 to 23, since the int Range excludes 24. If that slot is taken
	/// (inactive), it takes the first active slot from 0 to 24. The slot is deactivated to mark it
	/// used. If none is active, child 24 is returned.
	/// </summary>
	public GameObject GetFreeObj(){
		int index = UnityEngine.Random.Range (0, 24);
		GameObject go = soulPositionList.transform.GetChild (index).gameObject;
		if (!go.activeSelf) {
			for(int i = 0; i < 25; i++){
				go = soulPositionList.transform.GetChild (i).gameObject;
				if (go.activeSelf) {
					break;
				}
			}
		}
		go.SetActive (false);
		return go;
	}

	public double GetCreateSpeed(){
		//<function id = "17" text = "Increase Soul Shadow Star appearance speed" effect = "15"/>
		double bonus = CurrencyInfoController.Instance.upSoulPoint / 3.3;
		// Each upSoulPoint cuts 1/3.3 s. For example, 6.6 points gives 6 − 2 = 4. The result never
		// drops below 3.
		double speed = createSpeed - bonus;
		if (speed < 3) {
			speed = 3;
		}

		return speed;
	}

	public int getOnScreenSoul(){
		return onScreenSoul;
	}

	public void SaveSoulList(){
	}

	/// <summary>
	/// Shows every soul at once, empties the queue and records 10 as on screen.
	/// </summary>
	public void ShowAllSoul(){
		waitingList.Clear ();
		for (int i = 0; i < soulList.Count; i++) {
			soulList[i].GetComponent<TapSoul>().StartShow();
		}
		onScreenSoul = 10;
		DateTime now = DateTime.Now;
		lastCreateSoulTime = now;
		PlayerPrefs.SetString ("Last create Soul", now.Ticks.ToString ());
		PlayerPrefs.SetInt ("On Screen Soul", onScreenSoul);
		PlayerPrefs.Save ();
	}
}
