/*
 * Fills a reward summary with six counts, each shown as "X " followed by the number. The promotion
 * variant also shows or hides a wearable item's name and icon, looked up by id.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetRewardController : MonoBehaviour
{
    public Text soultext;
    public Text guardText;
    public Text goodText;
    public Text upGoodText;
    public Text upSucessText;
    public Text downTimeText;

    public Text wearItemName;
    public Image wearItemImage;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetUp(int soul,int guard,int good,int upGood,int upSucess,int downTime)
    {
        Debug.Log("Soul" + soul.ToString());
        soultext.text = "X " + soul.ToString();
        guardText.text = "X " + guard.ToString();
        goodText.text = "X " + good.ToString();
        upGoodText.text = "X " + upGood.ToString();
        upSucessText.text = "X " + upSucess.ToString();
        downTimeText.text = "X " + downTime.ToString();
    }

    public void SetUpByPromot(int soul, int guard, int good, int upGood, int upSucess, int downTime,int wearItem)
    {
        Debug.Log("Soul" + soul.ToString());
        soultext.text = "X " + soul.ToString();
        guardText.text = "X " + guard.ToString();
        goodText.text = "X " + good.ToString();
        upGoodText.text = "X " + upGood.ToString();
        upSucessText.text = "X " + upSucess.ToString();
        downTimeText.text = "X " + downTime.ToString();
        // An id of 0 hides the item's name and icon; any other id shows them before the lookup
        // runs.
        if(wearItem == 0)
        {
            wearItemName.gameObject.SetActive(false);
            wearItemImage.gameObject.SetActive(false);
        }
        else
        {
            wearItemName.gameObject.SetActive(true);
            wearItemImage.gameObject.SetActive(true);
            WearItemInfo tempWearItemInfo = WearItemInfoController.Instance.GetByItemId(wearItem);
            // If the id is not found, the name and image stay visible but keep whatever text and
            // sprite they had before.
            if(tempWearItemInfo != null)
            {
                wearItemName.text = tempWearItemInfo.itemName;
                string tempPath = "Graphic/Wear/icon/" + tempWearItemInfo.iconName;
                // Loads from Resources under Graphic/Wear/icon/; a missing asset leaves the image
                // with a null sprite.
                Sprite wearItemSprite = Resources.Load<Sprite>(tempPath);
                wearItemImage.sprite = wearItemSprite;
            }
        }
    }
}
