// The "Camera Scene": the camera feed, the character with its pose and face lists, zoom, timer and shutter.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		/// <summary>A button whose script swaps the sprite of the Image on its own object.</summary>
		static Button ImageButton(string name, GameObject parent)
		{
			// The Image and the Button share one object with no child, unlike LabelButton, which
			// puts its label on a child.
			GameObject g = Obj(name, parent);
			g.AddComponent<Image>();
			return g.AddComponent<Button>();
		}

		/// <summary>
		/// Registered for "Camera Scene". Here the UI controller and the zoom controller share one
		/// character object through their fields.
		/// </summary>
		static void CameraScene()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			AlertPageController alert = AlertPage("Alram Image");
			Add<Camera>("Main Camera");

			GameObject canvas = Obj("Canvas");
			canvas.AddComponent<Canvas>();
			canvas.AddComponent<CanvasScaler>();
			// SizeController sits on the canvas object beside its Canvas and CanvasScaler.
			canvas.AddComponent<SizeController>();

			var icons = Add<OWCamera.IconDataController>("Icon Data Controller");
			// The two icon arrays hold three pose sprites and two face sprites, loaded in numbered
			// order.
			icons.poseIcon = new[] { Resources.Load<Sprite>("Camera/Pose 1"), Resources.Load<Sprite>("Camera/Pose 2"), Resources.Load<Sprite>("Camera/Pose 3") };
			icons.faceIcon = new[] { Resources.Load<Sprite>("Camera/Face 1"), Resources.Load<Sprite>("Camera/Face 2") };

			var poses = Add<PoseScrollerController>("Pose Scroller Controller", canvas);
			// The pose cell template starts inactive. Its "Mark" image also starts inactive, so
			// only "Icon" is on when a clone first shows.
			var cell = Add<PoseCellView>("Pose Cell View", poses.gameObject, false);
			cell.itemImage = Add<Image>("Icon", cell.gameObject);
			cell.selectImage = Add<Image>("Mark", cell.gameObject, false);
			poses.cellViewPrefab = cell;

			var ui = Add<OWCamera.UiController>("Ui Controller");
			ui.alertPanel = alert.gameObject;
			ui.mainCharControllerObj = Obj("Main Char Controller");
			ui.poseButton = ImageButton("Pose Button", canvas);
			ui.faceButton = ImageButton("Face Button", canvas);
			ui.moveBodyButton = ImageButton("Move Body Button", canvas);
			ui.moveEyesButton = ImageButton("Move Eyes Button", canvas);
			ui.zoomPanel = Obj("Zoom Panel", canvas);

			var zoom = Add<ZoomController>("Zoom Controller", ui.zoomPanel);
			zoom.mainCharObj = ui.mainCharControllerObj;
			var slider = Add<Slider>("Zoom Slider", ui.zoomPanel);
			slider.minValue = 0.5f;
			slider.maxValue = 2f;
			// The value is set before the listener is added, so this start value of 1 does not
			// call ChangeValue. The listener passes the slider itself, not the new value.
			slider.value = 1f;
			slider.onValueChanged.AddListener(v => zoom.ChangeValue(slider));

			var delay = ImageButton("Delay Button", canvas).gameObject.AddComponent<DelayButtonController>();
			// The sprites are in the order 5, 10, 0.
			delay.sprites = new[] { Resources.Load<Sprite>("Camera/Delay 5"), Resources.Load<Sprite>("Camera/Delay 10"), Resources.Load<Sprite>("Camera/Delay 0") };

			var cam = Add<WebCamController>("WebCamController", canvas);
			cam.gameObject.AddComponent<AudioSource>();
			cam.cameraImg = Add<RawImage>("Camera Image", cam.gameObject);
			// The cover panel and the countdown start inactive. The countdown's text is its child
			// "Text", and this controller shares the UI's alert page.
			cam.coverPanel = Add<Image>("Cover Panel", canvas, false).gameObject;
			cam.countDownController = Obj("Count Down", canvas, false);
			cam.countDownText = Add<Text>("Text", cam.countDownController);
			cam.alertPanel = alert.gameObject;
		}
	}
}
