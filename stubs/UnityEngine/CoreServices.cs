// Stand-in for the Unity engine's services: Time, Application, Debug, PlayerPrefs, Resources, TextAsset,
// AssetBundle, JsonUtility, Screen, Input, SystemInfo, the scene manager and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		internal static void Advance(float step) { deltaTime = step; time += deltaTime; }
		internal static void Reset() { time = 0; deltaTime = 0; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The data folder: the setting UNITY_DATA_DIR, default ./userdata.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_DATA_DIR") ?? "userdata");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string streamingAssetsPath => Path.Combine(persistentDataPath, "StreamingAssets");
		/// <summary>
		/// Fixed at Android in this stub, whatever the host runs on; Unity reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>Reachable exactly when the setting GAME_SERVER is set.</summary>
		public static NetworkReachability internetReachability =>
			string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// A fixed string here; Unity returns the version set in the project's player settings.
		/// </summary>
		public static string version => "1.0.0";
		/// <summary>
		/// Always true in this stub; Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying => true;
		public static bool runInBackground { get; set; }
		/// <summary>The last URL the app opened (a test reads it).</summary>
		public static string OpenedURL { get; private set; }
		/// <summary>
		/// Only records and prints the URL; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { OpenedURL = url; Console.WriteLine("[open url] " + url); }
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
	}

	public static class Debug
	{
				public static void Log(object message) => Console.Error.WriteLine(message);
		/// <summary>
		/// The context object is dropped here; Unity uses it to point at that object in the editor
		/// console.
		/// </summary>
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
	}

	/// <summary>Kept in one JSON file, PlayerPrefs.json, in the data folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonNode> prefs;
		static string loadedFrom;
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, JsonNode> Prefs
		{
			get
			{
				string file = File;
				if (prefs == null || loadedFrom != file)
				{
					prefs = new Dictionary<string, JsonNode>();
					if (System.IO.File.Exists(file))
						foreach (var kv in JsonNode.Parse(System.IO.File.ReadAllText(file)).AsObject()) prefs[kv.Key] = kv.Value?.DeepClone();
					loadedFrom = file;
				}
				return prefs;
			}
		}

		/// <summary>Forgets what is in memory so that the file is read again (a restart of the app).</summary>
		public static void Reload() { prefs = null; }

		/// <summary>
		/// Every setter and delete writes the whole file at once, while Unity keeps changes in
		/// memory until Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { Prefs[key] = JsonValue.Create(value); Save(); }
		public static void SetFloat(string key, float value) { Prefs[key] = JsonValue.Create(value); Save(); }
		public static void SetString(string key, string value) { Prefs[key] = JsonValue.Create(value ?? ""); Save(); }
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out int i) ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out float f) ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out string s) ? s : defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void Save()
		{
			var o = new JsonObject();
			foreach (var kv in Prefs) o[kv.Key] = kv.Value?.DeepClone();
			System.IO.File.WriteAllText(File, o.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}

	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		public TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	public static class Resources
	{
		/// <summary>Where Resources.Load reads text: src/Resources, found above the working folder.</summary>
		public static string Folder => FindUp(Path.Combine("src", "Resources"));

		public static string FindUp(string relative)
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, relative))) return Path.Combine(d.FullName, relative);
			return relative;
		}

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			GameObject prefab = Engine.LoadPrefab(path);
			if (prefab != null)
				return type == typeof(GameObject) || type == typeof(Object) ? prefab : typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				if (file != null) return new TextAsset(path, File.ReadAllBytes(file));
				if (type == typeof(TextAsset)) return null;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
			// A missing asset of any other type comes back as a blank, named placeholder here,
			// while Unity's Resources.Load gives null for a path it cannot find.
			return Placeholder(type == typeof(Object) ? typeof(Texture2D) : type, path);
		}

		/// <summary>A blank stand-in for missing art, named after its path.</summary>
		internal static Object Placeholder(Type type, string name)
		{
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			var o = (Object)Activator.CreateInstance(type);
			o.name = name;
			return o;
		}

	}

	/// <summary>A bundle file is a zip whose entries are its assets by name; an entry "X.prefab" holds the path of a registered prefab.</summary>
	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			var bundle = new AssetBundle { name = Path.GetFileName(path) };
			using (ZipArchive zip = ZipFile.OpenRead(path))
				foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name != ""))
				{
					using var s = e.Open();
					using var m = new MemoryStream();
					s.CopyTo(m);
					bundle.entries[e.FullName] = m.ToArray();
				}
			return bundle;
		}

		public Object LoadAsset(string name)
		{
			string key = entries.Keys.FirstOrDefault(k => k == name || Path.GetFileName(k) == name)
				?? entries.Keys.FirstOrDefault(k => Path.GetFileNameWithoutExtension(k) == name);
			return key == null ? null : Asset(key);
		}
		public T LoadAsset<T>(string name) where T : Object => LoadAsset(name) as T;
		public Object[] LoadAllAssets() => entries.Keys.Select(Asset).Where(a => a != null).ToArray();
		/// <summary>
		/// An empty body in this stub; Unity frees the bundle and, when the flag is true, also
		/// destroys the objects loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }

		Object Asset(string key)
		{
			string name = Path.GetFileNameWithoutExtension(key);
			switch (Path.GetExtension(key).ToLowerInvariant())
			{
				case ".prefab": return Engine.LoadPrefab(Encoding.UTF8.GetString(entries[key]).Trim());
				// Images and sounds become blank placeholders named after the entry, so their
				// contents are never read; Unity loads the real image or audio.
				case ".png": case ".jpg": return Resources.Placeholder(typeof(Sprite), name);
				case ".wav": case ".mp3": case ".ogg": return Resources.Placeholder(typeof(AudioClip), name);
				default: return new TextAsset(name, entries[key]);
			}
		}
	}

	/// <summary>Unity's JSON rules (public and [SerializeField] fields, lists, arrays, nested serializable classes) on System.Text.Json.</summary>
	public static class JsonUtility
	{
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint) =>
			obj == null ? "" : Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			object target = type.IsValueType ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			if (!type.IsValueType) type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(target, null);
			if (string.IsNullOrWhiteSpace(json)) return target;
			Fill(target, JsonNode.Parse(json) as JsonObject);
			return target;
		}

		/// <summary>What Unity writes: primitives, strings, enums, objects, arrays and lists of them, and [Serializable] classes and structs of the game's or the engine's own (no DateTime or Dictionary).</summary>
		static bool Serializable(Type t) =>
			t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| t.IsArray && Serializable(t.GetElementType())
			|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
			|| t.IsSerializable && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System");

		static IEnumerable<FieldInfo> Fields(Type t) =>
			t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			 .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly);

		static void Fill(object target, JsonObject o)
		{
			if (o == null) return;
			foreach (FieldInfo f in Fields(target.GetType()))
				if (Serializable(f.FieldType) && o.TryGetPropertyValue(f.Name, out JsonNode n)) f.SetValue(target, Read(n, f.FieldType, f.GetValue(target)));
		}

		static object Read(JsonNode n, Type t, object current)
		{
			if (t == typeof(string)) return n is JsonValue sv && sv.TryGetValue(out string s) ? s : n?.ToJsonString();
			if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsEnum) return n is JsonValue ev && ev.TryGetValue(out string es) ? Enum.Parse(t, es) : Enum.ToObject(t, n.GetValue<long>());
			if (t == typeof(bool)) return n.GetValueKind() == JsonValueKind.True || n.GetValueKind() == JsonValueKind.Number && n.GetValue<double>() != 0;
			// A whole number is read as a long, so ticks and other longs keep every digit.
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n is JsonValue wv && wv.TryGetValue(out long whole) ? whole : (object)n.GetValue<double>(), t, System.Globalization.CultureInfo.InvariantCulture);
			if (t.IsArray)
			{
				var items = (n as JsonArray)?.Select(x => Read(x, t.GetElementType(), null)).ToArray() ?? new object[0];
				Array a = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (JsonNode x in (n as JsonArray) ?? new JsonArray()) list.Add(Read(x, t.GetGenericArguments()[0], null));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t)) return current;
			object obj = current ?? (t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true));
			Fill(obj, n as JsonObject);
			return obj;
		}

		static JsonNode Write(object v, Type t)
		{
			if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
			if (t == typeof(bool)) return JsonValue.Create((bool)v);
			if (v is float fv) return JsonValue.Create(fv);
			if (v is double dv) return JsonValue.Create(dv);
			if (t.IsPrimitive || t == typeof(decimal)) return JsonValue.Create(Convert.ToInt64(v));
			if (v is System.Collections.IList list)
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var a = new JsonArray();
				foreach (object x in list) a.Add(Write(x, e));
				return a;
			}
			if (typeof(Object).IsAssignableFrom(t)) return new JsonObject { ["instanceID"] = (v as Object)?.GetInstanceID() ?? 0 };
			if (v == null) v = Activator.CreateInstance(t, true);
			var o = new JsonObject();
			foreach (FieldInfo f in Fields(v.GetType()))
				if (Serializable(f.FieldType)) o[f.Name] = Write(f.GetValue(v), f.FieldType);
			return o;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable, with fixed defaults, in this stub; Unity's Screen.width and height are
		/// read-only and report the real window or display size.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum KeyCode { None, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, Space, Return, W, A, S, D }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int fingerId;
	}

	/// <summary>What the player's fingers, keys and the phone's motion report; the host and tests set it.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static readonly List<Touch> Touches = new List<Touch>();
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static readonly HashSet<int> MouseUp = new HashSet<int>(), MouseHeld = new HashSet<int>();
		public static int touchCount => Touches.Count;
		public static Touch GetTouch(int index) => Touches[index];
		public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
		public static bool GetMouseButtonUp(int button) => MouseUp.Contains(button);
		public static bool GetMouseButton(int button) => MouseHeld.Contains(button);
	}

	public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

	public static class SystemInfo
	{
		/// <summary>
		/// A settable value with a fixed default here; Unity reads the device's battery and lets
		/// scripts only read it.
		/// </summary>
		public static float batteryLevel { get; set; } = 0.8f;
		public static BatteryStatus batteryStatus { get; set; } = BatteryStatus.Discharging;
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// These attributes keep none of their constructor arguments, while Unity's HeaderAttribute,
	/// TooltipAttribute and RangeAttribute store them in public fields (header, tooltip, min and
	/// max).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type type) { m_Type0 = type; }
		public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public Scene(string name) { this.name = name; }
		public string name { get; }
		public bool IsValid() => name != null;
		/// <summary>
		/// Always -1 in this stub; Unity gives the scene's index in the build settings.
		/// </summary>
		public int buildIndex => -1;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
		/// <summary>Loads the scene at the end of the frame, as Unity does.</summary>
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
		/// <summary>
		/// The mode is ignored, so an additive load acts like a single one; in Unity an additive
		/// load keeps the scenes already open.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName);
	}
}
