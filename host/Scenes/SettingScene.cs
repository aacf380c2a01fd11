// The "Setting Scene" and the "Tutor/…" help pages it opens.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		/// <summary>
		/// Each name is registered as a prefab under "Tutor/" plus the name (for example
		/// "Tutor/Help Panel Sleep"), and each registration builds an object that carries that same
		/// name.
		/// </summary>
		static readonly string[] HelpPages = { "Help Panel Main", "Help Panel Sleep", "Help Panel Take To Walk", "Help Panel Gacha", "Help Panel Alarm", "Help Panel Schedule", "Help Panel Memo", "Help Panel Wardrobe", "Help Panel Shop", "Help Panel Camera", "Help Panel Memory", "Help Panel Setting", "Setting Credit Panel", "Setting PCPD Panel", "Setting Terms of Service Panel" };

		static void SettingScene()
		{
			// The help pages are blank panels (their art is missing).
			foreach (string page in HelpPages) Engine.RegisterPrefab("Tutor/" + page, () => Obj(page));

			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			// Besides these nine pop-ups, AlertPage appends "Alert Image" and "Welcome Image",
			// giving eleven children. The code below finds "About Image", "Exchange Image",
			// "Reward Image", "Reset Panel" and "Text" inside them by name, and NetObject finds
			// "Net Msg Image", so renaming any of these makes a Find return null.
			AlertPageController alert = AlertPage("Ask Save Panel", "Exchange Image", "Reward Image", "Net Msg Image", "Not Enough Image", "Wait Respone Image", "Alram Image", "About Image", "Reset Panel");
			Transform pop = alert.transform;

			// NetObject must run after AlertPage, because it reads the "Net Msg Image" pop-up that
			// AlertPage created.
			NetController net = NetObject(alert);

			var setting = Add<SettingController>("Setting Controller");
			setting.alertPanel = alert.gameObject;
			setting.workingArea = Obj("Working Area", setting.gameObject);
			setting.bottomBar = Obj("Bottom Bar", setting.gameObject);
			// The tutorial scroll panel is built with the false flag, unlike the working area and
			// bottom bar.
			setting.tutorScrollPanel = Obj("Tutor Scroll Panel", setting.gameObject, false);
			setting.mainSettingButton = LabelButton("Main Setting Button", setting.bottomBar);
			setting.aboutButton = LabelButton("About Button", setting.bottomBar);
			setting.tuorialButton = LabelButton("Tutorial Button", setting.bottomBar);

			GameObject board = Obj("Main Setting Board", setting.workingArea);
			setting.mainSettingBoard = board;
			var main = board.AddComponent<MainSettingController>();
			board.AddComponent<ConfigInfoController>();
			main.firstNameInputField = Add<InputField>("First Name", board);
			// Both name checks are hooked to onEndEdit and ignore the text argument, so they run
			// once editing ends, not on every keystroke.
			main.firstNameInputField.onEndEdit.AddListener(_ => main.CheckFirstName());
			main.lastNameInputField = Add<InputField>("Last Name", board);
			main.lastNameInputField.onEndEdit.AddListener(_ => main.CheckLastName());
			// By the Picker rule this covers 1900 to 2018 (1900 + 118) with 1990 preset; the month
			// picker covers 1 to 12 and the day picker covers 1 to 31.
			main.yearPicker = Picker("Year Picker", board, 1900, 118, 1990);
			main.monthPicker = Picker("Month Picker", board, 1, 11, 1);
			main.dayPicker = Picker("Day Picker", board, 1, 30, 1);
			main.bgmOnOff = Switch("BgmOnOff", board, board);
			main.soundEffectOnOff = Switch("SoundEffectOnOff", board, board);
			main.mcOnOff = Switch("McOnOff", board, board);
			main.autoPlayOnOff = Switch("AutoPlayOnOff", board, board);
			main.hqOnOff = Switch("HqOnOff", board, board);
			main.shockOnOff = Switch("ShockOnOff", board, board);
			main.gyroscopeOnOff = Switch("GyroscopeOnOff", board, board);
			main.savePowerOnOff = Switch("SavePowerOnOff", board, board);
			// The slider's wholeNumbers flag keeps its default of false, so values between 1 and
			// 10 can be fractional.
			main.playSecondSilder = Add<Slider>("Play Second Slider", board);
			main.playSecondSilder.minValue = 1;
			main.playSecondSilder.maxValue = 10;

			var about = Add<AboutController>("About Board", setting.workingArea);
			setting.aboutBoard = about.gameObject;
			// The about board has no text of its own: it shows the shared "About Image" pop-up,
			// takes that pop-up's "Text" as its content, and adds a new "Title" child to it.
			about.aboutMsgObj = pop.Find("About Image").gameObject;
			about.contentText = about.aboutMsgObj.transform.Find("Text").GetComponent<Text>();
			about.titleText = Add<Text>("Title", about.aboutMsgObj);
			about.gameObject.AddComponent<EmailSender>();

			// The tutorial board gets the same working area, bottom bar and scroll panel objects
			// as the setting controller.
			var tutorial = Add<TutorialController>("Tutorial Board", setting.workingArea);
			setting.tuorialBoard = tutorial.gameObject;
			tutorial.mainPanel = setting.tutorScrollPanel;
			tutorial.workingArea = setting.workingArea;
			tutorial.bottomBar = setting.bottomBar;

			Add<LanguageController>("Language Controller");
			pop.Find("Exchange Image").gameObject.AddComponent<ExchangeController>();
			pop.Find("Reward Image").gameObject.AddComponent<GetRewardController>();
			var reset = pop.Find("Reset Panel").gameObject.AddComponent<ResetController>();
			// The reset controller's panel is the very pop-up it sits on, and its title is that
			// pop-up's "Text".
			reset.resetPanel = reset.gameObject;
			reset.titleText = reset.transform.Find("Text").GetComponent<Text>();
			Add<StatusInfoController>("Status Bar");
		}
	}
}
