/*
 * Scroller cell holding a row of up to three tokens: SetData stores each token, sets its name
 * label and loads its icon from Resources, and a tap passes the stored token to the album UI
 * controller's info view.
 */
using EnhancedUI.EnhancedScroller;
using ZenriNex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TokenCellView : EnhancedScrollerCellView
{
    public RawImage[] image = null;
    public int startIndex;

    public TokenInfo[] tokenInfos = new TokenInfo[3];

    public void HideAll()
    {
        image[0].gameObject.SetActive(false);
        image[1].gameObject.SetActive(false);
        image[2].gameObject.SetActive(false);
    }

    public void Hide(int index)
    {
        image[index].gameObject.SetActive(false);
    }

    public void SetStartIndex(int startIndex)
    {
        this.startIndex = startIndex;
    }

    public void SetData(int index, TokenInfo tokenInfo)
    {
        Debug.Log("Index " + index);

        tokenInfos[index] = tokenInfo;
       
        // Child 2 of each slot holds the name label and child 0 the icon; an icon name with no
        // matching resource leaves the texture null.
        image[index].transform.GetChild(2).GetComponent<Text>().text = tokenInfo.name;
        image[index].gameObject.SetActive(true);
        image[index].transform.GetChild(0).GetComponent<RawImage>().texture = Resources.Load("Graphic/Token/" + tokenInfo.iconName) as Texture;
    }

    public void SetHide(int index)
    {
        image[index].gameObject.SetActive(false);
    }

    public override void RefreshCellView()
    {

    }

    public void OnClickMarkButton(int index)
    {

    }

    public void OnClickShow(int index)
    {
        DaltaLor.UiController.Instance.ShowTokenInfo(this.tokenInfos[index]);
        ButtonSoundController.Instance.PlayOn();
    }
}
