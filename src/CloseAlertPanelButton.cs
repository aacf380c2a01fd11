using UnityEngine;

public class CloseAlertPanelButton : MonoBehaviour
{
    public GameObject alertPanel;

    // Start is called before the first frame update
    void Start()
    {
        // Overrides any panel assigned in the Inspector with the shared alert page.
        alertPanel = OWMainGame.GameUiController.Instance.alertPageController.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Clicked()
    {
        alertPanel.gameObject.SetActive(false);
    }
}
