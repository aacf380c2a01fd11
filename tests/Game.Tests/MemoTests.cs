using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Memo001 jobs: memos with dates and photos (J19), page titles (J20).</summary>
	public class MemoTests : AppTest
	{
		/// <summary>The memo list as shown: "[header]" rows and memo contents, in order.</summary>
		static string[] Rows() => UnityEngine.Object.FindObjectsOfType<MemoCellView>()
			.Select(c => c.spLineCellObject.activeSelf ? "[" + c.label.text + "]" : c.contentText.text).ToArray();

		/// <summary>
		/// Page tab titles in the order shown.
		/// </summary>
		static string[] Tabs() => UnityEngine.Object.FindObjectsOfType<MemoPageButtonCellView>().Select(c => c.pageButtonText.text).ToArray();

		string MemoFile => File.ReadAllText(Path.Combine(DataDir, "UserData", "MemoList.db"));

		void Open()
		{
			Load("Memo001");
			// One second lets the list fill from the memo file.
			Type("wait 1");
		}

		[Fact]
		public void J19_memos_are_added_with_a_date_and_photo_edited_and_deleted_and_kept()
		{
			Directory.CreateDirectory(Path.Combine(DataDir, "Photo"));
			// A 4 by 3 photo, so that its width of 4 can be checked after editing.
			var png = new Texture2D(4, 3);
			string photo = Path.Combine(DataDir, "Photo", "beach.png");
			File.WriteAllBytes(photo, png.EncodeToPNG());
			// This command opens the edit panel straight away and is removed once handled.
			PlayerPrefs.SetString("Memo Command", "MemoAdd");
			Open();
			Assert.NotNull(Find("Edit Memo Panel"));
			// The on-off button turns the date on, and AddYear sets it one year from today, which
			// puts the memo under the later header.
			Type("set EditMemoPanelController contentInput 買牛奶", "call OnOffButtonController OnClick", "call EditMemoPanelController AddYear",
				"call EditMemoPanelController OnClickAddPhotoButton", "call AlbumCellView OnClickShow 0",
				"call EditMemoPanelController OnClickSaveButton", "call EditMemoPanelController GoSave",
				"call EditMemoPanelController Reset", "set EditMemoPanelController contentInput 散步", "call EditMemoPanelController GoSave");
			Assert.False(PlayerPrefs.HasKey("Memo Command"));

			Restart("Memo001");
			Type("wait 1");
			Assert.Equal(new[] { "[今天]", "散步", "[之後]", "買牛奶" }, Rows());
			// Header rows are cells too, so the milk memo is cell 3.
			var milk = UnityEngine.Object.FindObjectsOfType<MemoCellView>()[3];
			// The date prefix and a yyyy-MM-dd date make 14 characters.
			Assert.Equal("日期: " + DateTime.Now.AddYears(1).ToString("yyyy-MM-dd"), milk.dateText.text.Substring(0, 14));
			Assert.NotNull(milk.photoImage.texture);

			Type("call MemoCellView#3 OnClickEditButton");
			var edit = UnityEngine.Object.FindObjectOfType<EditMemoPanelController>();
			Assert.Equal("買牛奶", edit.contentInput.text);
			Assert.Equal(4, edit.photoImage.texture.width);
			// Cell 1 is the walk memo under today's header.
			Type("set EditMemoPanelController contentInput 買牛奶和麵包", "call EditMemoPanelController GoSave", "call MemoCellView#1 OnClickDelButton");
			Assert.Equal(new[] { "[之後]", "買牛奶和麵包" }, Rows());
			Assert.DoesNotContain("散步", MemoFile);
			// Backslashes in the photo path are doubled, as JSON writes them.
			Assert.Contains("\"content\":\"買牛奶和麵包\",\"photo\":\"" + photo.Replace("\\", "\\\\") + "\"", MemoFile);
		}

		[Fact]
		public void J19_marked_memos_are_trashed_and_each_page_keeps_its_own()
		{
			Open();
			foreach (string memo in new[] { "甲", "乙", "丙" })
				Type("call EditMemoPanelController Reset", "set EditMemoPanelController contentInput " + memo, "call EditMemoPanelController GoSave");
			// Page button 1 switches to the second page, so the new memo is saved there.
			Type("call MemoPageButtonCellView#1 pageButton", "call EditMemoPanelController Reset", "set EditMemoPanelController contentInput 丁", "call EditMemoPanelController GoSave");
			Assert.Equal(new[] { "[今天]", "丁" }, Rows());

			Type("call MemoPageButtonCellView#0 pageButton");
			// Rows 1 to 3 are the three memos; marking cells 1 and 3 leaves row 2.
			string kept = Rows()[2];
			Type("call MemoScrollerController OnEditButtonClicked",
				"call MemoCellView#1 OnClickCheckBoxButton", "call MemoCellView#3 OnClickCheckBoxButton");
			Assert.True(Find("Trash Button").activeSelf);
			Type("call ValdeZo.MainPanelController OnClickTrashButton", "call ValdeZo.MainPanelController DelMemo");
			Assert.Equal(new[] { "[今天]", kept }, Rows());
			// Two lines remain: the kept memo on the first page and the one on the second.
			Assert.Equal(2, MemoFile.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
			Assert.False(Find("Main Panel").transform.Find("Trash Button").gameObject.activeSelf);

			Restart("Memo001");
			Type("wait 1", "call MemoPageButtonCellView#1 pageButton");
			Assert.Equal(new[] { "[今天]", "丁" }, Rows());
		}

		[Fact]
		public void J19_a_memo_marked_and_left_when_editing_is_cancelled_is_kept()
		{
			Open();
			foreach (string memo in new[] { "甲", "乙" })
				Type("call EditMemoPanelController Reset", "set EditMemoPanelController contentInput " + memo, "call EditMemoPanelController GoSave");
			// Leaving edit mode drops the mark, so the memo saved afterwards trashes nothing: one
			// header and three memos.
			Type("call MemoScrollerController OnEditButtonClicked", "call MemoCellView#1 OnClickCheckBoxButton", "call MemoScrollerController OnEditButtonClicked",
				"call EditMemoPanelController Reset", "set EditMemoPanelController contentInput 丙", "call EditMemoPanelController GoSave");
			Restart("Memo001");
			Type("wait 1");
			Assert.Equal(4, Rows().Length);
		}

		[Fact]
		public void Memos_are_grouped_under_overdue_today_within_a_week_and_later()
		{
			Directory.CreateDirectory(Path.Combine(DataDir, "UserData"));
			DateTime today = DateTime.Now.Date;
			// Ticks are midnight today plus the given number of days.
			string Memo(string content, int days) => "{\"page\":0,\"ticks\":" + today.AddDays(days).Ticks + ",\"content\":\"" + content + "\",\"photo\":\"\",\"setDate\":true}";
			File.WriteAllLines(Path.Combine(DataDir, "UserData", "MemoList.db"),
				new[] { Memo("eight", 8), Memo("yesterday", -1), Memo("seven", 7), Memo("today", 0), Memo("tomorrow", 1) });
			Open();
			// Seven days ahead still counts as within a week; eight is later.
			Assert.Equal(new[] { "[已過期]", "yesterday", "[今天]", "today", "[一週內]", "tomorrow", "seven", "[之後]", "eight" }, Rows());
		}

		[Fact]
		public void J20_page_titles_are_saved_pages_added_up_to_eight_and_defaults_restored()
		{
			Open();
			// Title input 1 is the second page's title.
			Type("call ValdeZo.UiController settingButton", "set TitleInputController#1 inputField 工作", "call MemoSettingPanel OnClickSaveButton");
			Assert.Equal(new[] { "生活", "工作", "其他" }, Tabs());
			Restart("Memo001");
			Type("wait 1");
			Assert.Equal(new[] { "生活", "工作", "其他" }, Tabs());

			Type("call ValdeZo.UiController settingButton");
			// Three pages plus six clicks would make 9, but pages stop at 8.
			for (int i = 0; i < 6; i++) Type("call ValdeZo.MainPanelController OnClickAddPageButton");
			Assert.Equal(8, Tabs().Length);
			Assert.Equal("類型  4", UnityEngine.Object.FindObjectsOfType<TitleInputController>()[3].label.text);
			Type("set TitleInputController#3 inputField 旅行", "call MemoSettingPanel OnClickSaveButton");
			// The key is spelled MemoTilte_ as stored.
			Assert.Equal("旅行", PlayerPrefs.GetString("MemoTilte_3"));
			Assert.Equal(new[] { "生活", "工作", "其他", "旅行", "", "", "", "" }, Tabs());

			Type("call ValdeZo.UiController settingButton", "call MemoSettingPanel OnClickDefaultButton");
			// Defaults restore the first three titles and empty the added ones.
			Assert.Equal(new[] { "生活", "重要", "其他", "", "", "", "", "" }, UnityEngine.Object.FindObjectsOfType<TitleInputController>().Select(t => t.inputField.text));
			// The defaults reach the tabs only once the page names are set up again.
			Type("call ValdeZo.MainPanelController SetupPageNameDefault");
			Assert.Equal(new[] { "生活", "重要", "其他" }, Tabs().Take(3));
		}
	}
}
