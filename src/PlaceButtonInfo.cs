/*
 * Drives one place-selection button. Setup fills its fields and labels from
 * PlaceInfoDataController by list index. SetLock dims the button and blocks clicks, and
 * OnClickPlace highlights it among its siblings before passing its id to UiController. The visuals
 * rely on a fixed child layout: child 1 holds the text board, and that board's child 0 holds the
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using RendaLia;
using I2.Loc;

public class PlaceButtonInfo : MonoBehaviour
{
    public int placeId;
    public string place;
    public int goodFeelPercent;
    public int successRate;
    public float needTime;
    public Button button;
    public Image placeImage;
    public Text placeText;
    public Text goodFeelPercentText;
    public bool locked;

    public Sprite nonSelectBG;
    public Sprite selectBG;
    public Sprite nonSelectTextBD;
    public Sprite selectTextBD;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickPlace()
    {
        //クリックされたとき、場所をUIへ表示する。
        if(!locked)
        {
            ZenriNex.ButtonSoundController.Instance.PlayOn();

            // Resets the first nine siblings to the unselected look before highlighting this one,
            // so the parent must have at least nine children with this same child layout.
            for (int i = 0; i < 9; i++)
            {
                Transform child = transform.parent.GetChild(i);
                child.GetComponent<Image>().sprite = nonSelectBG;
                child.GetChild(1).GetComponent<Image>().sprite = nonSelectTextBD;
                child.GetChild(1).GetChild(0).GetComponent<Text>().color = new Color(0.396f, 0.271f, 0.243f);
            }

            GetComponent<Image>().sprite = selectBG;
            transform.GetChild(1).GetComponent<Image>().sprite = selectTextBD;
            placeText.color = new Color(0.788f, 0.431f, 0.4f);

            // Passes the place id set by Setup, which need not equal the list index Setup was
            // given.
            UiController.Instance.OnClickPlace(placeId, this.gameObject);
        }
    }

    public void SetLock(bool flag)
    {
        locked = flag;

        Image image = button.GetComponent<Image>();
        // A locked button gets a half-transparent black overlay, an unlocked one becomes fully
        // transparent, and child 1 is active only while locked.
        image.color = flag ? new Color(0, 0, 0, 0.5f) : Color.clear;
        button.transform.GetChild(1).gameObject.SetActive(flag ? true : false);

        button.transform.GetChild(0).GetComponent<Image>().color = flag ? new Color(0, 0, 0, 0.5f) : Color.clear;
    }

    public void Setup(int index)
    {
        PlaceInfoDataController placeInfoController = UiController.Instance.mainDataObj.GetComponent<PlaceInfoDataController>();
        // index is a position in the loaded list, not a place id.
        PlaceInfo placeInfos = placeInfoController.GetPlaceInfo(index);

        placeId = placeInfos.id;
        place = LocalizationManager.GetTranslation(placeInfos.name);
        Debug.Log("............> "+ placeInfos.name + " " + placeInfos.id.ToString()
                 + " T:"+ placeInfos.needTimePoint.ToString());
        goodFeelPercent = placeInfos.goodFeelPoint;
        successRate = placeInfos.successPoint;
        needTime = placeInfos.needTimePoint;
        placeText.text = place;
        goodFeelPercentText.text = goodFeelPercent.ToString() + "%";
    }
}
