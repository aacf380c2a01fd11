/*
 * Confirmation dialog for replaying an unlocked memory: SetMemoryInfo stores the entry and fills
 * the prompt, Show pops the box in, and the OK button writes the replay choice to PlayerPrefs and
 * loads the matching scene.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenriNex;

namespace DaltaLor
{
    public class DialogController : MonoBehaviour
    {
        public Image image;
        public Text text;

        MemoryInfo memoryInfo;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void SetMemoryInfo(MemoryInfo memoryInfo)
        {
            this.memoryInfo = memoryInfo;

            this.text.text = "是否回憶〈" + memoryInfo.description + "〉劇情？";
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
            // The box starts at zero scale and iTween grows it to full size over a quarter second.
            image.transform.localScale = Vector3.zero;
            iTween.ScaleTo(image.gameObject, iTween.Hash("name", "ScaleStickBox", "scale", new Vector3(1, 1, 1), "time", 0.25f, "oncomplete", "OnComplete", "onupdate", "OnUpdate"));
        }

        public void OnClickCancelButton()
        {
            this.gameObject.SetActive(false);
            ButtonSoundController.Instance.PlayOn();
        }

        public void OnClickOkButton()
        {
            ButtonSoundController.Instance.PlayOn();
            this.gameObject.SetActive(false);

            PlayerPrefs.SetInt("Play Memory", memoryInfo.chapter);
            PlayerPrefs.SetString("My Memory", memoryInfo.parameter3);

            //從劇情進入，是否顯示花
            PlayerPrefs.SetInt("Old Is Flower", PlayerPrefs.GetInt("Is Flower", 0));
            // The current flower flag is copied to Old Is Flower before being zeroed for the
            // replay.
            PlayerPrefs.SetInt("Is Flower", 0);
            // STORY entries replay inside the Main Game scene; any other type uses parameter3 as
            // the scene name to load.
            if (memoryInfo.type == "STORY")
            {
                EasyLoading.Instance.ChangeScene("Main Game");
            }
            else
            {
                EasyLoading.Instance.ChangeScene(memoryInfo.parameter3);
            }

            PlayerPrefs.Save();
        }
    }
}
