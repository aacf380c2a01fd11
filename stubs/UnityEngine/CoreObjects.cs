// Stand-in for the Unity engine's object model: Object, Component, Behaviour, MonoBehaviour, GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model: destruction, instantiation, object lookup, coroutines,
	/// invokes, enabling and activation are handed to the internal Engine class, and a destroyed
	/// object compares equal to null.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		static int nextId;
		readonly int instanceId = ++nextId;

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => objectName;
		internal virtual void SetName(string value) { objectName = value; }
		public int GetInstanceID() => instanceId;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => instanceId;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DestroyObject(Object obj) => Engine.Destroy(obj, 0f);
		public static void DestroyObject(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Instantiate(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Placed((T)Engine.Instantiate(original, null, false), position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Placed((T)Engine.Instantiate(original, parent, false), position, rotation);
		public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false);
		public static Object Instantiate(Object original, Transform parent) => Engine.Instantiate(original, parent, false);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Placed(Engine.Instantiate(original, null, false), position, rotation);
		static T Placed<T>(T obj, Vector3 position, Quaternion rotation) where T : Object
		{
			Transform t = obj is GameObject g ? g.transform : (obj as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return obj;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type, false).ToArray();
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner?.transform;
		public string tag { get => owner.tag; set => owner.tag = value; }
		internal override string GetName() => owner != null ? owner.name : base.GetName();
		internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }
		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => owner.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (owner != null && owner.activeInHierarchy && !owner.isAsset) Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled => isEnabled && owner != null && owner.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = Engine.CallByName(this, methodName, value, out bool found);
			if (!found) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)result);
		}
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.Routine == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.MethodName == methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true, isAsset, keepOnLoad;
		Transform ownTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// Every new GameObject here gets a RectTransform, unlike Unity, which gives a plain
			// Transform unless a RectTransform is asked for.
			ownTransform = new RectTransform();
			Attach(ownTransform);
			Engine.Created(this);
			foreach (Type t in components) AddComponent(t);
		}

		internal void Attach(Component c) { c.owner = this; components.Add(c); }

		public Transform transform => ownTransform;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// This stub builds a new Scene from a name only: "DontDestroyOnLoad" for kept objects,
		/// else the active scene's name. Unity instead returns the scene the object actually
		/// belongs to, which can differ from the active scene when several scenes are loaded.
		/// </summary>
		public Scene scene => new Scene(keepOnLoad ? "DontDestroyOnLoad" : SceneManager.GetActiveScene().name);

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Engine.AddComponent(this, type);

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, found);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = ownTransform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				Engine.CallByName(c, methodName, value, out bool found);
				any |= found;
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active object with that name, or at that path ("A/B").</summary>
		public static GameObject Find(string name) => Engine.Find(name);
	}
}

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		/// <summary>
		/// This stub needs a public parameterless constructor and simply calls it, so no Awake or
		/// OnEnable runs. Unity's CreateInstance has no new() constraint, creates the instance
		/// through the engine and calls those messages.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
	}
}
