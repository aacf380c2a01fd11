// The "Memo001" scene: memos on pages with date headers, the memo editor with its date pickers and photo
// picker (the album's photo list, in picking mode), and the page-title settings.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		static void Memo001()
		{
			// The editor is saved active: its Start (setting the pickers to today) runs at load, before UiController hides it.
			var edit = Add<EditMemoPanelController>("Edit Memo Panel");
			edit.yearPicker = Picker("Year Picker", edit.gameObject, 2000, 100, 2000);
			edit.monthPicker = Picker("Month Picker", edit.gameObject, 1, 11, 1);
			edit.dayPicker = Picker("Day Picker", edit.gameObject, 1, 30, 1);
			edit.setDateButton = Add<OnOffButtonController>("Set Date Button", edit.gameObject);
			edit.setDateButton.callBackObj = edit.gameObject;
			edit.photoImage = Add<RawImage>("Photo Image", edit.gameObject);
			edit.addPhotoButton = Add<Button>("Add Photo Button", edit.gameObject);
			edit.addPhotoButton.gameObject.AddComponent<Image>();

			var ui = Add<ValdeZo.UiController>("UiController");
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			AlertPageController alert = AlertPage("Edit Memo Save OK Image", "Edit Memo Without Save OK Image", "Del Image", "Save OK Image", "Default Setting Image", "Alram Image");
			ui.alertPanel = alert.gameObject;
			GameObject prefabs = Obj("Memo Prefabs", null, false);
			Add<MemoDataController>("Memo Data Controller");

			var main = Add<ValdeZo.MainPanelController>("Main Panel");
			main.editMemoPanel = edit.gameObject;
			main.photoRaw = edit.photoImage;
			main.settingButton = ui.settingButton = Add<Button>("Setting Button");
			main.trashButton = Add<Button>("Trash Button", main.gameObject).gameObject;
			main.pageButton = new Button[3]; // the three fixed pages' buttons, each with its mark and title
			for (int i = 0; i < 3; i++)
			{
				main.pageButton[i] = Add<Button>("Page Button " + i, main.gameObject);
				Obj("Mark", main.pageButton[i].gameObject);
				Add<Text>("Text", main.pageButton[i].gameObject);
			}
			var pages = Add<MemoPageButtonScrollerController>("Page Scroller", main.gameObject);
			pages.cellViewPrefab = MemoPageCell(prefabs);
			var memos = Add<MemoScrollerController>("Memo Scroller", main.gameObject);
			memos.cellViewPrefab = MemoCell(prefabs);
			memos.trashButton = main.trashButton.GetComponent<Button>();
			main.scrollerPage = new[] { memos.gameObject };

			var setting = Add<MemoSettingPanel>("Memo Setting Panel");
			main.settingPanel = setting.gameObject;
			// The setting button's On Click, as the saved scene holds it: it opens the title settings.
			main.settingButton.onClick.AddListener(() => setting.gameObject.SetActive(true));
			setting.bgImage = Obj("BG Image", setting.gameObject);
			setting.titleInputPrefab = MemoTitleInput(prefabs, "").gameObject;
			for (int i = 0; i < 3; i++) setting.titleInputField.Add(MemoTitleInput(setting.bgImage, "類型  " + (i + 1)).inputField);

			// The photo button's picker: the album's photo list, in picking mode (a saved string field is empty, not null).
			var photos = Add<DaltaLor.UiController>("Photo Picker");
			photos.gameObject.AddComponent<AlbumInfoController>();
			photos.isAlbum = false;
			photos.selFilePath = string.Empty;
			photos.alertPanel = alert.gameObject;
			photos.photoImg = edit.photoImage;
			photos.photoPanel = main.photoPanel = edit.photoPanel = Obj("Photo Panel", photos.gameObject, false);
			Add<AlbumScrollerController>("Album Scroller", photos.photoPanel).cellViewPrefab = MemoPhotoCell(prefabs);
		}

		/// <summary>A memo row: the memo part (outlined by due state) and the date header part.</summary>
		static MemoCellView MemoCell(GameObject parent)
		{
			var cell = Add<MemoCellView>("Memo Cell", parent);
			cell.memoCellObj = Obj("Memo", cell.gameObject);
			cell.memoCellObj.AddComponent<Outline>();
			cell.contentText = Add<Text>("Content", cell.memoCellObj);
			cell.dateText = Add<Text>("Date", cell.memoCellObj);
			cell.photoImage = Add<RawImage>("Photo", cell.memoCellObj);
			cell.spLineCellObject = Obj("Sp Line", cell.gameObject);
			cell.label = Add<Text>("Label", cell.spLineCellObject);
			return cell;
		}

		/// <summary>A page tab: child 0 its button, holding the select bar and the title (with two outlines).</summary>
		static MemoPageButtonCellView MemoPageCell(GameObject parent)
		{
			var cell = Add<MemoPageButtonCellView>("Page Cell", parent);
			cell.pageButton = Add<Button>("Button", cell.gameObject);
			cell.selectBar = Add<Image>("Select Bar", cell.pageButton.gameObject);
			cell.pageButtonText = Add<Text>("Title", cell.pageButton.gameObject);
			cell.pageButtonText.gameObject.AddComponent<Outline>();
			cell.pageButtonText.gameObject.AddComponent<Outline>();
			return cell;
		}

		static TitleInputController MemoTitleInput(GameObject parent, string label)
		{
			var title = Add<TitleInputController>("Title Input", parent);
			title.label = Add<Text>("Label", title.gameObject);
			title.label.text = label;
			title.inputField = Add<InputField>("Input", title.gameObject);
			return title;
		}

		/// <summary>A row of three photos, each with its mark (child 0) and date.</summary>
		static AlbumCellView MemoPhotoCell(GameObject parent)
		{
			var cell = Add<AlbumCellView>("Photo Cell", parent);
			cell.image = new RawImage[3];
			cell.dateText = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				cell.image[i] = Add<RawImage>("Photo " + i, cell.gameObject);
				Add<Image>("Mark", cell.image[i].gameObject);
				cell.dateText[i] = Add<Text>("Date", cell.image[i].gameObject);
			}
			return cell;
		}
	}
}
