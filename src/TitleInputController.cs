using UnityEngine;
using UnityEngine.UI;

public class TitleInputController : MonoBehaviour
{
	public Text label;
	public InputField inputField;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Fills the caption and the editable text in one call.
	/// </summary>
	public void SetData(string title , string inputText)
	{
		this.label.text = title;
		inputField.text = inputText;
	}
}
