/*
 * Resets story progress to a chosen chapter for a guardian-point cost. SetResetChapterMsg picks an
 * index into the parallel msg and countMsg arrays that sets the title and the price.
 * OnClickResetButton checks the player's guardian points against that price and shows a not-enough
 * popup if they fall short. Otherwise it writes the reset into PlayerPrefs, zeroes storyPoint and
 * sends the request to the server.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetController : MonoBehaviour
{
	public NetController netController;
	public AlertPageController alertPageController;
    public GameObject resetPanel;
    public GameObject waitResetPanel;
    public int resetChapter;
    public int resetIndex;
    public string resetChapterMsg;
    public Text titleText;
    public Button[] resetButton;
    private int resetCode;
    private string[] msg = new string[] { "第一章", "第二章", "第三章", "第四章", "第五章", "第六章" };
    /// <summary>
    /// Cost per index, matching msg by position; index 2 costs 30.
    /// </summary>
    private int[] countMsg = new int[] { 0, 10, 30, 50, 80, 100 };
    private int[] chapter = new int[] { 0, 3, 6, 8, 10, 12 };

    void Awake()
    {

    }


    public void SetResetChapter(int _resetChapter)
    {
        resetChapter = _resetChapter;
    }
    public void SetResetChapterMsg(int code)
    {
		resetIndex = code;
        // code must be 0 to 5, since msg and countMsg each hold six entries.
        resetChapterMsg = "重置到" + msg[code];
        titleText.text = string.Format("X {0} 從{1}開始?", countMsg[code], msg[code]);
    }
    public void OnClickResetButton()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        int tmpResetChapter = resetChapter - 1;
        int guardianPoint = CurrencyInfoController.Instance.currencyInfo.guardianPoint;
        Debug.Log("OnClickResetButton:->" + tmpResetChapter);
        // Example: 40 guardian points with resetIndex 3, which costs 50, takes this branch and
        // spends nothing.
        if (guardianPoint < countMsg[resetIndex])
        {
            Debug.Log("OnClickResetButton No Money!");
            alertPageController.CancelPopUp(resetPanel);
            alertPageController.DelayPopUp("Not Enough Image");
            return;
        }
        int oringinalProgress = PlayerPrefs.GetInt("Story Progress", 0);
        Debug.Log("resetChapter－＞" + resetChapter);
        {
			alertPageController.CancelPopUp(resetPanel);
            alertPageController.DelayPopUp("Wait Respone Image");
            // Stores resetChapter itself, not the decremented value logged above. "Is Flower" is
            // set only for index 5.
            PlayerPrefs.SetInt("Story Progress", resetChapter);
            PlayerPrefs.SetInt("Reset Story Point", 1);
            PlayerPrefs.SetString("Reset Msg", resetChapterMsg);
			PlayerPrefs.SetInt("Is Flower", resetIndex == 5 ? 1 : 0);
            PlayerPrefs.Save();
            CurrencyInfoController.Instance.currencyInfo.storyPoint = 0;
			CurrencyInfoController.Instance.SaveAll();
			// The server receives the index 1-based, so index 0 is sent as 1.
			netController.patchReset(resetIndex+1);
        }

    }
}
