// The "Album Scene": the photo, memory and token tabs, the photo and token panels, the replay dialog.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		/// <summary>A tab button: child 0 its marker, child 1 its label.</summary>
		static Button TabButton(string name, GameObject parent)
		{
			// The marker is added before the label so it sits at child index 0 and the label at
			// index 1; swapping these two calls swaps those indices.
			var b = Add<Button>(name, parent);
			Obj("Mark", b.gameObject);
			Add<Text>("Text", b.gameObject);
			return b;
		}

		/// <summary>A cell prefab of three slots, kept inactive under its scroller's controller.</summary>
		static T RowCell<T>(string name, GameObject parent, out RawImage[] slots) where T : Component
		{
			// The cell is made inactive because it only serves as a template for its scroller; its
			// three RawImage children become the slots handed back through the out array.
			var cell = Add<T>(name, parent, false);
			slots = new RawImage[3];
			// The slots are added in order, so slots[i] is also child i of the cell.
			for (int i = 0; i < 3; i++) slots[i] = Add<RawImage>("Image " + i, cell.gameObject);
			return cell;
		}

		/// <summary>The photo grid and its photo panel, on the object holding DaltaLor.UiController (the album's, or the memo editor's picker with isAlbum false).</summary>
		static DaltaLor.UiController PhotoAlbum(string name, GameObject parent, bool isAlbum)
		{
			var ui = Add<DaltaLor.UiController>(name, parent);
			ui.isAlbum = isAlbum;
			ui.gameObject.AddComponent<AlbumInfoController>();
			var album = Add<AlbumScrollerController>("Album Scroller Controller", ui.gameObject);
			var cell = RowCell<AlbumCellView>("Album Cell View", album.gameObject, out RawImage[] slots);
			cell.image = slots;
			cell.dateText = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				// Each slot gets an inactive Mark first and its Date label second, so within a
				// slot the mark is child 0 and the date child 1.
				Add<Image>("Mark", slots[i].gameObject, false);
				cell.dateText[i] = Add<Text>("Date", slots[i].gameObject);
			}
			album.cellViewPrefab = cell;
			// Both fields point at the same scroller object.
			ui.alnumController = ui.albumScrollerController = album.gameObject;
			// The photo panel starts inactive under the controller, with the large photo and its
			// date inside.
			ui.photoPanel = Obj("Photo Panel", ui.gameObject, false);
			ui.photoImg = Add<RawImage>("Photo", ui.photoPanel);
			ui.dateText = Add<Text>("Date", ui.photoPanel);
			return ui;
		}

		static void AlbumScene()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			AlertPageController alert = AlertPage("Del Photo Image", "Alram Image", "Share Lost Image");
			var share = alert.gameObject.AddComponent<SharePanelController>();
			share.isAlbum = true;
			share.shareBgImage = PopUp(alert.gameObject, "Share Bg Image");
			share.netController = Add<NetController>("Net Object");

			// With a null parent the album controller is a root object.
			DaltaLor.UiController ui = PhotoAlbum("Ui Controller", null, true);
			ui.gameObject.AddComponent<MemoryInfoController>();
			ui.alertPanel = alert.gameObject;
			// The array order fixes the tab indices: 0 photos, 1 memories, 2 tokens.
			ui.selectButtons = new[] { TabButton("Photo Tab", ui.gameObject), TabButton("Memory Tab", ui.gameObject), TabButton("Token Tab", ui.gameObject) };
			ui.editButton = Add<Button>("Edit Button", ui.gameObject);
			Add<Text>("Text", ui.editButton.gameObject).text = "編輯";
			ui.dialogPanel = Add<DaltaLor.DialogController>("Dialog Panel", null, false).gameObject;
			// The memo editor a picked photo goes to (isAlbum false); the album never opens it, so it stays inactive.
			ui.editMemoPanelController = Add<EditMemoPanelController>("Edit Memo Panel", null, false);
			ui.editMemoPanelController.addPhotoButton = ImageButton("Add Photo Button", ui.editMemoPanelController.gameObject);

			// The memory and token scrollers start inactive, while the album scroller made by
			// PhotoAlbum stays active.
			var memories = Add<MemorySrollerController>("Memory Scroller Controller", ui.gameObject, false);
			var memoryCell = Add<MemoryCellView>("Memory Cell View", memories.gameObject, false);
			memoryCell.text = Add<Text>("Text", memoryCell.gameObject);
			memories.cellViewPrefab = memoryCell;
			ui.memoryScrollerController = memories.gameObject;

			// The token table is read from src/Data/TokenInfo.csv through Data and handed to the
			// csv field of a root object.
			Add<TokenInfoController>("Token Info Controller").csv = Data("TokenInfo.csv");
			var tokens = Add<TokenScrollerController>("Token Scroller Controller", ui.gameObject, false);
			var tokenCell = RowCell<TokenCellView>("Token Cell View", tokens.gameObject, out RawImage[] tokenSlots);
			// Each token slot gets Icon, Frame and Name in that order, so they sit at child
			// indices 0, 1 and 2 of the slot.
			foreach (RawImage slot in tokenSlots)
			{
				Add<RawImage>("Icon", slot.gameObject);
				Add<Image>("Frame", slot.gameObject);
				Add<Text>("Name", slot.gameObject);
			}
			tokenCell.image = tokenSlots;
			tokens.cellViewPrefab = tokenCell;
			ui.tokenScrollerController = tokens.gameObject;
			// The three token panels are separate inactive root objects, each carrying its own
			// TokenInfoPanelController.
			ui.tokenImagePanel = Add<TokenInfoPanelController>("Token Image Panel", null, false).gameObject;
			ui.tokenTextPanel = Add<TokenInfoPanelController>("Token Text Panel", null, false).gameObject;
			ui.tokenBothPanel = Add<TokenInfoPanelController>("Token Both Panel", null, false).gameObject;
		}
	}
}
