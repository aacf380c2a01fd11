// Stand-in for the local-notifications plug-in: keeps what is scheduled in a list a test can read; nothing pops up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MobileLocalNotifications
{
	public class ScheduledLocalNotification
	{
		public int Id;
		public DateTime FireTime;
		public bool Repeats;
		public string Title, Message, Ticker, SmallIcon, BigIcon, SoundName;
		public bool Sound, Vibrate, Lights;
		public Color32 BgColor;
	}

	public static class LocalNotificationsManager
	{
		public static readonly List<ScheduledLocalNotification> Scheduled = new List<ScheduledLocalNotification>();
		public static bool Initialized { get; private set; }

		public static void InitNotifications() { Initialized = true; }

		public static void SendNotification(int id, long delaySeconds, string title, string message, string ticker, string smallIcon, string bigIcon,
			bool sound, bool vibrate, bool lights, Color32 bgColor, string soundName)
		{
			Keep(id, DateTime.Now.AddSeconds(delaySeconds), false, title, message, ticker, smallIcon, bigIcon, sound, vibrate, lights, bgColor, soundName);
		}

		public static void SendNotificationByDate(int id, DateTime date, string title, string message, string ticker, string smallIcon, string bigIcon,
			bool sound, bool vibrate, bool lights, Color32 bgColor, string soundName)
		{
			Keep(id, date, false, title, message, ticker, smallIcon, bigIcon, sound, vibrate, lights, bgColor, soundName);
		}

		public static void SendRepeatNotificationByDate(int id, DateTime date, string title, string message, string ticker, string smallIcon, string bigIcon,
			bool sound, bool vibrate, bool lights, Color32 bgColor, string soundName)
		{
			Keep(id, date, true, title, message, ticker, smallIcon, bigIcon, sound, vibrate, lights, bgColor, soundName);
		}

		public static void CancelLocalNotification(int id) { Scheduled.RemoveAll(n => n.Id == id); }

		// A notification sent with an id already scheduled replaces it, as on the phone.
		static void Keep(int id, DateTime fireTime, bool repeats, string title, string message, string ticker, string smallIcon, string bigIcon,
			bool sound, bool vibrate, bool lights, Color32 bgColor, string soundName)
		{
			CancelLocalNotification(id);
			Scheduled.Add(new ScheduledLocalNotification { Id = id, FireTime = fireTime, Repeats = repeats, Title = title, Message = message, Ticker = ticker,
				SmallIcon = smallIcon, BigIcon = bigIcon, Sound = sound, Vibrate = vibrate, Lights = lights, BgColor = bgColor, SoundName = soundName });
		}
	}
}
