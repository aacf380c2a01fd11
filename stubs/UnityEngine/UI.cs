// Stand-in for the engine's UI components (UnityEngine.UI, Canvas): they hold their values and call their events' listeners; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Material ownMaterial;
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
		/// <summary>
		/// With no material set, Unity gives back a shared default material; here each graphic
		/// makes and keeps its own.
		/// </summary>
		public virtual Material material { get => ownMaterial ?? (ownMaterial = new Material()); set => ownMaterial = value; }
		public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		float fill = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public bool resizeTextForBestFit { get; set; }

		// Lines (after wrapping at the rect's width, a wide character taking fontSize and a narrow one half) times fontSize.
		public float preferredHeight
		{
			get
			{
				float width = rectTransform != null ? rectTransform.sizeDelta.x : 0f;
				int lines = 0;
				foreach (string line in (text ?? "").Replace("\r", "").Split('\n'))
				{
					float w = 0f;
					foreach (char c in line) w += c >= 0x2E80 ? fontSize : fontSize * 0.5f;
					lines += width > 0f && w > width ? Mathf.CeilToInt(w / width) : 1;
				}
				return lines * fontSize;
			}
		}
	}

	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		Image targetImage;
		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }
		/// <summary>
		/// Unity reads this from targetGraphic; here it is the object's own Image, looked up once
		/// and then kept.
		/// </summary>
		public Image image { get => targetImage ?? (targetImage = GetComponent<Image>()); set => targetImage = value; }

		public virtual void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn
		{
			get => on;
			set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float current, min, max = 1f;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get => min; set { min = value; this.value = current; } }
		public float maxValue { get => max; set { max = value; this.value = current; } }
		public virtual float value
		{
			get => current;
			set
			{
				float v = Mathf.Clamp(value, Mathf.Min(min, max), Mathf.Max(min, max));
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		string current = "";
		// Raised when typing ends (by whoever types: the host or a test).
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		/// <summary>
		/// Setting text raises no event here; Unity's InputField raises onValueChanged when the
		/// text changes.
		/// </summary>
		public string text { get => current; set => current = value ?? ""; }
	}

	public class Dropdown : Selectable
	{
		public class DropdownEvent : UnityEvent<int> { }
		public class OptionData
		{
			public string text { get; set; }
		}

		int current;
		Text caption;
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public List<OptionData> options { get; set; } = new List<OptionData>();

		// The label showing the chosen option: a child "Label" made on first use unless a builder sets one.
		public Text captionText
		{
			get
			{
				// Unity returns null when no caption is set; here a child Label with a Text is
				// made, so callers always get one.
				if (caption == null)
				{
					var label = new GameObject("Label");
					label.transform.SetParent(transform, false);
					caption = label.AddComponent<Text>();
					RefreshShownValue();
				}
				return caption;
			}
			set { caption = value; RefreshShownValue(); }
		}

		public int value
		{
			get => current;
			set
			{
				int v = options.Count == 0 ? value : Mathf.Clamp(value, 0, options.Count - 1);
				if (v == current) return;
				current = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}

		public void RefreshShownValue()
		{
			if (caption != null && current >= 0 && current < options.Count) caption.text = options[current].text ?? "";
		}

		protected override void Start() { RefreshShownValue(); }
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		Vector2 position = new Vector2(0f, 1f);
		public RectTransform content { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		public Vector2 normalizedPosition
		{
			get => position;
			set
			{
				Vector2 v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
				if (v == position) return;
				position = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public float matchWidthOrHeight { get; set; }
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow { }
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// The screen is the world plane in pixels (as under an overlay canvas), so the local point is the point taken back through the rect's position and scale.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// The camera is ignored and the result is always true; Unity casts a ray through a
			// given camera and returns false when it misses the rect's plane.
			Vector3 p = rect.position, s = rect.lossyScale;
			localPoint = new Vector2(s.x == 0 ? 0 : (screenPoint.x - p.x) / s.x, s.y == 0 ? 0 : (screenPoint.y - p.y) / s.y);
			return true;
		}
	}
}
