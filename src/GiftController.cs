/*
 * Presents a photo or token gift by sliding and fading its panel into view while the dialogue is
 * paused, then slides it away and hands control back to the dialogue. SetPhoto or SetToken stores
 * the kind and code and starts the matching dialogue node through Say. The dialogue manager's
 * giftMode flag is set when the fade-in ends and cleared as the push-down starts.
 */
using UnityEngine;

public class GiftController : MonoBehaviour
{
    public OWMainGame.GameUiController gameUiController;
    public DialogueManager dialogueManager;

    public UnityEngine.UI.Image itemImage;

    public enum GiftType
    {
        PHOTO,
        TOKEN
    }

    private GiftType giftType = GiftType.TOKEN;
    public int giftCode = 1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PullUp()
    {
        Sprite sprite;

        if (giftType == GiftType.PHOTO)
        {
            // The code is padded to two digits after "Photo0", so code 7 loads Photo007 and code
            // 12 loads Photo012.
            sprite = Resources.Load<Sprite>("Graphic/Photo/Photo0" + giftCode.ToString("00"));
        }
        else
        {
            TokenInfo tokenInfo = TokenInfoController.Instance.GetTokenInfoByUid(giftCode);
            Debug.Log("tokenInfo: " + tokenInfo.imageName);
            // Image-type tokens load imageName from the Image subfolder; all others load iconName
            // from Graphic/Token.
            if(tokenInfo.type == "IMAGE" || tokenInfo.type == "IMAGE_WORD")
            {
                sprite = Resources.Load<Sprite>("Graphic/Token/Image/" + tokenInfo.imageName);
            }
            else
            {
                sprite = Resources.Load<Sprite>("Graphic/Token/" + tokenInfo.iconName);
            }

            if (sprite == null)
                Debug.Log("Error: null");
        }


        itemImage.sprite = sprite;

        this.gameObject.SetActive(true);

        // Starts at y -144 fully transparent, rises to 44 over 1 s and fades in over 0.5 s.
        // giftMode is set when the fade ends, not when the rise ends.
        this.transform.localPosition = new Vector3(0f, -144f, 0f);
        GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);
        this.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);
        iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", 44, "time", 1f));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1f
            , "time", 0.5f, "onupdatetarget", this.gameObject, "onupdate", "UpdateValue",
            "onComplete", "OnCompletePullUp", "onCompleteTarget", this.gameObject));

        dialogueManager.Pause();

        // The dialogue resumes after 3 s on a timer, independent of the animations.
        Invoke("Resume", 3f);
    }

    public void UpdateValue(float value)
    {
        GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, value);
        this.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, value);
    }

    private void OnCompletePullUp()
    {
        dialogueManager.giftMode = true;
    }

    public void PushDown()
    {
        this.gameObject.SetActive(true);

        this.transform.localPosition = new Vector3(0f, 44f, 0f);
        GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
        this.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
        // The 1 s slide back to -144 carries the completion callback; the 0.5 s fade-out has none.
        iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", -144, "time", 1f, "onComplete", "OnCompletePushDown", "onCompleteTarget", this.gameObject));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0
            , "time", 0.5f, "onupdatetarget", this.gameObject, "onupdate", "UpdateValue"));

        dialogueManager.Pause();

        dialogueManager.giftMode = false;
    }

    private void OnCompletePushDown()
    {
        dialogueManager.Resume();
        // Once the panel is gone, the dialogue resumes and advances through its VIDE_Assign
        // component.
        dialogueManager.OnClickInteract(dialogueManager.GetComponent<VIDE_Assign>());
    }

    private void Resume()
    {
        Debug.Log("MyResume");
        dialogueManager.Resume();
    }

    public void SetPhoto(int code)
    {
        giftType = GiftType.PHOTO;
        giftCode = code;

        Say();
    }

    public void SetToken(int code)
    {
        giftType = GiftType.TOKEN;
        giftCode = code;

        Say();
    }

    public void Say()
    {
        Debug.Log("Say");
        dialogueManager.NextDialogue(giftType == GiftType.PHOTO ? "OW_P1_GIVE_PHOTO" : "OW_P1_GIVE_TOKEN");
        dialogueManager.Interact(dialogueManager.GetComponent<VIDE_Assign>(), -1, -1);
    }
};
