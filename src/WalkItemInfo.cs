/*
 * Keeps the player's counts of the three outing items and mirrors them in PlayerPrefs. Awake loads
 * the counts. SubItem, AddItem and UpdateItem each change them and then write all three back and
 * save at once, while Reset zeroes them and deletes the keys. Instance finds the scene's copy or
 * makes a new one, and the new one's Awake still loads the stored counts.
 */
using UnityEngine;

public class WalkItemInfo : MonoBehaviour {
	private static WalkItemInfo s_Instance;

	public int goodFeelItem = 0;
	public int successItem = 0;
	public float needTimeItem = 0;

	public static WalkItemInfo Instance
	{
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof (WalkItemInfo)) as WalkItemInfo;
				
				if (s_Instance == null) {
					GameObject _obj = new GameObject("WalkItemInfo");
					s_Instance = _obj.AddComponent<WalkItemInfo>();
				}
			}
			return s_Instance;
		}
	}

	void Awake()
	{
		FastLoad();
	}

	/// <summary>
	/// Each true flag takes away one item, with no floor, so a count of 0 becomes -1.
	/// </summary>
	public void SubItem(bool subGood, bool subSuccess, bool needTime)
	{
		if (subGood) {
			goodFeelItem--;
		}
		if (subSuccess) {
			successItem--;
		}
		if (needTime) {
			needTimeItem--;
		}
		FastSave();
	}

	public void AddItem(int goodFeel, int success, float needTime)
	{
		goodFeelItem += goodFeel;
		successItem += success;
		needTimeItem += needTime;
		FastSave();
	}

	public void UpdateItem(int goodFeel, int success, float needTime)
	{
		goodFeelItem = goodFeel;
		successItem = success;
		needTimeItem = needTime;
		FastSave();
	}

	/// <summary>
	/// These key names must match the ones FastLoad and Reset use, including "Need_Time Item" with
	/// a space.
	/// </summary>
	void FastSave()
	{
		PlayerPrefs.SetInt("Good_Feel_Item", goodFeelItem);
		PlayerPrefs.SetInt("Success_Item", successItem);
		PlayerPrefs.SetFloat("Need_Time Item", needTimeItem);

		PlayerPrefs.Save();
	}

	void FastLoad()
	{
		goodFeelItem = PlayerPrefs.GetInt("Good_Feel_Item", 0);
		successItem = PlayerPrefs.GetInt("Success_Item", 0);
		needTimeItem = PlayerPrefs.GetFloat("Need_Time Item", 0);
	}

	public void Reset()
	{
		goodFeelItem = 0;
		PlayerPrefs.DeleteKey("Good_Feel_Item");
		successItem = 0;
		PlayerPrefs.DeleteKey("Success_Item");
		needTimeItem = 0;
		PlayerPrefs.DeleteKey("Need_Time Item");

		PlayerPrefs.Save();
	}
}
