/*
 * Serializable wake-up settings whose defaults are: alarm on at hour 12, ringtone "Sound 01" with
 * file "alarm01" at full volume, and background music on.
 */
using System;

[System.Serializable]
public class WakeUpInfo
{
    public int wakeUpMin;
    public bool sleepMoreIsOn;
    public int sleepMin;
    public bool alramIsOn = true;
    public bool[] weekdayOnCall = { false, true, true, true, true, true, false };
	public int wakeUpHour = 12;
	public string ringtone = "Sound 01";
	public string soundFile = "alarm01";
	public float volume = 1.0f;
	public int sleepHour = 12;
    public bool bgmIsOn = true;
}
