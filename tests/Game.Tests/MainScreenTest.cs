using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>A player on the main screen, with the game server stand-in.</summary>
	public abstract class MainScreenTest : AppTest
	{
		/// <summary>A returning player: an account made earlier, logged in by itself from the Start Page, which downloads the bundles.</summary>
		protected void ReturningPlayer(string serverData = null)
		{
			StartServer(serverData);
			ExistingAccount();
			LogInByItself();
			Engine.Step();
		}

		protected static T Get<T>() where T : Object => Object.FindObjectOfType<T>();

		/// <summary>The data files already up to date, so no download is offered.</summary>
		protected void UpToDate()
		{
			Directory.CreateDirectory(Path.Combine(DataDir, "Info"));
			File.Copy(Path.Combine(Resources.FindUp(Path.Combine("src", "Data")), "Info", "version.info"), Path.Combine(DataDir, "Info", "version.info"));
		}

		/// <summary>Lets the welcome talk end by itself, then waits past the second in which a closed talk blocks a new one (real time).</summary>
		protected void AfterWelcome()
		{
			Assert.True(Engine.RunUntil(() => Get<DialogueManager>().currentDialogue == "OW_P1_OPEN_GAME", 3f));
			Assert.True(Engine.RunUntil(() => !Get<DialogueManager>().dialogueContainer.activeSelf, 10f));
			Thread.Sleep(1100);
		}
	}
}
