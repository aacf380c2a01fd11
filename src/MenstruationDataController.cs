/*
 * Stores menstruation periods as start and end day ticks, grouped into buckets keyed by the ticks
 * of the first day of each period's start month, and persists them as one JSON object per line.
 * keys mirrors the bucket keys in ascending order, and each bucket is kept sorted by start
 * descending, which lets ResetLastDay read the latest start directly. Lookups search the date's
 * own month and both neighbours, since a period is filed under its start month.
 * AddDuration(DateTime, int) and DelInfo save when they change data, while the MenstruationInfo
 * overload only fills memory for LoadAll.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

public class MenstruationDataController : MonoBehaviour {
	public Dictionary<long, MenstruationInfoList> menstruationInfoDic = new Dictionary<long, MenstruationInfoList> ();
	public List<long> keys = new List<long> ();
	/// <summary>
	/// Ticks of the latest period start, or zero when nothing is stored.
	/// </summary>
	public long lastDate;
	public Color mDayColor;
	public Color expectMDayColor;

	// Use this for initialization
	void Awake () {
		LoadAll ();
	}

	public void AddDuration(DateTime startDate, int days) {
		MenstruationInfo menstruationInfo = new MenstruationInfo ();
		menstruationInfo.startDate = startDate.Date.Ticks;
		// The end is inclusive, so starting on the 10th with days 5 gives an end on the 14th.
		menstruationInfo.endDate = startDate.AddDays (days - 1).Date.Ticks;

		DateTime firstDate = new DateTime (startDate.Year, startDate.Month, 1);
		long key = firstDate.Ticks;

		MenstruationInfoList menstruationInfoList = null;
		if (menstruationInfoDic.ContainsKey (key)) {
			menstruationInfoList = menstruationInfoDic [key];
		} else { // no this month MenstruationInfoList
			menstruationInfoList = new MenstruationInfoList();
			menstruationInfoDic.Add(key, menstruationInfoList);
			keys.Add (key);
			// Sorting after each new month keeps keys ascending, which ResetLastDay relies on.
			keys.Sort ();
		}
		menstruationInfoList.Add (menstruationInfo);

		menstruationInfoList.infos.Sort (
			delegate(MenstruationInfo x, MenstruationInfo y) {
				return -x.startDate.CompareTo(y.startDate);
			}
		);

		if (startDate.Ticks > lastDate) {
			lastDate = startDate.Ticks;
		}

		SaveAll ();
	}

	public bool CheckIn(DateTime dt) {
		DateTime[] dts = new DateTime[3];
		dts [0] = new DateTime (dt.Year, dt.Month, 1);
		dts [1] = dts[0].AddMonths (-1);
		dts [2] = dts[0].AddMonths (1);

		// Both bounds are inclusive and stored as midnight ticks, so a date at midnight on either
		// end day counts as inside.
		for (int j = 0; j < 3; j++) {
			long key = dts [j].Ticks;
			long ticks = dt.Ticks;
			if (menstruationInfoDic.ContainsKey (key)) {
				MenstruationInfoList menstruationInfoList = menstruationInfoDic [key];
				foreach (MenstruationInfo menstruationInfo in menstruationInfoList.infos) {
					if (ticks >= menstruationInfo.startDate && ticks <= menstruationInfo.endDate) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Runs the same three-month search as CheckIn but returns the matching stored entry itself, so
	/// callers can edit or delete that object; null when no period covers the date.
	/// </summary>
	public MenstruationInfo FindInfo(DateTime dt) {
		DateTime[] dts = new DateTime[3];
		dts [0] = new DateTime (dt.Year, dt.Month, 1);
		dts [1] = dts[0].AddMonths (-1);
		dts [2] = dts[0].AddMonths (1);

		for (int j = 0; j < 3; j++) {
			long key = dts [j].Ticks;
			long ticks = dt.Ticks;
			if (menstruationInfoDic.ContainsKey (key)) {
				MenstruationInfoList menstruationInfoList = menstruationInfoDic [key];
				foreach (MenstruationInfo menstruationInfo in menstruationInfoList.infos) {
					if (ticks >= menstruationInfo.startDate && ticks <= menstruationInfo.endDate) {
						return menstruationInfo;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the first element of the latest month, which the descending sort makes the latest
	/// start, as AddDuration keeps it.
	/// </summary>
	public void ResetLastDay() {
		if (keys.Count == 0) {
			lastDate = 0;
		} else {
			MenstruationInfoList menstruationInfoList = menstruationInfoDic [keys[keys.Count - 1]];
			lastDate = menstruationInfoList.infos[0].startDate;
		}
	}

	public void DelInfo(MenstruationInfo menstruationInfo) {
		// The search starts from the entry's start month, where AddDuration filed it.
		DateTime dt = new DateTime (menstruationInfo.startDate);
		DateTime[] dts = new DateTime[3];
		dts [0] = new DateTime (dt.Year, dt.Month, 1);
		dts [1] = dts[0].AddMonths (-1);
		dts [2] = dts[0].AddMonths (1);

		for (int j = 0; j < 3; j++) {
			long key = dts [j].Ticks;
			long ticks = dt.Ticks;
			if (menstruationInfoDic.ContainsKey (key)) {
				MenstruationInfoList menstruationInfoList = menstruationInfoDic [key];
				foreach (MenstruationInfo m in menstruationInfoList.infos) {
					// Matched by reference, so only the exact stored object is removed.
					if (menstruationInfo == m) {
						menstruationInfoList.infos.Remove (m);
						if (menstruationInfoList.infos.Count <= 0) {
							// An emptied month is dropped from both the dictionary and keys, so
							// ResetLastDay never indexes an empty list.
							menstruationInfoDic.Remove (key);
							keys.Remove (key);
						}
						menstruationInfoList.infos.Sort (
							delegate(MenstruationInfo x, MenstruationInfo y) {
								return -x.startDate.CompareTo(y.startDate);
							}
						);
						ResetLastDay ();
						SaveAll ();
						// Returning at once matters: the list was changed inside its own foreach,
						// so continuing the enumeration would throw.
						return;
					}
				}
			}
		}

	}

	public void SaveAll() {
		string dataPath = Path.Combine (Application.persistentDataPath, "UserData");
		if (!Directory.Exists (dataPath)) {
			Directory.CreateDirectory (dataPath);
		}
		string path = Path.Combine(dataPath, "MenstruationInfo.db");

		// The writer replaces the whole file each time with every stored entry.
		StreamWriter sw = new StreamWriter(path);
		foreach (KeyValuePair<long, MenstruationInfoList> kv in menstruationInfoDic) {
			string json = string.Empty;

			MenstruationInfoList menstruationInfoList = kv.Value;

			foreach (MenstruationInfo menstruationInfo in menstruationInfoList.infos) {
				json = JsonUtility.ToJson (menstruationInfo);
				sw.WriteLine (json);
			}
		}
		sw.Close ();
	}

	/// <summary>
	/// Used by LoadAll, it files the entry like the other overload but neither updates lastDate nor
	/// saves, so loading does not rewrite the file.
	/// </summary>
	public void AddDuration(MenstruationInfo menstruationInfo) {
		DateTime startDateTime = new DateTime (menstruationInfo.startDate);

		DateTime firstDate = new DateTime (startDateTime.Year, startDateTime.Month, 1);
		long key = firstDate.Ticks;

		MenstruationInfoList menstruationInfoList = null;
		if (menstruationInfoDic.ContainsKey (key)) {
			menstruationInfoList = menstruationInfoDic [key];
		} else { // no this month MenstruationInfoList
			menstruationInfoList = new MenstruationInfoList();
			menstruationInfoDic.Add(key, menstruationInfoList);
			keys.Add (key);
			keys.Sort ();
		}
		menstruationInfoList.Add (menstruationInfo);

		menstruationInfoList.infos.Sort (
			delegate(MenstruationInfo x, MenstruationInfo y) {
				return -x.startDate.CompareTo(y.startDate);
			}
		);
	}

	public void LoadAll() {
		string dataPath = Path.Combine (Application.persistentDataPath, "UserData");
		if (!Directory.Exists (dataPath)) {
			Directory.CreateDirectory (dataPath);
			// A freshly created directory cannot hold the file, so loading stops with lastDate
			// left at zero.
			return;
		}

		string path = Path.Combine(dataPath, "MenstruationInfo.db");
		if (File.Exists (path)) {
			string line = string.Empty;
			StreamReader sr = new StreamReader (path);

			while ((line = sr.ReadLine ()) != null) {
				MenstruationInfo menstruationInfo = JsonUtility.FromJson<MenstruationInfo> (line);
				AddDuration (menstruationInfo);
			}
			sr.Close ();
		}
		// lastDate is rebuilt once after all lines are read, since this AddDuration overload skips
		// it.
		ResetLastDay ();
	}

}

/// <summary>
/// Both fields hold DateTime ticks of a day's start, and endDate names the last included day.
/// </summary>
public class MenstruationInfo {
	public long startDate;
	public long endDate;
}

public class MenstruationInfoList {
	public List<MenstruationInfo> infos = new List<MenstruationInfo>();

	public void Add(MenstruationInfo menstruationInfo) {
		infos.Add (menstruationInfo);
	}
}
