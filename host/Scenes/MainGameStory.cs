// The "Main Game" scene's story part: chapters, endings, the keepsake gift, and the story scenes chapters open.
namespace Host
{
	public static partial class Builders
	{
		static void MainGameStory(OWMainGame.GameUiController game)
		{
		}
	}
}
