/*
 * Fills a token popup with a token's name, image and text, then opens it with a scale-up
 * animation. The panel is reused between tokens and only overwrites fields that have new data.
 */
using UnityEngine;
using UnityEngine.UI;

public class TokenInfoPanelController : MonoBehaviour
{
    public Image image;
    public RawImage tokenImage;
    public Text text;
    public Text description;
    TokenInfo tokenInfo;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// When imageName is empty the previous texture stays. When description is empty neither text
    /// branch runs, so the old description stays too.
    /// </summary>
    public void SetTokenInfo(TokenInfo tokenInfo)
    {
        this.tokenInfo = tokenInfo;

        text.text = tokenInfo.name;

        Debug.Log("A:-> " + tokenInfo.imageName);
        if (tokenInfo.imageName != string.Empty)
        {
            Texture tex = Resources.Load("Graphic/Token/Image/" + tokenInfo.imageName) as Texture;
            tokenImage.texture = tex;
        }

        if (tokenInfo.description != string.Empty)
        {
            if (tokenInfo.type == "WORD")
            {
                string content = tokenInfo.content;

                string name = UserInfoController.Instance.userInfo.firstName;
                // Turns a literal backslash-n from the CSV into a real newline and replaces
                // [USER_NAME] with the user's first name.
                content = content.Replace("\\n", "\n");
                content = content.Replace("[USER_NAME]", name);
                description.text = content;
            }
            else
            {
                description.text = tokenInfo.description;
            }

        }
    }

    /// <summary>
    /// Starts the image at scale zero and grows it to full size over 0.25 seconds.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        image.transform.localScale = Vector3.zero;
        iTween.ScaleTo(image.gameObject, iTween.Hash(
            "name", "ScaleStickBox",
            "scale", new Vector3(1f, 1f, 1f),
            "time", 0.25f,
            "oncomplete", "OnComplete",
            "onupdate", "OnUpdate"
        ));
    }

    public void OnComplete()
    {
    }

    public void OnClickCancelButton()
    {
        gameObject.SetActive(false);
    }

    public void OnClickOkButton()
    {
        gameObject.SetActive(false);
        ZenriNex.ButtonSoundController.Instance.PlayOn();
    }

}
