// The host's builders: each does in code what a saved Unity scene or prefab holds. A builder makes only
// the objects the code finds by name or needs in an array, and hands the data files to the `csv` fields;
// the engine stand-in's scene wiring fills the other fields.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static partial class Builders
	{
		static bool registered;

		/// <summary>Registers one builder per scene the code loads and per prefab it loads.</summary>
		public static void RegisterAll()
		{
			if (registered) return;
			registered = true;
			Engine.RegisterPrefab("Prefabs/Loading Screen Landscape Canvas", LoadingScreenCanvas);
			Engine.RegisterScene("Start Page", StartPage);
			Engine.RegisterScene("Main Game", MainGame);
			RegisterMainGamePrefabs();
			// The tutorial panels each scene opens once: blank, as their art is missing.
			foreach (string tutor in new[] { "Share", "Story", "Collect Soul", "Wake", "Alarm", "Camera", "Gacha", "Memo", "Schedule", "Store", "Take To Walk", "Wardrobe" })
				Engine.RegisterPrefab("Tutor/Tutorial Panel " + tutor, () => Obj("Tutorial Panel " + tutor));
			Engine.RegisterScene("Wear Cloth", WearCloth);
			Engine.RegisterScene("Calendar", Calendar);
			Engine.RegisterScene("Memo001", Memo001);
			Engine.RegisterScene("Take To Walk", TakeToWalk);
			Engine.RegisterScene("Alarms", Alarms);
			Engine.RegisterScene("Camera Scene", CameraScene);
			Engine.RegisterScene("Album Scene", AlbumScene);
			Engine.RegisterScene("Setting Scene", SettingScene);
			Engine.RegisterScene("Main Test", MainTest);
			Engine.RegisterScene("Gacha", Gacha);
			Engine.RegisterScene("Story Event", StoryEvent);
			Engine.RegisterScene("Story 500", Story500);
			Engine.RegisterScene("SimpleAndroidNotifications/DemoScene", () => { });
		}

		/// <summary>A new object under the parent (a root when null), active or not.</summary>
		public static GameObject Obj(string name, GameObject parent = null, bool active = true)
		{
			var g = new GameObject(name);
			if (parent != null) g.transform.SetParent(parent.transform, false);
			if (!active) g.SetActive(false);
			return g;
		}

		/// <summary>A new object carrying a component of type T.</summary>
		public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
			Obj(name, parent, active).AddComponent<T>();

		/// <summary>A data file from src/Data, as the TextAsset a scene hands to a csv field.</summary>
		public static TextAsset Data(string file) =>
			new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(Path.Combine(Resources.FindUp(Path.Combine("src", "Data")), file)));
	}
}
