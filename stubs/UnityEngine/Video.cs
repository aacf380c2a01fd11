// Stand-in for the engine's UnityEngine.Video: the scripts import the namespace but call no video member, so the player holds nothing.
namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour { }
}
