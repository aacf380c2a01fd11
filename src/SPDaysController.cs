/*
 * Loads special-day periods from a CSV asset and keeps the first period that contains the launch
 * time. It answers whether today is a special day or the user's birthday. The Check methods return
 * true at most once per calendar day, because they store the date string in PlayerPrefs. The
 * Recheck methods only test the date and store nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SPDaysInfo {
	public int talkId;
	public DateTime startDate;
	public DateTime endDate;
}
	

public class SPDaysController : MonoBehaviour {

	List<SPDaysInfo>  sPDayList = new List<SPDaysInfo>();
	SPDaysInfo currentDaysInfo;
	DateTime today;

	public TextAsset csv;

	void Awake () {
		string[,] grid = CSVReader.SplitCsvGrid (csv.text);
		// Column 0 holds the talk ID, and columns 1 and 2 hold the start and end dates as
		// year-month-day split on dashes. Row 0 is skipped as a header, and the loop stops before
		// the index GetUpperBound(1) returns.
		for (int i = 1; i < grid.GetUpperBound (1); i++) {
			SPDaysInfo sPDaysInfo = new SPDaysInfo ();
			sPDaysInfo.talkId = int.Parse (grid [0, i]);
			string []timeStr = grid [1, i].Split ('-');
			sPDaysInfo.startDate = new DateTime (int.Parse (timeStr [0]), int.Parse (timeStr [1]), int.Parse (timeStr [2]));
			string []timeStr2 = grid [2, i].Split ('-');
			sPDaysInfo.endDate = new DateTime (int.Parse (timeStr2 [0]), int.Parse (timeStr2 [1]), int.Parse (timeStr2 [2]));
			sPDayList.Add (sPDaysInfo);

		}

		// currentDaysInfo is fixed here, at load. If the app stays open past the period, the Check
		// methods keep testing the same period and return false.
		today = DateTime.Now;
		foreach (SPDaysInfo s in sPDayList) {
			// The end date is inclusive: adding one day moves the limit to the next midnight. For
			// example, an end date of day N covers every moment before the start of day N+1.
			if (today.Ticks >= s.startDate.Ticks && today.Ticks < s.endDate.AddDays(1).Ticks) {
				currentDaysInfo = s;
				break;
			}
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public bool CheckSpDay () {
		if (currentDaysInfo != null) {
			DateTime d = DateTime.Now;
			// Builds a zero-padded year-month-day string, which is compared as text with the last
			// rewarded day.
			string nowDay = d.Year.ToString ("0000") + "-" + d.Month.ToString ("00") + "-" + d.Day.ToString ("00");
			string lastRewardDay = PlayerPrefs.GetString ("SP Day", string.Empty);
			if (d.Ticks >= currentDaysInfo.startDate.Ticks && d.Ticks < currentDaysInfo.endDate.AddDays(1).Ticks && nowDay != lastRewardDay) {
				PlayerPrefs.SetString ("SP Day", nowDay);
				PlayerPrefs.Save ();
				return true;
			}
		}
		return false;
	}
	public bool RecheckSpDay () {
		if (currentDaysInfo != null) {
			DateTime d = DateTime.Now;
			if (d.Ticks >= currentDaysInfo.startDate.Ticks && d.Ticks < currentDaysInfo.endDate.AddDays(1).Ticks) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// currentDaysInfo is null when no period matched in Awake, so call this only after CheckSpDay
	/// or RecheckSpDay returned true.
	/// </summary>
	public int GetCurrentTalkId () {
		return currentDaysInfo.talkId;
	}

	public bool CheckBirthday () {
		UserInfo userInfo = UserInfoController.Instance.userInfo;
		DateTime d = DateTime.Now;
		string lastRewardDay = PlayerPrefs.GetString ("Birthday", string.Empty);
		string nowDay = d.Year.ToString ("0000") + "-" + d.Month.ToString ("00") + "-" + d.Day.ToString ("00");
		// Compares only month and day, so the birthday comes back every year. The stored date
		// string limits the true result to once per day.
		if (userInfo.month == d.Month && userInfo.day == d.Day && lastRewardDay != nowDay) {
			lastRewardDay = nowDay;
			PlayerPrefs.SetString ("Birthday", lastRewardDay);
			PlayerPrefs.Save ();
			return true;
		}
		return false;
	}

	public bool RecheckBirthday() {
		UserInfo userInfo = UserInfoController.Instance.userInfo;
		DateTime d = DateTime.Now;
		if (userInfo.month == d.Month && userInfo.day == d.Day) {
			return true;
		}
		return false;
	}
}
