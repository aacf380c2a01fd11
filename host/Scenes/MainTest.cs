// The "Main Test" scene: the test menu that opens each scene and resets the story.
using UnityEngine;

namespace Host
{
	public static partial class Builders
	{
		static void MainTest()
		{
			Add<ZenriNex.ButtonSoundController>("Button Sound Controller");
			Add<MainTestController>("Main Test Controller");
		}
	}
}
