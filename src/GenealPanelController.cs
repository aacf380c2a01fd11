/*
 * While this panel is enabled, background tapping is paused and the soul list is hidden; both are
 * restored when the panel is disabled.
 */
using UnityEngine;

public class GenealPanelController : MonoBehaviour
{
    public TapBGController tapBGController;
    public SoulListController soulListController;
    // Use this for initialization
    void Awake () {
		
	}
	
	void Start () {
		
	}

    // Update is called once per frame
    void Update () {

    }

    private void OnDisable()
    {
        tapBGController.StartTap();
        soulListController.ShowForUi();
    }
    private void OnEnable()
    {
        tapBGController.StopTap();
        soulListController.HideForUi(true);
    }
}
