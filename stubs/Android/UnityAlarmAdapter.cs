// Stand-in for the phone's Java class ow.sdk.alarm.UnityAlarmAdapter: keeps the scheduled alarms in a list a test can read; nothing rings.
using System.Collections.Generic;

namespace ow.sdk.alarm
{
	public class ScheduledAlarm
	{
		public long Time;
		public int Id;
		public string Title, Message, Ringtone;
	}

	public static class UnityAlarmAdapter
	{
		public static readonly List<ScheduledAlarm> Alarms = new List<ScheduledAlarm>();

		// An alarm scheduled with an id already set replaces it.
		public static void scheduleAlarm(long time, int id, string title, string msg, string ringtone)
		{
			cancelAlarm(id);
			Alarms.Add(new ScheduledAlarm { Time = time, Id = id, Title = title, Message = msg, Ringtone = ringtone });
		}

		public static void cancelAlarm(int id) { Alarms.RemoveAll(a => a.Id == id); }
	}
}
