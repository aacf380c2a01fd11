/*
 * Keeps one DateTime value on a Unity component and has no behavior of its own.
 */
using OWUtility;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DayCellInfo : MonoBehaviour
{
        public DateTime dateTime;
}
