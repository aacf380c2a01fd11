/*
 * Loads tutorial entries from a CSV asset in an AssetBundle during Awake, and shows help pages by
 * instantiating prefabs from Resources/Tutor into mainPanel while hiding the working area and
 * bottom bar. OnClickTutorialButton maps ids 0 to 11 and 21 to 23 to prefab names; any other id
 * does nothing.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One CSV row: id, title, content and photo name, in column order.
/// </summary>
public class TutorialInfo
{
    public int id = 0;
    public string title = string.Empty;
    public string content = string.Empty;
    public string photoName = string.Empty;
}


public class TutorialController : MonoBehaviour
{
    public List<TutorialInfo> tutorialInfos = new List<TutorialInfo>();
    public AlertPageController alertPageController;
    public GameObject aboutMsgObj;
    public Text titleText;
    public Text contentText;
    public Image image;

    public TextAsset csv;
    public GameObject mainPanel;
    public GameObject workingArea;
    public GameObject bottomBar;

    private GameObject tutorObj;

    private int tutorFlag = 0;

    void Awake()
    {

        string streamingAssetsPath = Application.streamingAssetsPath;
		// The bundle file is read from persistentDataPath/AB/myomamori_info; LoadFromFile returns
		// null when it cannot load it.
		streamingAssetsPath = Path.Combine(Application.persistentDataPath,"AB");
        string path = Path.Combine(streamingAssetsPath, "myomamori_info");
        AssetBundle bundle = AssetBundle.LoadFromFile(path);

        Object go = bundle.LoadAsset("Tutorial");
        csv = (TextAsset)Instantiate(go);


        // Unload(false) releases the bundle but leaves objects already loaded from it, so csv
        // stays usable.
        bundle.Unload(false);

        // The grid is indexed [column, row]. The loop starts at row 1, skipping row 0, and stops
        // before GetUpperBound(1); an upper bound of 5 reads rows 1 to 4. int.Parse throws on a
        // non-numeric id.
        string[,] grid = CSVReader.SplitCsvGrid(csv.text);
        for (int i = 1; i < (grid.GetUpperBound(1)); i++)
        {
            TutorialInfo tutorialInfo = new TutorialInfo();
            tutorialInfo.id = int.Parse(grid[0, i]);
			tutorialInfo.title = grid[1, i];
			tutorialInfo.content = grid[2, i];
            tutorialInfo.photoName = grid[3, i];
            Debug.Log(tutorialInfo.title);
            tutorialInfos.Add(tutorialInfo);
        }

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OldOnClickTutorialButton(int id)
    {

        // List.Find returns null when no entry has the id; the about popup below opens either way.
        TutorialInfo tutorialInfo =
            tutorialInfos.Find(delegate (TutorialInfo item) { return item.id == id; });

        alertPageController.PopUp(aboutMsgObj);
		ZenriNex.ButtonSoundController.Instance.PlayOn();
	}

    public void OnClickTutorialButton(int id)
    {
        // Each case names a prefab under Resources/Tutor; ids 12 to 20 fall to default and show
        // nothing.
        switch (id)
        {
            case 0:
                SetPage("Help Panel Main");
                break;
            case 1:
                SetPage("Help Panel Sleep");
                break;
            case 2:
                SetPage("Help Panel Take To Walk");
                break;
            case 3:
                SetPage("Help Panel Gacha");
                break;
            case 4:
                SetPage("Help Panel Alarm");
                break;
            case 5:
                SetPage("Help Panel Schedule");
                break;
            case 6:
                SetPage("Help Panel Memo");
                break;
            case 7:
                SetPage("Help Panel Wardrobe");
                break;
            case 8:
                SetPage("Help Panel Shop");
                break;
            case 9:
                SetPage("Help Panel Camera");
                break;
            case 10:
                SetPage("Help Panel Memory");
                break;
            case 11:
                SetPage("Help Panel Setting");
                break;
            case 21:
                SetPage("Setting Credit Panel");
                break;
            case 22:
                SetPage("Setting PCPD Panel");
                break;
            case 23:
                SetPage("Setting Terms of Service Panel");
                break;
            default:
                break;
        }
    }

    private void SetPage(string tutorName)
    {
        workingArea.SetActive(false);
        mainPanel.SetActive(true);
        bottomBar.SetActive(false);

        // Resources.Load returns null for an unknown name, so the prefab names in the switch must
        // match assets exactly.
        tutorObj = Instantiate(Resources.Load<GameObject>("Tutor/" + tutorName));

        // Zero offsets stretch the page to fill mainPanel, and the scale is reset to one after
        // parenting.
        tutorObj.transform.SetParent(mainPanel.transform);
        tutorObj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        tutorObj.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        tutorObj.transform.localScale = Vector3.one;
        tutorObj.SetActive(true);
    }

    public void PlayButtonSound()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }
    public void EndTutor()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        // Finds the active object named "Alert Panel" and hides it at once, without the
        // AlertPageController shrink animation.
        GameObject.Find("Alert Panel").gameObject.SetActive(false);
    }

}
