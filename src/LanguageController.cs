/*
 * Applies the saved language from PlayerPrefs at start, defaulting to Chinese. OnClickChange
 * switches the I2 localization language and saves the choice for the next run.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LanguageController : MonoBehaviour {

    // Use this for initialization
    void Start() {
        string language = PlayerPrefs.GetString("Current Language", "Chinese");
        LocalizationManager.CurrentLanguage = language;
    }

    // Update is called once per frame
    void Update() {

    }

    public void OnClickChange(string language) {
        LocalizationManager.CurrentLanguage = language;
        PlayerPrefs.SetString("Current Language", language);
        PlayerPrefs.Save();
    }

}
