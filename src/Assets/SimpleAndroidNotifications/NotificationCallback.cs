using System.Diagnostics.Contracts;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Carries the Id and Data that were set on the matching NotificationParams.
    /// </summary>
    public class NotificationCallback
    {
        /// <summary>
        /// Same id that was in NotificationParams
        /// </summary>
        public int Id;

        /// <summary>
        /// Text data that was beign attached to NotificationParams (NotificationParams.Data)
        /// </summary>
        public string Data;
    }
}
