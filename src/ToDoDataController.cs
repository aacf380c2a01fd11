/*
 * Keeps to-do items in a dictionary keyed by their date ticks and, for weekly items, also in seven
 * weekday lists indexed by DayOfWeek. Selecting a date through SetCurrentToDoInfoListByDate or
 * SetCurrentToDoInfoListByKey builds tempList, the list the scroller displays, from that weekday's
 * recurring items plus the date's one-off items. Items are saved as one JSON line each, and
 * LoadAll rebuilds both structures by replaying AddNewToDoInfo.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.IO;

public class ToDoDataController : MonoBehaviour {
	/// <summary>
	/// Date lookups use midnight ticks, so an item is found under a date only when its ticks value
	/// is that midnight.
	/// </summary>
	public Dictionary<long, ToDoInfoList> toDoDic = new Dictionary<long, ToDoInfoList>();
	public ToDoInfoList currentToDoInfoList;
	public ToDoInfoList currentWeekToDoInfoList;

	public DateTime currentDate = DateTime.Now.Date;

	public WeekToDoInfoList weekToDoInfoList = new WeekToDoInfoList();

	/// <summary>
	/// The list is cleared and refilled rather than replaced, so anyone holding this reference sees
	/// the new contents.
	/// </summary>
	public ToDoInfoList tempList = new ToDoInfoList();

	void Awake() {
		LoadAll ();
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		
	}

	public void SetCurrentDate(DateTime dateTime) {
		currentDate = dateTime.Date;
	}

	public void SetCurrentToDoInfoListByKey(long key) {
		currentDate = new DateTime (key);
		if (toDoDic.ContainsKey (key)) {
			currentToDoInfoList = toDoDic [key];
		} else {
			currentToDoInfoList = null;
			Debug.Log (currentDate.ToString() + " No To Do");
		}

		RenewTempList ();	
	}

	public void RenewTempList() {
		int index = (int)currentDate.DayOfWeek;
		currentWeekToDoInfoList = weekToDoInfoList.toDoInfos [index];
		tempList.toDoInfos.Clear ();
		foreach (ToDoInfo toDoInfo in currentWeekToDoInfoList.toDoInfos) {
			// Weekly items appear from their first date on, so one created on a Monday shows on
			// that Monday and later ones but not earlier ones.
			if (toDoInfo.ticks <= currentDate.Ticks) {
				tempList.toDoInfos.Add (toDoInfo);
			}
		}

		if (currentToDoInfoList != null) {
			foreach (ToDoInfo toDoInfo in currentToDoInfoList.toDoInfos) {
				// Weekly items are skipped here because the weekday pass already added them, so an
				// item on its own date is listed once.
				if (!toDoInfo.everyWeek) {
					Debug.Log ("Debug " + toDoInfo.everyWeek);
					tempList.toDoInfos.Add (toDoInfo);
				}
			}
		}

	}

	public void RenewWeekList(ToDoInfo toDoInfo) {
		DateTime date = new DateTime (toDoInfo.ticks);
		int index = (int)date.DayOfWeek;

		if(toDoInfo.everyWeek) {
			Debug.Log("Check & Add week ------------------------------------- ");
			// CheckAndAdd ignores an item already present, so repeated calls for the same weekly
			// item are harmless.
			weekToDoInfoList.CheckAndAdd(index, toDoInfo);
		} else {
			weekToDoInfoList.Remove(index, toDoInfo);
		}
	}

	public void SetCurrentToDoInfoListByDate(DateTime date) {
		long key = date.Date.Ticks;
		SetCurrentToDoInfoListByKey (key);

	}

	/// <summary>
	/// Removes the item from its own date's list, which for a weekly item shown on a later day is
	/// not the selected day's. The item is also removed from its weekday list.
	/// </summary>
	public void DelToDoInfo(ToDoInfo toDoInfo) {
		ToDoInfoList toDoInfoList = GetToDoInfoListByKey (toDoInfo.ticks);
		if (toDoInfoList != null) {
			DateTime date = new DateTime (toDoInfo.ticks);
			int index = (int)date.DayOfWeek;
			weekToDoInfoList.Remove (index, toDoInfo);

			// The loop breaks right after Remove, since continuing to enumerate a changed list
			// would throw.
			foreach (ToDoInfo m in toDoInfoList.toDoInfos) {
				if (m == toDoInfo) {
					long key = toDoInfo.ticks;
					toDoInfoList.toDoInfos.Remove (m);
					// An emptied date is removed so GetToDoInfoListByKey returns null for it
					// again.
					if (toDoInfoList.toDoInfos.Count <= 0) {
						toDoDic.Remove (key);
					}
					SaveAll ();
					RenewTempList ();
					break;
				}
			}
		}
	}

	public ToDoInfoList GetToDoInfoListByKey(long key) {
		if (toDoDic.ContainsKey (key)) {
			return toDoDic [key];
		}
		return null;
	}

	/// <summary>
	/// Changes memory only, so callers save separately; the weekday list uses Add, which does not
	/// check for duplicates.
	/// </summary>
	public void AddNewToDoInfo(ToDoInfo toDoInfo) {
		if (toDoDic.ContainsKey (toDoInfo.ticks)) {
			ToDoInfoList toDoInfoList = toDoDic[toDoInfo.ticks];
			toDoInfoList.toDoInfos.Add (toDoInfo);

		} else {
			ToDoInfoList toDoInfoList = new ToDoInfoList();
			toDoDic.Add (toDoInfo.ticks, toDoInfoList);
			toDoInfoList.toDoInfos.Add (toDoInfo);
		}
		if (toDoInfo.everyWeek) {
			DateTime tmp = new DateTime (toDoInfo.ticks).Date;
			int index = (int)tmp.DayOfWeek;
			weekToDoInfoList.Add (index, toDoInfo);
		}
	}

	public void SendLocalPushNotification(ToDoInfo toDoInfo) {
		DateTime alertTime = new DateTime (toDoInfo.startTimeTicks);
		Debug.Log ("Date: " + alertTime.ToString ());

		if (alertTime.Ticks <= DateTime.Now.Ticks) {
			return;
		}
	}

	/// <summary>
	/// index is a DayOfWeek value, 0 for Sunday through 6 for Saturday.
	/// </summary>
	public ToDoInfoList GetWeekToDoList(int index) {
		return weekToDoInfoList.toDoInfos [index];
	}

	public ToDoInfoList GetTodayToDoList() {
		// Keyed by today's midnight ticks; returns null when no item is stored for today.
		DateTime dt = DateTime.Now.Date;
		if (toDoDic.ContainsKey (dt.Ticks)) {
			return toDoDic [dt.Ticks];
		}
		return null;
	}

	public void SaveAll() {
		string dataPath = Path.Combine (Application.persistentDataPath, "UserData");
		if (!Directory.Exists (dataPath)) {
			Directory.CreateDirectory (dataPath);
		}
		string path = Path.Combine(dataPath, "toDoList.db");

		// Replaces the whole file with every item from the dictionary, and weekly items are saved
		// once, under their own date.
		StreamWriter sw = new StreamWriter(path);
		foreach (KeyValuePair<long, ToDoInfoList> kv in toDoDic) {
			string json = string.Empty;

			ToDoInfoList toDoInfoList = kv.Value;

			foreach (ToDoInfo toDoInfo in toDoInfoList.toDoInfos) {
				json = JsonUtility.ToJson (toDoInfo);
				Debug.Log ("Json " + json);
				sw.WriteLine (json);
			}
		}
		sw.Close ();
	}

	public void LoadAll() {
		string dataPath = Path.Combine (Application.persistentDataPath, "UserData");
		if (!Directory.Exists (dataPath)) {
			Directory.CreateDirectory (dataPath);
			// A freshly created directory cannot hold the file, so there is nothing to load.
			return;
		}

		string path = Path.Combine(dataPath, "toDoList.db");
		if (File.Exists (path)) {
			string line = string.Empty;
			StreamReader sr = new StreamReader (path);

			while ((line = sr.ReadLine ()) != null) {
				ToDoInfo toDoInfo = JsonUtility.FromJson<ToDoInfo> (line);

				AddNewToDoInfo (toDoInfo);
			}
			sr.Close ();
		}


	}

}

public class ToDoInfo {
	public long ticks;
	public string content = string.Empty;
	public int iconGroup;
	public int iconId;
	public bool everyWeek;
	public bool allDay = true;
	public long startTimeTicks;
	public long endTimeTicks;

	public bool complete;
	public int notificationId;

	public bool CanShow() {
		return (!complete && !everyWeek);
	}
}

public class ToDoInfoList {
	public List<ToDoInfo> toDoInfos = new List<ToDoInfo>();
}

public class WeekToDoInfoList {
	public ToDoInfoList[] toDoInfos;
	/// <summary>
	/// All seven lists exist from construction, so indexing by any weekday never yields null.
	/// </summary>
	public WeekToDoInfoList() {
		toDoInfos = new ToDoInfoList[7];
		for (int i = 0; i < 7; i++) {
			toDoInfos [i] = new ToDoInfoList ();
		}

	}

	public void CheckAndAdd(int index, ToDoInfo toDoInfo) {
		ToDoInfoList list = toDoInfos [index];
		Debug.Log ("CheckAndAdd list Count " + list.toDoInfos.Count);
		// Compared by reference, so an equal-looking copy still counts as new.
		ToDoInfo m = list.toDoInfos.Find (x => x == toDoInfo);
		if (m == null) {
			list.toDoInfos.Add (toDoInfo);
		}

	}

	public void Add(int index, ToDoInfo toDoInfo) {
		toDoInfos [index].toDoInfos.Add (toDoInfo);
	}

	public void Remove(int index, ToDoInfo toDoInfo) {
		toDoInfos [index].toDoInfos.Remove (toDoInfo);
	}
}
