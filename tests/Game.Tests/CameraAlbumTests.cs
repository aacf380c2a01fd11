/*
 * Drives the Camera Scene and Album Scene through AppTest's Load, Type and Engine helpers, then
 * checks shown text, controller fields, PlayerPrefs, the files under the data folder and the
 * active scene. Helpers set up the disk first: InfoBundle zips the info assets into the AB folder,
 * Photos writes small PNGs a few milliseconds apart, and the dressed-photo test copies the wear
 * CSV and writes one wear record. Every album test here calls InfoBundle before loading the scene.
 * Each test then sends text commands and reads the result back from the scene.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Camera Scene and Album Scene jobs: photos with the character, the album, memories, tokens.</summary>
	public class CameraAlbumTests : AppTest
	{
		/// <summary>
		/// The camera writes its captures into this folder and the album lists and deletes files in
		/// it.
		/// </summary>
		string PhotoDir => Path.Combine(DataDir, "Photo");

		/// <summary>
		/// Returns one loaded active object of type T, or null if there is none.
		/// </summary>
		static T First<T>() where T : Object => Object.FindObjectOfType<T>();

		/// <summary>The info bundle as the start-up download leaves it in the data folder.</summary>
		void InfoBundle()
		{
			// ZipFile.CreateFromDirectory throws if the target file already exists, so this helper
			// can run only once per data folder.
			Directory.CreateDirectory(Path.Combine(DataDir, "AB"));
			// The archive is written as a file named myomamori_info, with no extension, inside AB,
			// from the myomamori_info folder under AB in the src/Data path.
			ZipFile.CreateFromDirectory(Path.Combine(Resources.FindUp(Path.Combine("src", "Data")), "AB", "myomamori_info"), Path.Combine(DataDir, "AB", "myomamori_info"));
		}

		/// <summary>Photos taken earlier, oldest first; returns their paths.</summary>
		string[] Photos(int count)
		{
			// The album reads the Photo folder, so it must exist before any file is written.
			Directory.CreateDirectory(PhotoDir);
			var paths = new string[count];
			for (int i = 0; i < count; i++)
			{
				paths[i] = Path.Combine(PhotoDir, "photo" + i + ".png");
				// A blank 4x4 texture is enough to give a valid PNG file.
				File.WriteAllBytes(paths[i], new Texture2D(4, 4).EncodeToPNG());
				// The pause gives each file a later write time, so photo0 is the oldest and
				// photo{count-1} the newest, and the newest-first order in the album is
				// predictable.
				Thread.Sleep(20);
			}
			return paths;
		}

		/// <summary>
		/// Child 0 of the scroller holds the cells, and cell + 1 skips that container's first
		/// child, so cell 0 is its second child. Child 1 of a cell is the object whose active state
		/// marks the pick.
		/// </summary>
		static GameObject Mark(PoseScrollerController poses, int cell) => poses.scroller.transform.GetChild(0).GetChild(cell + 1).GetChild(1).gameObject;

		[Fact]
		public void J28_photo_with_the_character_dressed_posed_zoomed_and_timed_is_saved_as_a_square_png()
		{
			Directory.CreateDirectory(Path.Combine(DataDir, "Info"));
			File.Copy(Path.Combine(Resources.FindUp(Path.Combine("src", "Data")), "Info", "Info", "WearItem.csv"), Path.Combine(DataDir, "Info", "WearItem.csv"));
			Directory.CreateDirectory(Path.Combine(DataDir, "UserData"));
			// One wear record, typeId 1 and itemId 102, which the character is expected to wear
			// when the scene loads.
			File.WriteAllText(Path.Combine(DataDir, "UserData", "ChararterWear.db"), "{\"typeId\":1,\"itemId\":102}\n");
			Load("Camera Scene");
			Engine.Run(2.5f);
			WearItemInfoController.Instance.SetupFormCsv(); // what Main Game does on entering, before the camera is opened
			// The scene is loaded again after the CSV is read, so the character is dressed from
			// the filled wear table.
			Load("Camera Scene");
			SimpleModel model = OWCamera.UiController.Instance.mainCharacter;
			// Wearing item 102 sets the clothes parameter to 1.2.
			Assert.Equal(1.2f, Param(model, "PARAM_PARTS_CLOTHES"));

			Type("call WebCamController OnClickChangeCam");
			// Switching camera mirrors the image horizontally through a negative x scale.
			Assert.Equal(new Vector3(-1f, 1f, 1f), First<WebCamController>().cameraImg.transform.localScale);

			Type("call OWCamera.UiController ShowPoseScroller", "call PoseCellView OnClickButton",
				"call OWCamera.UiController ShowFaceScroller", "call PoseCellView OnClickButton", "set Slider value 1.5");
			var poses = First<PoseScrollerController>();
			// Both picks are the first cell of their list, so both indices are 0.
			Assert.Equal((0, 0), (poses.poseIndex, poses.faceIndex));
			// Slider value 1.5 scales the character's controller evenly on all three axes.
			Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), Find("Main Char Controller").transform.localScale);

			Type("call DelayButtonController Change", "call WebCamController OnClickPhotoButton", "wait 5");
			// With the delay button on, no photo exists 5 seconds after the shutter.
			Assert.False(Directory.Exists(PhotoDir) && Directory.GetFiles(PhotoDir).Length > 0);
			Type("wait 1.5");
			// By 6.5 seconds exactly one PNG is there.
			byte[] png = File.ReadAllBytes(Directory.GetFiles(PhotoDir, "*.png").Single());
			Assert.Equal(0x89, png[0]);
			// In a PNG the IHDR width sits at bytes 16 to 19 and the height at bytes 20 to 23.
			// Equal bytes mean a square image.
			Assert.Equal(png.Skip(16).Take(4), png.Skip(20).Take(4));

			Type("call WebCamController GoToAlbum", "wait 0.2");
			Assert.Equal("Album Scene", Engine.ActiveScene);
		}

		[Fact]
		public void A_second_photo_frees_the_first_ones_preview()
		{
			Load("Camera Scene");
			var cam = First<WebCamController>();
			Type("call WebCamController OnClickPhotoButton", "wait 2");
			Texture first = cam.capImage.texture;
			// Unity's == operator reports a destroyed object as null, so this check and the one
			// below tell whether the texture is alive.
			Assert.True(first != null);
			Type("call WebCamController OnClickPhotoButton", "wait 2");
			// Each shutter press writes its own file.
			Assert.Equal(2, Directory.GetFiles(PhotoDir).Length);
			Assert.True(first == null && cam.capImage.texture != null);
		}

		[Fact]
		public void Pose_and_face_lists_mark_only_the_pick_of_their_own_list()
		{
			Load("Camera Scene");
			var poses = First<PoseScrollerController>();
			Type("call OWCamera.UiController ShowPoseScroller");
			// Opening the pose list adds no "!" to the command output.
			Assert.DoesNotContain("!", Output.ToString());
			Assert.False(Mark(poses, 0).activeSelf);

			Type("call PoseCellView OnClickButton", "call OWCamera.UiController ShowFaceScroller");
			// Picking a pose leaves the face index at -1, meaning no face is picked.
			Assert.Equal(-1, poses.faceIndex);
			// Cell 0 of the face list stays unmarked, because the pick belongs to the pose list.
			Assert.False(Mark(poses, 0).activeSelf);
			Type("call OWCamera.UiController ShowPoseScroller");
			// Back in the pose list, its own pick is marked again.
			Assert.True(Mark(poses, 0).activeSelf);
		}

		[Fact]
		public void J29_photos_are_listed_newest_first_opened_and_deleted_one_or_marked()
		{
			InfoBundle();
			string[] photos = Photos(4);
			Load("Album Scene");
			// The counter shows the photos on disk over the limit of 99.
			Assert.Equal("4/99", Shown("Ui Controller/photoCountLimText"));
			// Newest first: the first cell's first path is photos[3].
			Assert.Equal(photos[3], First<AlbumCellView>().filePaths[0]);

			// Index 1 in newest-first order is photos[2], so opening it and deleting removes that
			// file.
			Type("call AlbumCellView OnClickShow 1", "call DaltaLor.UiController DelOnePhoto");
			Assert.False(File.Exists(photos[2]));
			Assert.Equal("3/99", Shown("Ui Controller/photoCountLimText"));

			// After the delete, the order is photos[3], photos[1], photos[0]. Marking 0 and 2
			// selects photos[3] and photos[0], leaving only photos[1].
			Type("call DaltaLor.UiController OnClickEditButton", "call AlbumCellView OnClickMarkButton 0", "call AlbumCellView OnClickMarkButton 2", "call DaltaLor.UiController OnClickDelButton");
			// The delete button first shows a confirmation image; the files go only when DelPhoto
			// runs.
			Assert.NotNull(Find("Del Photo Image"));
			Type("call DaltaLor.UiController DelPhoto");
			Assert.Equal(new[] { photos[1] }, Directory.GetFiles(PhotoDir));
			Assert.Equal("1/99", Shown("Ui Controller/photoCountLimText"));
		}

		[Fact]
		public void An_album_row_back_in_view_frees_the_photo_it_replaces()
		{
			InfoBundle();
			Photos(1);
			Load("Album Scene");
			var cell = First<AlbumCellView>();
			Texture shown = cell.image[0].texture;
			Assert.True(shown != null);
			// Reporting the cell visible again makes it load its photo afresh.
			First<AlbumScrollerController>().scroller.cellViewVisibilityChanged(cell);
			// The run gives the reload time to finish.
			Engine.Run(0.1f);
			// The old texture is destroyed and a new one is in its place.
			Assert.True(shown == null && cell.image[0].texture != null);
		}

		[Fact]
		public void J29_a_photo_picked_for_a_memo_goes_to_the_memo_editor()
		{
			InfoBundle();
			string[] photos = Photos(2);
			Load("Album Scene");
			// With isAlbum false, opening a photo picks it for the memo instead of showing it;
			// index 0 is the newest, photos[1].
			Type("set DaltaLor.UiController isAlbum False", "call AlbumCellView OnClickShow 0");
			var ui = First<DaltaLor.UiController>();
			Assert.Equal(photos[1], ui.editMemoPanelController.photoFilename);
			// The add-photo button's image becomes the editor's subSprite.
			Assert.Same(ui.editMemoPanelController.subSprite, ui.editMemoPanelController.addPhotoButton.GetComponent<Image>().sprite);
			Assert.False(ui.photoPanel.activeSelf);
		}

		[Fact]
		public void J30_unlocked_chapters_are_listed_and_one_is_replayed_in_main_game()
		{
			InfoBundle();
			// Progress 2 unlocks the first two chapters in the memory list.
			PlayerPrefs.SetInt("Story Progress", 2);
			Load("Album Scene");
			Type("call DaltaLor.UiController SetCurrentType 1");
			// Tab 1 is the memory list.
			Assert.Equal(new[] { "初次相遇", "神社的約定" }, Object.FindObjectsOfType<MemoryCellView>().Select(c => c.text.text));

			Type("call MemoryCellView OnClickButton");
			// Opening a memory first asks for confirmation in the dialog panel.
			Assert.Equal("是否回憶〈初次相遇〉劇情？", Shown("Dialog Panel/text"));
			Type("call DaltaLor.DialogController OnClickOkButton", "wait 0.2");
			Assert.Equal("Main Game", Engine.ActiveScene);
			// Main Game is told to replay a memory, and which chapter dialogue to play.
			Assert.Equal(1, PlayerPrefs.GetInt("Play Memory"));
			Assert.Equal("OW_P1_Chapter_1", PlayerPrefs.GetString("My Memory"));
		}

		[Fact]
		public void J30_an_ending_unlocks_every_chapter_and_its_own_ending_and_a_scene_memory_loads_its_scene()
		{
			InfoBundle();
			// The first load creates the game info controller, so its flag can be set before the
			// second load reads it.
			Load("Album Scene");
			GameInfoController.Instance.gameInfo.trueEnding = true;
			Load("Album Scene");
			Type("call DaltaLor.UiController SetCurrentType 1");
			MemoryCellView[] cells = Object.FindObjectsOfType<MemoryCellView>();
			// The same array is asserted in order, so cells[2] is the third listed memory.
			Assert.Equal(new[] { "初次相遇", "神社的約定", "夏日祭", "真結局" }, cells.Select(c => c.text.text));

			cells[2].OnClickButton();
			Type("call DaltaLor.DialogController OnClickOkButton", "wait 0.2");
			// This memory loads its own story scene instead of Main Game.
			Assert.Equal("Story Event", Engine.ActiveScene);
		}

		[Fact]
		public void J31_the_unlocked_word_token_shows_its_text_with_the_user_name()
		{
			InfoBundle();
			// The first name set here is put before the colon of the token text.
			PlayerPrefs.SetString("UserInfo.firstName", "Mei");
			Load("Album Scene");
			// Tab 2 is the token list.
			Type("call DaltaLor.UiController SetCurrentType 2");
			Assert.Equal("御守之信", Shown("Token Cell View(Clone)/Image 0/Name"));
			// With no ending reached, only one token cell is filled.
			Assert.Null(Find("Token Cell View(Clone)/Image 1"));

			Type("call TokenCellView OnClickShow 0");
			Assert.Equal("Mei：\n謝謝你一直陪在我身邊。", Shown("Token Text Panel/description"));
		}

		[Fact]
		public void J31_an_ending_unlocks_the_second_token_shown_with_its_image_and_description()
		{
			InfoBundle();
			Load("Album Scene");
			// A bad ending also unlocks the second token.
			GameInfoController.Instance.gameInfo.badEnding = true;
			Load("Album Scene");
			Type("call DaltaLor.UiController SetCurrentType 2", "call TokenCellView OnClickShow 1");
			Assert.Equal("看完結局後得到的御守", Shown("Token Both Panel/description"));
			// The panel's texture name is its resource path.
			Assert.Equal("Graphic/Token/Image/omamori", First<DaltaLor.UiController>().tokenBothPanel.GetComponent<TokenInfoPanelController>().tokenImage.texture.name);
		}

		[Fact]
		public void Album_tabs_highlight_only_the_chosen_one()
		{
			InfoBundle();
			Load("Album Scene");
			// The unselected text colour, written as 0 to 255 components divided by 255.
			var unselected = new Color(251.0f / 255.0f, 246.0f / 255.0f, 215.0f / 255.0f);
			Button[] tabs = First<DaltaLor.UiController>().selectButtons;
			// Child 0 of each tab is its highlight, which only the first tab shows.
			Assert.Equal(new[] { true, false, false }, tabs.Select(t => t.transform.GetChild(0).gameObject.activeSelf));
			// Child 1 is the tab's label, in the unselected colour on the two other tabs.
			Assert.Equal(new[] { false, true, true }, tabs.Select(t => t.transform.GetChild(1).GetComponent<Text>().color == unselected));
		}
	}
}
