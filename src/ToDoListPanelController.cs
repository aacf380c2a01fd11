using UnityEngine;
using UnityEngine.UI;
using JalteVia;


/// <summary>
/// Sets the date heading of the to-do list.
/// </summary>
public class ToDoListPanelController : MonoBehaviour {
	private UiController uiController;
	public Text dateText;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetupUiController(UiController uiController) {
		this.uiController = uiController;
	}

	public void SetDateText(string text) {
		dateText.text = text;
	}
}
