/*
 * Hides the logo and shows the start page after two seconds, or at once when the one-shot "No
 * Logo" preference is 1, which is then deleted.
 */
using UnityEngine;

public class LogoController : MonoBehaviour
{
    public GameObject startPage;
    void Start()
    {
		int noLogo = PlayerPrefs.GetInt("No Logo",0);
		if(noLogo == 1)
		{
			ClosePage();
			PlayerPrefs.DeleteKey("No Logo");
			PlayerPrefs.Save();
		}
		else
		{
			Invoke("ClosePage",2f);
		}
    }

    void Update()
    {

    }

    private void ClosePage()
    {

        gameObject.SetActive(false);
        startPage.SetActive(true);
    }
}
