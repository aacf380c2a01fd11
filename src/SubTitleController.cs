/*
 * Plays timed subtitles for a story scene. Awake loads rows from the CSV asset chosen by a saved
 * step, and Update shows each row once its TimeLine seconds have passed since Start. Each line is
 * typed out by an iTween value tween that calls UpdateValue; OnClickFast either finishes the line
 * and speeds up the background, or leaves the scene once the background has stopped. Awake also
 * looks for the main data object and instantiates a loading prefab when it is not found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubTitleController : MonoBehaviour
{
    public Image dialogueBox;
    public Image nameBox;
    public Text text;
    public Text nameText;
    public StoryBgController storyBgController;
    public TextAsset[] csv;
    /// <summary>
    /// TimeLine is seconds from startTime, so a row timed earlier than the one before it shows on
    /// the next frame.
    /// </summary>
    public List<OWSubTitle> owSubTitleList;

    System.DateTime startTime;
    System.DateTime showTime;
    System.DateTime endTime;
    int subTitleIndex;
    GameObject mainDataObj;
    float checkPoint;
    long checkEndTicks;
    string showString;
    DateTime checkTime;

    void Awake()
    {
        mainDataObj = GameObject.Find("Main Data Controller");
        if (mainDataObj == null)
        {
            Debug.Log("Not found Main Data Controller");

            // The prefab is instantiated and Find is tried again; mainDataObj stays null if no
            // object of that name appears.
            GameObject tempMainDataControllerResource =
                (GameObject)Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject)));
            if (tempMainDataControllerResource != null)
            {
                Debug.Log("Resources load OK" + tempMainDataControllerResource.name);
                tempMainDataControllerResource.name = "Loading Screen Landscape Canvas";
                mainDataObj = GameObject.Find("Main Data Controller");
            }
        }
        else
        {
            Debug.Log("mainDataObj = " + mainDataObj.name);
        }

        owSubTitleList = new List<OWSubTitle>();
        int stepIndex = 1;
        // The saved value is the csv index, so it must be a valid index into csv; it overwrites
        // the 1 above, with 0 as its default.
        stepIndex = PlayerPrefs.GetInt("Before 500", 0);

        var grid = CSVReader.SplitCsvGrid(csv[stepIndex].text);
        // Row 0 is the header, and the loop stops before GetUpperBound(1), so the grid's last row
        // index is never read.
        for (int i = 1; i < grid.GetUpperBound(1); i++)
        {
            OWSubTitle owSubTitle = new OWSubTitle();
            owSubTitle.content = grid[0, i];
            owSubTitle.frameType = int.Parse(grid[1, i]);
            owSubTitle.name = grid[2, i];
            owSubTitle.story = int.Parse(grid[3, i]);
            owSubTitle.stop = grid[4, i];
            owSubTitle.pic = grid[5, i];
            owSubTitle.stence = int.Parse(grid[6, i]);
            owSubTitle.sound = grid[7, i];
            owSubTitle.TimeLine = float.Parse(grid[8, i]);
            owSubTitleList.Add(owSubTitle);
        }
    }

    /// <summary>
    /// Needs at least one row; the first check time is startTime plus that row's TimeLine.
    /// </summary>
    void Start()
    {
        startTime = System.DateTime.Now;
        subTitleIndex = 0;
        checkPoint = owSubTitleList[subTitleIndex].TimeLine;
        checkTime = startTime.AddSeconds(checkPoint);
    }

    // Update is called once per frame
    void Update()
    {
        System.DateTime now = System.DateTime.Now;
        if(subTitleIndex < owSubTitleList.Count)
        {
            if (now.Ticks > checkTime.Ticks)
            {
                NextSubTitle();
            }
        }
    }

    /// <summary>
    /// Shows the current row and advances. The next check time is set only while rows remain, and
    /// Update stops once the index reaches the count. The name box hides for rows with an empty
    /// name.
    /// </summary>
    void NextSubTitle()
    {
        dialogueBox.gameObject.SetActive(true);
        storyBgController.ChangeNormal();
        showString = owSubTitleList[subTitleIndex].content;
        ShowText();
        nameText.text = owSubTitleList[subTitleIndex].name;
        nameBox.gameObject.SetActive(nameText.text != string.Empty) ;
        subTitleIndex++;
        if (subTitleIndex< owSubTitleList.Count)
        {
            checkPoint = owSubTitleList[subTitleIndex].TimeLine;
            checkTime = startTime.AddSeconds(checkPoint);
        }
    }

    /// <summary>
    /// Tweens an int from 0 to the line length over 0.5 s; UpdateValue cuts the string to that many
    /// characters.
    /// </summary>
    void ShowText()
    {
        iTween.ValueTo(gameObject, iTween.Hash(new object[] {
           "from",0,
            "to",showString.Length,
            "time",0.5f,
            "onupdatetarget",gameObject,
            "onupdate","UpdateValue"
        }
        ));
    }

    void UpdateValue(int value)
    {
        text.text = showString.Substring(0,value);
    }

    /// <summary>
    /// When the background has stopped, the click goes to the main scene; otherwise the typing
    /// tween stops and the full line is shown at once.
    /// </summary>
    public void OnClickFast()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        if (storyBgController.isStop)
        {
            EasyLoading.Instance.ChangeScene("Main Game");
        }
        else
        { 
            storyBgController.ChangeFast();
            iTween.Stop(gameObject);
            text.text = showString;
        }
    }
}
