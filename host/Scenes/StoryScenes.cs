// The story scenes that the story table's scene chapters open: "Story Event" (lines played one by one, then the end button) and "Story 500" (timed subtitles).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Builders
	{
		/// <summary>The dialogue box with its text, and the name box with the speaker's name.</summary>
		static (Image box, Text text, Image nameBox, Text name) StoryBox(GameObject parent)
		{
			var box = Add<Image>("Dialogue Box", parent);
			var nameBox = Add<Image>("Name Box", box.gameObject);
			return (box, Add<Text>("Text", box.gameObject), nameBox, Add<Text>("Name", nameBox.gameObject));
		}

		static void StoryEvent()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			var story = Add<StoryEventController>("Story Event Controller");
			story.csv = Data("Story/StoryEvent.csv");
			(story.dialogueBox, story.text, story.nameBox, story.nameText) = StoryBox(story.gameObject);
			// The voice clips of the lines that name one, in order (blank clips: the sound files are missing).
			story.sound = new[] { new AudioClip { name = "story_3_2" } };
			var end = Add<StoryEndController>("Main_Panel");
			end.endButton = Add<Button>("End Button", end.gameObject, false);
			Add<Button>("Skip Button", end.gameObject);
		}

		static void Story500()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			var sub = Add<SubTitleController>("Sub Title Controller");
			(sub.dialogueBox, sub.text, sub.nameBox, sub.nameText) = StoryBox(sub.gameObject);
			sub.dialogueBox.gameObject.SetActive(false);
			Add<StoryBgController>("Story BG");
			// csv[Before 500]: the subtitles of chapter Before 500 + 1; chapter 5 is the one shown here.
			sub.csv = new TextAsset[5];
			sub.csv[4] = Data("Story/Story500_5.csv");
		}
	}
}
