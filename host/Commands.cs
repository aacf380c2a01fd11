// The host's typed input, as a person's taps reach Unity's event system:
//   call TYPE METHOD [ARG]   what a button's On Click does (TYPE#N, here and in set and show: the N-th, active ones first,
//                            from 0, e.g. a list's rows; TYPE@NAME: the one on the object of that name;
//                            a pointer, drag or drop handler with no ARG gets a pointer event)
//   call TYPE BUTTONFIELD    a tap on the button that field holds, whose listeners the code adds
//   set TYPE FIELD VALUE     typing into the input field, or moving the slider or toggle, or scrolling the list (1 top, 0 bottom), that the field holds
//   wait SECONDS             lets simulated time pass
//   show TYPE                prints the texts under that component, one line each with its object's path
//   tap NAME                 a finger taps the active object of that name (or path): pointer down, up, the button's click
//   hold SECONDS NAME        the same, the finger staying down that long
//   accel X Y Z              the phone's motion (Input.acceleration, in g) from the next frame on
//   scene NAME               loads a scene
//   quit
// An ARG goes to the method's string overload where it has one (PopUp by a pop-up's name).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public class Commands
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
		readonly TextWriter output;

		public Commands(TextWriter output) { this.output = output; }

		/// <summary>Runs one command line; false on quit.</summary>
		public bool Execute(string line)
		{
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0].ToLowerInvariant())
			{
				case "": case "#": return true;
				case "quit": return false;
				case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); return true;
				case "scene": Engine.LoadScene(rest); Engine.Step(); return true;
				case "show": Show(rest); return true;
				case "call": Call(rest); Engine.Step(); return true;
				case "set": Set(rest); Engine.Step(); return true;
				case "tap": Touch(rest, 0f); Engine.Step(); return true;
				case "hold": Touch(rest.Split(' ', 2).Last(), float.Parse(rest.Split(' ')[0], CultureInfo.InvariantCulture)); Engine.Step(); return true;
				case "accel": float[] a = rest.Split(' ').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray(); Input.acceleration = new Vector3(a[0], a[1], a[2]); Engine.Step(); return true;
				default: output.WriteLine("? unknown command: " + words[0]); return true;
			}
		}

		/// <summary>The first component of that type; TYPE#N the N-th (from 0), active ones first; TYPE@NAME the one on the object of that name.</summary>
		Component Target(string typeName)
		{
			string[] t = typeName.Split('#'), at = typeName.Split('@');
			Component c = t.Length > 1 ? Engine.FindComponent(t[0], int.Parse(t[1]))
				: at.Length > 1 ? GameObject.Find(at[1])?.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == at[0] || x.GetType().FullName == at[0])
				: Engine.FindComponent(typeName);
			if (c == null) output.WriteLine("? no " + typeName + " in the scene");
			return c;
		}

		void Call(string args)
		{
			string[] p = args.Split(' ', 3);
			if (p.Length < 2) { output.WriteLine("? call TYPE METHOD [ARG]"); return; }
			Component c = Target(p[0]);
			if (c == null) return;
			string arg = p.Length > 2 ? p[2] : null;
			MethodInfo m = c.GetType().GetMethods(Members).Where(x => x.Name == p[1] && x.GetParameters().Length == (arg == null ? 0 : 1)).OrderBy(x => arg != null && x.GetParameters()[0].ParameterType != typeof(string)).FirstOrDefault()
				?? (arg == null ? c.GetType().GetMethods(Members).FirstOrDefault(x => x.Name == p[1] && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(PointerEventData)) : null);
			if (m == null && arg == null && c.GetType().GetField(p[1], Members)?.GetValue(c) is Button button)
			{
				try { button.onClick.Invoke(); }
				catch (Exception e) { output.WriteLine("! " + e.GetType().Name + ": " + e.Message); }
				return;
			}
			if (m == null) { output.WriteLine("? " + p[0] + " has no " + p[1] + (arg == null ? "()" : "(arg)")); return; }
			// A drag or drop handler gets the pointer event that the event system hands it.
			object[] values = m.GetParameters().Length == 0 ? new object[0] : new[] { arg == null ? new PointerEventData(EventSystem.current) : Value(arg, m.GetParameters()[0].ParameterType) };
			object result;
			try { result = m.Invoke(c, values); }
			catch (TargetInvocationException e) { output.WriteLine("! " + e.InnerException.GetType().Name + ": " + e.InnerException.Message); return; }
			if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
		}

		void Set(string args)
		{
			string[] p = args.Split(' ', 3);
			if (p.Length < 2) { output.WriteLine("? set TYPE FIELD VALUE"); return; }
			Component c = Target(p[0]);
			if (c == null) return;
			string value = p.Length > 2 ? p[2] : "";
			FieldInfo f = c.GetType().GetField(p[1], Members);
			PropertyInfo prop = f == null ? c.GetType().GetProperty(p[1], Members) : null;
			if (f == null && prop == null) { output.WriteLine("? " + p[0] + " has no " + p[1]); return; }
			object current = f != null ? f.GetValue(c) : prop.GetValue(c);
			switch (current)
			{
				case InputField input: input.text = value; input.onEndEdit?.Invoke(value); return;
				case Text text: text.text = value; return;
				case Slider slider: slider.value = float.Parse(value, CultureInfo.InvariantCulture); return;
				case Toggle toggle: toggle.isOn = bool.Parse(value); return;
				case Dropdown dropdown: dropdown.value = int.Parse(value); return;
				case ScrollRect scroll: scroll.normalizedPosition = new Vector2(scroll.normalizedPosition.x, float.Parse(value, CultureInfo.InvariantCulture)); return;
			}
			object v = Value(value, f != null ? f.FieldType : prop.PropertyType);
			if (f != null) f.SetValue(c, v); else prop.SetValue(c, v);
		}

		/// <summary>A finger on the object: down (held for that long), up, then the click.</summary>
		void Touch(string name, float seconds)
		{
			GameObject g = GameObject.Find(name);
			if (g == null) { output.WriteLine("? no active " + name + " in the scene"); return; }
			var pointer = new PointerEventData(EventSystem.current);
			Input.Touches.Add(new Touch { phase = TouchPhase.Began });
			foreach (IPointerDownHandler h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(pointer);
			if (seconds > 0f) Engine.Run(seconds);
			Input.Touches.Clear();
			foreach (IPointerUpHandler h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(pointer);
			foreach (IPointerClickHandler h in g.GetComponents<IPointerClickHandler>()) h.OnPointerClick(pointer);
			g.GetComponent<Button>()?.onClick.Invoke();
		}

		static object Value(string text, Type type)
		{
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text);
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				GameObject g = GameObject.Find(text);
				return type == typeof(GameObject) ? g : (object)g?.GetComponent(type);
			}
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		void Show(string typeName)
		{
			Component c = Target(typeName);
			if (c != null) Print(c.transform);
		}

		void Print(Transform t)
		{
			if (!t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.GetComponents<Component>())
			{
				if (c is Text text && text.enabled) output.WriteLine(Path(t) + ": " + text.text);
				else if (c is InputField input) output.WriteLine(Path(t) + " [input]: " + input.text);
			}
			foreach (Transform child in t) Print(child);
		}

		static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
