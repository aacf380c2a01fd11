// Stand-in for the Unity engine's player loop: scenes built by registered builders, scene wiring,
// the lifecycle messages, a frame loop with simulated time, coroutines, Invoke, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Simulated seconds per frame.</summary>
		public const float FrameStep = 0.05f;
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
		static readonly List<Task> tracked = new List<Task>();
		static List<GameObject> building;
		static string pendingScene;

		public static string ActiveScene { get; private set; } = "";

		public static void RegisterScene(string name, Action builder) => sceneBuilders[name] = builder;
		public static void RegisterPrefab(string path, Func<GameObject> builder) => prefabBuilders[path] = builder;
		public static bool HasScene(string name) => sceneBuilders.ContainsKey(name);
		public static bool HasPrefab(string path) => prefabBuilders.ContainsKey(path);

		/// <summary>Destroys every object, kept ones too, and forgets prefabs: a fresh start of the app.</summary>
		public static void Reset()
		{
			foreach (GameObject g in live.Where(g => g.transform.parent == null).ToArray()) DestroyNow(g);
			live.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); prefabs.Clear();
			lock (tracked) tracked.Clear();
			pendingScene = null; ActiveScene = "";
			Time.Reset();
		}

		/// <summary>Real I/O the frame loop waits for before the next frame.</summary>
		public static void Track(Task task) { lock (tracked) tracked.Add(task); }

		internal static IEnumerable<GameObject> Live() => live.ToArray();

		internal static void Created(GameObject go)
		{
			live.Add(go);
			building?.Add(go);
		}

		// ---------- scenes and prefabs ----------

		public static void LoadScene(string name) => pendingScene = name;

		static void LoadSceneNow(string name)
		{
			foreach (GameObject g in live.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.isAsset).ToArray()) DestroyNow(g);
			ActiveScene = name;
			if (!sceneBuilders.TryGetValue(name, out Action builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder"); return; }
			List<GameObject> built = Build(builder, false);
			foreach (GameObject g in built) if (g.transform.parent == null) Activate(g);
		}

		static List<GameObject> Build(Action builder, bool asPrefab)
		{
			List<GameObject> outer = building;
			var made = new List<GameObject>();
			building = made;
			try { builder(); Wire(made, asPrefab); }
			finally { building = outer; outer?.AddRange(made); }
			return made;
		}

		internal static GameObject LoadPrefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject p) && p) return p;
			if (!prefabBuilders.TryGetValue(path, out Func<GameObject> builder)) return null;
			GameObject root = null;
			List<GameObject> made = Build(() => root = builder(), true);
			foreach (GameObject g in made) { g.isAsset = true; live.Remove(g); }
			prefabs[path] = root;
			return root;
		}

		/// <summary>Fills the null Object-typed fields that a saved scene would hold.</summary>
		static void Wire(List<GameObject> made, bool asPrefab)
		{
			var queue = new Queue<Component>(made.SelectMany(g => g.components).Where(c => c is MonoBehaviour));
			while (queue.Count > 0)
			{
				Component c = queue.Dequeue();
				foreach (FieldInfo f in SerializedFields(c.GetType()))
				{
					Type t = f.FieldType;
					if (f.GetValue(c) is object v && !(v is Object o && o.destroyed)) continue;
					if (t.IsArray) { f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0)); continue; }
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(c, Activator.CreateInstance(t)); continue; }
					if (t == typeof(GameObject)) { f.SetValue(c, Child(c, f.Name).gameObject); continue; }
					if (t == typeof(Transform) || t == typeof(RectTransform)) { f.SetValue(c, Child(c, f.Name)); continue; }
					if (typeof(Component).IsAssignableFrom(t))
					{
						if (t.IsAbstract) continue;
						Component found = IsGameType(t) ? (asPrefab ? made : live.Concat(made)).SelectMany(g => g.components).FirstOrDefault(x => t.IsInstanceOfType(x) && !x.destroyed) : null;
						if (found == null)
						{
							found = Child(c, f.Name).gameObject.AddComponent(t);
							if (found is MonoBehaviour) queue.Enqueue(found);
						}
						f.SetValue(c, found);
						continue;
					}
					if (typeof(Object).IsAssignableFrom(t))
					{
						if (t != typeof(TextAsset) && !t.IsAbstract) f.SetValue(c, Resources.Placeholder(t, f.Name));
						continue;
					}
					if (t.IsClass && t.IsSerializable && t != typeof(string) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(c, Activator.CreateInstance(t));
				}
			}
		}

		static Transform Child(Component c, string name)
		{
			var g = new GameObject(name);
			g.transform.SetParent(c.transform, false);
			return g.transform;
		}

		static readonly Assembly engineAssembly = typeof(Engine).Assembly;
		static bool IsGameType(Type t) => t.Assembly != engineAssembly;

		static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
		/// <summary>Public and [SerializeField] instance fields of a component's own classes (not the engine's base classes).</summary>
		static FieldInfo[] SerializedFields(Type type)
		{
			if (serializedFields.TryGetValue(type, out FieldInfo[] fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) list.Add(f);
			return serializedFields[type] = list.ToArray();
		}

		// ---------- components and activation ----------

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type needed in new[] { r.m_Type0, r.m_Type1 })
					if (needed != null && go.GetComponent(needed) == null && !needed.IsAbstract) AddComponent(go, needed);
			var c = (Component)Activator.CreateInstance(type, true);
			go.Attach(c);
			if (building == null && !go.isAsset && go.activeInHierarchy && c is MonoBehaviour mb) { Awake(mb); if (mb.isEnabled) Send(mb, "OnEnable"); }
			return c;
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Send(mb, "Awake");
		}

		/// <summary>Awake and OnEnable down a subtree that has just become active.</summary>
		static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy || go.destroyed) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (mb.destroyed || !go.activeInHierarchy) continue;
				Awake(mb);
				if (mb.isEnabled && go.activeInHierarchy) Send(mb, "OnEnable");
			}
			foreach (Transform child in go.transform) Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			if (!go.selfActive || go.destroyed) return;
			foreach (Transform child in go.transform) Deactivate(child.gameObject);
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (mb.isEnabled && mb.awoken) Send(mb, "OnDisable");
				StopCoroutines(mb, c => true);
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset || building != null || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now && !wasActive) Activate(go);
			else if (!now && wasActive)
			{
				bool self = go.selfActive;
				go.selfActive = true;
				Deactivate(go);
				go.selfActive = self;
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (building != null || !(b is MonoBehaviour mb)) return;
			if (b.isEnabled) { Awake(mb); Send(mb, "OnEnable"); }
			else if (mb.awoken) Send(mb, "OnDisable");
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.keepOnLoad = true;
		}

		// ---------- finding ----------

		internal static GameObject Find(string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			foreach (GameObject g in live)
			{
				if (g.destroyed || g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.gameObject.name == parts[i]; }
				if (ok && (!path.StartsWith("/") || t.parent == null)) return g;
			}
			return null;
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			foreach (GameObject g in live.ToArray())
			{
				if (g.destroyed || !(includeInactive || g.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray())
					if (type.IsInstanceOfType(c) && !c.destroyed && (includeInactive || !(c is Behaviour b) || b.isEnabled)) yield return c;
			}
		}

		/// <summary>The first component of that type, active ones first: what the host's commands act on.</summary>
		public static Component FindComponent(string typeName)
		{
			Component[] all = live.Where(g => !g.destroyed).SelectMany(g => g.components).Where(c => !c.destroyed && (c.GetType().Name == typeName || c.GetType().FullName == typeName)).ToArray();
			return all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
		}

		// ---------- destroying ----------

		internal static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			pendingDestroys.Add((obj, Time.time + t));
		}

		public static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy && !g.isAsset) { bool self = g.selfActive; Deactivate(g); }
				DestroyTree(g);
				g.transform.parentTransform?.children.Remove(g.transform);
				g.transform.parentTransform = null;
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb && !c.gameObject.isAsset)
				{
					if (mb.isEnabled && mb.awoken && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
					StopCoroutines(mb, x => true);
					if (mb.awoken) Send(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Transform child in g.transform) DestroyTree(child.gameObject);
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken && !g.isAsset) Send(mb, "OnDestroy");
				if (c is MonoBehaviour m) { StopCoroutines(m, x => true); CancelInvoke(m, null); }
				c.destroyed = true;
			}
			g.destroyed = true;
			live.Remove(g);
		}

		// ---------- instantiate ----------

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return Clone(original);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			List<GameObject> outer = building;
			building = null;
			try { copy = CloneTree(source, map); }
			finally { building = outer; }
			outer?.AddRange(map.Values.OfType<GameObject>());
			foreach (var pair in map.ToArray()) if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
			if (building == null) Activate(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static Object Clone(Object asset)
		{
			var copy = (Object)Activator.CreateInstance(asset.GetType(), true);
			foreach (FieldInfo f in AllFields(asset.GetType(), typeof(Object))) f.SetValue(copy, f.GetValue(asset));
			copy.name = asset.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var copy = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			copy.selfActive = src.selfActive;
			map[src] = copy;
			map[src.transform] = copy.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parentTransform = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Transform st)
			{
				var dt = (Transform)dst;
				dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
				if (src is RectTransform sr && dst is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; }
				return;
			}
			if (src is Behaviour sb) ((Behaviour)dst).isEnabled = sb.isEnabled;
			foreach (FieldInfo f in AllFields(src.GetType(), typeof(MonoBehaviour), typeof(Behaviour), typeof(Component)))
			{
				if (IsGameType(f.DeclaringType) && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || !Serializable(f.FieldType))) continue;
				if (f.IsInitOnly && IsGameType(f.DeclaringType)) continue;
				f.SetValue(dst, CloneValue(f.GetValue(src), map));
			}
		}

		static IEnumerable<FieldInfo> AllFields(Type type, params Type[] stopAt)
		{
			for (Type t = type; t != null && t != typeof(object) && Array.IndexOf(stopAt, t) < 0; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || !IsGameType(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			if (map.TryGetValue(v, out object done)) return done;
			Type t = v.GetType();
			if (v is Delegate d)
			{
				Delegate result = null;
				foreach (Delegate part in d.GetInvocationList())
					result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out object target)
						? Delegate.CreateDelegate(t, target, part.Method) : part);
				return result;
			}
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) nl.Add(CloneValue(e, map));
				return nl;
			}
			if (t.IsValueType || !(t.IsSerializable || !IsGameType(t)) || t.Namespace != null && t.Namespace.StartsWith("System")) return v;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			map[v] = copy;
			foreach (FieldInfo f in AllFields(t)) f.SetValue(copy, CloneValue(f.GetValue(v), map));
			return copy;
		}

		// ---------- messages by name ----------

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] ms)) return ms;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters));
			return methodCache[(type, name)] = list.ToArray();
		}

		/// <summary>Calls a method by name, public or not, with no argument or the one given; logs what it throws.</summary>
		public static object CallByName(object target, string name, object arg, out bool found)
		{
			MethodInfo[] ms = Methods(target.GetType(), name);
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
				?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
				?? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && arg != null && Convertible(arg, x.GetParameters()[0].ParameterType));
			found = m != null;
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
			try { return m.Invoke(m.IsStatic ? null : target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		static bool Convertible(object arg, Type t) => arg is IConvertible && (t.IsPrimitive || t == typeof(string) || t.IsEnum);
		static object Convert(object arg, Type t)
		{
			if (arg == null || t.IsInstanceOfType(arg)) return arg;
			return t.IsEnum ? Enum.ToObject(t, arg) : System.Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture);
		}

		static void Send(MonoBehaviour mb, string message)
		{
			MethodInfo m = Methods(mb.GetType(), message).FirstOrDefault(x => x.GetParameters().Length == 0 && !x.IsStatic);
			if (m == null) return;
			try
			{
				object r = m.Invoke(mb, null);
				if (r is IEnumerator e && message == "Start") StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		/// <summary>A message to every awake behaviour down a subtree (the transform-parent messages).</summary>
		internal static void Broadcast(GameObject go, string message)
		{
			if (building != null || go.isAsset) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) if (mb.awoken && !mb.destroyed) Send(mb, message);
			foreach (Transform child in go.transform) Broadcast(child.gameObject, message);
		}

		internal static void Report(Exception e) => Debug.LogException(e);

		// ---------- coroutines ----------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.Owner == owner && which(c)).ToArray()) { c.Done = true; coroutines.Remove(c); }
		}

		static bool Ready(Coroutine c)
		{
			switch (c.Waiting)
			{
				case null: return true;
				case WaitForSeconds w: return Time.time >= c.ResumeAt;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case Coroutine other: return other.Done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void Advance(Coroutine c)
		{
			while (!c.Done)
			{
				IEnumerator top = c.Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); more = false; c.Stack.Clear(); }
				if (!more)
				{
					if (c.Stack.Count > 0) c.Stack.Pop();
					if (c.Stack.Count == 0) { c.Done = true; coroutines.Remove(c); }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.Stack.Push(nested); continue; }
				c.Waiting = y;
				if (y is WaitForSeconds w) c.ResumeAt = Time.time + w.Seconds;
				return;
			}
		}

		// ---------- invoke ----------

		class InvokeEntry { public MonoBehaviour Owner; public string Method; public float At, Rate; }

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
			invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time, Rate = rate });
		internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));

		// ---------- the frame loop ----------

		/// <summary>Runs one frame: a pending scene load, Start, Update, coroutines, Invoke, LateUpdate, destroys.</summary>
		public static void Step()
		{
			WaitTracked();
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
			Time.Advance(FrameStep);
			MonoBehaviour[] active = live.Where(g => g.activeInHierarchy && !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour mb in active)
				if (!mb.started && mb.isEnabled && mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.started = true; Send(mb, "Start"); }
			foreach (MonoBehaviour mb in active)
				if (mb.started && mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.Done && c.Owner && Ready(c)) Advance(c);
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (!i.Owner) { invokes.Remove(i); continue; }
				if (Time.time < i.At) continue;
				if (i.Rate > 0) i.At += i.Rate; else invokes.Remove(i);
				CallByName(i.Owner, i.Method, null, out _);
			}
			foreach (MonoBehaviour mb in active)
				if (mb.started && mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "LateUpdate");
			foreach (var d in pendingDestroys.ToArray())
				if (Time.time >= d.at) { pendingDestroys.Remove(d); DestroyNow(d.obj); }
		}

		/// <summary>Runs frames for that many simulated seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Runs frames until the condition holds or the simulated seconds run out; true when it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
		{
			for (float t = 0; t < maxSeconds; t += FrameStep)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		static void WaitTracked()
		{
			Task[] tasks;
			lock (tracked) { tasks = tracked.ToArray(); tracked.Clear(); }
			if (tasks.Length > 0) Task.WaitAny(Task.WhenAll(tasks).ContinueWith(_ => { }), Task.Delay(30000));
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Routine;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal readonly string MethodName;
		internal object Waiting;
		internal float ResumeAt;
		internal bool Done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner; Routine = routine; Stack.Push(routine);
			string n = routine.GetType().Name;
			MethodName = n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone => true;
		public virtual float progress => isDone ? 1f : 0f;
		public bool allowSceneActivation { get; set; } = true;
	}
}
