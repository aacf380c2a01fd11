/*
 * Keeps memo pages in memory, each page a MemoInfos list paired by index with a title in
 * memoTitle, and tracks one current page. Edits made through the current-page methods change that
 * page's list in place. UpdateShowSpMemoInfoItems turns the current page into a display list with
 * date-group header rows and then updates memoScrollerController's add button. SaveAll writes
 * every memo as one JSON line tagged with its page index, and LoadAll reads those lines back into
 * the pages Awake already created. Awake must therefore run before LoadAll, and nothing is saved
 * until UnlockSave is called.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using I2.Loc;

/// <summary>
/// Stores one memo. ticks holds DateTime ticks that are compared with the start of today. page is
/// set when the memo is added and rewritten on save. mark is cleared on load.
/// </summary>
[Serializable]
public class MemoInfo
{
	public int page;
	public long ticks = 0;
	public string content = string.Empty;
	public string photo = string.Empty;
	public bool setDate = false;
	public bool isOn = false;
	public bool mark = false;
}

[Serializable]
public class MemoInfos
{
	public List<MemoInfo> memoInfos = new List<MemoInfo>();
}

/// <summary>
/// A code of 0 marks a memo row that carries memoInfo. Codes 1 to 4 mark date-group header rows
/// that have a label and no memo.
/// </summary>
public class ShowSpMemoInfoItem
{
	public int code;
	public string label;
	public MemoInfo memoInfo;
}

public class MemoDataController : MonoBehaviour
{
	/// <summary>
	/// Holds the same list object as memoInfosList[currentIndex].memoInfos, so any change made here
	/// changes that page.
	/// </summary>
	public List<MemoInfo> currentMemoInfos;
	public MemoScrollerController memoScrollerController;
	public OnOffButtonController onoffButtonController;

	public List<string> memoTitle = new List<string>();
	public List<MemoInfos> memoInfosList = new List<MemoInfos>();


	public List<ShowSpMemoInfoItem> showSpMemoInfoItems = new List<ShowSpMemoInfoItem>();
	public int currentIndex = 0;
	/// <summary>
	/// SaveAll does nothing while this is true; only UnlockSave clears it.
	/// </summary>
	public bool lockSave = true;

	/// <summary>
	/// Has eight entries, so AddNewMemoPage and the title lookups need a page index below eight.
	/// </summary>
	public string[] defaultPageName = {
		"生活", "重要", "其他", "", "", "", "", ""
	};

	/// <summary>
	/// Creates pages 0, 1 and 2 before selecting page 0, so that LoadAll and SetCurrentInfo have
	/// lists to index.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < 3; i++)
		{
			AddNewMemoPage();
		}
		currentMemoInfos = memoInfosList[currentIndex].memoInfos;
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetCurrentInfo(int index)
	{
		currentIndex = index;
		// An index equal to the page count, which the special page button passes, only changes
		// currentIndex. In that case the previous page's list and display items stay as they were.
		if (currentIndex < memoInfosList.Count)
		{
			currentMemoInfos = memoInfosList[currentIndex].memoInfos;
			UpdateShowSpMemoInfoItems();
		}
	}

	public int GetMemoTitleCount()
	{
		return memoInfosList.Count;
	}

	/// <summary>
	/// The page index also picks the saved title key and the default name (blank past the third page).
	/// </summary>
	public void AddNewMemoPage()
	{
		MemoInfos memoInfos = new MemoInfos();
		memoInfosList.Add(memoInfos);

		int index = memoInfosList.Count - 1;

		string SKeyText = "MemoTilte_" + index.ToString();

		string pageText = PlayerPrefs.GetString(SKeyText, defaultPageName[index]);

		memoTitle.Add(pageText);
		if (pageText == string.Empty)
		{
			Debug.Log(pageText);
		}
		Debug.Log("Count " + (index).ToString());
	}

	/// <summary>
	/// Stamps the memo with the current page and re-sorts by ticks. It does not rebuild
	/// showSpMemoInfoItems; the caller has to do that.
	/// </summary>
	public void AddNewMemoInfo(MemoInfo memoInfo)
	{
		memoInfo.page = currentIndex;
		currentMemoInfos.Add(memoInfo);
		SortCurrentMemoInfo();
	}

	/// <summary>
	/// Files the memo under its own page without sorting; LoadAll sorts every page after reading.
	/// </summary>
	public void AddNewMemoInfoWithIndex(MemoInfo memoInfo)
	{
		memoInfosList[memoInfo.page].memoInfos.Add(memoInfo);
	}

	public void DelMemoInfo(MemoInfo memoInfo)
	{
		foreach (MemoInfo mi in currentMemoInfos)
		{
			if (mi == memoInfo)
			{
				// The loop breaks right after Remove, because changing a list during foreach would
				// throw on the next step.
				currentMemoInfos.Remove(memoInfo);
				break;
			}
		}
		UpdateShowSpMemoInfoItems();
	}

	/// <summary>
	/// Neither this nor RemoveAllMemoInfoIsMark rebuilds the display list.
	/// </summary>
	public void RemoveAllMemoInfoIsOn()
	{
		currentMemoInfos.RemoveAll(CheckIsOn);
	}

	public void RemoveAllMemoInfoIsMark()
	{
		currentMemoInfos.RemoveAll(CheckIsMark);
	}

	public void SortCurrentMemoInfo()
	{
		// Sorts in ascending ticks order. UpdateShowSpMemoInfoItems relies on this, because its
		// group stage only moves forward.
		currentMemoInfos.Sort(delegate (MemoInfo a, MemoInfo b)
		{
			return a.ticks.CompareTo(b.ticks);
		});
	}

	private static bool CheckIsOn(MemoInfo memoInfo)
	{
		return memoInfo.isOn;
	}

	private static bool CheckIsMark(MemoInfo memoInfo)
	{
		return memoInfo.mark;
	}

	public MemoInfo GetMemoInfoByindex(int index)
	{
		if (index >= 0 && index < currentMemoInfos.Count)
		{
			return currentMemoInfos[index];
		}
		return null;
	}

	/// <summary>
	/// The stage in code only rises, from 0 (past) to 1 (today) to 2 (within a week) to 3 (after).
	/// Each memo falls through the stages until one holds, and a header coded stage+1 is added the
	/// first time a stage is reached. Example with T as today at midnight and memos at T-1d, T,
	/// T+3d and T+10d: OUT_DATE, memo, Today, memo, IN_ONE_WEEK, memo, AFTER, memo, which gives 8
	/// items.
	/// </summary>
	public void UpdateShowSpMemoInfoItems()
	{
		int code = 0;
		int preCode = -1;
		showSpMemoInfoItems.Clear();

		DateTime today = DateTime.Now.Date;

		foreach (MemoInfo memoInfo in currentMemoInfos)
		{
			ShowSpMemoInfoItem sItem = new ShowSpMemoInfoItem();

			sItem.code = 0;
			sItem.label = string.Empty;
			sItem.memoInfo = memoInfo;

			if (code == 0)
			{
				Debug.Log("Code 0, ticks :" + memoInfo.ticks + " , " + today.Ticks);
				if (memoInfo.ticks < today.Ticks)
				{
					if (preCode < code)
					{
						ShowSpMemoInfoItem m = new ShowSpMemoInfoItem();
						m.code = code + 1;
						m.label = LocalizationManager.GetTranslation("OUT_DATE");
						showSpMemoInfoItems.Add(m);
						preCode = code;
					}
				}
				else
				{
					code++;
				}
			}

			if (code == 1)
			{
				Debug.Log("Code 1, ticks :" + memoInfo.ticks + " , " + today.Ticks);
				// Only ticks exactly equal to midnight count as today. A memo at 15:00 today goes
				// to the week group.
				if (memoInfo.ticks == today.Ticks)
				{
					if (preCode < code)
					{
						ShowSpMemoInfoItem m = new ShowSpMemoInfoItem();
						m.code = code + 1;
						m.label = LocalizationManager.GetTranslation("Today");
						showSpMemoInfoItems.Add(m);
						preCode = code;
					}
				}
				else
				{
					code++;
				}
			}

			if (code == 2)
			{
				Debug.Log("Code 2, ticks :" + memoInfo.ticks + " , " + today.Ticks);
				long lastTicks = memoInfo.ticks - today.Ticks;
				// The limit is inclusive, so a memo exactly 7 days ahead is still in the week
				// group.
				if (lastTicks <= TimeSpan.TicksPerDay * 7)
				{
					if (preCode < code)
					{
						ShowSpMemoInfoItem m = new ShowSpMemoInfoItem();
						m.code = code + 1;
						m.label = LocalizationManager.GetTranslation("IN_ONE_WEEK");
						showSpMemoInfoItems.Add(m);
						preCode = code;
					}
				}
				else
				{
					code++;
				}
			}

			if (code == 3)
			{
				if (preCode < code)
				{
					ShowSpMemoInfoItem m = new ShowSpMemoInfoItem();
					m.code = code + 1;
					m.label = LocalizationManager.GetTranslation("AFTER");
					showSpMemoInfoItems.Add(m);
					preCode = code;
					// Setting code to 4 stops further checks, so the memos that follow get no more
					// headers.
					code = 4;
				}
			}

			showSpMemoInfoItems.Add(sItem);
			Debug.Log("sItem " + sItem.code.ToString());
		}
		Debug.Log("SP Count = " + showSpMemoInfoItems.Count.ToString());
		// Updates the add and edit buttons to match the new count; it does not reload the
		// scroller.
		memoScrollerController.SetAddButton();
	}

	public bool HasChecked()
	{
		Debug.Log("HasChecked() -> ");
		foreach (MemoInfo memoInfo in currentMemoInfos)
		{
			if (memoInfo.mark)
			{
				return true;
			}
		}
		return false;
	}

	public void SaveAll()
	{
		if (lockSave == false)
		{
			string path = Path.Combine(Application.persistentDataPath, "UserData");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			string fullPath = Path.Combine(path, "MemoList.db");

			// The StreamWriter replaces the whole file, so every save writes out all pages.
			StreamWriter streamWriter = new StreamWriter(fullPath);

			string saveStr = string.Empty;


			for (int i = 0; i < memoInfosList.Count; i++)
			{
				foreach (MemoInfo memoInfo in memoInfosList[i].memoInfos)
				{

					// page is rewritten from each memo's list position, so the file always matches
					// the in-memory layout.
					memoInfo.page = i;

					// Marked memos are saved too: only DelMemo removes them, and marks are not restored.
					saveStr = JsonUtility.ToJson(memoInfo);
					streamWriter.WriteLine(saveStr);
				}
			}
			streamWriter.Close();
		}
	}

	/// <summary>
	/// Appends to the existing page lists without clearing them, so a second call adds the memos
	/// again. A missing folder is created and the method returns with nothing loaded.
	/// </summary>
	public void LoadAll()
	{
		string path = Path.Combine(Application.persistentDataPath, "UserData");
		Debug.Log("Load All " + path);
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
			return;
		}
		string fullPath = Path.Combine(path, "MemoList.db");
		if (File.Exists(fullPath))
		{
			string loadStr = string.Empty;
			StreamReader streamReader = new StreamReader(fullPath);
			while ((loadStr = streamReader.ReadLine()) != null)
			{
				MemoInfo memoInfo = JsonUtility.FromJson<MemoInfo>(loadStr);
				memoInfo.mark = false;
				// Memos with a page index of 3 or more are dropped, because Awake creates only
				// pages 0 to 2.
				if (memoInfo.page < 3)
				{
					AddNewMemoInfoWithIndex(memoInfo);
				}
			}
			streamReader.Close();

			for(int i = 0; i < memoInfosList.Count; i ++)
			{
				memoInfosList[i].memoInfos.Sort(delegate (MemoInfo a, MemoInfo b)
				{
					return a.ticks.CompareTo(b.ticks);
				});
			}
		}
	}

	public void UnlockSave()
	{
		lockSave = false;
	}

	/// <summary>
	/// Clears marks on every page, not just the current one.
	/// </summary>
	public void ClearAllMark()
	{
		foreach (MemoInfos mis in memoInfosList)
		{
			foreach (MemoInfo memoInfo in mis.memoInfos)
			{
				memoInfo.mark = false;
			}
		}
	}
}
