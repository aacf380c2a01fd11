namespace CYBETIX.SDK.NotificationKit
{
	/// <summary>
	/// How a scheduled notification comes back. JsonUtility writes it into Notification.repeat as
	/// its int value for the native side: 0 fires once, 1 again every week at the same weekday and
	/// time.
	/// </summary>
	public enum NotificationRepeat
	{
		None = 0,
		Weekday = 1
	}
}
