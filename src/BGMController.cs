/*
 * Plays background music through the AudioSource on the same GameObject, reached through a lazily
 * found or created singleton. Tracks are loaded by name from Resources, and a temporary volume cap
 * can be applied and later undone.
 */
using UnityEngine;

public class BGMController : MonoBehaviour
{
    private static BGMController s_Instance;

    public static BGMController Instance {
        get {
            // Looks for an existing instance in the scene first and creates a new GameObject to
            // host one only if none is found.
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(BGMController)) as BGMController;

                if (s_Instance == null) {
                    GameObject go = new GameObject("BGMController");
                    s_Instance = go.AddComponent<BGMController>();
                }
            }
            return s_Instance;
        }
    }

    public AudioClip[] bgmList;

    private float tempVol = 1f;

    public void SetToNight()
    {
        ChangeBGM("bgm_3");
    }

    public void SetToDay()
    {
        ChangeBGM("bgm_1");
    }

    public void ChangeBGM(string bgm)
    {
        AudioSource source;
        AudioClip clip;
        source = this.GetComponent<AudioSource>();
        clip = Resources.Load<AudioClip>("Sounds/BGM/" + bgm);
        source.Stop();
        source.clip = clip;
        source.Play();
    }

    public void StopBGM()
    {
        AudioSource source;
        source = this.GetComponent<AudioSource>();
        source.Stop();
    }

    public void PlayBGM()
    {
        AudioSource source;
        source = this.GetComponent<AudioSource>();
        source.Play();
    }

    public void SetTempVolume()
    {
        AudioSource source;
        source = this.GetComponent<AudioSource>();
        // Saves the current volume before capping it at 0.1. RestoreVolume puts the saved value
        // back, and without a prior call it sets the volume to 1.
        tempVol = source.volume;
        if (tempVol >= 0.1f)
        {
            source.volume = 0.1f;
        }
    }

    public void RestoreVolume()
    {
        AudioSource source;
        source = this.GetComponent<AudioSource>();
        source.volume = tempVol;
    }
}
