/*
 * A recycled EnhancedScroller row that shows a name, two amounts and up to two item icons chosen
 * by integer codes. SetData resets every text and icon the codes cover, because the scroller
 * reuses views that still show an earlier row's state.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

public class RewardCellView : EnhancedScrollerCellView
{
    public Text m_nameTextUI;
    public Text m_soul;
    public Text m_guardan;
    public int m_itemType;
    public int m_itemType2;
    public GameObject item1_time;
    public GameObject item1_success;
    public GameObject item1_goodfeel;
    public GameObject item2_time;
    public GameObject item2_success;
    public GameObject item2_goodfeel;

    /// <summary>
    /// Codes 0, 1 and 2 pick an icon and code 4 shows none. Any other value leaves the icons in
    /// whatever state the recycled view last had.
    /// </summary>
    public void SetData(ScrollerData data)
    {
        // Amounts are shown as plain numbers with no "X" prefix.
        m_nameTextUI.text = data.m_name;
        m_soul.text = data.soul.ToString();
        m_guardan.text = data.guardan.ToString();
        m_itemType = data.itemType;
        m_itemType2 = data.itemType2;

        // This first switch also hides all three second-slot icons whenever the code is 0, 1, 2 or
        // 4. The second switch then only has to turn one icon on and hide its two siblings.
        switch (m_itemType)
        {
            case 0:
                //時間
                item1_time.gameObject.SetActive(true);

                item1_success.gameObject.SetActive(false);
                item1_goodfeel.gameObject.SetActive(false);

                item2_time.gameObject.SetActive(false);
                item2_success.gameObject.SetActive(false);
                item2_goodfeel.gameObject.SetActive(false);
                break;
            case 1:
                //成功
                item1_success.gameObject.SetActive(true);

                item1_time.gameObject.SetActive(false);
                item1_goodfeel.gameObject.SetActive(false);

                item2_time.gameObject.SetActive(false);
                item2_success.gameObject.SetActive(false);
                item2_goodfeel.gameObject.SetActive(false);
                break;
            case 2:
                //いい気分
                item1_goodfeel.gameObject.SetActive(true);

                item1_success.gameObject.SetActive(false);
                item1_time.gameObject.SetActive(false);

                item2_time.gameObject.SetActive(false);
                item2_success.gameObject.SetActive(false);
                item2_goodfeel.gameObject.SetActive(false);
                break;
            case 4:
                //無し
                item1_time.gameObject.SetActive(false);
                item1_success.gameObject.SetActive(false);
                item1_goodfeel.gameObject.SetActive(false);

                item2_time.gameObject.SetActive(false);
                item2_success.gameObject.SetActive(false);
                item2_goodfeel.gameObject.SetActive(false);
                break;

        }

        // Code 4 does nothing here and relies on the first switch having cleared the second slot.
        // For example, codes (1, 2) leave item1_success and item2_goodfeel visible, while (0, 4)
        // leaves only item1_time.
        switch (m_itemType2)
        {
            case 0:
                //時間
                item2_time.gameObject.SetActive(true);

                item2_success.gameObject.SetActive(false);
                item2_goodfeel.gameObject.SetActive(false);
                break;
            case 1:
                //成功
                item2_success.gameObject.SetActive(true);

                item2_time.gameObject.SetActive(false);
                item2_goodfeel.gameObject.SetActive(false);
                break;
            case 2:
                //いい気分
                item2_goodfeel.gameObject.SetActive(true);

                item2_success.gameObject.SetActive(false);
                item2_time.gameObject.SetActive(false);
                break;
            case 4:
                //無し
                break;

        }
    }

}
