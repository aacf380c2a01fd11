/*
 * Plays story chapters from the main screen and checks the dialogues, rewards, endings, story
 * scenes and the player record the server keeps. PlayedUpTo brings a returning player to the main
 * screen and moves the server's story stage on once per earlier chapter. It then opens the points
 * board so the client reloads the player, and waits until storyProgress matches. NextChapter
 * presses the story button and confirms. The story-scene tests drive their scenes by calling
 * controllers and waiting.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using VIDE_Data;
using Xunit;

namespace Game.Tests
{
	/// <summary>The story chapters, endings and story scenes against the game server stand-in.</summary>
	public class MainGameStoryTests : MainScreenTest
	{
		/// <summary>A player on the main screen who has played up to that chapter (the points board refreshes the player from the server).</summary>
		void PlayedUpTo(int chapter)
		{
			UpToDate();
			PlayerPrefs.SetFloat("config.playSeconds", 1f);
			ReturningPlayer();
			AfterWelcome();
			// Chapter 1 is where a new record starts, so nothing is patched.
			if (chapter == 1) return;
			// One PATCH per earlier chapter: for chapter 12 that is eleven calls.
			for (int i = 1; i < chapter; i++) Server("PATCH", "/api/playerdata/storystage");
			Type("call OWMainGame.GameUiController ShowOrHidePointBoard");
			// Fails after five seconds if the refresh never brings the progress up to the chapter.
			Assert.True(Engine.RunUntil(() => GameInfoController.Instance.gameInfo.storyProgress == chapter, 5f));
		}

		void NextChapter() => Type("call OWMainGame.GameUiController OnClickStoryButton", "call OWMainGame.GameUiController OnClickComfirmGoChapter");

		[Fact]
		public void J09_a_dialogue_chapter_gives_the_letter_pays_its_reward_once_and_moves_the_story_on()
		{
			PlayedUpTo(1);
			Type("call OWMainGame.GameUiController OnClickStoryButton");
			// The story button first asks for confirmation.
			Assert.NotNull(Find("Alert Page/Comfrim Story Image"));
			Type("call OWMainGame.GameUiController OnClickComfirmGoChapter");
			Assert.Equal("OW_P1_Chapter_2_1", Get<DialogueManager>().currentDialogue);

			// The letter comes up on the gift board and is kept; the talk goes on once it is put away.
			Assert.True(Engine.RunUntil(() => Get<GiftController>() != null, 10f));
			// The letter is kept on the server as keepsake 1.
			Assert.Contains("\"keepsake\":[1]", PlayerData());
			Type("call OWMainGame.GameUiController PushDownGiftBoard");
			Assert.True(Engine.RunUntil(() => VD.nodeData?.isPlayer == true, 10f));
			// The first choice is picked, then the talk goes on to the reward.
			Type("call DialogueManager SelectChoice 0", "call DialogueManager CallNext");
			Assert.True(Engine.RunUntil(() => Find("Alert Page/Story Reward Image") != null, 10f));
			Assert.Equal("取得故事獎賞\n\n魂點:30\n護符:1", Shown("Alert Page/Story Reward Image/Text"));
			Assert.Equal(2, PlayerPrefs.GetInt("Story Progress"));
			Assert.Equal(2, GameInfoController.Instance.gameInfo.storyProgress);
			Type("wait 1.1");
			Assert.Equal("70", Shown("Point Ui Controller/storyPointLimText"));
			string player = PlayerData();
			// Worked through: 100 + 30 = 130 soul and 10 + 1 = 11 talismans.
			Assert.Contains("\"soul\":130,\"talisman\":11", player);
			Assert.Contains("\"story_stage\":2", player);

			// The same chapter's reward again: the server refuses it and no reward is offered.
			Type("call OWMainGame.GameUiController TestReward", "wait 0.5");
			// Refused by the server, the reward is no longer offered.
			Assert.False(Get<OWMainGame.GameUiController>().canGetStoryReward);
			Assert.Contains("\"soul\":130,\"talisman\":11", PlayerData());
		}

		[Fact]
		public void J12_the_chosen_ending_shows_its_board_and_item_sets_its_flag_and_gives_the_wear_item()
		{
			PlayedUpTo(12);
			NextChapter();
			Assert.Equal("OW_P1_Chapter_13", Get<DialogueManager>().currentDialogue);
			Assert.True(Engine.RunUntil(() => VD.nodeData?.isPlayer == true, 10f));
			Type("call DialogueManager SelectChoice 0", "call DialogueManager CallNext");
			Assert.True(Engine.RunUntil(() => Find("Alert Page/Story Reward Image") != null, 10f));
			// The ending board waits until the story reward is closed.
			Assert.Null(Find("Alert Page/Ending Image"));

			Type("call OWMainGame.GameUiController CloseStoryReward", "wait 1");
			Assert.Equal("True Ending", Shown("Alert Page/Ending Image/Ending Controller/endingText"));
			Assert.Equal("神樂冠", Shown("Alert Page/Ending Image/Ending Controller/itemNameText"));
			Assert.True(Get<EndingController>().firstObj.activeSelf);
			Assert.Equal("True Ending", PlayerPrefs.GetString("Last Ending"));
			// The ending's wear item 622 is saved locally and in the server inventory, with te set
			// to "1" and ne left at "0".
			Assert.Contains(",622,", File.ReadAllText(Path.Combine(DataDir, "UserData", "wearstore.db")));
			string player = PlayerData();
			Assert.Contains("\"te\":\"1\",\"ne\":\"0\"", player);
			Assert.Contains("\"inventory\":[622]", player);

			// The same ending once more is shown as reached again.
			Type("call OWMainGame.GameUiController SetCurrentEnding 1");
			// Reaching the ending again shows the "again" view instead of the "first" one.
			Assert.False(Get<EndingController>().firstObj.activeSelf);
			Assert.True(Get<EndingController>().againObj.activeSelf);
			Type("call OWMainGame.GameUiController CloseStoryReward");
			// Closing the reward clears firstEnd.
			Assert.False(GameInfoController.Instance.gameInfo.firstEnd);
		}

		[Fact]
		public void The_last_chapter_plays_the_after_story_of_the_last_ending_and_its_letter_gives_the_omamori()
		{
			PlayedUpTo(13);
			// The stored last ending picks the after story of the normal ending.
			PlayerPrefs.SetString("Last Ending", "Normal Ending");
			NextChapter();
			Assert.Equal("OW_P1_Chapter_afterstory_ne", Get<DialogueManager>().currentDialogue);
			Assert.True(Engine.RunUntil(() => Find("Alert Page/Letter Image") != null, 10f));

			Type("call OWMainGame.GameUiController CloseGiftShowStoryReward");
			Assert.True(Engine.RunUntil(() => Find("Alert Page/Story Reward Image") != null, 3f));
			Assert.Contains("\"keepsake\":[2]", PlayerData());
			// The after story leaves no command queued for the next dialog.
			Assert.Equal("", PlayerPrefs.GetString("Next Dialog Command"));
		}

		[Fact]
		public void J38_a_scene_chapter_plays_its_story_event_and_ends_back_on_the_main_screen_with_the_music()
		{
			PlayedUpTo(2);
			BGMController.Instance.SetToDay(); // the day music on, as after waking
			NextChapter();
			Type("wait 0.1");
			Assert.Equal("Story Event", Engine.ActiveScene);
			AudioSource bgm = GameObject.Find("Main Data Controller").GetComponent<AudioSource>();
			// The main music stops while the story event plays.
			Assert.False(bgm.isPlaying);

			Type("call StoryEventController PlayEvent", "wait 1");
			Assert.Equal("夏日祭的晚上，神社前掛滿了燈籠。", Shown("Story Event Controller/Dialogue Box/Text"));
			// The first line is narration, with no name box.
			Assert.Null(Find("Story Event Controller/Dialogue Box/Name Box"));
			Type("call StoryEventController PlayEvent", "wait 1");
			Assert.Equal("主人，煙火要開始了。", Shown("Story Event Controller/Dialogue Box/Text"));
			Assert.Equal("土崎", Shown("Story Event Controller/Dialogue Box/Name Box/Name"));
			// A spoken line shows the speaker's name and plays its voice clip.
			Assert.Equal("story_3_2", Get<StoryEventController>().charSoundAS.clip.name);

			// The end animation's state behaviour, as the animator calls it on entering and leaving.
			StateMachineBehaviour end = ScriptableObject.CreateInstance<StoryEnd>();
			// Null animator and default state info are passed, as the behaviour is called outside
			// an animator.
			end.OnStateEnter(null, default, 0);
			end.OnStateExit(null, default, 0);
			// The skip button is gone once the end animation has run.
			Assert.Null(Find("Skip Button"));
			Type("call StoryEndController OnClickEndButton");
			Assert.True(bgm.isPlaying);
			Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main Game", 1f));
			// Back on the main screen, the queued dialog command is used up.
			Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("Next Dialog Command") == "", 5f));
			Assert.Equal(3, PlayerPrefs.GetInt("Story Progress"));
			// The scene chapter moves progress to 3, and the server shows 130 soul and 12
			// talismans.
			Assert.Contains("\"soul\":130,\"talisman\":12", PlayerData());
		}

		[Fact]
		public void J38_subtitles_come_on_their_timeline_and_fast_shows_the_line_then_skips_once_the_background_stops()
		{
			PlayerPrefs.SetInt("Before 500", 4);
			Load("Story 500");
			Type("wait 1");
			Assert.Equal("雨一直下個不停。", Shown("Sub Title Controller/Dialogue Box/Text"));
			Assert.Null(Find("Sub Title Controller/Dialogue Box/Name Box"));

			// Blocks for two seconds of wall-clock time, unlike the engine waits, before the next
			// subtitle is checked.
			Thread.Sleep(2000);
			Type("wait 0.1");
			Assert.Equal("土崎", Shown("Sub Title Controller/Dialogue Box/Name Box/Name"));
			// The speaker's line is still being written out.
			Assert.NotEqual("主人，你沒有帶傘嗎？", Shown("Sub Title Controller/Dialogue Box/Text"));
			Type("call SubTitleController OnClickFast");
			// Fast shows the whole line at once without leaving the scene.
			Assert.Equal("主人，你沒有帶傘嗎？", Shown("Sub Title Controller/Dialogue Box/Text"));
			Assert.Equal("Story 500", Engine.ActiveScene);

			// Waits up to 60 seconds for the background to stop.
			Assert.True(Engine.RunUntil(() => Get<StoryBgController>().isStop, 60f));
			// Once it has stopped, Fast skips to Main Game.
			Type("call SubTitleController OnClickFast", "wait 0.1");
			Assert.Equal("Main Game", Engine.ActiveScene);
		}
	}
}
