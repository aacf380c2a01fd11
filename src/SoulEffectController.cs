/*
 * Animates collected souls into a bottle and keeps the bottle's count in PlayerPrefs. Each arrival
 * adds one soul and tweens the fill image up by 0.1, so ten souls fill it. Reaching ten empties
 * the bottle over three seconds, flags the UI controller on the same object and refills any
 * surplus. iTween callbacks chain these steps: fly, fill, empty, refill.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulEffectController : MonoBehaviour {
	static SoulEffectController s_Instance;
	public GameObject target;
	public Image bottleImage;
	public Image bottleFillImage;
	public Image starImage;
	public GameObject uiController;

	/// <summary>
	/// Count of souls in the bottle, persisted as "Soul_In_Bottle". The fill is 0.1 per soul.
	/// </summary>
	int soulInBottle = 0;
	public bool lockTap = false;

	/// <summary>
	/// Returns the scene's instance, creating a bare GameObject with this component if none exists.
	/// </summary>
	public static SoulEffectController Instance {
		get {
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(SoulEffectController)) as SoulEffectController;
				if (s_Instance == null){
					GameObject obj = new GameObject("SoulEffectController");
					s_Instance = obj.AddComponent(typeof(SoulEffectController)) as SoulEffectController;
				}
			}
			return s_Instance;
		}
	}

	void Start () {
		soulInBottle = PlayerPrefs.GetInt ("Soul_In_Bottle", 0);
		bottleFillImage.fillAmount = 0.1f * soulInBottle * 1f;
	}

	void Update () {
		
	}

	public void StartFly(Transform tapObject){
		starImage.gameObject.SetActive (true);
		starImage.transform.localPosition = new Vector3(tapObject.localPosition.x, tapObject.localPosition.y, 0);

		float dist = Vector3.Distance (target.transform.localPosition, tapObject.localPosition);
		// Travel time gives a speed of 300 local units per second. A distance of 600 takes 2 s.
		float makeTime = dist / 300f;

		// onCompleteTarget
		iTween.MoveTo(
			starImage.gameObject,
			iTween.Hash(
				"isLocal", true,
				"position", target.transform.localPosition,
				"time", makeTime,
				"onCompleteTarget",gameObject,
				"onComplete","DoneStartFly"));
		Debug.Log ("soulInBottle = " + soulInBottle.ToString ());
		// Locks tapping once nine or more souls are already in the bottle, before this flight
		// lands.
		if (soulInBottle >= 9) {
			lockTap = true;
		}
	}

	public void CheckSetLockTap(){
		if (soulInBottle >= 9) {
			lockTap = true;
		}
	}

	void DoneStartFly(){
		starImage.gameObject.SetActive (false);
		StartFillBottle ();
	}


	public void StartFillBottle(){
		// Stops any running fill tween first, so rapid arrivals restart from the current fill
		// instead of fighting each other.
		soulInBottle += 1;
		iTween.Stop (bottleFillImage.gameObject);

		float amount = 0.1f * soulInBottle * 1f;
		iTween.ValueTo (bottleFillImage.gameObject, iTween.Hash(
			"from", bottleFillImage.fillAmount,"to", amount, "time", 1f,
			"onupdatetarget",gameObject,"onupdate","UpdateAmount",
			"onCompleteTarget",gameObject,"onComplete","DoneUpdateAmount",
			"easetype", iTween.EaseType.easeOutQuad
		));
		PlayerPrefs.SetInt ("Soul_In_Bottle", soulInBottle);
		PlayerPrefs.Save ();
	}

	void UpdateAmount(float amount){
		bottleFillImage.fillAmount = amount;
	}

	void DoneUpdateAmount(){
		if (bottleFillImage.fillAmount >= 1.0f) {
			// Full Bottle
			Debug.Log(".............Full Bottle");
		} 

		// Emptying is driven by the count rather than the fill amount. The fill check above only
		// logs.
		if (soulInBottle >= 10) {
			ReadyEmptyBottle ();
		}
	}

	public void ReadyEmptyBottle(){
		// Keeps the surplus. For example, 11 becomes 1: the bottle drains to 0, then
		// DoneEmptyBottle refills it to 0.1.
		soulInBottle -= 10;
		EmptyBottle ();
		OWMainGame.GameUiController gameUiController = GetComponent<OWMainGame.GameUiController> ();
		gameUiController.SetSoulFullBottleflag(true);
	}

	/// <summary>
	/// The drain always runs to 0 over 3 s, whatever is left in soulInBottle. The remainder is
	/// saved right away.
	/// </summary>
	void EmptyBottle(){
		float amount = 0.1f * soulInBottle;
		iTween.ValueTo (bottleFillImage.gameObject, iTween.Hash(
			"from", bottleFillImage.fillAmount,"to", 0, "time", 3f,
			"onupdatetarget",gameObject,"onupdate","UpdateAmount",
			"onCompleteTarget",gameObject,"onComplete","DoneEmptyBottle"
		));

		PlayerPrefs.SetInt ("Soul_In_Bottle", soulInBottle);
		PlayerPrefs.Save ();
	}

	void DoneEmptyBottle(){
		// Takes one off before StartFillBottle adds one back, so the count ends where it was while
		// the fill animates up to it.
		if (soulInBottle > 0) {
			soulInBottle -= 1;
			StartFillBottle ();
		}
	}

}
