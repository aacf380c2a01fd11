/*
 * Plays three sound effects from AudioSources on its own GameObject, choosing each source by its
 * SOUND_INDEX position. Awake sets every volume once from the sound settings stored in
 * PlayerPrefs.
 */
using UnityEngine;

namespace OWMainGame
{
	public class SoundManager : MonoBehaviour {

		private static SoundManager s_Instance = null;

		private AudioSource[] audioSources;

		private enum SOUND_INDEX
		{
			CATCH_SOUL = 0,
			SOUL_MAX = 1,
			TOUCH_HIM = 2,
		}

		public static SoundManager Instance
		{
			get {
				if (s_Instance == null) {
					s_Instance = FindObjectOfType (typeof (SoundManager)) as SoundManager;
					if (s_Instance == null) {
						GameObject go = new GameObject ("SoundManager");
						// Adds one AudioSource per SOUND_INDEX value (0 to 2) before adding the
						// SoundManager. Awake runs as the component is added, so it must find all
						// three sources already in place.
						for (int i = 0; i <= (int)SOUND_INDEX.TOUCH_HIM; i++) go.AddComponent<AudioSource> ();
						s_Instance = go.AddComponent<SoundManager>();
					}
				}
				return s_Instance;
			}
		}

		void Awake()
		{
			// Sources are matched to SOUND_INDEX by their order on the GameObject.
			audioSources = GetComponents<AudioSource> ();
			bool isOn = PlayerPrefs.GetInt ("config.isSoundEffect", 1) == 1 ? true : false;

			for (int i = 0; i < audioSources.Length; ++i) {
				audioSources [i].volume = PlayerPrefs.GetFloat ("config.soundEffectVolume", 1f);
				// When the effects switch is off, every source is set to volume 0 whatever volume
				// is stored.
				if (!isOn) {
					audioSources [i].volume = 0;
				}
			}
		}

		public void PlayCatchSoul()
		{
			audioSources[(int)SOUND_INDEX.CATCH_SOUL].Play();
		}

		public void PlaySoulMax()
		{
			audioSources[(int)SOUND_INDEX.SOUL_MAX].Play();
		}

		public void PlayTouchHim()
		{
			audioSources[(int)SOUND_INDEX.TOUCH_HIM].Play();
		}
	}
}
