/*
 * Handles the email login form. The login button copies both fields into the network controller's
 * login info and rejects an empty email or password with a message. In new-game mode it then opens
 * the register panel for an existing account and hides this page. Otherwise it requests a login.
 * The Google and user buttons forward straight to the network controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPage : MonoBehaviour
{
    public InputField loginNameInputField;
    public InputField passwordInputField;

    [Header("Other UI")]
    public GameObject registerPage;
    public GameObject alertPanel;
    public Text alertText;
    public Button alertButton;
    public NetController netController;
    public GameObject registerPanel;
    public GameObject statusBar;
    private bool isNewGame;
    void Start()
    {
        alertPanel.SetActive(false);
    }

    void Update()
    {

    }
    public void SetIsNewGame(bool flag)
    {
        isNewGame = flag;
    }
    public void OnClickLoginButton()
    {
        // The fields are copied before validation, so loginInfo holds the typed text even when a
        // check below returns early.
        netController.loginInfo.email = loginNameInputField.text;
        netController.loginInfo.password = passwordInputField.text;
        // Email is checked first, so when both fields are empty only the email message is shown.
        if (loginNameInputField.text == string.Empty)
        {
            netController.ShowNetMsg("請輸入電郵",true,0,false);
            return;
        }

        if (passwordInputField.text == string.Empty)
        {
            netController.ShowNetMsg("請輸入密碼",true,0,false);
            return; 
        }
        if (isNewGame)
        {
            registerPanel.SetActive(true);
            registerPanel.GetComponent<RegisterPage>().SetOldAccout(true);
            gameObject.SetActive(false);
        }
        else
        {
            netController.RequestLogin(false);
        }
		// The button sound plays only on paths that pass both empty checks.
		ZenriNex.ButtonSoundController.Instance.PlayOn();

    }
    public void OnClickGuestLoginButton()
    {
    }
    public void OnClickRegisterButton()
    {
    }
	public void OnClickGoogleLogin()
	{
        netController.RequestGoogleLogin();
	}
    public void OnClickUserButton()
    {
        netController.RequestUser();
    }
}
