/*
 * Cycles a button through three sprites, each paired with a delay value that GetDelayTime returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class DelayButtonController : MonoBehaviour {
	public Sprite[] sprites;
	float[] delay = new float[]{ 5, 10, -1 };
	int current = 2;

	// Use this for initialization
	void Start () {
		GetComponent<Image> ().sprite = sprites [current];
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Change() {
		ZenriNex.ButtonSoundController.Instance.PlayOn ();

		// The index wraps from 2 to 0, so the first press selects delay 5.
		current = (current += 1) % 3;
		GetComponent<Image> ().sprite = sprites [current];
	}

	public float GetDelayTime() {
		return delay [current];
	}
}
