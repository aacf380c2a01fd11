/*
 * Flies a spark from a tapped soul to the bottle target and then adds one soul to the bottle.
 */
using UnityEngine;

public class StarController : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Spawns a particle child at this object's origin, moves this object to the tapped soul and
	/// tweens it to the target at 300 units per second.
	/// </summary>
	public void StartFly(Transform tapObject){
		GameObject soul = Instantiate(Resources.Load("Prefabs/soul_clicked_p", typeof(GameObject))) as GameObject;
		ParticleSystem ps = soul.GetComponent<ParticleSystem> ();
		soul.transform.SetParent (transform);
		soul.transform.localScale = Vector3.one;
		soul.transform.localPosition = Vector3.zero;
		// Clearing the trail keeps it from streaking in from wherever the object was last.
		soul.GetComponent<TrailRenderer> ().Clear ();
		gameObject.SetActive (true);
		transform.localPosition = new Vector3(tapObject.localPosition.x, tapObject.localPosition.y, 0);

		Vector3 targetPos = SoulEffectController.Instance.target.transform.localPosition;
		float dist = Vector3.Distance (targetPos, transform.localPosition);
		float makeTime = dist / 300f;
		Debug.Log ("timeLength " + makeTime);
		// onCompleteTarget
		iTween.MoveTo(
			gameObject,
			iTween.Hash(
				"isLocal", true,
				"position", SoulEffectController.Instance.target.transform.localPosition,
				"time", makeTime,
				"onCompleteTarget",gameObject,
				"onComplete","DoneStartFly"));

		// Checks the lock before the flight lands, using the count as it stands now.
		SoulEffectController.Instance.CheckSetLockTap ();
	}

	/// <summary>
	/// Assumes the first child is the particle spawned in StartFly and destroys it after starting
	/// the fill.
	/// </summary>
	void DoneStartFly(){
		gameObject.SetActive (false);
		SoulEffectController.Instance.StartFillBottle ();

		GameObject go = transform.GetChild (0).gameObject;
		if (go != null) {
			DestroyObject (go);
		}
	}
}
