/*
 * Counts down to the end of a walk whose start and end times are saved in PlayerPrefs as tick
 * counts, and can clear all the walk keys.
 */
using UnityEngine;
using UnityEngine.UI;
using System ;

public class TakeOutUi : MonoBehaviour {
	public Text text ;
	DateTime startTime ;
	DateTime endTime;
	TimeSpan timeSpan;
	// Use this for initialization
	void Start () {
		// Without the saved start key, both times keep the DateTime default, so Update shows the
		// text for a finished walk.
		if (PlayerPrefs.HasKey ("Walk Start Time")) {
			Debug.Log ("散步進行中");
			string time = PlayerPrefs.GetString ("Walk Start Time");
			long d = long.Parse (time);
			startTime = new DateTime (d);
			// The end key is read without a HasKey check, so it must be saved together with the
			// start key.
			time = PlayerPrefs.GetString ("Walk End Time");
			d = long.Parse (time);
			endTime = new DateTime (d);	
		}

	}
	
	// Update is called once per frame
	void Update () {
		TimeSpan timeSpan = System.DateTime.Now - startTime ;
		timeSpan = endTime - System.DateTime.Now;
		if (timeSpan.Ticks < 0) {
			text.text = "完成!";
		} else {
			// Hours holds only the hours part, so a remainder longer than a day loses its days.
			// For example, 1 day 2 h 3 min 4 s shows 02:03:04.
			text.text = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours , timeSpan.Minutes, timeSpan.Seconds);
		}
	}

	/// <summary>
	/// Deletes every walk key and saves at once, so Start finds no walk on the next load.
	/// </summary>
	public void ClearAllKey () {
		PlayerPrefs.DeleteKey ("Walk Start Time");
		PlayerPrefs.DeleteKey ("Walk End Time");
		PlayerPrefs.DeleteKey ("Walk Place");
		PlayerPrefs.DeleteKey ("Walk Add Success");
		PlayerPrefs.DeleteKey ("Walk Add Good Feel");
		PlayerPrefs.DeleteKey ("Walk Add Success");
		PlayerPrefs.DeleteKey ("Walk Sub needTime");
		PlayerPrefs.DeleteKey ("Walk Id");
		PlayerPrefs.DeleteKey ("Walk Status");
		PlayerPrefs.DeleteKey ("Walk Double Reward");
		PlayerPrefs.DeleteKey ("Walk soul_reward");
		PlayerPrefs.DeleteKey ("Walk talisman_reward");
		PlayerPrefs.DeleteKey ("Walk story_pts_reward");
		PlayerPrefs.DeleteKey ("Walk Result");
		PlayerPrefs.Save();
	}
}
