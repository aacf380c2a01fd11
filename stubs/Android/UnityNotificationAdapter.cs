// Stand-in for the phone's Java class ow.sdk.notification.UnityNotificationAdapter: keeps the scheduled notifications (as JSON objects) in memory and in a file in the data folder, so a restart sees them.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace ow.sdk.notification
{
	public static class UnityNotificationAdapter
	{
		static readonly List<JsonObject> scheduled = new List<JsonObject>();
		static string loadedFrom;
		static int lastId;
		static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "DeviceNotifications.json"); } }

		// What is scheduled now, one JSON object each, as the Java side hands them out.
		public static string[] Scheduled { get { Load(); return scheduled.ConvertAll(n => n.ToJsonString(plain)).ToArray(); } }

		public static string getNotifications()
		{
			return "[" + string.Join(",", Scheduled) + "]";
		}

		// Keeps the notification under a new id (or replaces the one with its id) and answers it with that id.
		public static string scheduleNotification(string json)
		{
			Load();
			JsonObject note = JsonNode.Parse(json).AsObject();
			int id = IdOf(note);
			if (id > 0) scheduled.RemoveAll(n => IdOf(n) == id);
			else
			{
				foreach (JsonObject n in scheduled) if (IdOf(n) > lastId) lastId = IdOf(n);
				note["id"] = id = ++lastId;
			}
			scheduled.Add(note);
			Save();
			return note.ToJsonString(plain);
		}

		public static void cancelNotification(string json)
		{
			Load();
			int id = IdOf(JsonNode.Parse(json).AsObject());
			scheduled.RemoveAll(n => IdOf(n) == id);
			Save();
		}

		static int IdOf(JsonObject note) { return note["id"] == null ? -1 : note["id"].GetValue<int>(); }

		static void Load()
		{
			if (loadedFrom == FilePath) return;
			loadedFrom = FilePath;
			scheduled.Clear();
			lastId = 0;
			if (File.Exists(FilePath))
				foreach (JsonNode n in JsonNode.Parse(File.ReadAllText(FilePath)).AsArray()) scheduled.Add(n.AsObject().DeepClone().AsObject());
		}

		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, getNotifications());
		}
	}
}
