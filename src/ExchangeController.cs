/*
 * Redeems a promotion code. OnClickExchange switches the popup to the network message, registers
 * this object as the network controller's receipt object and sends the code. ShowPromotionReward
 * parses the JSON reply into seven counters and passes them to the reward popup.
 */
using UnityEngine;
using UnityEngine.UI;
public class ExchangeController : MonoBehaviour
{
    public NetController netController;
    public InputField inputField;
	public AlertPageController alertPageController;
    // Use this for initialization
    void Start()
    {

    }
    void Update()
    {

    }
    public void OnClickExchange()
    {
        string promoCode = inputField.text;
		alertPageController.DelayPopUp("Net Msg Image");
		netController.receiptObject = gameObject;
		netController.ShowNetMsg("連接伺服器中",false, 0, false);
		netController.patchPromotion(promoCode);
    }
	public void Reinput()
	{
		alertPageController.DelayPopUp("Exchange Image");
	}
	public void ShowPromotionReward(string text)
	{
		Debug.Log("ShowPromotionReward: -> " + text);

		var node = SimpleJSON.JSON.Parse(text);
		int soul = node["soul"];
		int talisman = node["talisman"];
		int favorability = node["favorability"];
		int f_up = node["f_up"];
		int s_up = node["s_up"];
		int t_down = node["t_down"];
		int wear_item = node["wear_item"];

		// DelayPopUp sets currentObj at once, so the GetComponent below reads the reward image
		// even though it only appears after the previous popup shrinks.
		alertPageController.DelayPopUp("Reward Image");
		var getReward = alertPageController.currentObj.GetComponent<GetRewardController>();
		getReward.SetUpByPromot(soul, talisman, favorability, f_up, s_up, t_down, wear_item);
	}
}
