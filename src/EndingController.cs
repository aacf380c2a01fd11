/*
 * Fills the ending result screen for the ending stored in GameInfo and grants that ending's reward
 * item. SetEnding is the full path: it reports the ending to the net controller, saves the label
 * to PlayerPrefs and adds the item. SetEndingUi repeats the display and the item grant, but
 * without the report or the save.
 */
using UnityEngine;
using UnityEngine.UI;
using OWMainGame;

public class EndingController : MonoBehaviour
{
    public int rewardCode;
    public GameUiController gameUiController;
    public GameObject firstObj;
    public GameObject againObj;
    public Image iconImage;
    public Text endingText;
    public Text itemNameText;
    public Text goodFeelText;
    public Text soulText;
    public Text spiritText;
    public Text storyText;

    public void SetEnding(GameInfo gameInfo)
    {
        // An ending code outside 1 to 3 matches no case, so rewardCode stays 0 and endingText
        // keeps its previous text.
        rewardCode = 0;
        bool firstTime = gameInfo.trueEnding == false && gameInfo.normalEnding == false && gameInfo.badEnding==false;
        switch (gameInfo.currentEnding)
        {
            case 1: //True
                endingText.text = "True Ending";
                rewardCode = 622;
                // Each ending sends its own one-letter code through PatchEndingReward.
                gameUiController.netController.PatchEndingReward("t");
                break;
            case 2: //Normal
                endingText.text = "Normal Ending";
                rewardCode = 506;
                gameUiController.netController.PatchEndingReward("n");
                break;
            case 3: //Bad
                endingText.text = "Bad Ending";
                rewardCode = 317;
                gameUiController.netController.PatchEndingReward("b");
                break;
        }

        // The stored value is the label text, so something is written even when no case matched.
        PlayerPrefs.SetString("Last Ending", endingText.text);

        WearItemInfo wearItemInfo = WearItemInfoController.Instance.GetByItemId(rewardCode);
        itemNameText.text = wearItemInfo.itemName;
        string path = "Graphic/Wear/icon/" + wearItemInfo.iconName;
        goodFeelText.text = wearItemInfo.goodFeelPoint.ToString() + "%";
        soulText.text = wearItemInfo.soulPoint.ToString()+"%";
        spiritText.text= wearItemInfo.spiritPoint.ToString() + "%";
        storyText.text= wearItemInfo.storyPoint.ToString() + "%";

        // If no sprite exists at that Resources path, the previous icon stays on screen.
        Sprite sprite = Resources.Load<Sprite>(path);
        if (sprite != null)
        {
            iconImage.sprite = sprite;
        }

        // firstEnd picks which of the two panels is visible; exactly one of them is active
        // afterwards.
        if (gameInfo.firstEnd)
        {
            firstObj.SetActive(true);
            againObj.SetActive(false);
        }
        else
        {
            firstObj.SetActive(false);
            againObj.SetActive(true);
        }

        // The reward is added on every call. PlayerPrefs.Save then flushes PlayerPrefs to disk,
        // including the label written above.
        WearClothController.Instance.Add(rewardCode, true);        
        PlayerPrefs.Save();
    }

    public void SetEndingUi(GameInfo gameInfo)
    {
        // Unlike SetEnding, this method does not reset rewardCode, so an unmatched ending code
        // reuses the previous reward item.
        switch (gameInfo.currentEnding)
        {
            case 1: //True
                endingText.text = "True Ending";
                rewardCode = 622;
                break;
            case 2: //Normal
                endingText.text = "Normal Ending";
                rewardCode = 506;
                break;
            case 3: //Bad
                endingText.text = "Bad Ending";
                rewardCode = 317;
                break;
        }

        WearItemInfo wearItemInfo = WearItemInfoController.Instance.GetByItemId(rewardCode);
        itemNameText.text = wearItemInfo.itemName;
        string path = "Graphic/Wear/icon/" + wearItemInfo.iconName;
        goodFeelText.text = wearItemInfo.goodFeelPoint.ToString() + "%";
        soulText.text = wearItemInfo.soulPoint.ToString() + "%";
        spiritText.text = wearItemInfo.spiritPoint.ToString() + "%";
        storyText.text = wearItemInfo.storyPoint.ToString() + "%";

        Sprite sprite = Resources.Load<Sprite>(path);
        if (sprite != null)
        {
            iconImage.sprite = sprite;
        }

        if (gameInfo.firstEnd)
        {
            firstObj.SetActive(true);
            againObj.SetActive(false);
        }
        else
        {
            firstObj.SetActive(false);
            againObj.SetActive(true);
        }

        WearClothController.Instance.Add(rewardCode, true);
    }
}
