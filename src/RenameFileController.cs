/*
 * On a button click, checks one fixed folder. If it exists, every file in it is renamed by
 * appending ".bytes", and each path is listed under "OK" in msgText. Otherwise "Not OK" is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class RenameFileController : MonoBehaviour {

    public Text msgText;

    // Use this for initialization
    void Start () {
		
    }
	
    // Update is called once per frame
    void Update () {
		
    }

    public void OnClickButton()
    {
        string root = Path.Combine("/", "User");

        if (Directory.Exists("C:/Users/SampleUser/Documents/character/Main")) {
            msgText.text = "OK";
            string[] filePath = Directory.GetFiles("C:/Users/SampleUser/Documents/character/Main");
            for (int i = 0; i < filePath.Length; i++) {
                msgText.text += "\n" + filePath[i];
                // GetFiles is read again on each click, so a second click renames the files that
                // already end in ".bytes", giving ".bytes.bytes".
                File.Move(filePath[i], filePath[i] + ".bytes");
            }
        }else{
            msgText.text = "Not OK";
        }
    }
}
