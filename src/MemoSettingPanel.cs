/*
 * Edits memo page titles. Each field in titleInputField is filled from PlayerPrefs key
 * MemoTilte_i, falling back to this panel's own default names. Saving writes the fields to
 * PlayerPrefs and to memoDataController.memoTitle, hides the panel, shows the main panel and
 * refreshes the page buttons so they re-read their titles. The number of fields must not exceed
 * memoTitle's length or the eight default names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValdeZo;

public class MemoSettingPanel : MonoBehaviour
{
	public MemoPageButtonScrollerController memoPageButtonScrollerController;
	public MemoDataController memoDataController;
	public MainPanelController mainPanel;
	public GameObject titleInputPrefab;

	public GameObject bgImage;
	private string[] cnum = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };

	public List<InputField> titleInputField = new List<InputField>();

	/// <summary>
	/// Sets the vertical spacing between fields. Field 0 is placed at y 200 and field 3 at y -100.
	/// </summary>
	private float titleYoffset = 100f;

	private string[] defaultPageName = {
		"生活", "重要", "其他", "", "", "", "", ""
	};
	// Use this for initialization
	void Start()
	{
		for (int i = 0; i < titleInputField.Count; i++)
		{
			string skey = "MemoTilte_" + i.ToString();
			string mtitle = PlayerPrefs.GetString(skey, defaultPageName[i]);
			// Overwrites existing memoTitle entries, so memoTitle needs at least as many entries
			// as there are fields. MemoDataController's Awake creates three.
			memoDataController.memoTitle[i] = mtitle;
			titleInputField[i].text = mtitle;
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void OnEndInputField(InputField inputField)
	{

	}

	public void OnClickSaveButton()
	{

		for (int i = 0; i < titleInputField.Count; i++)
		{
			string skey = "MemoTilte_" + i.ToString();
			PlayerPrefs.SetString(skey, titleInputField[i].text);
			memoDataController.memoTitle[i] = titleInputField[i].text;
		}
		gameObject.SetActive(false);
		mainPanel.gameObject.SetActive(true);
		memoPageButtonScrollerController.scroller.RefreshActiveCellViews();
		// Writes the PlayerPrefs changes to disk.
		PlayerPrefs.Save();
		mainPanel.alertPageController.PopUp("Save OK Image");

		ZenriNex.ButtonSoundController.Instance.PlayOn();
	}

	/// <summary>
	/// Resets the stored titles but not memoTitle or the page buttons; those change only on save.
	/// There is no PlayerPrefs.Save here.
	/// </summary>
	public void OnClickDefaultButton()
	{
		for (int i = 0; i < titleInputField.Count; i++)
		{
			string skey = "MemoTilte_" + i.ToString();
			PlayerPrefs.SetString(skey, defaultPageName[i]);
			titleInputField[i].text = PlayerPrefs.GetString(skey, defaultPageName[i]);
		}
		ZenriNex.ButtonSoundController.Instance.PlayOn();
	}

	public void SetupInputFieldText()
	{
		for (int i = 0; i < titleInputField.Count; i++)
		{
			string skey = "MemoTilte_" + i.ToString();
			titleInputField[i].text = PlayerPrefs.GetString(skey, defaultPageName[i]);
		}
	}

	public void AddInputField()
	{
		int i = titleInputField.Count;
		GameObject titleInput;
		titleInput = Instantiate(titleInputPrefab);
		titleInput.transform.SetParent(bgImage.transform);
		titleInput.transform.localScale = Vector3.one;
		float h = 200f - i * titleYoffset;
		titleInput.transform.localPosition = new Vector3(0, h, 0);

		TitleInputController mic = titleInput.GetComponent<TitleInputController>();

		string title = "類型  " + (i + 1).ToString();
		// Reads memoTitle[i], so memoTitle must already hold an entry for the new field's index.
		mic.SetData(title, memoDataController.memoTitle[i]);
		titleInputField.Add(mic.inputField);
	}
}
