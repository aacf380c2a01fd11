/*
 * Plays a looping ringtone loaded from Resources/Sounds/Ringtone. For scene alarms the file comes
 * from the current alarm's ringtone, mapped from a "Sound NN" display name to "alarmNN". Otherwise
 * it is the wake-up info's soundFile. A call while audio is already playing does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayAlarmController : MonoBehaviour
{
	public AudioSource audioSource;
	/// <summary>
	/// Maps display names "Sound 01" through "Sound 15" to file names "alarm01" through "alarm15".
	/// </summary>
	private Dictionary<string, string> ringtoneDic = new Dictionary<string, string>();


	void Awake() 
	{
		ringtoneDic.Add("Sound 01", "alarm01");
		ringtoneDic.Add("Sound 02", "alarm02");
		ringtoneDic.Add("Sound 03", "alarm03");
		ringtoneDic.Add("Sound 04", "alarm04");
		ringtoneDic.Add("Sound 05", "alarm05");
		ringtoneDic.Add("Sound 06", "alarm06");
		ringtoneDic.Add("Sound 07", "alarm07");
		ringtoneDic.Add("Sound 08", "alarm08");
		ringtoneDic.Add("Sound 09", "alarm09");
		ringtoneDic.Add("Sound 10", "alarm10");
		ringtoneDic.Add("Sound 11", "alarm11");
		ringtoneDic.Add("Sound 12", "alarm12");
		ringtoneDic.Add("Sound 13", "alarm13");
		ringtoneDic.Add("Sound 14", "alarm14");
		ringtoneDic.Add("Sound 15", "alarm15");
	}

	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	public void Play(string alarm = "")
	{
		if (audioSource.isPlaying == false)
		{
			//鬧鐘模式取得鈴聲
			string ringtoneName = string.Empty;
			if (WakeUpDataController.Instance.checkAlarmState == WakeUpDataController.ALARM_STATE.SCENE)
			{
				// With no current scene alarm, the first ringtone file is used.
				if(WakeUpDataController.Instance.currentAlarmInfo == null)
				{
					Debug.Log("WakeUpDataController.Instance.currentAlarmInfo == null");
					ringtoneName = "alarm01";
				}else{
					ringtoneName = WakeUpDataController.Instance.currentAlarmInfo.ringtone;
					Debug.Log("1:layAlarmController:Play:->" + ringtoneName);
					// Names not in the table are used as file names unchanged.
					if(ringtoneDic.ContainsKey(ringtoneName))
					{
						ringtoneName = ringtoneDic[ringtoneName];
					}
				}
			}
			else
			{
				ringtoneName = WakeUpDataController.Instance.wakeUpInfo.soundFile;
			}
			Debug.Log("2:PlayAlarmController:Play:->" + ringtoneName);
			AudioClip clip = Resources.Load<AudioClip>("Sounds/Ringtone/" + ringtoneName);
			audioSource.clip = clip;
			audioSource.Play();
			// Looping stays on until Stop is called.
			audioSource.loop = true;
		}
	}

	public void Stop()
	{
		audioSource.Stop();
	}

}
