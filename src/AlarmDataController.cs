/*
 * Keeps the alarm list as one scene-wide component, stores it as JSON lines under the persistent
 * data path and answers time queries over it. Awake loads the file once, and Add gives each alarm
 * a notification id in the 1000 to 2000 range and indexes it in alarmDic beside the alarmInfos
 * list. SaveAll rewrites the file from the list. GetCloseTime, GetCloseTimeForWakeUp and
 * GetNextTime each compare the list with the current local clock, and only GetCloseTime stamps and
 * saves the alarm it picks.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using OWAlarm;


using MobileLocalNotifications;

public class AlarmDataController : MonoBehaviour {

	private static AlarmDataController s_Instance = null;



	public static string[] sceneName = { "出門" , "尾班車", "午睡","學習", "TAST/作業","Free"};

	/// <summary>
	/// Holds the alarms in file and insertion order; alarmDic maps notificationId to the same
	/// objects, and LoadAll clears both together.
	/// </summary>
	private List<AlarmInfo> alarmInfos = new List<AlarmInfo>();
	private Dictionary<int,AlarmInfo> alarmDic = new Dictionary<int, AlarmInfo>();

	/// <summary>
	/// Starting candidate for the next id; LoadAll raises it to the highest id read, and
	/// GetLastNotificationId moves it forward past ids already in use.
	/// </summary>
	public int lastNotificationId = 1000;

	/// <summary>
	/// Returns the cached component, else the first one found in the scene, else creates a
	/// GameObject named AlarmDataController with a fresh component, whose Awake then loads the
	/// saved alarms.
	/// </summary>
	public static AlarmDataController Instance {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(AlarmDataController)) as AlarmDataController;
				if (s_Instance == null) {
					GameObject go = new GameObject("AlarmDataController");
					s_Instance = go.AddComponent<AlarmDataController>();
				}
			}
			return s_Instance;
		}
	}
	

	void Awake()
	{
		Debug.Log(	"Path =" +Application.persistentDataPath);

		//判定哪些需要在設定過提醒。
		if(alarmInfos.Count == 0)
		{
			// Fills both collections from alarm.db; with no folder or no file the list stays
			// empty.
			LoadAll();
		}


	}

	void Start()
	{

	}

	/// <summary>
	/// Walks upward from lastNotificationId until it finds an id not in alarmDic, wrapping from
	/// 2001 back to 1000. For example, with 1000 and 1001 taken and the field at 1000, it returns
	/// 1002 and leaves the field there.
	/// </summary>
	private int GetLastNotificationId()
	{
		while(alarmDic.ContainsKey(lastNotificationId))
		{
            lastNotificationId++;
			if(lastNotificationId > 2000)
			{
				lastNotificationId = 1000;
			}
		}
		return lastNotificationId;
	}

	/// <summary>
	/// Appends to the list first, then assigns an id only when the alarm has 0, so ids read from
	/// file are kept; Dictionary.Add throws for an id already present.
	/// </summary>
	public void Add(AlarmInfo alarmInfo)
	{
		
		alarmInfos.Add(alarmInfo);
		if(alarmInfo.notificationId == 0 )
		{
			alarmInfo.notificationId = GetLastNotificationId();
		}
		alarmDic.Add(alarmInfo.notificationId , alarmInfo);
		Debug.Log("................Add AlarmInfo "+ alarmInfos.Count);
	}


	public void RemoveAllSelected()
	{
		// CheckIsSelected cancels the notification of each selected alarm as it is removed.
		alarmInfos.RemoveAll(CheckIsSelected);
	}

	/// <summary>
	/// Returns the selected flag as is, so RemoveAll drops exactly the alarms marked selected.
	/// </summary>
	static bool CheckIsSelected(AlarmInfo alarmInfo) 
	{

		if(alarmInfo.selected)
		{
			LocalNotificationsManager.CancelLocalNotification(alarmInfo.notificationId);
		}
		return alarmInfo.selected;
	}


	/// <summary>
	/// Rewrites UserData/alarm.db from scratch, creating the folder when needed, with one
	/// JsonUtility object per line in list order; LoadAll reads back this one-object-per-line
	/// layout.
	/// </summary>
	public void SaveAll()
	{
		string pathBase = Application.persistentDataPath;
		pathBase = Path.Combine(pathBase, "UserData");
		if (!Directory.Exists(pathBase))
		{
			Directory.CreateDirectory(pathBase);
		}
		
		
		
		string path = Path.Combine(pathBase, "alarm.db");
		StreamWriter sw = new StreamWriter(path);


		foreach(AlarmInfo alarmInfo in alarmInfos)
		{
			Debug.Log("SaveAll:->" + alarmInfo.hour + ":" + alarmInfo.min + "-" + alarmInfo.ringtone);
			string json = JsonUtility.ToJson(alarmInfo);
			sw.WriteLine(json);
		} 
		sw.Close();
	}
	

	/// <summary>
	/// Rebuilds the list by passing each line through Add. A missing folder is created and leaves
	/// the list empty, and so does a missing file.
	/// </summary>
	public void LoadAll()
	{
		//anytime reload
		alarmInfos.Clear();
		alarmDic.Clear();
		
		string pathBase = Application.persistentDataPath;

		pathBase = Path.Combine(pathBase, "UserData");		
		if (!Directory.Exists(pathBase))
		{
			Directory.CreateDirectory(pathBase);
			return;
		}
		
		
		
		string path = Path.Combine(pathBase, "alarm.db");
		if(File.Exists(path))
		{
			//cannot use relative path
			string line = string.Empty;
			StreamReader sr = new StreamReader(path);
			while((line = sr.ReadLine()) != null)
			{
				AlarmInfo alarmInfo = JsonUtility.FromJson<AlarmInfo>(line);
				Add(alarmInfo);
				// Keeps lastNotificationId at the highest id seen, so later Add calls search from
				// there; for example, ids 1003 and 1010 on file leave it at 1010.
				if(lastNotificationId < alarmInfo.notificationId)
				{
					lastNotificationId = alarmInfo.notificationId;
				}
			} 
			sr.Close();
		}
	}

	public int GetInfosCount()
	{
		return alarmInfos.Count;
	}

	public AlarmInfo GetAlarmInfo(int index)
	{
		return alarmInfos[index];
	}

	public List<AlarmInfo> GetAlarmInfos()
	{
		// Returns the list itself, so changes callers make to it change the stored alarms.
		return alarmInfos;
	}
	public void SetNotification( AlarmInfo alarmInfo)
	{
			if( alarmInfo.isOn)
			{
				string soundName = OWAlarm.UiController.Instance.ringtoneDataController.GetFileName( alarmInfo.ringtone);
				Debug.Log("送出 Notification " + soundName + " " + alarmInfo.ringtone + " " + alarmInfo.notificationId);
				
				DateTime aNow = DateTime.Now;
				DateTime aTimeToday = aNow.Date;
				aTimeToday = aTimeToday.AddHours( alarmInfo.hour).AddMinutes(alarmInfo.min);
				
				if(aTimeToday.Ticks < aNow.Ticks)
				{
					aTimeToday = aTimeToday.AddDays(1);
				}
			}
	}
	
	
	//取得一個目前最接近的時間.
	public AlarmInfo GetCloseTime()
	{
		
		// Picks an enabled alarm whose time today passed 0 to 300 seconds ago and that was not
		// picked in the last 300 seconds, preferring the one that passed longest ago. For example,
		// at 7:03 alarms at 7:00 (180 s) and 7:02 (60 s) both qualify, and 7:00 wins.
		DateTime aNow = DateTime.Now;
		AlarmInfo aAlarmInfo = null;
		double aSpan = 0;
		foreach(AlarmInfo alarmInfo in alarmInfos)
		{

			Debug.Log("GetCloseTime() ........................      Scene Alarm  " + alarmInfo.hour + " " + alarmInfo.min);
			DateTime aTimeToday = aNow.Date;
			aTimeToday = aTimeToday.AddHours( alarmInfo.hour);
			aTimeToday = aTimeToday.AddMinutes(alarmInfo.min);
			
			// Positive once the alarm time has passed today, and negative for times later today,
			// which are skipped. No shift to yesterday is made, so a 23:58 alarm is not matched
			// just after midnight.
			TimeSpan tSpan = aNow - aTimeToday;
			Debug.Log("TimeSpan " + tSpan.TotalSeconds + alarmInfo.isOn);
			Debug.Log("con : " + (alarmInfo.isOn && tSpan.TotalSeconds >= 0 && tSpan.TotalSeconds <= 300));

			if(alarmInfo.isOn && tSpan.TotalSeconds >= 0 && tSpan.TotalSeconds <= 300)
			{
				Debug.Log("1:.....");
				if(aSpan == 0 || aSpan < tSpan.TotalSeconds)
				{ 
					Debug.Log("2:.....");
					// lastCallTime holds DateTime ticks, with 0 meaning never picked.
					DateTime aLastCall = new DateTime(alarmInfo.lastCallTime);
					TimeSpan aLastCallSpan = aNow - aLastCall;

					if(alarmInfo.lastCallTime == 0 || aLastCallSpan.TotalSeconds > 300)
					{
						Debug.Log("3:.....");
						aAlarmInfo = alarmInfo;
						aSpan = tSpan.TotalSeconds;
					}
				}
			}
			
			
		}
		
		if(aAlarmInfo != null)
		{
			Debug.Log("Ai = " + aAlarmInfo.scene + aAlarmInfo.hour + ":" + aAlarmInfo.min);
			// Stamping and saving makes calls within the next 300 seconds skip this alarm, so each
			// alarm time is returned once.
			aAlarmInfo.lastCallTime = aNow.Ticks;
			SaveAll();
		}
		return aAlarmInfo;
	}
	
	//取得一個目前最接近的時間.
	public AlarmInfo GetCloseTimeForWakeUp()
	{
		
		// Reloads from alarm.db when the list is empty before scanning.
		if(alarmInfos.Count == 0)
		{
			Debug.Log("Load All");
			LoadAll();
		}
				

		Debug.Log("GetCloseTimeForWakeUp()->Count->" + alarmInfos.Count);
		
		// Returns the enabled alarm whose next ring time comes soonest, moving times already
		// passed today to tomorrow. For example, at 23:00 an alarm at 23:30 today beats one at
		// 6:30 tomorrow. On a tie the earlier alarm in the list is kept, and lastCallTime is
		// ignored.
		DateTime aNow = DateTime.Now;
		AlarmInfo aAlarmInfo = null;
		DateTime aToday = aNow.Date;

		
		DateTime close = new DateTime(0);
		
		foreach(AlarmInfo alarmInfo in alarmInfos)
		{

			Debug.Log("GetCloseTime() ........................      Scene Alarm  " + alarmInfo.hour + " " + alarmInfo.min + " " + alarmInfo.scene);

			//計算發聲時間.
			if(alarmInfo.isOn)
			{
				DateTime aTimeToday = aToday.AddHours( alarmInfo.hour).AddMinutes(alarmInfo.min);

				if(aTimeToday.Ticks < aNow.Ticks)
				{
					aTimeToday = aTimeToday.AddDays(1);
				}
				
				
				//一定有比較時間
				//找最小的就是最近全部的時間.
				if(aAlarmInfo == null )
				{
					aAlarmInfo = alarmInfo;
					close = aTimeToday;
				}
				else
				{
					if(aTimeToday.Ticks < close.Ticks)
					{
						aAlarmInfo = alarmInfo;
						close = aTimeToday;
					}
				}
			}
			
		}
		
		if(aAlarmInfo != null)
		{
			Debug.Log("CloseTime ========      Scene Alarm  " + aAlarmInfo.hour + " " + aAlarmInfo.min + " " + aAlarmInfo.scene);
		}
		return aAlarmInfo;
	}
	
	//新方法 要在取得一個目前最接近的時間.
	public AlarmInfo GetNextTime()
	{
		
		// Uses the same filter as GetCloseTime without the 300-second window and without stamping
		// lastCallTime. A time already passed today counts from tomorrow, so every span is negative
		// and the largest is the next alarm to ring.
		DateTime aNow = DateTime.Now;
		AlarmInfo aAlarmInfo = null;
		// Because aSpan starts at 0, the first alarm that passes the lastCallTime check is always
		// taken. For example, at 8:00 an alarm at 9:00 gives -3600 s and one at 7:00 (moved to the
		// next day) gives -82800 s, so 9:00 is returned.
		double aSpan = 0;
		foreach(AlarmInfo alarmInfo in alarmInfos)
		{

			Debug.Log("...............................................      GetNextTime() -> Scene Alarm  " + alarmInfo.hour + " " + alarmInfo.min);

			DateTime aTimeToday = aNow.Date.AddHours( alarmInfo.hour);
			aTimeToday = aTimeToday.AddMinutes(alarmInfo.min);
			if(aTimeToday.Ticks < aNow.Ticks)
			{
				aTimeToday = aTimeToday.AddDays(1);
			}
			
			TimeSpan tSpan = aNow - aTimeToday;
			if(alarmInfo.isOn )
			{
				if(aSpan == 0 || aSpan < tSpan.TotalSeconds)
				{ 
					DateTime aLastCall = new DateTime(alarmInfo.lastCallTime);
					TimeSpan aLastCallSpan = aNow - aLastCall;
					
					if(alarmInfo.lastCallTime == 0 || aLastCallSpan.TotalSeconds > 300)
					{
						aAlarmInfo = alarmInfo;
						aSpan = tSpan.TotalSeconds;
					}
				}
			}
		}
		
		return aAlarmInfo;
		
        
	}

	/// <summary>
	/// Counts the same set of alarms that RemoveAllSelected removes.
	/// </summary>
	public int GetSelectedCount()
	{
		int count = 0;
		foreach(AlarmInfo alarmInfo in alarmInfos)
		{
			if(alarmInfo.selected)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Compares minutes of the day and returns the first alarm set at the given time or up to 299
	/// minutes before it. For example, an alarm at 7:00 (420) matches a query of 9:00 (540) because
	/// 420 &lt;= 540 &lt; 720. The range does not wrap past midnight.
	/// </summary>
	public AlarmInfo GetSameTime(int hour , int min)
	{
		int now = hour * 60 + min ;
		foreach(AlarmInfo alarmInfo in alarmInfos)
		{
			int old = alarmInfo.hour * 60 + alarmInfo.min;
			if(now >= old && now < old + 300)
			{
				return alarmInfo;
			}
		}
		return null;
	}
}

/// <summary>
/// JsonUtility writes and reads these public fields, one object per line of alarm.db.
/// </summary>
[Serializable]
public class AlarmInfo
{
	public int scene = 0;
	
	public int hour = 12;
	
	public int min = 0;

	public bool isOn = false;

	public bool selected = false;

	public string ringtone = string.Empty;

	public float volume = 1f;

	/// <summary>
	/// A value of 0 means unassigned, and Add then gives it an id from GetLastNotificationId;
	/// CheckIsSelected cancels the local notification with this id.
	/// </summary>
	public int notificationId = 0;

	public long nextCallTime = 0;

	/// <summary>
	/// Holds the DateTime ticks of the last GetCloseTime pick, or 0 if never picked; it is saved,
	/// so the 300-second skip holds across restarts.
	/// </summary>
	public long lastCallTime = 0;


}
