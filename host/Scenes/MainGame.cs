// The "Main Game" scene and the prefabs it loads: the characters, the sound pack, effects and tutorial panels.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		/// <summary>
		/// Called from RegisterAll. Each path is mapped to a builder that returns a new root object
		/// whenever the prefab is loaded.
		/// </summary>
		static void RegisterMainGamePrefabs()
		{
			// The two characters differ only in isFlower: true for "Flower", false for
			// "Tsuchizaki".
			Engine.RegisterPrefab("Prefabs/Char/Flower", () => Character("Flower", true));
			Engine.RegisterPrefab("Prefabs/Char/Tsuchizaki", () => Character("Tsuchizaki", false));
			Engine.RegisterPrefab("Sounds/Char Sound/Editor Sound Pack", SoundPack);
			// In C#, a foreach variable is new for each pass, so each lambda builds the effect of
			// its own name.
			foreach (string effect in new[] { "soul_clicked_p", "eff_clicksoul_p", "eff_clickcharacter_p", "eff_clickspace_p", "eff_holdscreen_p" })
				Engine.RegisterPrefab("Prefabs/" + effect, () => Effect(effect));
		}

		/// <summary>
		/// The character is a root object with SimpleModel and the AudioSource its audioSource
		/// field points at.
		/// </summary>
		static GameObject Character(string name, bool isFlower)
		{
			var model = Add<SimpleModel>(name);
			model.isFlower = isFlower;
			model.audioSource = model.gameObject.AddComponent<AudioSource>();
			return model.gameObject;
		}

		/// <summary>The character's voice clips, by the names the dialogues give (blank clips: the sound files are missing).</summary>
		static GameObject SoundPack()
		{
			var pack = Add<SoundPack>("Sound Pack");
			// Six clips are made by name only, in this order, so a lookup by the names the
			// dialogues give finds a clip with no sound.
			pack.sounds = new[] { "qa_intro_1", "qa_intro_2", "qa_right_1", "qa_right_2", "qa_wrong_1", "qa_wrong_2" }
				.Select(clip => new AudioClip { name = clip }).ToArray();
			return pack.gameObject;
		}

		static GameObject Effect(string name)
		{
			// Each effect carries both a ParticleSystem and a TrailRenderer.
			GameObject effect = Obj(name);
			effect.AddComponent<ParticleSystem>();
			effect.AddComponent<TrailRenderer>();
			return effect;
		}

		/// <summary>
		/// Registered for "Main Game". Most controllers share the one "Game Ui Controller" object,
		/// and the story and screen parts are built last with the same GameUiController.
		/// </summary>
		static void MainGame()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			Add<Camera>("Main Camera");
			AlertPageController alert = AlertPage("Maintain Image", "Net Msg Image", "Comfrim Story Image", "Story Reward Image", "Ending Image",
				"Wake Up Msg Image", "Scene Alarm Image", "Comfirm Download Image", "Download Image", "Letter Image",
				"Buy Wait Image", "Buy Sucess Image", "Buy Lost Image", "Share Lost Image");
			// Two more pop-ups, returned by PopUp for the alert page, each get a
			// GetRewardController.
			foreach (string reward in new[] { "Reward Image", "Ads Reward Image" })
				PopUp(alert.gameObject, reward).AddComponent<GetRewardController>();
			NetController net = NetObject(alert);

			// The bundles' sprites and the sound pack, loaded before the controllers that ask for them.
			var abLoader = Add<MainUiABLoader>("Main Ui AB Loader");

			GameObject ui = Obj("Game Ui Controller");
			var game = ui.AddComponent<OWMainGame.GameUiController>();
			// Each csv field is filled by Data, which reads the file while the scene is being
			// built. A missing file throws from File.ReadAllBytes, and the scene is not finished.
			ui.AddComponent<StoryFlowController>().csv = Data("MainGame/StoryFlow.csv");
			var hide = ui.AddComponent<HideGroupController>();
			ui.AddComponent<NightModeController>();
			ui.AddComponent<MainStateController>();
			ui.AddComponent<SPDaysController>().csv = Data("MainGame/SPDays.csv");
			ui.AddComponent<AdController>();
			ui.AddComponent<DownloadController>();
			ui.AddComponent<DetectHand>();
			var soulEffect = ui.AddComponent<SoulEffectController>();
			var cap = ui.AddComponent<ScreenCapController>();
			ui.AddComponent<AnswerInfoContoller>().csv = Data("MainGame/AnswerInfo.csv");
			var filter = ui.AddComponent<FilterController>();
			// Six filter tables, one per field, all from src/Data/MainGame.
			filter.normalCsv = Data("MainGame/FilterNormal.csv");
			filter.headCsv = Data("MainGame/FilterHead.csv");
			filter.faceCsv = Data("MainGame/FilterFace.csv");
			filter.eyeCsv = Data("MainGame/FilterEye.csv");
			filter.mouthCsv = Data("MainGame/FilterMouth.csv");
			filter.bodyCsv = Data("MainGame/FilterBody.csv");
			// This file sits at the top of src/Data, not in its MainGame folder.
			Add<TokenInfoController>("Token Info Controller").csv = Data("TokenInfo.csv");

			game.coverPanel = Add<Image>("Cover Panel", null, false).gameObject;
			// Shown only while the screen is being captured.
			hide.screenCapButton = Add<Button>("Screen Cap Button", null, false);
			// HideGroupController and ScreenCapController hold the same button, one as a Button
			// and one as its object.
			cap.screenCapButton = hide.screenCapButton.gameObject;
			game.mainCharControllerObj = Obj("Main Char Controller");
			game.storyButton = Add<Button>("Story Button", null, false).gameObject;
			game.takeOutUi = Add<TakeOutUi>("Take Out Ui", null, false).gameObject;
			game.msgPanel = Add<MainMsgController>("Msg Panel", null, false).gameObject;
			game.sharePanel = Add<SharePanelController>("Share Panel", null, false).gameObject;
			game.alertPageController = alert;
			game.netController = net;

			// The dialogue box and its choices (child 0 of each holds the text).
			var dialogue = Add<DialogueManager>("Dialogue Manager");
			dialogue.gameObject.AddComponent<VIDE_Assign>();
			dialogue.gameObject.AddComponent<AudioSource>();
			dialogue.gameObject.AddComponent<QAndAController>().csv = Data("MainGame/QAndA.csv");
			// audioSource points at the AudioSource added two lines up on the same object.
			dialogue.audioSource = dialogue.GetComponent<AudioSource>();
			// The container starts inactive, so everything under it starts hidden, including the
			// log scroller below.
			dialogue.dialogueContainer = Obj("Dialogue Container", dialogue.gameObject, false);
			dialogue.NPC_Container = Obj("NPC Container", dialogue.dialogueContainer);
			dialogue.NPC_Text = Add<Text>("NPC Text", dialogue.NPC_Container);
			dialogue.NPC_label = Add<Text>("NPC Label", Obj("Name Plate", dialogue.NPC_Container));
			dialogue.playerContainer = Obj("Player Container", dialogue.dialogueContainer);
			// Choices go into maxPlayerChoices in order, "Choice 1" at index 0. Each has its text
			// as child 0.
			for (int i = 0; i < 4; i++)
			{
				var choice = Add<Button>("Choice " + (i + 1), dialogue.playerContainer);
				choice.gameObject.AddComponent<Image>();
				Add<Text>("Text", choice.gameObject);
				dialogue.maxPlayerChoices.Add(choice);
			}
			// Choice i starts at playerChoiceStartY[i]: 0, 35, 70, 105. All four offsets are 70.
			dialogue.playerChoiceStartY = new[] { 0f, 35f, 70f, 105f };
			dialogue.playerChoiceOffsetY = new[] { 70f, 70f, 70f, 70f };
			// An inactive root whose "Soul" child holds an "Icon" object and an "Amount" text.
			dialogue.add_Animation = Obj("Add Animation", null, false);
			GameObject soulAdded = Obj("Soul", dialogue.add_Animation);
			Obj("Icon", soulAdded);
			Add<Text>("Amount", soulAdded);
			dialogue.GetComponent<VIDE_Assign>().alias = "土崎";
			dialogue.NPC_animateText = true;
			// 0.02 seconds a letter is 50 letters a second while NPC text animates.
			dialogue.NPC_secsPerLetter = 0.02f;
			game.dialogueManager = dialogue;
			hide.dialogueContainer = dialogue.dialogueContainer;

			// The log scroller is made inactive under the already inactive container. Its row
			// template is a separate inactive root.
			var log = Add<DiaLogScrollerController>("DiaLog Scroller Controller", dialogue.dialogueContainer, false);
			log.scroller = log.gameObject.AddComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>();
			var cell = Add<DiaLogCellView>("DiaLog Cell View", null, false);
			cell.text = Add<Text>("Text", cell.gameObject);
			log.cellViewPrefab = cell;
			log.logButton = Add<Image>("Log Button", dialogue.dialogueContainer).gameObject;

			// The menu and the button groups that slide away while talking.
			var menu = Add<FunctionMenuController>("Function Menu");
			// The chained assignments give the menu and the dialogue manager the same two group
			// objects.
			menu.buttonGroup1 = dialogue.buttonGroup1 = Add<UiMoveController>("Button Group 1").gameObject;
			menu.buttonGroup2 = dialogue.buttonGroup2 = Add<UiMoveController>("Button Group 2").gameObject;
			// The cover image starts inactive, and the menu and the hide controller share it.
			menu.coverImage = hide.coverImage = Add<Image>("Menu Cover Image", null, false).gameObject;
			menu.DialogueObj = dialogue.dialogueContainer;
			dialogue.functinMenu = menu.gameObject;
			game.functionMenuController = menu;
			var events = Add<OWEvent.UiController>("Event Ui Controller");
			events.mainCharController = game.mainCharControllerObj;

			// The tap surface, the body parts on it, and the soul stars.
			var tap = Add<TapBGController>("Tap BG Panel");
			tap.gameObject.AddComponent<Image>();
			tap.dialogueContainer = dialogue.dialogueContainer;
			game.tapBGPanel = hide.tapBGPanel = tap.gameObject;
			foreach (var (field, part) in new[] { ("tapHead", "head"), ("tapBody", "body"), ("tapFace", "face"), ("tapMouth", "mouth"), ("tapEar1", "ear"), ("tapEar2", "ear"),
				("tapEye", "eye"), ("tapNose", "nose"), ("tapNeck", "neck"), ("tapArm1", "arm"), ("tapArm2", "arm"), ("tapShouder1", "shouder"), ("tapShouder2", "shouder") })
			{
				// The object's name is the field name minus its "tap" prefix, so "tapEar1" becomes
				// "Ear1". Both ears, both arms and both shoulders share a part name.
				var body = Add<TapBody>(field.Substring(3), tap.gameObject);
				body.partsName = part;
				// The field is looked up by its exact name among TapBGController's public fields,
				// so each pair's first item must match a field there.
				typeof(TapBGController).GetField(field).SetValue(tap, body.gameObject);
			}

			var souls = Add<SoulListController>("Soul List Controller");
			souls.soulPositionList = Obj("Soul Position List");
			// Position i sits at x = i*20 - 240, y = (i%5)*60 - 100. For example, i = 0 gives
			// (-240, -100), i = 7 gives (-100, 20), and i = 24 gives (240, 140).
			for (int i = 0; i < 25; i++) Obj("Position " + i, souls.soulPositionList).transform.localPosition = new Vector3(i * 20 - 240, i % 5 * 60 - 100, 0);
			// One inactive star image, shared by the soul effect and by every soul below.
			var star = Add<Image>("Star Image", null, false);
			star.gameObject.AddComponent<StarController>();
			soulEffect.starImage = star;
			soulEffect.target = Obj("Bottle Target");
			souls.soulList = new System.Collections.Generic.List<GameObject>();
			// Souls join soulList in index order, so soulList[i] carries index i, for i from 0 to
			// 9.
			for (int i = 0; i < 10; i++)
			{
				var soul = Add<TapSoul>("Soul " + i, souls.gameObject);
				soul.gameObject.AddComponent<SpriteRenderer>();
				soul.index = i;
				soul.starImage = star;
				Obj("Particle", soul.gameObject).AddComponent<ParticleSystem>();
				souls.soulList.Add(soul.gameObject);
			}

			// The points board and the groups hidden while the screen is covered (HideGroupController indexes 0 to 9; the screen part adds 10 to 12).
			var points = Add<PointUiController>("Point Ui Controller");
			points.openStoryButton = game.storyButton.GetComponent<Button>();
			points.storyBarController = Add<StoryBarController>("Story Bar Controller", points.gameObject);
			points.goodFeelBottleController = Add<GoodFeelBottleController>("Good Feel Bottle Controller", points.gameObject);
			menu.pointGroup = points.gameObject;
			// Indexes 4 to 9 are new roots made right here. For example, hideGroup[7] is "Wake Up
			// Button", which the menu also gets below.
			hide.hideGroup = new[] { menu.gameObject, points.gameObject, menu.buttonGroup1, menu.buttonGroup2, Obj("Main Info Group"), Obj("Time Tips Group"),
				Obj("Left Down Image"), Obj("Wake Up Button"), Obj("Right Group"), Obj("Screen Cap Group") };
			menu.mainInfoGroup = hide.hideGroup[4];
			menu.timeTipsGroup = hide.hideGroup[5];
			menu.leftDownImage = hide.hideGroup[6];
			menu.wakeUpButton = hide.hideGroup[7];

			// The gift, wake-up and ending controllers and the stone shop start inactive.
			Add<GiftController>("Gift Controller", null, false);
			Add<TimeTipsController>("Time Tips Controller");
			Add<StatusInfoController>("Status Info Controller");
			var sounds = Add<OWMainGame.SoundManager>("Sound Manager");
			// The sound manager carries three AudioSources on its own object.
			for (int i = 0; i < 3; i++) sounds.gameObject.AddComponent<AudioSource>();
			Add<WakeUpController>("Wake Up Controller", null, false);
			Add<EndingController>("Ending Controller", null, false);
			Add<StoneShop>("Stone Shop", null, false);
			game.mainUiABLoader = abLoader;
			abLoader.dialogueManager = dialogue;
			// ToArray copies the list, so choiceButton keeps these four buttons even if
			// maxPlayerChoices changes later.
			abLoader.choiceButton = dialogue.maxPlayerChoices.ToArray();
			MainGameStory(game);
			MainGameScreen(game);
		}
	}
}
