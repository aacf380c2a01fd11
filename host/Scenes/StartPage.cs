// The "Start Page" scene and the "Loading Screen Landscape Canvas" prefab.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		/// <summary>The pop-ups that the scripts open by name, each with its "Text" and "Yes Button".</summary>
		static GameObject PopUp(GameObject alertPage, string name)
		{
			// The false flag is passed for every pop-up. "Text" is added first and "Yes Button"
			// second, so they are children 0 and 1 until a caller adds more.
			GameObject img = Obj(name, alertPage, false);
			Add<Text>("Text", img);
			Add<Button>("Yes Button", img);
			return img;
		}

		/// <summary>
		/// The named pop-ups come first, in the order given, and "Alert Image" and "Welcome Image"
		/// are always added last. With StartPage's four names the page ends up with six children,
		/// and "Welcome Image" is child 5.
		/// </summary>
		static AlertPageController AlertPage(params string[] popUps)
		{
			// The root is named "Alert Page" whatever its use, so a caller building a second page
			// renames it (as WearCloth does).
			var alert = Add<AlertPageController>("Alert Page", null, false);
			foreach (string name in popUps) PopUp(alert.gameObject, name);
			alert.alertImageObj = PopUp(alert.gameObject, "Alert Image");
			alert.welcomeObj = PopUp(alert.gameObject, "Welcome Image");
			return alert;
		}

		/// <summary>"Net Object" with its messages shown on the alert page's "Net Msg Image".</summary>
		static NetController NetObject(AlertPageController alert)
		{
			var net = Add<NetController>("Net Object");
			// Transform.Find returns null when no child has that name, so the AlertPage passed in
			// must include "Net Msg Image" or this line throws.
			net.netMsgObj = alert.transform.Find("Net Msg Image").gameObject;
			net.netMsgText = net.netMsgObj.transform.Find("Text").GetComponent<Text>();
			net.yesButton = net.netMsgObj.transform.Find("Yes Button").GetComponent<Button>();
			return net;
		}

		static void StartPage()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			AlertPageController alert = AlertPage("Maintain Image", "Store Image", "Download Image", "Net Msg Image");

			NetController net = NetObject(alert);

			// The start panel shows the welcome pop-up that AlertPage created, which holds its own
			// Text and Yes Button.
			var start = Add<StartGame>("Start Panel", null, false);
			start.welcome = alert.welcomeObj;
			// The logo and the asset bundle loader both keep a reference to the same start panel.
			var logo = Add<LogoController>("Logo");
			logo.startPage = start.gameObject;
			var bundles = Add<LoadAssetBundle>("Asset Bundle Loader");
			bundles.startPage = start.gameObject;

			// The login page, sign-up panel and register panel reference one another: start and
			// login can reach register, and register points back to both of the others.
			var login = Add<LoginPage>("Login Page", null, false);
			var signUp = Add<SignUpInput>("Sign Up Panel", null, false);
			var register = Add<RegisterPage>("Register Panel", null, false);
			start.loginPage = login.gameObject;
			start.registerPanel = register.gameObject;
			login.registerPanel = register.gameObject;
			login.registerPage = signUp.gameObject;
			signUp.registerPanel = register.gameObject;
			register.alertPanel = alert.gameObject;
			register.loginPanel = login.gameObject;
			register.signUpPanel = signUp.gameObject;
			register.yearPicker = Picker("Year Picker", register.gameObject, 1900, 118, 1990);
			register.monthPicker = Picker("Month Picker", register.gameObject, 1, 11, 1);
			register.dayPicker = Picker("Day Picker", register.gameObject, 1, 30, 1);
			// The sign-up panel shares the net object's message pop-up and its text, so both write
			// into one "Net Msg Image".
			signUp.netMsgObj = net.netMsgObj;
			signUp.netMsgText = net.netMsgText;
			net.receiptObject = signUp.gameObject;
			net.loginPanel = login.gameObject;
			net.registerPanel = register.gameObject;
		}

		/// <summary>A picker of itemCount + 1 numbers from itemStart, the template item being its first.</summary>
		static SmartPickerController Picker(string name, GameObject parent, int itemStart, int itemCount, int value)
		{
			var picker = Add<SmartPickerController>(name, parent);
			picker.itemStart = itemStart;
			picker.itemCount = itemCount;
			picker.value = value;
			picker.format = "0";
			// The hierarchy is picker, then "Scroll", then "Content", then "Item" (a Text with a
			// PickerItem), then "Label". Selecting an item in the scroll rect forwards to the
			// picker's OnSelectItem.
			picker.picker = Add<Picker.PickerScrollRect>("Scroll", picker.gameObject);
			picker.picker.onSelectItem.AddListener(picker.OnSelectItem);
			GameObject content = Obj("Content", picker.picker.gameObject);
			picker.basePickItem = Add<Text>("Item", content).gameObject;
			picker.basePickItem.AddComponent<Picker.PickerItem>();
			Add<Text>("Label", picker.basePickItem);
			return picker;
		}

		static GameObject LoadingScreenCanvas()
		{
			GameObject canvas = Obj("Loading Screen Landscape Canvas");
			canvas.AddComponent<EasyLoading>();
			canvas.AddComponent<AdStarter>();
			// All the data controllers share one child object of the loading canvas. The place
			// table's csv is set as soon as its component is added.
			GameObject data = Obj("Main Data Controller", canvas);
			data.AddComponent<GameInfoController>();
			data.AddComponent<GameEventController>();
			data.AddComponent<CurrencyInfoController>();
			data.AddComponent<PlayAlarmController>();
			data.AddComponent<AlarmDataController>();
			data.AddComponent<WakeUpDataController>();
			data.AddComponent<ToDoDataController>();
			data.AddComponent<CharacterWearCloth>();
			data.AddComponent<PlaceInfoDataController>().csv = Data("AB/myomamori_info/PlaceInfo.csv");
			data.AddComponent<WalkItemInfo>();
			data.AddComponent<WearTypeInfoController>();
			data.AddComponent<WearItemInfoController>();
			// The AudioSource sits on the same object as BGMController.
			data.AddComponent<AudioSource>();
			data.AddComponent<BGMController>();
			return canvas;
		}
	}
}
