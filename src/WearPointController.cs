using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WearPointController : MonoBehaviour
{
    public GameObject wearInfoBoard;
    public GameObject priceBoard;
    public Text goodFeelingPointText;
    public Text soulPointText;
    public Text guardianPointText;
    public Text storyPointText;
    public Text priceSoulPointText;
    public Text priceGuardianPointText;
    public Text priceMoneyPointText;
    public Text topbarText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdateUi(WearItemInfo wearItemInfo)
    {
        if (wearItemInfo != null)
        {
            goodFeelingPointText.text = wearItemInfo.goodFeelPoint.ToString() + "%";
            soulPointText.text = wearItemInfo.soulPoint.ToString() + "%";
            guardianPointText.text = wearItemInfo.spiritPoint.ToString() + "%";
            storyPointText.text = wearItemInfo.storyPoint.ToString() + "%";

            priceSoulPointText.text = wearItemInfo.priceSpirit.ToString();
            priceGuardianPointText.text = wearItemInfo.priceGuardian.ToString();
            priceMoneyPointText.text = wearItemInfo.priceMoney.ToString();
        }
    }
    public void SwitchWearPage(bool wear)
    {
        if (wear)
        {
            topbarText.text = "穿著中數值";
            wearInfoBoard.gameObject.SetActive(true);
            priceBoard.gameObject.SetActive(false);
        }
        else
        {
            topbarText.text = "價格";
            wearInfoBoard.gameObject.SetActive(false);
            priceBoard.gameObject.SetActive(true);
        }
    }
    // 更新全部數據
    public void UpdateAllUi(Dictionary<int, int> wearDic)
    {
        var instance = WearItemInfoController.Instance;
        var goodFellPoint = 0;
        var soulPoint = 0;
        var spiritPoint = 0;
        var storyPoint = 0;
        foreach (KeyValuePair<int, int> pair in wearDic)
        {
            var item = instance.GetByItemId(pair.Value);
            if (item != null)
            {
                goodFellPoint += item.goodFeelPoint;
                soulPoint += item.soulPoint;
                spiritPoint += item.spiritPoint;
                storyPoint += item.storyPoint;
            }
            else
            {
#if DEBUG
                Debug.Log($"找不到物品 {pair.Value}");
#endif
            }
        }
        goodFeelingPointText.text = goodFellPoint.ToString() + "%";
        soulPointText.text = soulPoint.ToString() + "%";
        guardianPointText.text = spiritPoint.ToString() + "%";
        storyPointText.text = storyPoint.ToString() + "%";
    }
}
