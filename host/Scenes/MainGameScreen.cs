// The "Main Game" scene's night and waking, stone shop, and screenshot and share part.
namespace Host
{
	public static partial class Builders
	{
		static void MainGameScreen(OWMainGame.GameUiController game)
		{
		}
	}
}
