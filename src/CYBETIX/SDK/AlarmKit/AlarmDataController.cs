/*
 * Forwards alarm scheduling and cancelling to static methods of one Android Java class. The caller
 * picks the integer id that both calls use, and ringtone defaults to null.
 */
using UnityEngine;

namespace CYBETIX.SDK.AlarmKit
{
	public class AlarmDataController
	{
		private static AndroidJavaClass unityAlarmAdapter = new AndroidJavaClass("ow.sdk.alarm.UnityAlarmAdapter");

		public AlarmDataController ()
		{

		}
		public static void ScheduleAlarm(long time,int id,string title,string msg,string ringtone=null)
		{
			unityAlarmAdapter.CallStatic("scheduleAlarm",time,id,title,msg,ringtone);
		}
		public static void CancelAlarm(int id)
		{
			unityAlarmAdapter.CallStatic("cancelAlarm",id);
		}
	}
}
