/*
 * Holds game progress values: ending flags and their post flags, several event flags, a first-end
 * flag, the current ending and story progress as integers, and a keepsake list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameInfo
{
	public bool trueEnding;
	public bool normalEnding;
	public bool badEnding;
	public bool trueEndingPost;
	public bool normalEndingPost;
	public bool badEndingPost;
	public bool weekPost;

	public bool photo99;
	public bool stroll18;
	public bool valentine_19;
	public bool blackvalentine_19;
	public bool lotterypoetry_7;

	public bool firstEnd;

	public int currentEnding;
	public int storyProgress;
	public List<int> keepsake = new List<int>();
}
