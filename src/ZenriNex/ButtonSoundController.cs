/*
 * Plays a button "on" or "off" sound unless sound effects are switched off in the settings.
 * Instance finds the scene's controller or makes a new one. Awake makes sure both AudioSources
 * exist before Reset reads the saved switch and volume. Reset can be called again later to pick up
 * changed settings.
 */
namespace ZenriNex
{
	using UnityEngine;

	public class ButtonSoundController : MonoBehaviour {
		private static ButtonSoundController s_Instance;

		public AudioSource buttonOnSound;
		public AudioSource buttonOffSound;
		public bool isOn = true;
		public float volume = 1;

		public static ButtonSoundController Instance
		{
			get {
				if (s_Instance == null) {
					s_Instance = FindObjectOfType(typeof (ButtonSoundController)) as ButtonSoundController;
					
					if (s_Instance == null) {
						GameObject _obj = new GameObject("ButtonSoundController");
						s_Instance = _obj.AddComponent<ButtonSoundController>();
					}
				}
				return s_Instance;
			}
		}

		void Awake()
		{
			// One made by Instance has no sounds assigned: it gets silent sources of its own.
			if (buttonOnSound == null) buttonOnSound = gameObject.AddComponent<AudioSource>();
			if (buttonOffSound == null) buttonOffSound = gameObject.AddComponent<AudioSource>();
			// Reset sets the volume on both sources, so it must come after the sources are
			// created.
			Reset();
		}

		public void PlayOn()
		{
			if (isOn) {
				buttonOnSound.Play();
			}
		}

		public void PlayOff()
		{
			if (isOn) {
				buttonOffSound.Play();
			}
		}

		public void Reset()
		{
			// The keys default to 1, so sound is on at full volume until a setting is stored.
			isOn = PlayerPrefs.GetInt("config.isSoundEffect", 1) == 1;
			volume = PlayerPrefs.GetFloat("config.soundEffectVolume", 1);
			buttonOnSound.volume = volume;
			buttonOffSound.volume = volume;
		}
	}
}
