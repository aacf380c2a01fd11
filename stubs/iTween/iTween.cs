// Stand-in for the iTween plug-in: a component that moves a position, scale, rotation or plain value to its end over simulated time and calls onupdate/oncomplete by name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad }

	enum Kind { Move, Scale, Rotate, Shake, Value }

	Kind kind;
	Dictionary<string, object> args;
	string tweenName;
	float delay, time, elapsed;
	bool running, stopped, local;
	Vector3 from, to;
	Vector3[] path;

	/// <summary>Key, value, key, value ... as a table.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move);
	public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale);
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate);
	public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, Kind.Shake);
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value);

	/// <summary>Ends every tween on the object without calling oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>()) if (t.tweenName == name) t.Kill();
	}

	/// <summary>A new tween replaces a running one of the same kind on that object; value tweens run side by side.</summary>
	static void Launch(GameObject target, Hashtable table, Kind kind)
	{
		var args = new Dictionary<string, object>();
		foreach (DictionaryEntry e in table) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		if (kind != Kind.Value)
			foreach (iTween old in target.GetComponents<iTween>()) if (old.kind == kind) old.Kill();
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.tweenName = args.TryGetValue("name", out object n) ? n as string : null;
		tween.time = tween.Number("time", 1f);
		tween.delay = tween.Number("delay", 0f);
		tween.local = args.TryGetValue("islocal", out object l) && l is bool b && b;
	}

	void Kill()
	{
		if (stopped) return;
		stopped = true;
		Destroy(this);
	}

	float Number(string key, float fallback) => args.TryGetValue(key, out object v) && v != null ? Convert.ToSingle(v) : fallback;

	Vector3 WithAxes(Vector3 v)
	{
		return new Vector3(Number("x", v.x), Number("y", v.y), Number("z", v.z));
	}

	void Begin()
	{
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
			case Kind.Shake:
				from = local ? t.localPosition : t.position;
				to = from;
				if (kind == Kind.Move && args.TryGetValue("position", out object p)) to = p is Transform pt ? (local ? pt.localPosition : pt.position) : (Vector3)p;
				if (kind == Kind.Shake && args.TryGetValue("amount", out object a)) to = (Vector3)a;
				to = WithAxes(to);
				if (args.TryGetValue("path", out object pts)) { path = (Vector3[])pts; if (path.Length > 0) to = path[path.Length - 1]; }
				break;
			case Kind.Scale:
				from = t.localScale;
				to = WithAxes(args.TryGetValue("scale", out object s) ? (Vector3)s : from);
				break;
			case Kind.Rotate:
				from = local ? t.localEulerAngles : t.eulerAngles;
				to = WithAxes(args.TryGetValue("rotation", out object r) ? (Vector3)r : from);
				break;
			case Kind.Value:
				from = new Vector3(Number("from", 0f), 0, 0);
				to = new Vector3(Number("to", 0f), 0, 0);
				break;
		}
	}

	void Update()
	{
		if (stopped) return;
		float dt = Time.deltaTime;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return;
			dt = -delay;
			delay = 0f;
		}
		if (!running) { Begin(); running = true; }
		elapsed += dt;
		float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		object value = Apply(Ease(t), t >= 1f);
		Call("onupdate", kind == Kind.Value ? value : Param("onupdateparams"));
		if (t < 1f || stopped) return;
		stopped = true;
		Call("oncomplete", Param("oncompleteparams"));
		Destroy(this);
	}

	float Ease(float t)
	{
		// A missing easetype eases out quadratically in this stub, where iTween defaults to
		// easeOutExpo; easetype is read here only as the enum, not as a name string, and only two
		// ease types exist.
		bool linear = args.TryGetValue("easetype", out object e) && e is EaseType et && et == EaseType.linear;
		return linear ? t : 1f - (1f - t) * (1f - t);
	}

	object Apply(float e, bool end)
	{
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				Vector3 pos = path != null && path.Length > 0 ? AlongPath(e) : Vector3.Lerp(from, to, e);
				if (local) t.localPosition = pos; else t.position = pos;
				return null;
			case Kind.Shake:
				// A fading back-and-forth offset, back at the start when done.
				float swing = end ? 0f : (1f - e) * Mathf.Sin(elapsed * 60f);
				// iTween shakes by random offsets; this stub swings along a fading sine instead.
				Vector3 shaken = from + to * swing;
				if (local) t.localPosition = shaken; else t.position = shaken;
				return null;
			case Kind.Scale:
				t.localScale = Vector3.Lerp(from, to, e);
				return null;
			case Kind.Rotate:
				var angles = new Vector3(Angle(from.x, to.x, e), Angle(from.y, to.y, e), Angle(from.z, to.z, e));
				if (local) t.localEulerAngles = angles; else t.eulerAngles = angles;
				return null;
			default:
				// ValueTo here tweens only a float; iTween also tweens vectors, colours and rects.
				return Mathf.Lerp(from.x, to.x, e);
		}
	}

	static float Angle(float a, float b, float e)
	{
		float d = ((b - a) % 360f + 540f) % 360f - 180f;
		return e >= 1f ? b : a + d * e;
	}

	/// <summary>Straight pieces from the start through each path point, evenly split over the time.</summary>
	Vector3 AlongPath(float e)
	{
		int n = path.Length;
		float f = Mathf.Clamp01(e) * n;
		int i = Mathf.Min((int)f, n - 1);
		// iTween moves through path points along a curve; this stub joins them with straight
		// lines.
		return Vector3.Lerp(i == 0 ? from : path[i - 1], path[i], f - i);
	}

	object Param(string key) => args.TryGetValue(key, out object v) ? v : null;

	/// <summary>Calls the method named by the key on every component of its target (default: the tweened object) that has it, public or not.</summary>
	void Call(string key, object arg)
	{
		if (!(Param(key) is string method)) return;
		object given = Param(key + "target");
		GameObject target = given == null ? gameObject : given as GameObject;
		if (target == null) return;
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
			if (mb != this) Engine.CallByName(mb, method, arg, out bool found);
	}
}
