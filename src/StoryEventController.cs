/*
 * Plays a scripted dialogue scene. At Awake it reads subtitle rows from a CSV and stops the
 * background music from the Main Data Controller's BGMController. Each PlayEvent call then shows
 * the next row with its frame style, speaker name, a typed-out text effect and, for tagged rows,
 * the next voice clip. EndChapter plays the button sound, switches to the Main Game scene and
 * restarts that music.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Video;

public class StoryEventController : MonoBehaviour
{
    public class SubTitle
    {
        public string content = string.Empty;
        public int frameType = 1;
        public string name = string.Empty;
        public string clipTag = string.Empty;
    }

    public TextAsset csv;
    public Image dialogueBox, nameBox;
    public Text text, nameText;
    private int subTitleIndex = 0;
    private int soundIndex = 0;
    public Sprite talkBox1;
    public Sprite talkBox2;
    public Color textColor1;
    public Color textColor2;
    public AudioClip[] sound;
    public AudioSource charSoundAS;

    public List<SubTitle> subTitleList = new List<SubTitle>();
    private GameObject mainDataObj;
    private string showString;

    // Use this for initialization
    void Awake()
    {
        mainDataObj = GameObject.Find("Main Data Controller");
        if(mainDataObj == null)
        {
            Debug.Log("Not found Main Data Controller");
            // When the scene starts without the Main Data Controller, the loading screen prefab is
            // instantiated and the lookup is repeated. StopBGM at the end of Awake needs that
            // object found.
            GameObject loadingScreen = Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject))) as GameObject;
            if(loadingScreen != null)
            {
                Debug.Log("Resources load OK" + loadingScreen.name);
                loadingScreen.name = "Loading Screen Landscape Canvas";
                mainDataObj = GameObject.Find("Main Data Controller");
            }
        }
        else
        {
            Debug.Log("mainDataObj = " + mainDataObj.name);
        }
        string[,] data = CSVReader.SplitCsvGrid(csv.text);
        // Row 0 is skipped as a header. Columns 0, 1, 2 and 7 give the text, frame type, speaker
        // name and clip tag.
        for (int i = 1; i < data.GetUpperBound(1); i++)
        {
            SubTitle subTitle = new SubTitle();
            subTitle.content = data[0, i];
            subTitle.frameType = int.Parse(data[1, i]);
            subTitle.name = data[2, i];
            subTitle.clipTag = data[7, i];
            subTitleList.Add(subTitle);
        }
        mainDataObj.GetComponent<BGMController>().StopBGM();
    }

    private void Start()
    {
        if (PlayerPrefs.HasKey("Play Memory"))
        {
            PlayerPrefs.DeleteKey("Play Memory");
            PlayerPrefs.Save();
        }
        dialogueBox.gameObject.SetActive(false);
    }

    private void ShowText()
    {
        // iTween calls UpdateValue by name on each update, with a count rising from 0 to the text
        // length over 0.5 seconds. Renaming that method breaks the typing effect.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", showString.Length, "time", 0.5f, "onupdatetarget", this.gameObject, "onupdate", "UpdateValue"));
    }
    private void UpdateValue(int value)
    {
        text.text = showString.Substring(0, value);
    }

    public void PlayEvent()
    {
        SubTitle subTitle = subTitleList[subTitleIndex];

        dialogueBox.gameObject.SetActive(true);

        // Frame Type
        if(subTitleList[subTitleIndex].frameType == 1)
        {
            dialogueBox.sprite = talkBox1;
            text.color = textColor1;
        }
        else
        {
            dialogueBox.sprite = talkBox2;
            text.color = textColor2;
        }

        // Context
        showString = subTitleList[subTitleIndex].content;
        ShowText();

        // Name
        nameText.text = subTitleList[subTitleIndex].name;
        nameBox.gameObject.SetActive(nameText.text != string.Empty);

        // Sound
        if(subTitleList[subTitleIndex].clipTag != string.Empty)
        {
            // soundIndex advances only on tagged rows, so the sound array follows the order in
            // which tagged rows appear. If only rows 1 and 3 have tags, they play sound[0] and
            // sound[1].
            charSoundAS.clip = sound[soundIndex];
            charSoundAS.Play();
            soundIndex++;
        }

        // Index Increase
        subTitleIndex++;
    }

    public void EndChapter()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        EasyLoading.Instance.ChangeScene("Main Game");
        mainDataObj.GetComponent<BGMController>().PlayBGM();
    }

}
