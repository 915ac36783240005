// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// graphics keep their colour, sprite and text; buttons, scrollbars and input fields raise their
// events when the host clicks, slides or types. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> Calls = new List<UnityAction>();

		public void AddListener(UnityAction Call)
		{
			Calls.Add(Call);
		}

		public void RemoveAllListeners()
		{
			Calls.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction A in Calls.ToArray())
			{
				A();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> Call)
		{
			Calls.Add(Call);
		}

		public void Invoke(T0 Arg)
		{
			foreach (UnityAction<T0> A in Calls.ToArray())
			{
				A(Arg);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		public CanvasRenderer canvasRenderer
		{
			get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
		}
	}

	public class Image : Graphic
	{
		public enum Type
		{
			Simple, Sliced, Tiled, Filled
		}

		public Sprite sprite;
		public Type type;
		// Shown instead of sprite while set, as a button's sprite swap does.
		public Sprite overrideSprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public int fontSize = 14;
		public float lineSpacing = 1f;
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
	}

	// Under the pointer, a sprite-swap selectable shows its highlighted sprite on its graphic.
	public class Selectable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition
		{
			None, ColorTint, SpriteSwap, Animation
		}

		public Transition transition = Transition.ColorTint;
		public SpriteState spriteState;
		public Graphic targetGraphic;
		bool Interactable = true;
		bool Hovered;

		public bool interactable
		{
			get { return Interactable; }
			set
			{
				Interactable = value;
				Swap();
			}
		}

		void Awake()
		{
			if (targetGraphic == null)
			{
				targetGraphic = GetComponent<Graphic>();
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			Hovered = true;
			Swap();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			Hovered = false;
			Swap();
		}

		void Swap()
		{
			Image I = targetGraphic as Image;
			if (I != null && transition == Transition.SpriteSwap)
			{
				// Only the highlighted sprite is ever swapped in; pressedSprite is never shown,
				// and ColorTint changes no colour, while Unity applies both.
				I.overrideSprite = Hovered && Interactable ? spriteState.highlightedSprite : null;
			}
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float>
		{
		}

		public ScrollEvent onValueChanged = new ScrollEvent();
		float Value;

		// Kept within 0..1; a change raises onValueChanged.
		public float value
		{
			get { return Value; }
			set
			{
				float V = value < 0 ? 0 : (value > 1 ? 1 : value);
				if (V != Value)
				{
					Value = V;
					onValueChanged.Invoke(V);
				}
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public Vector2 normalizedPosition { get; set; }
		public float scrollSensitivity { get; set; } = 1f;
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		public class SubmitEvent : UnityEvent<string>
		{
		}

		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public Text textComponent;
		public int characterLimit;
		string Text = string.Empty;

		// The shown text follows the field's text; a change raises onValueChanged.
		public string text
		{
			get { return Text; }
			set
			{
				string V = value ?? string.Empty;
				if (characterLimit > 0 && V.Length > characterLimit)
				{
					V = V.Substring(0, characterLimit);
				}
				if (V != Text)
				{
					Text = V;
					if (textComponent != null)
					{
						textComponent.text = V;
					}
					onValueChanged.Invoke(V);
				}
			}
		}
	}

	public class Shadow : MonoBehaviour
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
