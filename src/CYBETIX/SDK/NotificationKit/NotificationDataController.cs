/*
 * Moves notifications between C# and an Android Java adapter as JSON written and read by Unity's
 * JsonUtility. ScheduleNotification converts fireDate into milliseconds since 1970 in date, sends
 * the record and copies back the id the adapter returns. GetNotifications parses the returned JSON
 * array and rebuilds one Notification per element.
 */
using System;
using System.Collections.Generic;
using ow.sdk.notification;
using SimpleJSON;
using UnityEngine;

namespace CYBETIX.SDK.NotificationKit
{
	public class Notification{
		public int id = -1;
		public long date;
		public string title;
		public string message;
		public string smaillIcon;
		public string bigIcon;
		public string ringtone;
		public bool vibrate = true;
		/// <summary>
		/// JsonUtility does not serialize DateTime, so only date carries the time to Java.
		/// </summary>
		public DateTime fireDate = DateTime.UtcNow;
		public NotificationRepeat repeat;
	}
	public class NotificationDataController
	{
		static DateTime DATETIME1970 = new DateTime(1970,1,1);
		static AndroidJavaClass unityNotificationAdapter = new AndroidJavaClass("ow.sdk.notification.UnityNotificationAdapter");

		public NotificationDataController ()
		{

		}
		public static Notification[] GetNotifications()
		{
			string array = unityNotificationAdapter.CallStatic<string>("getNotifications");
			// The JSON array is parsed, so brackets and commas inside the texts stay as they are.
			JSONArray nodes = JSONNode.Parse(array).AsArray;
			List<Notification> items = new List<Notification>();
			for(int i=0; i<nodes.Count;i++)
			{
				items.Add(JsonUtility.FromJson<Notification>(nodes[i].ToString()));
			}
			return items.ToArray();
		}

		public static void ScheduleNotification(Notification notification)
		{
			// DATETIME1970 has unspecified kind and subtraction ignores kind, so fireDate must be
			// UTC for date to hold epoch milliseconds. For example, a fireDate one second after
			// DATETIME1970 gives 1000.
			notification.date =  (long)(notification.fireDate - DATETIME1970).TotalMilliseconds;
			string str = unityNotificationAdapter.CallStatic<string>("scheduleNotification",JsonUtility.ToJson(notification));

			if(str!=null)
			{
				Notification newNotification = JsonUtility.FromJson<Notification>(str);
				notification.id = newNotification.id;
			}
		}
		public static void CancelNotification(Notification notification)
		{
			unityNotificationAdapter.CallStatic("cancelNotification",JsonUtility.ToJson(notification));
		}
	}
}
