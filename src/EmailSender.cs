/*
 * Opens the device mail client with a fixed recipient, subject and body through a mailto link.
 */
using UnityEngine;

public class EmailSender : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SendEmail()
    {
        string email = "support@mail.example";
        string subject = MyEscapeURL("請問客服");
        string body = MyEscapeURL("客服人員好\r\n有關華恋の御守り……");

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        // EscapeURL encodes spaces as plus signs, which mailto fields take as a literal plus, so
        // they are turned into %20.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
