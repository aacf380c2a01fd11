/*
 * Validates sign-up form fields and loads them into the network controller's sign-up record before
 * a sign-in request is sent. Each button runs its checks in a fixed order and stops at the first
 * failure, showing that failure's message in a popup through ShowNetMsg. OnClickSendButton sends
 * the entered names with a fixed job and birth date, while OnClickOkButton needs only email and
 * password and fills the rest with fixed defaults. GotoRegisterPage switches to the registration
 * panel as a new account.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignUpInput : MonoBehaviour {

    public AlertPageController alertPageController;
    public GameObject netMsgObj;
    public Text netMsgText;

    public InputField firstNameInput;
    public InputField lastNameInput;
    public InputField emailInput;
    public InputField passwordInput;
    public InputField confirmPasswordInput;
    public InputField yearInput;
    public InputField monthInput;
    public InputField dayInput;

    public NetController netController;
    public GameObject registerPanel;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// The popup is opened before its text is set, and every error uses the same message object.
    /// </summary>
    private void ShowNetMsg(string msg) {
        alertPageController.PopUp(netMsgObj);
        netMsgText.text = msg;
    }

    public bool IsValidEmailAddress(string s) {
        var regex = new System.Text.RegularExpressions.Regex(@"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        return regex.IsMatch(s);
    }

    public void OnClickSendButton() {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        if (emailInput.text == string.Empty) {
            ShowNetMsg("請輸入你的電郵");
            return;
        }
        if (!IsValidEmailAddress(emailInput.text)) {
            ShowNetMsg("請輸入正確電郵格式");
            return;
        }

        if (firstNameInput.text == string.Empty) {
            ShowNetMsg("請輸入至少一個字元的姓氏");
            return;
        }

        if (lastNameInput.text == string.Empty) {
            ShowNetMsg("請輸入至少一個字元的名字");
            return;
        }
        if (passwordInput.text == string.Empty) {
            ShowNetMsg("請輸入密碼");
            return;
        }
        if (confirmPasswordInput.text == string.Empty) {
            ShowNetMsg("請輸入確認密碼");
            return;
        }

        // Passwords need at least six characters: "abcde" is rejected and "abcdef" passes.
        if (passwordInput.text.Length < 6) {
            ShowNetMsg("密碼不能少於六個字");
            return;
        }
        if (confirmPasswordInput.text.Length < 6) {
            ShowNetMsg("密碼不能少於六個字");
            return;
        }
        // Compared only after both lengths pass, so a short confirmation reports the length
        // message rather than a mismatch.
        if (passwordInput.text != confirmPasswordInput.text) {
            ShowNetMsg("密碼與確認密碼不同");
            return;
        }

        netController.signUpInfo.first_name = firstNameInput.text;
        netController.signUpInfo.last_name = lastNameInput.text;
        netController.signUpInfo.email = emailInput.text;
        netController.signUpInfo.password = passwordInput.text;
        netController.signUpInfo.password_confirmation = confirmPasswordInput.text;
        // Job and birth date are not on this form, so fixed values are sent.
        netController.signUpInfo.job = "2,師奶";
        netController.signUpInfo.doy = 2000;
        netController.signUpInfo.dom = 7;
        netController.signUpInfo.dod = 1;
        netController.RequestSignIn();
    }

    public void OnClickOkButton() {
        ZenriNex.ButtonSoundController.Instance.PlayOn();
        if (emailInput.text == string.Empty) {
            ShowNetMsg("請輸入電郵");
            return;
        }
        if (!IsValidEmailAddress(emailInput.text)) {
            ShowNetMsg("請輸入正確電郵格式");
            return;
        }
        if (passwordInput.text == string.Empty) {
            ShowNetMsg("請輸入6個字以上的密碼");
            return;
        }
        if (confirmPasswordInput.text == string.Empty) {
            ShowNetMsg("請輸入6個字以上的確認密碼");
            return;
        }
        if (passwordInput.text.Length < 6) {
            ShowNetMsg("密碼不能少於六個字");
            return;
        }
        if (confirmPasswordInput.text.Length < 6) {
            ShowNetMsg("確認密碼不能少於六個字");
            return;
        }
        if (passwordInput.text != confirmPasswordInput.text) {
            ShowNetMsg("密碼與確認密碼不同");
            return;
        }

        // Only email and password come from the form here; names, job and a birth date one year
        // later than the send path's are filled with fixed values.
        NetController.SignUpInfo signUpInfo = netController.signUpInfo;
        signUpInfo.email = emailInput.text;
        signUpInfo.password = passwordInput.text;
        signUpInfo.password_confirmation = confirmPasswordInput.text;
        signUpInfo.last_name = "Default";
        signUpInfo.first_name = "Default";
        signUpInfo.job = "2,師奶";
        signUpInfo.doy = 2001;
        signUpInfo.dom = 7;
        signUpInfo.dod = 1;
        // This object is passed as the receiver before NewRequestSignIn, which the send path does
        // not do.
        netController.receiptObject = this.gameObject;
        netController.NewRequestSignIn();
    }

    public void GotoRegisterPage() {
        this.gameObject.SetActive(false);
        registerPanel.SetActive(true);
        // Marks the registration as a new account so RegisterPage's OK button takes the
        // patch-and-go-to-main path.
        registerPanel.GetComponent<RegisterPage>().SetOldAccout(false);
        alertPageController.CancelPopUp();
    }
}
